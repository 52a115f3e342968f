// Stand-in for the Unity engine's LayerMask: layer names and numbers. The engine's built-in layers
// are named as in the engine; the project's own layers (its tag manager settings are not here) take
// the free user layers 8..31 in the order the program first names them.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
        };
        private static int nextUserLayer = 8;

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (layers)
            {
                if (!layers.TryGetValue(layerName, out int layer))
                {
                    if (nextUserLayer > 31) return -1;
                    layer = nextUserLayer++;
                    layers[layerName] = layer;
                }
                return layer;
            }
        }
    }
}
