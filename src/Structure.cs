/// <summary>
/// Import structure choices, where PleaseSelectTargetNode is 0 and so the default value.
/// </summary>
public enum Structure
{
    PleaseSelectTargetNode,
    GeometriesToMarkers,
    FilesToMarkerGroups,
    GeometriesToMarkerGroup,
    GeometriesToScenes,
    GeometriesToGroups,
    FilesToScenes,
    FilesToGroups
}
