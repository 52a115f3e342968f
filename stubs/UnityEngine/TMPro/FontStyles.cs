// Stand-in for TextMesh Pro's FontStyles flags, with TextMesh Pro's values.
namespace TMPro
{
    [System.Flags]
    public enum FontStyles
    {
        Normal = 0x0, Bold = 0x1, Italic = 0x2
    }
}
