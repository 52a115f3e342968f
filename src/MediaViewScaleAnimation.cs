/*
 * Grows an entering element from zero scale to 1 and shrinks an outgoing one to 0; Reverse has no
 * effect.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class MediaViewScaleAnimation : AnimationTransformBehaviour
{
    [NonSerialized]
    public float targetScale;

    public override Sequence RunAnimation(Transform target, float time)
    {
        Sequence s = NewSequence();
        s.Append(target.DOScale(targetScale, time));
        return s;
    }

    public override void ResetAnimation(Transform target)
    {
        if(Destroying)
        {
            targetScale = 0;
            return;
        }
        // Uses the component's own transform, which is the target because MediaViewAnimation adds
        // this component to the animated object.
        transform.localScale = Vector3.zero;
        targetScale = 1;
    }
}
