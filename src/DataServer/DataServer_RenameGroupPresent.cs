namespace DataServer
{
    /// <summary>
    /// Renames one of the user's presentation groups; the reply's GroupPresents holds the group.
    /// </summary>
    [System.Serializable]
    public class DataServer_RenameGroupPresent : DataServerRequest<GroupPresentListResponse>
    {
        public int GroupPresentId;
        public string GroupName;
        public DataServer_RenameGroupPresent(int groupPresentId, string groupName)
        {
            GroupPresentId = groupPresentId;
            GroupName = groupName;
            EndPoint = "/api/grouppresent/rename";
        }
    }
}
