/// <summary>
/// Remaining upload size and file count, carried by OnFileUploadStatusChanged.
/// </summary>
public struct UploadStatus
{
    public int SizeLeft;
    public int FilesLeft;
}
