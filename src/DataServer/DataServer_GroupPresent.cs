namespace DataServer
{
    /// <summary>
    /// Creates a presentation group; the reply's GroupPresents holds the new group.
    /// </summary>
    [System.Serializable]
    public class DataServer_GroupPresent : DataServerRequest<GroupPresentListResponse>
    {
        public string GroupName;
        public DataServer_GroupPresent(string groupName)
        {
            GroupName = groupName;
            EndPoint = "/api/grouppresent/add";
        }
    }
}
