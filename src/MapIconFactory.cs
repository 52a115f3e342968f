/*
 * Shows a screen-space icon for each map icon of the active scene. Awake loads every sprite under
 * the "osm_icons" resources path and keys it by its own name. On each scene change the old views
 * are destroyed, and one view plus an invisible world-space target are built for each map icon
 * whose Category matches a sprite name. Every frame, Update moves each view to its target's screen
 * position and shows it only at or above a zoom threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Single;
using UnityEngine;

[Serializable]
public class MapIconPair
{
    public Sprite Icon;
    public string CategoryName;
}

[Serializable]
public class MapIconViewPair
{
    public MapIconView View;
    public Transform TargetTransform;
}

public class MapIconFactory : MonoBehaviour
{
    public MapIconView ViewPrefab;
    public Transform ViewContent;

    private List<MapIconPair> MapIconPairs = new List<MapIconPair>();
    public List<MapIconViewPair> InstantiatedViews = new List<MapIconViewPair>();

    private int currentZoomLevel;
    public int zoomLevelForVisibility = 15;

    private Camera worldSpaceCamera;

    private bool initialized;

    private void Awake()
    {
        var allIcons = Resources.LoadAll<Sprite>("osm_icons");
        MapIconPairs.AddRange((from s in allIcons.ToList() select new MapIconPair { Icon = s, CategoryName = s.name })
            .ToList());
    }

    private void Start()
    {
        worldSpaceCamera = SingletonBase<PresentCamera>.Instance.Camera;
        EventManager.OnSceneChanged += OnSceneChanged_EventHandler;
    }

    private void OnDestroy()
    {
        EventManager.OnSceneChanged -= OnSceneChanged_EventHandler;
    }

    private void OnSceneChanged_EventHandler()
    {
        foreach (var instantiatedView in InstantiatedViews) Destroy(instantiatedView.View.gameObject);
        InstantiatedViews.Clear();

        if (SceneListView.ActiveScene != null)
            foreach (var mapIcon in SceneListView.ActiveScene.MapData.MapIcons)
            {
                // FirstOrDefault takes the first sprite whose name equals the category exactly;
                // with no match the icon is skipped and gets no view.
                var pair = MapIconPairs.FirstOrDefault(t => mapIcon.Category == t.CategoryName);
                if (pair != null)
                {
                    var target = new GameObject("target");
                    target.transform.position = mapIcon.Coordinate;
                    // SetParent keeps the world position just assigned, so the target stays at the
                    // icon coordinate under ViewContent.
                    target.transform.SetParent(ViewContent);
                    var view = Instantiate(ViewPrefab, ViewContent);
                    view.SetContext(pair.Icon);
                    var tPair = new MapIconViewPair();
                    tPair.View = view;
                    tPair.TargetTransform = target.transform;
                    InstantiatedViews.Add(tPair);
                }
            }
    }

    private void Update()
    {
        for (var i = 0; i < InstantiatedViews.Count; i++)
        {
            var instantiatedView = InstantiatedViews[i];
            var transform = instantiatedView.View.transform;
            currentZoomLevel = Altevel.MapStreamer.Instance.currentZoomLevel;
            // With the default threshold of 15, zoom 14 hides the view and zoom 15 shows it; the
            // position is still updated while hidden.
            instantiatedView.View.gameObject.SetActive(currentZoomLevel >= zoomLevelForVisibility);
            var targetTransform = instantiatedView.TargetTransform;
            // The target's x and y are used as world x and z at height 0 before projecting to the
            // screen.
            transform.position = worldSpaceCamera.WorldToScreenPoint(new Vector3(
                targetTransform.position.x, 0, targetTransform.position.y));
        }
    }
}
