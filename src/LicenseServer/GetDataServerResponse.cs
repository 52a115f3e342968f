namespace LicenseServer
{
    /// <summary>
    /// The WAN and LAN addresses of a data server.
    /// </summary>
    [System.Serializable]
    public class GetDataServerResponse : LicenseServerResponse
    {
        public string DataServer;
        public string DataServerLocal;
    }
}
