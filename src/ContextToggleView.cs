/*
 * Context-menu row with a toggle that reports to a ToggleContextMenuController. Both user toggling
 * and the trigger button call OnNotifyContextValueChanged with this view, and ToggleValue exposes
 * the toggle state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContextToggleView:MonoBehaviour
{
    public bool ToggleValue
    {
        get => Toggle.isOn;
        // Setting the value skips onValueChanged, so code-driven updates do not notify the
        // controller.
        set => SetToggle(value);
    }
    
    [SerializeField] private ToggleContextMenuController ContextController;
    
    [SerializeField] private Toggle Toggle;
    [SerializeField] private Button ToggleTriggerButton;

    public void Start()
    {
        //Setup the Stuff
        Setup();
    }

    private void Setup()
    {
        // Listeners are added in Start, so notifications begin only after Start has run.
        Toggle.onValueChanged.AddListener(OnToggleValueChanged_EventHandler);
        
        ToggleTriggerButton.onClick.AddListener((() =>
        {
            // The handler ignores this argument; the controller receives only this view.
            OnToggleValueChanged_EventHandler(false);
        }));
    }

    private void OnToggleValueChanged_EventHandler(bool value)
    {
        ContextController.OnNotifyContextValueChanged(this);
    }

    public void OnDestroy()
    {
        Toggle.onValueChanged.RemoveListener(OnToggleValueChanged_EventHandler);
    }

    private void SetToggle(bool value)
    {
        Toggle.SetIsOnWithoutNotify(value);
    }

}
