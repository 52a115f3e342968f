/*
 * Changes single components of a transform's world or local position and keeps the others. It can
 * also place a transform on the ground plane from a 2D point: 2D x goes to x, 2D y goes to z, and
 * the height is kept.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static void SetLocalPlanarPosition(this Transform t, Vector2 localPosition)
    {
        // 2D y goes to z, so (3,4) with a local height of 2 gives (3,2,4).
        t.localPosition = new Vector3(localPosition.x, t.localPosition.y, localPosition.y);
    }

    public static void SetPlanarPosition(this Transform t, Vector2 position)
    {
        t.position = new Vector3(position.x, t.position.y, position.y);
    }

    /// <summary>
    /// Position is returned as a struct copy, so a whole new vector must be assigned; changing one
    /// field of the copy would have no effect.
    /// </summary>
    public static void SetX(this Transform t, float x)
    {
        t.position = new Vector3(x, t.position.y, t.position.z);
    }

    public static void SetY(this Transform t, float y)
    {
        t.position = new Vector3(t.position.x, y, t.position.z);
    }

    public static void SetZ(this Transform t, float z)
    {
        t.position = new Vector3(t.position.x, t.position.y, z);
    }

    public static void SetLocalX(this Transform t, float x)
    {
        t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z);
    }

    public static void SetLocalY(this Transform t, float y)
    {
        t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z);
    }

    public static void SetLocalZ(this Transform t, float z)
    {
        t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, z);
    }
}
