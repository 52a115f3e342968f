// Stand-in for the Unity engine's RenderMode (how a Canvas is placed), with the engine's values.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        WorldSpace = 2
    }
}
