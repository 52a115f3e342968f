namespace DataServer
{
    /// <summary>
    /// Lists the user's groups (exactly one of them the main group), presentations and the team's shared ones.
    /// </summary>
    [System.Serializable]
    public class DataServer_GetAllGroupPresents : DataServerRequest<GroupPresentListResponse>
    {
        public DataServer_GetAllGroupPresents()
        {
            EndPoint = "/api/grouppresent/all";
        }
    }
}
