namespace DataServer
{
    /// <summary>
    /// Copies an uploaded file; the reply's CloneId is the id of the copy.
    /// </summary>
    [System.Serializable]
    public class DataServer_CloneFile : DataServerRequest<CloneFileResponse>
    {
        public int FileId;
        public DataServer_CloneFile(int fileId)
        {
            FileId = fileId;
            EndPoint = "/api/file/clone";
        }
    }
}
