namespace LicenseServer
{
    /// <summary>
    /// Asks for a data server's addresses; id "0" is the default server.
    /// </summary>
    [System.Serializable]
    public class LicenseServer_GetDataServer : LicenseServerRequest<GetDataServerResponse>
    {
        public string Id;
        public LicenseServer_GetDataServer(string id)
        {
            Id = id;
            EndPoint = "/api/license/dataserver";
        }
    }
}
