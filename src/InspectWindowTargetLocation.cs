/*
 * Registers its transform under TargetName in InspectWindowUtils on Start and removes it on
 * destroy. Both happen only when the name is non-empty and the object itself is active.
 */
using UnityEngine;

public class InspectWindowTargetLocation : MonoBehaviour
{
    public string TargetName;

    private void Start()
    {
        if (TargetIsValid())
        {
            // If two active objects share a name, Dictionary.Add throws on the second.
            InspectWindowUtils.AddTargetLocation(TargetName, transform);
        }
    }

    private void OnDestroy()
    {
        if (TargetIsValid())
        {
            InspectWindowUtils.RemoveTargetLocation(TargetName);
        }
    } 

    private bool TargetIsValid()
    {
        return !string.IsNullOrEmpty(TargetName) && gameObject.activeSelf;
    }
}
