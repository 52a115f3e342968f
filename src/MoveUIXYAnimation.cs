/*
 * Tweens a RectTransform's anchored position with DOTween, within the AnimationBehaviour
 * framework. The inspector attributes hide each axis's fields while the other axis is selected. If
 * both flags are set in code, the X tween runs first and the Y tween is appended after it. When no
 * automatic play option is set, Awake subscribes to scene changes so that the first change plays
 * the animation once.
 */
using AnimationCore.Behaviour;
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

public class MoveUIXYAnimation : AnimationBehaviour<RectTransform>
{
    [HideIf("MoveY")]
    public bool MoveX = true;
    [HideIf("MoveX")]
    public bool MoveY;
    [HideIf("MoveY"), ShowIf("MoveX")]
    public float EndX;
    [HideIf("MoveY"), ShowIf("MoveX")]
    public float BeginX;
    [HideIf("MoveX"), ShowIf("MoveY")]
    public float BeginY;
    [HideIf("MoveX"), ShowIf("MoveY")]
    public float EndY;

    private bool firstChanged;

    /// <summary>
    /// Only the End values are tweened here, and the Begin values are applied by ResetAnimation.
    /// With both axes on, each tween lasts time, so the sequence lasts twice as long.
    /// </summary>
    public override Sequence RunAnimation(RectTransform target, float time)
    {
       

        var sequence = NewSequence();

        if (MoveX)
        {
            sequence.Append(target.DOAnchorPosX(EndX, time));
        }
        if (MoveY)
        {
            sequence.Append(target.DOAnchorPosY(EndY, time));
        }

        return sequence;
    }

    public override void ResetAnimation(RectTransform target)
    {
        // Only the animated axis is reset to its Begin value; the other axis keeps its
        // current position.
        var position = target.anchoredPosition;
        if (MoveX) position.x = BeginX;
        if (MoveY) position.y = BeginY;
        target.anchoredPosition = position;
    }

    public void Awake()
    {
        if (!PlayAfterSeconds && !PlayOnEnabled && !PlayOnStart)
            EventManager.OnSceneChanged += OnSceneChanged_EventHandler;
    }
    public void OnDestroy()
    {
        EventManager.OnSceneChanged -= OnSceneChanged_EventHandler;
    }

    private void OnSceneChanged_EventHandler()
    {
        // Later scene changes are ignored, so the animation plays only on the first one.
        if (firstChanged)
            return;

        firstChanged = true;
        RunAnimation();
    }
}
