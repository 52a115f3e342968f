/*
 * Inspector with a side menu. ApplyData creates one toggle item per drawer in a shared toggle
 * group, and a toggle change clears the content area and lets that item's drawer draw into it.
 * EnsureValidState can switch a toggle on, which runs that same path, so content may be drawn
 * during ApplyData.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InspectNavigation : ViewContextController<InspectNavigationData>, IInspectDrawTarget
{
    #region Fields

    [SerializeField] private NavigationView View;

    #endregion

    #region Properties

    public Transform MenuItemContent => View.MenuItemContent;
    public NavigationMenuView MenuItemTemplate => View.MenuItemView;
    public ToggleGroup MenuItemToggleGroup => View.MenuItemToggleGroup;

    /// <summary>
    ///     The area will contain draw content
    /// </summary>
    public Transform Content => View.Content;

    #endregion

    #region Overrides of ViewContextController<InspectNavigationData>

    /// <summary>
    ///     Apply data to views. That means here is assigning the required parameter to good places
    /// </summary>
    /// <param name="data"></param>
    public override void ApplyData(InspectNavigationData data)
    {
        foreach (var drawer in data.Drawers) CreateNavigationMenu(drawer);

        MenuItemToggleGroup.EnsureValidState();
        // Makes the content's children stretch to fill its height.
        var verticalLayoutGroup = Content.gameObject.GetComponent<VerticalLayoutGroup>();
        verticalLayoutGroup.childForceExpandHeight = true;
    }

    #endregion

    public void Clear()
    {
        // Destroy takes effect at the end of the frame, so childCount stays the same while the
        // loop runs and every child is removed.
        for (var i = 0; i < Content.childCount; i++) Destroy(Content.GetChild(i).gameObject);
    }

    public void CreateNavigationMenu(INavigationMenuDrawer drawer)
    {
        var menuView = Instantiate(MenuItemTemplate, MenuItemContent);
        menuView.ApplyData(drawer, MenuItemToggleGroup);
        menuView.OnToggleChanged.AddListener(OnValueChanged);
    }

    /// <summary>
    /// The bool is not checked, so a toggle turning off also clears the content and draws its
    /// drawer.
    /// </summary>
    private void OnValueChanged(INavigationMenuDrawer drawer, bool onMenuChanged)
    {
        Clear();
        if (drawer != null)
            drawer.Draw(RuntimeInspectEditor.Instance, this);
    }
}

[Serializable]
public class InspectNavigationData
{
    #region Fields

    public INavigationMenuDrawer[] Drawers;

    #endregion
}
