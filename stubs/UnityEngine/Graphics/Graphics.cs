// Stand-in for the Unity engine's Graphics: CopyTexture copies the real pixels; draw calls draw
// nothing (there is no screen), after checking their arguments as the engine does.
using System;

namespace UnityEngine
{
    public static class Graphics
    {
        // Whole-texture copy. The engine needs equal sizes; on a mismatch it logs and copies nothing.
        public static void CopyTexture(Texture src, Texture dst)
        {
            if (src == null || dst == null) throw new ArgumentNullException(src == null ? "src" : "dst");
            if (src.width != dst.width || src.height != dst.height)
            {
                Debug.LogError("Graphics.CopyTexture called with mismatching texture sizes (src " + src.width + "x" + src.height + " dst " + dst.width + "x" + dst.height + ")");
                return;
            }
            if (src is Texture2D source && dst is Texture2D destination)
            {
                destination.CopyPixelsFrom(source);
            }
        }

        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices, int count)
        {
            if (mesh == null) throw new ArgumentNullException(nameof(mesh));
            if (material == null) throw new ArgumentNullException(nameof(material));
            if (matrices == null) throw new ArgumentNullException(nameof(matrices));
            if (count < 0 || count > Math.Min(1023, matrices.Length))
                throw new ArgumentOutOfRangeException(nameof(count), "Count must be in the range of 0 to 1023 and not exceed the matrices length.");
        }
    }
}
