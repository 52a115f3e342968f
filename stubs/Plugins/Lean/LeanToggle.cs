// Stand-in for Lean GUI's LeanToggle (Lean.Gui): an on/off state that raises OnOn when turned on and OnOff when
// turned off (nothing when it is already in that state).
using UnityEngine;
using UnityEngine.Events;

namespace Lean.Gui
{
    public class LeanToggle : MonoBehaviour
    {
        [SerializeField] private bool on;
        [SerializeField] private UnityEvent onOn = new UnityEvent();
        [SerializeField] private UnityEvent onOff = new UnityEvent();

        public bool On
        {
            get => on;
            set => Set(value);
        }

        public void Set(bool value)
        {
            if (value)
            {
                TurnOn();
            }
            else
            {
                TurnOff();
            }
        }

        public void TurnOn()
        {
            if (on) return;
            on = true;
            onOn.Invoke();
        }

        public void TurnOff()
        {
            if (!on) return;
            on = false;
            onOff.Invoke();
        }
    }
}
