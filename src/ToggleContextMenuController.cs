using System.Collections.Generic;
using UnityEngine;
using Altevel.MetropolisConnect.UnityEvents;

/// <summary>
/// A radio menu of ContextToggleView rows. Choosing a row turns the others off, reports the row's
/// 1-based index and hides the menu.
/// </summary>
public class ToggleContextMenuController : Single.SingletonBase<ToggleContextMenuController>
{
    public IntUnityEvent OnSelectionCompleted = new IntUnityEvent();

    [SerializeField] private List<ContextToggleView> Toggles = new List<ContextToggleView>();

    private void Awake()
    {
        // Cached here so Instance still finds the menu while it is hidden.
        instance = this;
    }

    /// <summary>
    /// Starts a new selection: drops the listeners of earlier openings, so only the last opener gets
    /// the choice, and turns on the row at the given 0-based index; any other value leaves every row off.
    /// </summary>
    public void Setup(int selected)
    {
        OnSelectionCompleted.RemoveAllListeners();
        for (int i = 0; i < Toggles.Count; i++)
        {
            Toggles[i].ToggleValue = i == selected;
        }
    }

    public void OnNotifyContextValueChanged(ContextToggleView changedToggle)
    {
        foreach (ContextToggleView toggle in Toggles)
        {
            toggle.ToggleValue = toggle == changedToggle;
        }

        OnSelectionCompleted.Invoke(Toggles.IndexOf(changedToggle) + 1);
        gameObject.SetActive(false);
    }
}
