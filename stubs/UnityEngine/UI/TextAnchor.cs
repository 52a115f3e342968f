// Stand-in for the Unity engine's TextAnchor, with the engine's values.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerRight = 8
    }
}
