/*
 * Deactivates an object at once, then queues it for destruction, which Unity carries out later in
 * the frame.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static void DisableAndDestroy(this GameObject obj)
    {
        obj.SetActive(false);
        Object.Destroy(obj);
    }
}
