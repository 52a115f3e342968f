/*
 * Moves an element vertically. An entering element starts at y = 2 × Screen.height, or y =
 * -Screen.height when reversed, and moves to its first recorded local y. An outgoing element moves
 * to y = -Screen.height, or 2 × Screen.height when reversed.
 */
using UnityEngine;
using DG.Tweening;

public class MediaViewFadeInAnimation : AnimationTransformBehaviour
{
    private Vector3 beginPos = new Vector3(-1, -1, -1);
    private float TargetY;

    public override Sequence RunAnimation(Transform target, float time)
    {
        Sequence s = NewSequence();

        s.Append(target.DOLocalMoveY(TargetY, time));
        return s;
    }

    public override void ResetAnimation(Transform target)
    {
        if (Destroying)
        {
            if (Reverse)
            {
                TargetY = Screen.height * 2;
            }
            else
            {
                TargetY = -Screen.height;
            }
            return;
        }

        // The (-1, -1, -1) sentinel marks beginPos as not yet recorded; after the first reset the
        // recorded y is reused.
        if (beginPos == Vector3.one * -1)
        {
            beginPos = target.localPosition;
        }
        if (Reverse)
        {
            target.localPosition = new Vector3(target.localPosition.x, -Screen.height);
            TargetY = beginPos.y;
        }
        else
        {
            target.localPosition = new Vector2(target.localPosition.x, Screen.height * 2);
            TargetY = beginPos.y;
        }
    }

}
