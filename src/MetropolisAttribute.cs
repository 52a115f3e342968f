public enum MetropolisAttribute
{
    SceneName,
    SceneDescription,
    MarkerName,
    SceneNote,
    ShowMapSelectionPanel = 4,
    /// <summary>
    /// QueryTarget is pinned at 5, after ShowMapSelectionPanel at 4, and ImageQuery is 6.
    /// </summary>
    QueryTarget = 5,
    ImageQuery,
}
