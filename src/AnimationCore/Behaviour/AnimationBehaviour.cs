using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace AnimationCore.Behaviour
{
    /// <summary>
    /// Base of the animation components. The animation plays on the component of type T on the same
    /// object: on Start, on enable or some seconds after Start, as the flags say, or when RunAnimation()
    /// is called.
    /// </summary>
    public abstract class AnimationBehaviour<T> : MonoBehaviour, IAnimatable<T> where T : Component
    {
        public bool PlayOnStart;
        public bool PlayOnEnabled;
        public bool PlayAfterSeconds;
        public float Seconds;
        public float Duration = 1f;

        private Sequence sequence;

        public abstract Sequence RunAnimation(T target, float time);
        public abstract void ResetAnimation(T target);

        /// <summary>
        /// Resets the target and plays the animation over Duration seconds.
        /// </summary>
        public Sequence RunAnimation()
        {
            T target = GetComponent<T>();
            ResetAnimation(target);
            return RunAnimation(target, Duration);
        }

        /// <summary>
        /// Kills the sequence this component started before, so two never run at once.
        /// </summary>
        protected Sequence NewSequence()
        {
            if (sequence != null)
            {
                sequence.Kill();
            }
            sequence = DOTween.Sequence();
            return sequence;
        }

        protected virtual void Start()
        {
            if (PlayOnStart)
            {
                RunAnimation();
            }
            if (PlayAfterSeconds)
            {
                StartCoroutine(RunAfterSeconds());
            }
        }

        protected virtual void OnEnable()
        {
            if (PlayOnEnabled)
            {
                RunAnimation();
            }
        }

        private IEnumerator RunAfterSeconds()
        {
            yield return new WaitForSeconds(Seconds);
            RunAnimation();
        }
    }
}
