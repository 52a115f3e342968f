/*
 * Holds the drawer behind one navigation menu entry.
 */
using UnityEngine;
using Slider = UnityEngine.UI.Slider;

[SerializeField]
public class NavigationMenu
{
    #region Fields

    public INavigationMenuDrawer Drawer;

    #endregion
}
