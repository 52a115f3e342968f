// Stand-in for the Unity engine's Material: keeps the colours, floats, vectors and textures set on
// it, by property id, as the engine does. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<int, Color> colors = new Dictionary<int, Color>();
        private Dictionary<int, float> floats = new Dictionary<int, float>();
        private Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        private Dictionary<int, Texture> textures = new Dictionary<int, Texture>();

        private static readonly int ColorId = Shader.PropertyToID("_Color");
        private static readonly int MainTexId = Shader.PropertyToID("_MainTex");

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        // Copies the source's shader and properties, as new Material(material) does.
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<int, Color>(source.colors);
            floats = new Dictionary<int, float>(source.floats);
            vectors = new Dictionary<int, Vector4>(source.vectors);
            textures = new Dictionary<int, Texture>(source.textures);
        }

        public Shader shader { get; set; }

        // Shaders default their main colour to white; so does an unset colour here.
        public Color color
        {
            get => colors.TryGetValue(ColorId, out var c) ? c : new Color(1f, 1f, 1f, 1f);
            set => SetColor(ColorId, value);
        }

        public Texture mainTexture
        {
            get => GetTexture(MainTexId);
            set => SetTexture(MainTexId, value);
        }

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => colors[nameID] = value;

        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out var f) ? f : 0f;

        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
        public void SetVector(int nameID, Vector4 value) => vectors[nameID] = value;
        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));
        public Vector4 GetVector(int nameID) => vectors.TryGetValue(nameID, out var v) ? v : new Vector4(0f, 0f, 0f, 0f);

        public void SetTexture(int nameID, Texture value) => textures[nameID] = value;
        public Texture GetTexture(int nameID) => textures.TryGetValue(nameID, out var t) ? t : null;
    }
}
