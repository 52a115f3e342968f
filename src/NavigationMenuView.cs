/*
 * One navigation menu item. ApplyData shows the drawer's title, puts the toggle in the given group
 * and re-raises the toggle's changes as OnToggleChanged with the drawer and the new state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NavigationMenuEvent : UnityEvent<INavigationMenuDrawer, bool>
{
}

public class NavigationMenuView : MonoBehaviour
{
    #region Fields

    [SerializeField] private TMP_Text NameLabel;
    [SerializeField] private Toggle MenuToggle;
    public NavigationMenuEvent OnToggleChanged = new NavigationMenuEvent();

    #endregion

    public void ApplyData(INavigationMenuDrawer drawer, ToggleGroup group)
    {
        NameLabel.text = drawer.GetTitle();
        MenuToggle.group = group;
        // Removing earlier runtime listeners first keeps a single forwarding listener when data is
        // applied again.
        MenuToggle.onValueChanged.RemoveAllListeners();
        MenuToggle.onValueChanged.AddListener(b => { OnToggleChanged?.Invoke(drawer, b); });
    }
}
