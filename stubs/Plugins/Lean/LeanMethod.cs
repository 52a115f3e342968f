// Stand-in for Lean Transition's LeanMethod (Lean.Transition): the base of the transition components. Each one
// registers its transition in Register; BeginAllTransitions begins those of every active transition component on
// this object and its children.
using UnityEngine;

namespace Lean.Transition
{
    public abstract class LeanMethod : MonoBehaviour
    {
        public abstract void Register();

        public void BeginAllTransitions()
        {
            foreach (LeanMethod method in GetComponentsInChildren<LeanMethod>())
            {
                if (method.enabled) method.Register();
            }
        }
    }
}
