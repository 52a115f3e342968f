// Stand-in for the Unity engine's MeshFilter: holds the mesh a MeshRenderer shows. As in the engine,
// reading mesh gives this filter its own copy of a shared mesh.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        private Mesh m_SharedMesh;
        private bool m_OwnsMesh;

        public Mesh sharedMesh
        {
            get => m_SharedMesh;
            set { m_SharedMesh = value; m_OwnsMesh = false; }
        }

        public Mesh mesh
        {
            get
            {
                if (m_SharedMesh == null)
                {
                    m_SharedMesh = new Mesh();
                    m_OwnsMesh = true;
                }
                else if (!m_OwnsMesh)
                {
                    m_SharedMesh = new Mesh(m_SharedMesh) { name = m_SharedMesh.name + " Instance" };
                    m_OwnsMesh = true;
                }
                return m_SharedMesh;
            }
            set { m_SharedMesh = value; m_OwnsMesh = true; }
        }
    }
}
