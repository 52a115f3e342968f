// The host's UI side of the Unity engine stand-in (no counterpart in the engine): it plays the EventSystem's input
// module for the mouse. Click delivers pointer enter/exit, down, up and click to the handlers the engine would
// call (on the object, or its nearest parent that has one; enabled components of active objects; an object
// under a CanvasGroup that does not block raycasts cannot be hit);
// selection changes as a click makes it (a click elsewhere deselects a focused input field, ending its edit).
// TypeInto types into an InputField or TMP_InputField; PointAt says what lies under the pointer (what
// EventSystem.RaycastAll and the raycasters report); AddPersistentListener wires an event as the inspector does.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static partial class Player
    {
        // A click on the object at the mouse position: the pointer moves onto it (enter/exit; it stays there, as if
        // PointAt(target) unless PointAt already names it), then down, up and click. Nothing happens when the
        // object cannot be hit (inactive, or under a CanvasGroup that does not block raycasts).
        public static void Click(GameObject target) => Click(target, PointerEventData.InputButton.Left);

        public static void Click(GameObject target, PointerEventData.InputButton button)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (!PointerState.CanHit(target)) return;
            if (!EventSystem.PointedAt().Contains(target)) EventSystem.SetPointedAt(new[] { target });
            PointerEventData data = PointerState.Data(button);
            data.position = Input.mousePosition;
            PointerState.MoveOver(target, data.position);
            PointerState.Press(target, data);
            PointerState.Release(target, data);
        }

        // Types into the input field as a person does: it takes focus (which selects the whole text unless it is
        // focused already), each accepted character replaces the selection and raises onValueChanged, then Enter:
        // onSubmit (TMP_InputField) and end-edit. The field is found on the object or its children.
        public static void TypeInto(GameObject target, string text)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            TMP_InputField tmpField = target.GetComponentInChildren<TMP_InputField>(true);
            InputField field = target.GetComponentInChildren<InputField>(true);
            if (tmpField != null) tmpField.Type(text ?? "");
            else if (field != null) field.Type(text ?? "");
            else throw new ArgumentException(target.name + " has no InputField or TMP_InputField.");
        }

        // The objects under the pointer, front-most first: what EventSystem.RaycastAll and the raycasters
        // report and what IsPointerOverGameObject tests; the pointer enters the first one (exiting the last).
        public static void PointAt(params GameObject[] hits)
        {
            EventSystem.SetPointedAt(hits);
            List<GameObject> live = EventSystem.PointedAt();
            PointerEventData data = PointerState.Data(PointerEventData.InputButton.Left);
            PointerState.MoveOver(live.Count > 0 ? live[0] : null, data.position);
        }

        // Wires a listener as the inspector does (a persistent call: a method of a UnityEngine.Object, counted by
        // GetPersistentEventCount and copied by Instantiate onto the copied target).
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.AddPersistentCall(call);

        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) => unityEvent.AddPersistentCall(call);

        // A method without parameters on an event with one, as the inspector allows (called without the argument).
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction call) => unityEvent.AddPersistentCall(call);
    }

    // The input module's pointer state for the mouse: one PointerEventData per button, hover on the left one.
    internal static class PointerState
    {
        private const float kDoubleClickTime = 0.3f;
        private static readonly Dictionary<PointerEventData.InputButton, PointerEventData> s_Data =
            new Dictionary<PointerEventData.InputButton, PointerEventData>();

        static PointerState()
        {
            Player.Resetting += () => s_Data.Clear();
        }

        public static PointerEventData Data(PointerEventData.InputButton button)
        {
            if (!s_Data.TryGetValue(button, out PointerEventData data))
            {
                data = new PointerEventData(EventSystem.current) { button = button, pointerId = -1 - (int)button };
                s_Data[button] = data;
            }
            return data;
        }

        public static bool CanHit(GameObject go)
        {
            return go.activeInHierarchy && ExecuteEvents.BlocksRaycasts(go);
        }

        private static RaycastResult Raycast(GameObject go, Vector2 position)
        {
            return new RaycastResult
            {
                gameObject = go,
                module = go != null ? go.GetComponentInParent<BaseRaycaster>() : null
            };
        }

        // The engine's HandlePointerExitAndEnter: exit up to the common parent, enter down from it.
        public static void MoveOver(GameObject newEnterTarget, Vector2 position)
        {
            PointerEventData data = Data(PointerEventData.InputButton.Left);
            data.position = position;
            data.pointerCurrentRaycast = Raycast(newEnterTarget, position);
            if (newEnterTarget == null || data.pointerEnter == null)
            {
                foreach (GameObject hovered in data.hovered.ToArray())
                    ExecuteEvents.Execute<IPointerExitHandler>(hovered, h => h.OnPointerExit(data));
                data.hovered.Clear();
                if (newEnterTarget == null)
                {
                    data.pointerEnter = null;
                    return;
                }
            }
            if (data.pointerEnter == newEnterTarget) return;
            GameObject commonRoot = FindCommonRoot(data.pointerEnter, newEnterTarget);
            if (data.pointerEnter != null)
            {
                Transform t = data.pointerEnter.transform;
                while (t != null)
                {
                    if (commonRoot != null && commonRoot.transform == t) break;
                    ExecuteEvents.Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(data));
                    data.hovered.Remove(t.gameObject);
                    t = t.parent;
                }
            }
            data.pointerEnter = newEnterTarget;
            Transform e = newEnterTarget.transform;
            while (e != null && e.gameObject != commonRoot)
            {
                ExecuteEvents.Execute<IPointerEnterHandler>(e.gameObject, h => h.OnPointerEnter(data));
                data.hovered.Add(e.gameObject);
                e = e.parent;
            }
        }

        private static GameObject FindCommonRoot(GameObject g1, GameObject g2)
        {
            if (g1 == null || g2 == null) return null;
            for (Transform t1 = g1.transform; t1 != null; t1 = t1.parent)
                for (Transform t2 = g2.transform; t2 != null; t2 = t2.parent)
                    if (t1 == t2) return t1.gameObject;
            return null;
        }

        // The engine's press: deselect when the press lands outside the selected object, then pointer-down up
        // the hierarchy; the pressed object is the one that took it, or else the nearest click handler.
        public static void Press(GameObject currentOverGo, PointerEventData data)
        {
            data.eligibleForClick = true;
            data.delta = Vector2.zero;
            data.dragging = false;
            data.useDragThreshold = true;
            data.pressPosition = data.position;
            data.pointerPressRaycast = Raycast(currentOverGo, data.position);
            data.pointerCurrentRaycast = data.pointerPressRaycast;

            EventSystem eventSystem = EventSystem.current;
            if (eventSystem != null)
            {
                GameObject selectHandlerGO = ExecuteEvents.GetEventHandler<ISelectHandler>(currentOverGo);
                if (selectHandlerGO != eventSystem.currentSelectedGameObject) eventSystem.SetSelectedGameObject(null, data);
            }

            GameObject newPressed = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(currentOverGo, h => h.OnPointerDown(data));
            if (newPressed == null) newPressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);

            float time = Time.unscaledTime;
            if (newPressed == data.lastPress)
            {
                if (time - data.clickTime < kDoubleClickTime) ++data.clickCount;
                else data.clickCount = 1;
                data.clickTime = time;
            }
            else
            {
                data.clickCount = 1;
            }

            data.pointerPress = newPressed;
            data.rawPointerPress = currentOverGo;
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(currentOverGo);
        }

        // The engine's release: pointer-up on the pressed object, click if released over it; then the pointer
        // hovers what it is over.
        public static void Release(GameObject currentOverGo, PointerEventData data)
        {
            data.delta = Vector2.zero;
            ExecuteEvents.Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            GameObject pointerUpHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);
            if (data.pointerPress != null && data.pointerPress == pointerUpHandler && data.eligibleForClick)
                ExecuteEvents.Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            data.dragging = false;
            data.pointerDrag = null;
            if (data.button == PointerEventData.InputButton.Left && currentOverGo != data.pointerEnter)
                MoveOver(currentOverGo, data.position);
        }
    }
}
