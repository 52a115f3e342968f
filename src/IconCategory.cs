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
    Borders = 14,
    /// <summary>
    /// Objects is 13, Borders is 14 and Work is pinned at 15.
    /// </summary>
    Work = 15,
    Science,
    Health
}
