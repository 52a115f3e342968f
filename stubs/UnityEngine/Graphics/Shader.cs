// Stand-in for the Unity engine's Shader: property names map to stable ids, as in the engine.
// Nothing is compiled or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        private Shader() { }

        // The project's shaders are not here; a name stands for the shader of that name, one
        // object per name.
        public static Shader Find(string name)
        {
            lock (shaders)
            {
                if (!shaders.TryGetValue(name, out Shader shader))
                {
                    shader = new Shader { name = name };
                    shaders[name] = shader;
                }
                return shader;
            }
        }

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id))
                {
                    id = ids.Count + 1;
                    ids[name] = id;
                    names[id] = name;
                }
                return id;
            }
        }

    }
}
