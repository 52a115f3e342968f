/// <summary>
/// File formats named by extension, with none as the zero default.
/// </summary>
public enum FileFormat
{
    none,
    txt,
    jpg,
    png,
    mp4,
    xlsx,
    wav
}
