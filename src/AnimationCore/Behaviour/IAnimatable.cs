/*
 * Contract for animating a Component target as a DOTween Sequence over a given time, and for
 * resetting that target.
 */
using DG.Tweening;
using UnityEngine;

namespace AnimationCore.Behaviour
{
    public interface IAnimatable<T> where T : Component
    {
        Sequence RunAnimation(T target, float time);
        void ResetAnimation(T target);
    }
}
