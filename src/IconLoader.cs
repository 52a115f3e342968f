/*
 * Offers a picker window of icon categories and turns saved icon references back into sprites. The
 * constructor builds one drawer per category, and every drawer is wired to the same private
 * handler, so a click in any category is raised again through the public OnIconSelected event.
 * Show opens the window and hands it the drawers as navigation data, Hide closes it, and IsOn
 * reports whether a window is currently held. GetSprite does not need the window: it matches an
 * IconData's category against the drawers and indexes into that drawer's sprites.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IconLoader
{
    private InspectWindow _window;
    private readonly List<IconNavigationDrawer> _drawers = new List<IconNavigationDrawer>();

    private InspectNavigationData CreateInspectNavigationData()
    {
        var data = new InspectNavigationData();

        // The drawers are copied to an array, so a drawer added to the list later does not reach a
        // navigation that is already built.
        var drawers = _drawers.ToArray();

        data.Drawers = drawers;

        return data;
    }


    public bool IsOn => _window != null;

    public IconLoader()
    {
        _drawers.Add(new ShapeIconDrawer(OnIconSelected_EventHandler));
        _drawers.Add(new VehiclesIconDrawer(OnIconSelected_EventHandler));
        _drawers.Add(new HumanIconDrawer(OnIconSelected_EventHandler));
        _drawers.Add(new PinIconDrawer(OnIconSelected_EventHandler));
        _drawers.Add(new EnvironmentIconDrawer(OnIconSelected_EventHandler));
        _drawers.Add(new BuildingsIconDrawer(OnIconSelected_EventHandler));
        _drawers.Add(new EducationIconDrawer(OnIconSelected_EventHandler));
        _drawers.Add(new ArtsIconDrawer(OnIconSelected_EventHandler));
        _drawers.Add(new AnimalsIconDrawer(OnIconSelected_EventHandler));
        _drawers.Add(new ActivitiesIconDrawer(OnIconSelected_EventHandler));
        _drawers.Add(new LettersIconDrawer(OnIconSelected_EventHandler));
        _drawers.Add(new FoodsIconDrawer(OnIconSelected_EventHandler));
        _drawers.Add(new MilitaryIconDrawer(OnIconSelected_EventHandler));
        _drawers.Add(new ObjectsIconDrawer(OnIconSelected_EventHandler));
        _drawers.Add(new WorkIconDrawer(OnIconSelected_EventHandler));
        _drawers.Add(new ScienceIconDrawer(OnIconSelected_EventHandler));
        _drawers.Add(new HealthIconDrawer(OnIconSelected_EventHandler));
    }

    public void Show()
    {
        _window = RuntimeInspectEditor.Instance.DrawWindow(STR.Icon);
        // The width is set to a fixed 850 right after the window is created, before its navigation
        // is added.
        _window.Width = 850;
        _window.Add<InspectNavigation>().ApplyData(CreateInspectNavigationData());
    }

    public void Hide()
    {
        if (_window != null)
        {
            _window.Exit();
            _window = null;
        }
    }

    /// <summary>
    /// The first drawer whose category matches wins, and with no match a transparent 1x1 sprite is
    /// returned. A bad index or a null argument throws, and the catch turns that into a logged
    /// error and the same transparent sprite, so callers always get a sprite back.
    /// </summary>
    public Sprite GetSprite(IconData data)
    {
        try
        {
            for (int i = 0; i < _drawers.Count; i++)
            {
                var drawer = _drawers[i];
                if (_drawers[i].GetCategory() == data.Category)
                {
                    return drawer.Icons[data.CategoryIndex];
                }
            }

            return RuntimeAssets.Instance.Transparent1X1;
        }
        catch (Exception e)
        {
            Debug.LogError("<b><color=red>Something wen't wrong while loading icon.</color></b>" + e);
            return RuntimeAssets.Instance.Transparent1X1;
        }
    }

    /// <summary>
    /// Every drawer calls this one handler, and the null check covers the public event field being
    /// set to null.
    /// </summary>
    private void OnIconSelected_EventHandler(IconData args)
    {
        OnIconSelected?.Invoke(args);
    }

    public IconDataEvent OnIconSelected = new IconDataEvent();
}
