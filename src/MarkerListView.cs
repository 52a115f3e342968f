/*
 * Lists the active scene's map markers as item views, with filter toggles and a select-all button.
 * UpdateView rebuilds every item from the scene, while Add and Remove change single items and
 * store each view on its marker data. Toggle i applies filters[i], which Start fills with the pin,
 * line and area tests. The toggle list must therefore be in that order and no longer than three.
 * Select-all marks only the items that are currently visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MarkerListView : Single.SingletonBase<MarkerListView>
{
    /// <summary>
    /// Rebuilt from scratch by UpdateView and kept in step by AddViewByMapMarkerData and
    /// RemoveViewByMapMarkerData.
    /// </summary>
    List<MarkerListItemView> _markerListItemViews = new List<MarkerListItemView>();

    [SerializeField]
    private MarkerListItemView MarkerListItemViewTemplate;
    [SerializeField]
    private Transform MarkerListItemViewContent;
    public Button SelectAllButton;
    void Start()
    {
        SelectAllButton.onClick.AddListener(SelectAllMarkers);

        filters.Add(PinFilter);
        filters.Add(LineFilter);
        filters.Add(AreaFilter);


        for (int i = 0; i < FilterToggles.Count; i++)
        {
            Toggle selectedFilterToggle = FilterToggles[i];

            // Copy of the loop index, so each listener captures its own toggle's index rather than
            // the final value of i.
            int idx = i;

            selectedFilterToggle.onValueChanged.AddListener(
                (b) =>
                {
                    // Turning a toggle on shows exactly the items its filter accepts, replacing
                    // whatever visibility the other toggles left.
                    if (b)
                    {
                        foreach (MarkerListItemView markerListItemView in _markerListItemViews)
                        {
                            markerListItemView.gameObject.SetActive(filters[idx](markerListItemView.MapMarkerData));
                        }
                    }
                    else
                    {
                        // Turning one off resets visibility only when every toggle is off; if
                        // another is still on, the items stay as they are.
                        if (FilterToggles.TrueForAll((t) => !t.isOn))
                        {
                            foreach (MarkerListItemView markerListItemView in _markerListItemViews)
                            {
                                markerListItemView.gameObject.SetActive(true);
                            }
                        }

                    }
                });
        }
    }

    void SelectAllMarkers()
    {
        var ei = SceneListView.ActiveScene.MapData.MapMarkers;
        ei.ForEach((it) =>
        {
            foreach (MarkerListItemView view in _markerListItemViews)
            {

                // Only items active in the hierarchy, meaning those passing the current filter
                // under an active list, get selected on both the data and the view.
                if (view.gameObject.activeInHierarchy && object.Equals(it, view.MapMarkerData))
                {
                    it.SetSelected(true);
                    view.SetSelection(true);
                }

            }

            // This call sits inside ForEach, so the selection module refreshes once per marker in
            // the scene.
            SingletonBase<GostergeSecimModulu>.Instance.onRefresh();
        });



    }
    /// <summary>
    /// Filled in Start in the order pin, line, area, and indexed in parallel with FilterToggles.
    /// </summary>
    List<Func<MapMarkerData, bool>> filters = new List<Func<MapMarkerData, bool>>();
    [SerializeField]
    List<Toggle> FilterToggles = new List<Toggle>();

    bool PinFilter(MapMarkerData marker)
    {
        // Pins are point markers that are not group, text, shape or image elements.
        return !(marker.IsGroupMarker || marker.IsTextElement || marker.IsShapeElement || marker.IsImageElement) && marker.MarkerType == MarkerType.Point;
    }

    bool LineFilter(MapMarkerData marker)
    {
        return marker.MarkerType == MarkerType.Path;
    }

    bool AreaFilter(MapMarkerData marker)
    {
        return marker.MarkerType == MarkerType.Polygon;
    }

    public void UpdateView()
    {
        // Old views are destroyed before the list is cleared and rebuilt.
        _markerListItemViews.ForEach((it) => Destroy(it.gameObject));
        _markerListItemViews.Clear();
        if (SceneListView.ActiveScene != null)
        {
            if (SceneListView.ActiveScene.MapData.MapMarkers.Count > 0)
            {
                foreach (var item in SceneListView.ActiveScene.MapData.MapMarkers)
                {
                    AddViewByMapMarkerData(item);
                }
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
        // Re-applies each enabled filter in order, so when several toggles are on, the last one's
        // result wins. For example, with pin and area both on, only area items are left visible.
        for (int i = 0; i < FilterToggles.Count; i++)
        {
            if (FilterToggles[i].isOn)
            {
                foreach (MarkerListItemView markerListItemView in _markerListItemViews)
                {
                    markerListItemView.gameObject.SetActive(filters[i](markerListItemView.MapMarkerData));
                }
            }
        }
    }

    public MarkerListItemView AddViewByMapMarkerData(MapMarkerData gosterge)
    {
        MarkerListItemView markeritemview = Instantiate(MarkerListItemViewTemplate,MarkerListItemViewContent);   
        // The view is stored on the marker so RemoveViewByMapMarkerData can find and destroy it
        // later.
        gosterge.MapMarkerBox = markeritemview;
        markeritemview.Initialize(gosterge);

        _markerListItemViews.Add(gosterge.MapMarkerBox);
        gameObject.SetActive(true);
        return gosterge.MapMarkerBox;
    }

    public void RemoveViewByMapMarkerData
        (MapMarkerData gosterge)
    {
        // The view is destroyed only if this list held it.
        if (_markerListItemViews.Remove(gosterge.MapMarkerBox))
        {
            gosterge.MapMarkerBox.gameObject.SetActive(false);
            Destroy(gosterge.MapMarkerBox.gameObject);
        }

        // The list hides only once the scene's marker list is empty, so this reflects what the
        // caller has already removed from MapMarkers.
        if (SceneListView.ActiveScene.MapData.MapMarkers.Count == 0)
        {
            gameObject.SetActive(false);
        }
    }
}
