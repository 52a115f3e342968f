using UnityEngine;
using UnityEngine.Events;

namespace Altevel.MetropolisConnect.UnityEvents
{
    /// <summary>
    /// Fires Int Event for no serializible Unity Events on Inspector.
    /// </summary>
    [System.Serializable]
    public class IntUnityEvent : UnityEvent<int> { }

    /// <summary>
    /// Fires String Event for no serializible Unity Events on Inspector.
    /// </summary>
    [System.Serializable]
    public class StringUnityEvent : UnityEvent<string> { }

    /// <summary>
    /// Fires Bool Event for no serializible Unity Events on Inspector.
    /// </summary>
    [System.Serializable]
    public class BoolUnityEvent : UnityEvent<bool> { }

    /// <summary>
    /// Fires Color Event for no serializible Unity Events on Inspector.
    /// </summary>
    [System.Serializable]
    public class ColorUnityEvent : UnityEvent<Color> { }

    /// <summary>
    /// Fires MediaBoxData Event for no serializible Unity Events on Inspector.
    /// </summary>
    [System.Serializable]
    public class MediaUnityEvent : UnityEvent<MediaBoxData> { }

    /// <summary>
    /// Fires UnityEventInputKey Event for no serializible Unity Events on Inspector.
    /// </summary>
    [System.Serializable]
    public class UnityEventInputKey : UnityEvent<KeyCode> {}

    /// <summary>
    /// Fires XFile Event for no serializible Unity Events on Inspector.
    /// </summary>
    [System.Serializable]
    public class XFileEvent : UnityEvent<XFile> { }

}
