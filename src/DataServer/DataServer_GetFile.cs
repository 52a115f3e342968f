namespace DataServer
{
    /// <summary>
    /// Downloads a file's data and preview (base64).
    /// </summary>
    [System.Serializable]
    public class DataServer_GetFile : DataServerRequest<DownloadFileResponse>
    {
        public int FileId;
        public DataServer_GetFile(int fileId)
        {
            FileId = fileId;
            EndPoint = "/api/file/download";
        }
    }
}
