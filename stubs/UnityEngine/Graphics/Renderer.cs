// Stand-in for the Unity engine's Renderer: keeps its materials (instancing them per renderer on
// first access to material/materials, as the engine does), enabled state, sorting order and world
// bounds. Nothing is drawn; isVisible tells whether the bounds lie inside an enabled camera's view.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];
        private bool[] m_Instanced = new bool[0];
        // Which renderer the instance flags belong to: a copy made by Instantiate shares the
        // original's material instances and makes its own on first access, as in the engine.
        private int m_InstancedBy;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set => sharedMaterials = new[] { value };
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                m_Instanced = new bool[m_Materials.Length];
                m_InstancedBy = GetInstanceID();
            }
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) return null;
                Instance(0);
                return m_Materials[0];
            }
            set
            {
                sharedMaterial = value;
                m_Instanced[0] = true;
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Instance(i);
                return (Material[])m_Materials.Clone();
            }
            set
            {
                sharedMaterials = value;
                for (int i = 0; i < m_Instanced.Length; i++) m_Instanced[i] = true;
            }
        }

        private void Instance(int i)
        {
            if (m_InstancedBy != GetInstanceID())
            {
                m_Instanced = new bool[m_Materials.Length];
                m_InstancedBy = GetInstanceID();
            }
            if (m_Instanced[i] || m_Materials[i] == null) return;
            // The arrays may be shared with the object this one was copied from.
            m_Materials = (Material[])m_Materials.Clone();
            m_Instanced = (bool[])m_Instanced.Clone();
            m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
            m_Instanced[i] = true;
        }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                foreach (var camera in Camera.allCameras)
                {
                    if (GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(camera), bounds)) return true;
                }
                return false;
            }
        }

        // World axis-aligned bounds of local bounds under this object's transform.
        internal Bounds LocalToWorld(Bounds local)
        {
            Vector3 min = local.min, max = local.max;
            Bounds result = new Bounds(transform.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                var corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                result.Encapsulate(transform.TransformPoint(corner));
            }
            return result;
        }
    }
}
