/*
 * Base for the scene list panel and owner of the static active scene. Assigning ActiveScene raises
 * the start, map-type, change and end events in order and makes the scene's parent group active.
 * That group change reaches OnGroupChanged, which rebuilds this list with one SceneBox per scene
 * in the group. The panel hides itself until a group is active and scrolls the active scene's box
 * to the center on each scene change. The mouse wheel scrolls the list only while the pointer is
 * over it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Tools;

public abstract class SceneListView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public SceneBox Prefab_SceneBox;
    public Transform ScenesTransform;

    [HideInInspector] public List<SceneBox> SceneBoxes = new List<SceneBox>();
    
    protected bool isMouseOver;
    public ScrollRect ScenesScrollRect;

    public static SceneData activeScene;
    public static SceneData ActiveScene
    {
        
        get { return activeScene; }
        set 
        {
            if(activeScene != value) 
            {
                if (Static.ActivePresent != null)
                {
                    // Set to true when the map type changes: the old and new scenes differ in
                    // MapType, the scene is cleared, or the first scene's MapType differs from the
                    // present's. Example: old 2 and new 5 give true, while no old scene with
                    // present 2 and new 2 gives false.
                    bool arbitrary = false;
                    
                    if (activeScene != null)
                    {
                        if (value != null)
                        {
                            if (activeScene.MapData.MapType != value.MapData.MapType)
                                arbitrary = true;
                        }
                        else 
                            arbitrary = true;
                        
                    }
                    else if(value != null)
                    {
                        if (Static.ActivePresent.Properties.MapType != value.MapData.MapType)
                            arbitrary = true;
                    }
                    
                    // The field is assigned between the start and change events. The group is set
                    // before OnSceneChanged so listeners see a matching group, and clearing the
                    // scene leaves the group as it was.
                    EventManager.OnSceneChangeStarted?.Invoke();
                    activeScene = value;
                    if (activeScene != null)
                    {
                        GroupListView.ActiveGroup = activeScene.ParentGroup;
                    }

                    if (arbitrary)
                    {
                        EventManager.OnSceneMapTypeChanged?.Invoke();
                    }
                    
                    EventManager.OnSceneChanged?.Invoke();
                    EventManager.OnSceneChangeEnded?.Invoke();
                }
                else 
                {
                    // Without a present, both backing fields are cleared and no event fires.
                    activeScene = null;
                    GroupListView.activeGroup = null;
                }
            }
        }
    }

    private static List<SceneData> _activeSceneSelections = new List<SceneData>();

    public static List<SceneData> ActiveSceneSelections
    {
        get { return _activeSceneSelections;}
        set
        {
            // Logs the new selection count, or Null.
            Debug.Log("Seçili Başlık Adedi:  " + (value != null ? value.Count.ToString() : "Null"));
            _activeSceneSelections = value;
        }
    }

    protected virtual void Awake()
    {
        EventManager.OnGroupChanged += OnGroupChanged;
        EventManager.OnSceneChanged += OnSceneChanged;
        // Subscribing in Awake rather than OnEnable keeps the handlers running while the panel
        // stays hidden until a group becomes active.
        gameObject.SetActive(false);
    }

    protected virtual void OnDestroy()
    {
        EventManager.OnGroupChanged -= OnGroupChanged;
        EventManager.OnSceneChanged -= OnSceneChanged;
    }

    public virtual void OnGroupChanged()
    {
        foreach(var b in SceneBoxes) {
            if(b != null) {
                // Each box is deactivated first because Destroy takes effect only at the end of
                // the frame. The null check skips boxes that were destroyed elsewhere.
                b.gameObject.SetActive(false);
                Destroy(b.gameObject);
            }
        }

        SceneBoxes.Clear();
        

        if(GroupListView.ActiveGroup != null)
        {
            foreach(var sceneData in GroupListView.ActiveGroup.Scenes)
            {
                AddExistingScene(sceneData, GroupListView.ActiveGroup);
            }

            gameObject.SetActive(true);
            UpdateViews ();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public virtual void OnSceneChanged()
    {
        UpdateViews();
    }

    public void UpdateViews()
    {
        if (GroupListView.ActiveGroup != null)
        {
            
            // Only the boxes for the active group's scenes are updated.
            foreach (SceneData _sceneData in GroupListView.ActiveGroup.Scenes)
            {
                if (_sceneData.SceneBox != null)
                    _sceneData.SceneBox.UpdateView();
            }
        
        
            if (ActiveScene != null && ActiveScene.SceneBox != null)
            {
                ScenesScrollRect.ScrollToCenter(ActiveScene.SceneBox.GetComponent<RectTransform>());
            }
        }
    }

    protected virtual void Update()
    {
        if (isMouseOver && Input.mouseScrollDelta != Vector2.zero)
        {
            // Each wheel unit moves the list by 0.1 of the normalized range.
            ScenesScrollRect.verticalNormalizedPosition += Input.mouseScrollDelta.y * 0.1f;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isMouseOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isMouseOver = false;
    }

    public SceneBox AddExistingScene(SceneData sceneData, GroupData parentGroupData, int index = -1)
    {
        var go = Instantiate(Prefab_SceneBox, ScenesTransform);
        var script = go.AddAsExistingScene(this, sceneData, parentGroupData);
        
        if (index != -1)
            script.transform.SetSiblingIndex(index);

        // Tracked so that OnGroupChanged can destroy the box when the group changes. An index of
        // -1 keeps the box last among its siblings.
        SceneBoxes.Add(script);

        return script;
    }
    
}
