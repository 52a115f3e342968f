/// <summary>
/// Media kinds: Picture, ComparePicture, Video, Chart, Text, Table and WebPage.
/// </summary>
public enum MediaType
{
    Picture,
    ComparePicture,
    Video,
    Chart,
    Text,
    Table,
    WebPage
}
