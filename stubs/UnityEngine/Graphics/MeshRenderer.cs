// Stand-in for the Unity engine's MeshRenderer: a Renderer whose bounds are those of the mesh in
// the MeshFilter beside it. Nothing is drawn.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                if (filter == null || filter.sharedMesh == null) return base.bounds;
                return LocalToWorld(filter.sharedMesh.bounds);
            }
        }
    }
}
