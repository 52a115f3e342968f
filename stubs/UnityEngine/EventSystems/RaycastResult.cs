// Stand-in for the Unity engine's RaycastResult (UnityEngine.EventSystems): one object under the pointer and the
// raycaster that found it.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        private GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
            set { m_GameObject = value; }
        }

        public BaseRaycaster module;
    }
}
