/*
 * Static registry mapping a target name to a Transform, filled by InspectWindowTargetLocation.
 * Lookups return either the Transform or its local position, together with a found flag.
 */
using System.Collections.Generic;
using UnityEngine;

public static class InspectWindowUtils
{
    private static readonly Dictionary<string, Transform> targetLocations = new Dictionary<string, Transform>();

    public static void AddTargetLocation(string targetName, Transform localPosition)
    {
        // Dictionary.Add throws ArgumentException if the name is already registered.
        targetLocations.Add(targetName, localPosition);
    }

    public static void RemoveTargetLocation(string targetName)
    {
        targetLocations.Remove(targetName);
    }

    public static bool GetTargetTransform(string name, out Transform position)
    {
        if (targetLocations.TryGetValue(name, out var transformPosition))
        {
            position = transformPosition;
            return true;
        }

        position = null;
        return false;
    }

    public static bool GetTargetLocation(string name, out Vector3 position)
    {
        if (targetLocations.TryGetValue(name, out var transformPosition))
        {
            // Returns the local position, relative to the target's parent, not the world position;
            // on a miss the out value is Vector3.zero.
            position = transformPosition.localPosition;
            return true;
        }

        position = default;
        return false;
    }
}
