namespace DataServer
{
    /// <summary>
    /// Replaces a stored presentation; the reply carries its new Date.
    /// </summary>
    [System.Serializable]
    public class DataServer_UpdatePresent : DataServerRequest<PresentUpdateResponse>
    {
        public PresentDataWeb Present;
        public DataServer_UpdatePresent(PresentDataWeb presentWeb)
        {
            Present = presentWeb;
            EndPoint = "/api/present/update";
        }
    }
}
