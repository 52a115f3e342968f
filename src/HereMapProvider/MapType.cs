namespace HereMapProvider
{
    /// <summary>
    /// Here map schemes, each pairing a style with day or night. Variants include grey, transit,
    /// traffic, pedestrian and car navigation.
    /// </summary>
    public enum MapType
    { Normal_Day, Satellite_Day, Hybrid_Day, Reduced_Day, Terrain_Day,Normal_Day_Grey,Normal_Day_Transit,Normal_Night,Normal_Night_Grey,Normal_Night_Transit,Normal_Traffic_Day,Pedestrian_Day,Carnav_Day_Grey,Pedestrian_Night,Carnav_Day };
}
