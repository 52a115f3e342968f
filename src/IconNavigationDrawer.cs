/*
 * Base for one icon category. It loads every sprite under a Resources path the first time the
 * sprites are needed and draws them as clickable 80x80 cells in a scrolling grid. A click reports
 * the sprite's name, its index in the loaded array and the category through the delegate given at
 * construction, and IconLoader.GetSprite later uses that same index to find the sprite again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;
using Object = UnityEngine.Object;

public abstract class IconNavigationDrawer : INavigationMenuDrawer
{
    private readonly string Path;
    private Sprite[] icons;

    public Sprite[] Icons
    {
        get
        {
            // The sprites load once, on first access, and their order sets CategoryIndex, so
            // stored indices only stay valid while the resources at this path stay the same.
            if (icons == null)
            {
                icons = Resources.LoadAll<Sprite>(Path);
            }

            return icons;
        }
    }

    public abstract string GetTitle();
    public abstract IconCategory GetCategory();

    public IconNavigationDrawer(string iconResourcePath, IconClickedDelegate onIconClicked)
    {
        Path = iconResourcePath;
        this.onIconClicked = onIconClicked;
    }

    private event IconClickedDelegate onIconClicked;

    public void Draw(IInspectCreator creator, IInspectDrawTarget target)
    {
        var gridLayout = creator.Create<InspectScrollView>(target).Add<InspectGridLayout>();
        gridLayout.GridLayout.cellSize = new Vector2(80, 80);
        for (var i = 0; i < Icons.Length; i++)
        {
            var inspectImage = gridLayout.Add<InspectImage>();
            inspectImage.Set(Icons[i]);
            // The loop variable is copied so that each click handler captures its own index rather
            // than the final value of i.
            var cachedIndex = i;
            inspectImage.OnClick.AddListener(() =>
            {
                onIconClicked?.Invoke(new IconData()
                {
                    IconName = Icons[cachedIndex].name,
                    CategoryIndex = cachedIndex,
                    Category = GetCategory()
                });
            });
        }
    }
}
