// Stand-in for the Unity engine's BaseEventData (UnityEngine.EventSystems): the data handed to event handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }
}
