// Stand-in for the Unity engine's RenderTexture: a GPU render target. Nothing renders into it here,
// so its content is blank (opaque black); it keeps its size and format, and RenderTexture.active
// is what Texture2D.ReadPixels reads from.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        static RenderTexture()
        {
            StandIn.Player.Resetting += () => active = null;
        }

        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            this.width = width;
            this.height = height;
        }

        // Frees the GPU copy in the engine; there is none here, and the texture stays usable.
        public void Release() { }
    }
}
