using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Single;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapSelectionManager : SingletonBase<MapSelectionManager>, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private MapSelectionView MapSelectionViewPrefab;

    [SerializeField] private Transform Content;
    [SerializeField] private Transform ScrollViewContent;

    public GameObject SelectionViewButton;
    public GameObject DefaultSelectionIsActiveBox;
    public ScrollRect ScrollRect;

    public MapSelectionCategoryView SelectionCategoryView;

    public GameObject NamePanel;

    public Image ActiveMapSelectionPreview;

    public bool IsOn;
    public bool MouseStay;

    public TMP_Text ActiveSelectedMapText;

    private List<MapSelectionView> _views = new List<MapSelectionView>();

    private bool lastClickWasRightClick;

    private void Start()
    {
        EventManager.OnSceneChanged += OnSceneChanged_EventHandler;

        Dictionary<int, TileProviderBase> cached = MapsConfig.TileProviders;
        // Developers see every provider; others see only providers marked Release.
        var items = Static.IsDeveloper ? cached : cached.Where(t => t.Value.Release);
        var groups = items.GroupBy(t => t.Value.CopyrightNoteWithoutYear);
        var activeProvider = MapsConfig.GetCustomTileProvider(Static.ActivePresent.Properties.MapType);

        foreach (var group in groups)
        {
            // The header is instantiated before its children, so each group appears in Content as
            // a header followed by its providers.
            var catView = AddCategoryView(group.Key);

            foreach (var p in group)
                catView.Childs.Add(AddView(p.Value).gameObject);

            // Visibility is stored under the group key plus "visibility" and defaults to 1, which
            // means shown; a stored 0 starts the group collapsed.
            var isVisible = PlayerPrefs.GetInt(group.Key + "visibility", 1) == 1;
            foreach (var child in catView.Childs) child.SetActive(isVisible);
            catView.Visible = isVisible;

            catView.OnClicked.AddListener(() =>
            {
                var pName = group.Key + "visibility";
                var a = PlayerPrefs.GetInt(pName, 1) == 1;
                // Clicking the header flips the stored value, so the state carries over to the
                // next start.
                PlayerPrefs.SetInt(pName, a ? 0 : 1);
                foreach (var child in catView.Childs) child.SetActive(!a);
                catView.Visible = !a;
            });
        }

        SetCurrentView(activeProvider);

        DefaultSelectionIsActiveBox.SetActive(true);
        // IsOn starts false, so this opens the list when the presentation is editable and does
        // nothing otherwise.
        Toggle_MapViewContent();
    }

    public void Update()
    {
        if (Input.GetMouseButtonDown(1))
            lastClickWasRightClick = true;
        

        // The check runs before the flag is cleared, so the first left click after a right click
        // never hides the list.
        if (Input.GetMouseButtonDown(0) && !MouseStay && !MapSelectionView.IsMouseStay && !lastClickWasRightClick)
        {
            Hide();
        }

        if (Input.GetMouseButtonDown(0)) lastClickWasRightClick = false;
    }

    private MapSelectionView AddView(TileProviderBase tileProvider)
    {
        var view = Instantiate(MapSelectionViewPrefab, Content);
        view.SetProvider(tileProvider);
        view.SetViews();

        var providerId = tileProvider.Id;
        view.Toggle.isOn = false;
        view.Toggle.onValueChanged.AddListener(b =>
        {
            if (SceneListView.ActiveScene != null)
            {
                if (!SceneListView.ActiveScene.TryToEdit)
                {
                    // SetIsOnWithoutNotify reverts the toggle without firing this listener again;
                    // changes are refused unless the active scene can be edited.
                    view.Toggle.SetIsOnWithoutNotify(!view.Toggle.isOn);
                    return;
                }

                OnViewToggleValueChanged_EventHandler(view, providerId, b);
            }
            else
            {
                view.Toggle.SetIsOnWithoutNotify(!view.Toggle.isOn);
                Tools.WarningMessage(STR.NoSceneToEditSceneMap);
            }
        });

        view.gameObject.SetActive(true);
        _views.Add(view);
        return view;
    }

    private MapSelectionCategoryView AddCategoryView(string groupKey)
    {
        var cView = Instantiate(SelectionCategoryView, Content);

        cView.SetContext(new MapSelectionCategoryData {Name = groupKey});

        cView.gameObject.SetActive(true);
        return cView;
    }

    public void SetDefault(MapSelectionView view)
    {
        // With no active scene, the presentation's map type is set instead. Choosing the current
        // type does nothing in either case.
        if (SceneListView.ActiveScene == null) SetPresentation(view);
        else if (Static.ActivePresent.Properties.MapType != view.GetProvider().Id)
        {
            Static.ActivePresent.Properties.MapType = view.GetProvider().Id;
            SceneListView.ActiveScene.Save();
            EventManager.OnSceneMapTypeChanged?.Invoke();

            MapCacheData.Get().RemoveCachedPresentationID(Static.ActivePresent.Id);
            Refresh();
        }
    }

    public void SetPresentation(MapSelectionView view)
    {
        if (view.GetProvider().Id != Static.ActivePresent.Properties.MapType)
        {
            Static.ActivePresent.Properties.MapType = view.GetProvider().Id;

            // Here the event fires before the presentation is saved, the reverse of the scene path
            // in SetDefault.
            EventManager.OnSceneMapTypeChanged?.Invoke();
            Static.ActivePresent.Save(true);

            Refresh();
        }
    }

    private void OnViewToggleValueChanged_EventHandler(MapSelectionView view, int providerID, bool value)
    {
        // Every toggle is cleared first, so only the views with the chosen provider ID end up on.
        foreach (var v in _views) v.Toggle.SetIsOnWithoutNotify(false);


        if (value)
        {
            if (SceneListView.ActiveScene == null) return;

            foreach (var v in _views)
                if (v.GetProvider().Id == providerID)
                    v.Toggle.SetIsOnWithoutNotify(true);

            SceneListView.ActiveScene.MapData.MapType = providerID;
        }
        else
        {
            // Turning a toggle off stores -1, for which Refresh shows DefaultSelectionIsActiveBox.
            SceneListView.ActiveScene.MapData.MapType = -1;
        }


        SceneListView.ActiveScene.Save();
        EventManager.OnSceneMapTypeChanged?.Invoke();
        MapCacheData.Get().RemoveCachedPresentationID(Static.ActivePresent.Id);
        Refresh();
    }

    public void Refresh()
    {
        var currentTileProvider = MapsConfig.GetSceneTileProvider();
        SetCurrentView(currentTileProvider);

        // Toggles are synced only while a scene is active; without one they stay as they are.
        foreach (var v in _views)
            if (SceneListView.ActiveScene != null)
            {
                if (v.GetProvider().Id == SceneListView.ActiveScene.MapData.MapType)
                {
                    v.Toggle.SetIsOnWithoutNotify(true);
                }
                else
                {
                    v.Toggle.SetIsOnWithoutNotify(false);
                    v.SetViews();
                    // The default box is updated only while handling a view that does not match
                    // the scene's map type.
                    DefaultSelectionIsActiveBox.gameObject.SetActive(SceneListView.ActiveScene.MapData.MapType == -1);
                }
            }
    }

    private void SetCurrentView(TileProviderBase currentTileProvider)
    {
        ActiveMapSelectionPreview.sprite = currentTileProvider.Preview;
        ActiveSelectedMapText.text = currentTileProvider.Name;
    }

    private void OnDisable()
    {
        EventManager.OnSceneChanged -= OnSceneChanged_EventHandler;
    }

    public void Toggle_MapViewContent()
    {
        // When the presentation cannot be edited, this does nothing and leaves IsOn unchanged.
        if (!Static.ActivePresent.TryToEdit)
            return;
        IsOn = !IsOn;
        if (IsOn)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    public void Hide()
    {
        IsOn = false;
        ScrollViewContent.gameObject.SetActive(false);
    }

    public void Show()
    {
        IsOn = true;
        ScrollViewContent.gameObject.SetActive(true);
        // Centres the list on the view for the current type, which is the presentation's map type
        // with no scene and the scene's otherwise. The loop stops at the first match.
        foreach (var v in _views)
            if (SceneListView.ActiveScene == null)
            {
                if (v.GetProvider().Id == Static.ActivePresent.Properties.MapType)
                {
                    ScrollRect.ScrollToCenter((RectTransform) v.transform);
                    break;
                }
            }
            else if (v.GetProvider().Id == SceneListView.ActiveScene.MapData.MapType)
            {
                ScrollRect.ScrollToCenter((RectTransform) v.transform);
                break;
            }
    }


    public void OnSceneChanged_EventHandler()
    {
        // The picker button is shown only while a scene is active, and an open list closes before
        // the refresh.
        SelectionViewButton.gameObject.SetActive(SceneListView.ActiveScene != null);

        if (IsOn) Hide();

        Refresh();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // MouseStay lets Update ignore left clicks inside the panel.
        MouseStay = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        MouseStay = false;
    }
}
