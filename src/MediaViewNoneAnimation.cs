/*
 * Adds no motion: RunAnimation returns an empty sequence and ResetAnimation leaves the transform
 * as it is.
 */
using UnityEngine;
using DG.Tweening;

public class MediaViewNoneAnimation : AnimationTransformBehaviour
{
    public override Sequence RunAnimation(Transform target, float time)
    {
        Sequence s = NewSequence();

        return s;
    }


    public override void ResetAnimation(Transform target)
    {
    }

}
