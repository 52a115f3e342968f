/*
 * A parameterless UnityEvent made serialisable, so the Inspector can show and wire it.
 */
using UnityEngine.Events;

[System.Serializable]
public class OnClick : UnityEvent { }
