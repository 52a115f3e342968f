/*
 * A concrete, serializable UnityEvent of IconData, so Unity can store its listeners.
 */
using UnityEngine.Events;

[System.Serializable]
public class IconDataEvent : UnityEvent<IconData> { }
