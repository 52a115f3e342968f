/*
 * Slides an element horizontally. An entering element starts at x = -2 × Screen.width, or x =
 * Screen.width when reversed, and moves to its first recorded local x. An outgoing element moves
 * to x = Screen.width, or -2 × Screen.width when reversed.
 */
using UnityEngine;
using DG.Tweening;

public class MediaViewRightToLeftAnimation : AnimationTransformBehaviour
{

    private Vector3 beginPos = new Vector3(-1, -1, -1);
    private float TargetX;

    public override Sequence RunAnimation(Transform target, float time)
    {
        Sequence s = NewSequence();

        s.Append(target.DOLocalMoveX(TargetX, time));
        return s;
    }

    public override void ResetAnimation(Transform target)
    {
        if(Destroying)
        {
            if (Reverse)
            {
                TargetX = -Screen.width * 2;
            }
            else
            {
                TargetX = Screen.width;
            }
            return;
        }

        // The (-1, -1, -1) sentinel marks beginPos as not yet recorded; later resets reuse the
        // first captured x.
        if (beginPos == Vector3.one * -1)
        {
            beginPos = target.localPosition;
        }
        if (Reverse)
        {
            target.localPosition = new Vector3(Screen.width, target.localPosition.y);
            TargetX = beginPos.x;
        }
        else
        {
            target.localPosition = new Vector2(-Screen.width * 2, target.localPosition.y);
            TargetX = beginPos.x;
        }
    }

}
