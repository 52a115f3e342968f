/*
 * A map selection animation that does nothing: RunAnimation returns a null sequence and
 * ResetAnimation leaves the target unchanged.
 */
using AnimationCore.Behaviour;
using DG.Tweening;
using UnityEngine;

public class MapSelectionAnimator : AnimationBehaviour<RectTransform>
{
    public override Sequence RunAnimation(RectTransform target, float time)
    {
        return default;
    }

    public override void ResetAnimation(RectTransform target)
    {
    }
}
