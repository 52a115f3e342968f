/*
 * Posts PresentId with the user ids; the reply is a plain DataServerResponse, so success means a
 * completed request with Error.Number 0.
 */
namespace DataServer
{
    /// <summary>
    /// Removes a stored presentation.
    /// </summary>
    [System.Serializable]
    public class DataServer_RemovePresent : DataServerRequest<DataServerResponse>
    {
        public int PresentId;
        public DataServer_RemovePresent(int presentId)
        {
            PresentId = presentId;
            EndPoint = "/api/present/remove";
        }
    }
}
