// Stand-in for the Unity engine's texture enums (TextureFormat, RenderTextureFormat, FilterMode,
// TextureWrapMode): the values the program names, numbered as in the engine.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7,
    }

    public enum FilterMode
    {
        Bilinear = 1,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
    }
}
