namespace DataServer
{
    /// <summary>
    /// Reads the server's upload limits in bytes.
    /// </summary>
    [System.Serializable]
    public class DataServer_GetUploadFileSize : DataServerRequest<GetUploadFileSizeResponse>
    {
        public DataServer_GetUploadFileSize()
        {
            EndPoint = "/api/file/uploadsize";
        }
    }
}
