/*
 * Drops an entering element from y = Screen.height to its local y at reset, with a bounce ease, or
 * raises it from y = -Screen.height when reversed. An outgoing element moves to y =
 * -Screen.height, or Screen.height when reversed.
 */
using UnityEngine;
using DG.Tweening;

public class MediaViewFallAnimation : AnimationTransformBehaviour
{
    /// <summary>
    /// Public, but ResetAnimation overwrites it before every run.
    /// </summary>
    public float TargetY;

    public override Sequence RunAnimation(Transform target, float time)
    {
        Sequence s = NewSequence();

        s.Append(target.DOLocalMoveY(TargetY, time).SetEase(Ease.OutBounce));
        return s;
    }

    public override void ResetAnimation(Transform target)
    {
        if (Destroying)
        {
            if (!Reverse)
            {
                TargetY = -Screen.height;
            }
            else
            {
                TargetY = Screen.height;
            }
            return;
        }
        if (!Reverse)
        {
            // The target is read again on each reset rather than cached, so it is wherever the
            // element sits at that moment.
            TargetY = target.transform.localPosition.y;
            target.transform.localPosition = new Vector3(target.transform.localPosition.x, Screen.height, target.transform.localPosition.z);
        }
        else
        {
            TargetY = target.transform.localPosition.y;
            target.transform.localPosition = new Vector3(target.transform.localPosition.x, -Screen.height, target.transform.localPosition.z);
        }
    }

}
