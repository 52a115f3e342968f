/// <summary>
/// Import target choices, where PleaseSelectGeoFilter is 0 and so the default value.
/// </summary>
public enum TargetNode
{
    PleaseSelectGeoFilter,
    SelectedScene,
    SelectedGroup,
    ActivePresent,
    ForEachSceneInSelectedGroup,
    ForEachSceneInPresent
}
