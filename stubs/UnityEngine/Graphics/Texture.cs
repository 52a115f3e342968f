// Stand-in for the Unity engine's Texture: the size and sampling settings every texture shares.
// Nothing is drawn; subclasses hold the real pixel data.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected Texture() { }

        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }
}
