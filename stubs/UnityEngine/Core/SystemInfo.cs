// Stand-in for the Unity engine's SystemInfo: the machine's memory as the runtime reports it; the stand-in has
// no graphics device, so it reports no graphics memory.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        // Megabytes, as in the engine.
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static int graphicsMemorySize => 0;
    }
}
