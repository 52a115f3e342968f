namespace HereMapProvider
{
    /// <summary>
    /// Named Here map styles, with Default first as ordinal 0.
    /// </summary>
    public enum Style { Default, fleet, wings, dreamworks, flame, alps, mini }
}
