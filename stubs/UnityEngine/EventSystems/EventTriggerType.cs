// Stand-in for the Unity engine's EventTriggerType (UnityEngine.EventSystems), with the engine's values.
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        Drop = 6,
        Select = 9,
        Deselect = 10,
        BeginDrag = 13,
        EndDrag = 14
    }
}
