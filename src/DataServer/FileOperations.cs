/*
 * Response types for file calls to the data server, each adding its payload fields to
 * DataServerResponse. ChangePasswordResponse adds none, so only the base's fields come back. File
 * contents and previews travel as strings, with a FileFormat value where one is given.
 */
using System.Collections.Generic;

namespace DataServer
{
    [System.Serializable]
    public class CheckOriginalPathResponse : DataServerResponse
    {
        public int FileId;
    }

    [System.Serializable]
    public class GetFileFromUrlResponse : DataServerResponse
    {
        public string Data;
    }

    [System.Serializable]
    public class GetPresent : DataServerResponse
    {
        public string Data;
    }

    [System.Serializable]
    public class UserCheckResponse : DataServerResponse
    {
        public bool IsCreated;
    }

    [System.Serializable]
    public class ChangePasswordResponse : DataServerResponse
    {
    }

    [System.Serializable]
    public class UploadFileResponse : DataServerResponse
    {
        public int Id;
    }

    [System.Serializable]
    public class CloneFileResponse : DataServerResponse
    {
        public int CloneId;
    }

    [System.Serializable]
    public class FilePreviewResponse : DataServerResponse
    {
        public FileFormat FileFormat;
        public string PreviewData;
        public string Description;
        public int BackgroundValue;
    }

    [System.Serializable]
    public class GetUserFileListResponse : DataServerResponse
    {
        /// <summary>
        /// Lists WebFileInfo entries, each with Id, Name and FileFormat, rather than file contents.
        /// </summary>
        public List<WebFileInfo> FileInfos;
    }

    [System.Serializable]
    public class DownloadFileResponse : DataServerResponse
    {
        public FileFormat FileFormat;
        public string Data;
        public string PreviewData;
    }
    [System.Serializable]
    public class FileDataListResponse : DataServerResponse
    {
        /// <summary>
        /// Answers DataServer_FileDataList.
        /// </summary>
        public List<FileData> FileDataList;
    }
}
