public enum IconCategory
{
    Shapes,
    Vehicles,
    Humans,
    Markers,
    Environment,
    Buildings,
    Education,
    Arts,
    Animals,
    Activities,
    Letters,
    Foods,
    Military,
    Objects,
    /// <summary>
    /// Objects is 13 and Work is pinned at 15, leaving 14 unused.
    /// </summary>
    Work = 15,
    Science,
    Health
}
