namespace DataServer
{
    /// <summary>
    /// Asks the server whether the signed-in user is known there; only success is used.
    /// </summary>
    [System.Serializable]
    public class DataServer_UserCheckRequest : DataServerRequest<UserCheckResponse>
    {
        public DataServer_UserCheckRequest()
        {
            EndPoint = "/api/user/check";
        }
    }
}
