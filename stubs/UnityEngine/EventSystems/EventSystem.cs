// Stand-in for the Unity engine's EventSystem (UnityEngine.EventSystems): the current event system, the selected
// object (with select and deselect events) and raycasts. There is no input module: the host delivers pointer
// events with Player.Click/Drag and says what is under the pointer with Player.PointAt.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();
        private static readonly List<GameObject> s_PointedAt = new List<GameObject>();

        static EventSystem()
        {
            Player.Resetting += () =>
            {
                m_EventSystems.Clear();
                s_PointedAt.Clear();
            };
        }

        [System.NonSerialized] private GameObject m_CurrentSelected;
        [System.NonSerialized] private bool m_SelectionGuard;
        [System.NonSerialized] private BaseEventData m_DummyData;

        public static EventSystem current
        {
            get
            {
                m_EventSystems.RemoveAll(e => e == null);
                return m_EventSystems.Count > 0 ? m_EventSystems[0] : null;
            }
            set
            {
                int index = m_EventSystems.IndexOf(value);
                if (index >= 0)
                {
                    m_EventSystems.RemoveAt(index);
                    m_EventSystems.Insert(0, value);
                }
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public bool alreadySelecting
        {
            get { return m_SelectionGuard; }
        }

        private BaseEventData baseEventDataCache
        {
            get { return m_DummyData ?? (m_DummyData = new BaseEventData(this)); }
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                ExecuteEvents.Execute<IDeselectHandler>(m_CurrentSelected, h => h.OnDeselect(pointer));
                m_CurrentSelected = selected;
                ExecuteEvents.Execute<ISelectHandler>(m_CurrentSelected, h => h.OnSelect(pointer));
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, baseEventDataCache);
        }

        /// <summary>
        /// Unity asks every raycaster module and sorts their hits; this stub lists the host's
        /// pointed objects instead, so one with no BaseRaycaster among its parents still appears,
        /// with a null module.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (GameObject hit in PointedAt())
            {
                raycastResults.Add(new RaycastResult
                {
                    gameObject = hit,
                    module = hit.GetComponentInParent<BaseRaycaster>()
                });
            }
        }

        /// <summary>
        /// Unity answers false when there is no input module; here it is true whenever a pointed
        /// object is still active and not hidden by a CanvasGroup.
        /// </summary>
        public bool IsPointerOverGameObject()
        {
            return PointedAt().Count > 0;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!m_EventSystems.Contains(this)) m_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            m_EventSystems.Remove(this);
            base.OnDisable();
        }

        internal static void SetPointedAt(GameObject[] hits)
        {
            s_PointedAt.Clear();
            if (hits != null) s_PointedAt.AddRange(hits);
        }

        // The pointed objects that still exist and are active, front-most first.
        internal static List<GameObject> PointedAt()
        {
            var result = new List<GameObject>();
            foreach (GameObject hit in s_PointedAt)
                if (hit != null && hit.activeInHierarchy && ExecuteEvents.BlocksRaycasts(hit)) result.Add(hit);
            return result;
        }
    }
}
