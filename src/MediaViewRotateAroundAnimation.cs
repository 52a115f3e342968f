/*
 * Turns an element about its local Y axis over 1.3 times the given time. An entering element
 * starts at -90°, or 90° when reversed, and rotates to 0°. An outgoing element rotates to -90° in
 * either direction.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class MediaViewRotateAroundAnimation : AnimationTransformBehaviour
{
    [NonSerialized]
    public float targetRotateY;

    public override Sequence RunAnimation(Transform target, float time)
    {
        Sequence s = NewSequence();
        Vector3 d = target.localEulerAngles;
        // Keeps the current X and Z angles and changes only Y.
        s.Append(target.DOLocalRotate(new Vector3(d.x, targetRotateY, d.z), time * 1.3f));
        return s;
    }

    public override void ResetAnimation(Transform target)
    {
        if(Destroying)
        {
            targetRotateY = -90;
            return;
        }
        int direction = Reverse ? 90 : -90;
        target.localEulerAngles = new Vector3(target.transform.localEulerAngles.x, direction, target.localEulerAngles.z);
        targetRotateY = 0;
    }

}
