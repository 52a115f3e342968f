public enum MetropolisAttribute
{
    SceneName,
    SceneDescription,
    MarkerName,
    SceneNote,
    /// <summary>
    /// QueryTarget is pinned at 5, so 4 is unused and ImageQuery is 6.
    /// </summary>
    QueryTarget = 5,
    ImageQuery,
}
