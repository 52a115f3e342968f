namespace DataServer
{
    /// <summary>
    /// A request the data server passes on to the LANVETIA feature service at Url.
    /// </summary>
    [System.Serializable]
    public class DataServer_Lanvetia<TResponse> : DataServerRequest<TResponse> where TResponse : DataServerResponse
    {
        public string Url;
    }
}
