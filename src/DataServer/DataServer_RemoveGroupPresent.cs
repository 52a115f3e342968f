namespace DataServer
{
    /// <summary>
    /// Removes one of the user's presentation groups; its presentations move to the main group.
    /// </summary>
    [System.Serializable]
    public class DataServer_RemoveGroupPresent : DataServerRequest<GroupPresentListResponse>
    {
        public int GroupPresentId;
        public DataServer_RemoveGroupPresent(int groupPresentId)
        {
            GroupPresentId = groupPresentId;
            EndPoint = "/api/grouppresent/remove";
        }
    }
}
