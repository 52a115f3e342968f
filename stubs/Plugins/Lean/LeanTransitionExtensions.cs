// Stand-in for Lean Transition's DelayTransition extension (Lean.Transition): it returns the target so that calls
// chain on it. Its delay holds back only Lean transitions begun on the target after it; the program chains
// DOTween tweens on the result, which it does not hold back, and begins no Lean transition there.
using UnityEngine;

namespace Lean.Transition
{
    public static class LeanTransitionExtensions
    {
        public static T DelayTransition<T>(this T target, float duration) where T : Component
        {
            return target;
        }
    }
}
