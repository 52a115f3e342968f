namespace DataServer
{
    /// <summary>
    /// Fetches a presentation as it was last added or updated.
    /// </summary>
    [System.Serializable]
    public class DataServer_GetPresent : DataServerRequest<PresentGetResponse>
    {
        public int PresentId;
        public DataServer_GetPresent(int presentId)
        {
            PresentId = presentId;
            EndPoint = "/api/present/get";
        }
    }
}
