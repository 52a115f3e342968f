using UnityEngine;

/// <summary>
/// Base of the modal dialogs. While any of them is open, Count is above zero and the map ignores
/// its input.
/// </summary>
public class RayBlocker : MonoBehaviour
{
    public static int Count;

    protected virtual void OnEnable()
    {
        Count++;
    }

    protected virtual void OnDisable()
    {
        Count--;
    }
}
