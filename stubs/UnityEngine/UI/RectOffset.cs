// Stand-in for the Unity engine's RectOffset: left, right, top and bottom offsets (layout group padding).
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public RectOffset(int left, int right, int top, int bottom)
        {
        }
    }
}
