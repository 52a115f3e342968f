namespace DataServer
{
    /// <summary>
    /// Fetches a file's description, format, background value and preview (base64).
    /// </summary>
    [System.Serializable]
    public class DataServer_GetPreview : DataServerRequest<FilePreviewResponse>
    {
        public int FileId;
        public DataServer_GetPreview(int fileId)
        {
            FileId = fileId;
            EndPoint = "/api/file/preview";
        }
    }
}
