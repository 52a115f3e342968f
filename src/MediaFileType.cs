/// <summary>
/// Media file kinds: image, video, chart, text and table.
/// </summary>
public enum MediaFileType
{
    Image,
    Video,
    Chart,
    Text,
    Table
}
