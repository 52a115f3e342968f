/*
 * Scene references used by the navigation inspector: the content area, the menu item parent, the
 * item template and the toggle group.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class NavigationView
{
    #region Fields

    public Transform Content;
    public Transform MenuItemContent;
    public NavigationMenuView MenuItemView;
    public ToggleGroup MenuItemToggleGroup;

    #endregion
}
