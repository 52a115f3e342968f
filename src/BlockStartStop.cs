/*
 * Shows the collider image only while this transform has at least one child, and rechecks whenever
 * its children change.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockStartStop : MonoBehaviour
{
    public Image ColliderImage;
    void OnTransformChildrenChanged()
    {
        ColliderImage.enabled = transform.childCount > 0;
    }
}
