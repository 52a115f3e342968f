namespace DataServer
{
    /// <summary>
    /// Lists the presentations the user can see whose name contains Query.
    /// </summary>
    [System.Serializable]
    public class DataServer_SearchPresent : DataServerRequest<PresentsInfoListResponse>
    {
        public string Query;
        public DataServer_SearchPresent(string query)
        {
            Query = query;
            EndPoint = "/api/present/search";
        }
    }
}
