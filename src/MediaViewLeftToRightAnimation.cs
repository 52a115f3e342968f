/*
 * Slides an element horizontally. An entering element starts at x = 2 × Screen.width, or x =
 * -Screen.width when reversed, and moves to its first recorded local x. An outgoing element moves
 * to x = -Screen.width, or 2 × Screen.width when reversed. It works out its own destroying flag in
 * ResetAnimation instead of reading Destroying.
 */
using UnityEngine;
using DG.Tweening;

public class MediaViewLeftToRightAnimation : AnimationTransformBehaviour
{

    private Vector3 beginPos = new Vector3(-1, -1, -1);
    private bool destroying;
    private float TargetX;


    public override Sequence RunAnimation(Transform target, float time)
    {
        Sequence s = NewSequence();

        s.Append(target.DOLocalMoveX(TargetX, time));

        // Adds a completion callback that destroys the object when this component found more than
        // one animation component.
        if (destroying)
            s.OnComplete(OnAnimationCompleted);

        return s;
    }

    public override void ResetAnimation(Transform target)
    {
        // Copies Reverse to all animation components and counts them, as Setup does, but keeps the
        // result in its private flag.
        var behaviours = target.GetComponents<AnimationTransformBehaviour>();
        foreach (var b in behaviours)
        {
            b.Reverse = Reverse;
        }
        destroying = behaviours.Length > 1;
        if (destroying)
        {
            if (Reverse)
            {
                TargetX = Screen.width * 2;
            }
            else
            {
                TargetX = -Screen.width;
            }
            return;
        }

        if (beginPos == Vector3.one * -1)
        {
            beginPos = target.localPosition;
        }
        if (Reverse)
        {
            target.localPosition = new Vector3(-Screen.width, target.localPosition.y);
            TargetX = beginPos.x;
        }
        else
        {
            target.localPosition = new Vector2(Screen.width * 2, target.localPosition.y);
            TargetX = beginPos.x;
        }
    }
}
