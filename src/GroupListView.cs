/*
 * Builds the group tree panel and tracks the active group, keeping the path from the top-level
 * group down to the active group in the static three-slot ActiveGroups list. Setting ActiveGroup
 * refills that path and raises OnGroupChanged, which the scene list and the header read.
 * ChangeScene steps an index through SceneSequence and assigns SceneListView.ActiveScene. The
 * OnSceneChanged event that follows feeds the chosen scene back through UpdateSceneIndexFor, so
 * the index also follows scenes chosen by clicking. The mouse wheel scrolls the group list only
 * while the pointer is over it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Tools;

public class GroupListView : SingletonBase<GroupListView>, IPointerEnterHandler, IPointerExitHandler
{
    public Transform     CanvasTransform;
    public GroupBox      Prefab_GroupBox;
    public Transform     GroupsTransform;
    public ScrollRect    GroupsScrollRect;
    public List<SceneData> SceneSequence = new List<SceneData>();
    /// <summary>
    /// Index into SceneSequence. A value of -1 means no scene in the sequence is current, so the
    /// next forward step lands on 0.
    /// </summary>
    public  static int currentSceneIndex = -1;
    private bool isMouseOver;

    public bool isSequenceReady;
    
    /// <summary>
    /// Holds one slot per depth level, and unused deeper slots hold null. The header reads these
    /// slots by position.
    /// </summary>
    public static List<GroupData>   ActiveGroups = new List<GroupData> { null, null, null };
    public static GroupData         activeGroup;

       
    public static void ClearActiveGroups() {
        for (int i = 0; i<ActiveGroups.Count;i++) {
            ActiveGroups[i] = null;
        }
    }
    
    public static GroupData ActiveGroup 
    { 
        get { return activeGroup; } 
        set {
            // Without a loaded present, the group and scene backing fields are both cleared
            // directly, so no refresh runs and no event fires.
            if(activeGroup != value) {
                if (Static.ActivePresent != null) {
                    activeGroup = value;
                    RefreshActiveGroups(ActiveGroup);
                    EventManager.OnGroupChanged?.Invoke();
                } else {
                    activeGroup = null;
                    SceneListView.activeScene = null;
                }
            }
        }
    }

    protected virtual void Awake() {
        EventManager.OnSceneChanged += OnSceneChanged;
    }

	protected virtual void Start () {
		
        // Needs a loaded present by the time Start runs. Flagging the root makes CreateGroupBox
        // parent top-level boxes under GroupsTransform.
        Static.ActivePresent.RootGroup.IsRoot = true;
        
        foreach(var groupData in Static.ActivePresent.RootGroup.Groups) {
            CreateGroupBox(groupData, Static.ActivePresent.RootGroup);
        }

        RefreshSequence();
    }

    protected virtual void OnDestroy() {
        EventManager.OnSceneChanged -= OnSceneChanged;
    }

    protected virtual void Update()
    {
        if (isMouseOver && Input.mouseScrollDelta != Vector2.zero)
        {
            // Each wheel unit moves the list by 0.1 of the normalized range. A delta of 1 at 0.5
            // gives 0.6, which is toward the top.
            GroupsScrollRect.verticalNormalizedPosition += Input.mouseScrollDelta.y * 0.1f;
        }
    }

    public static void RefreshActiveGroups(GroupData value)
    {
        if (value != null)
        {
            // Depth 1 is a top-level group. At depth 3, slot 0 holds the grandparent, slot 1 the
            // parent and slot 2 the group itself. Any depth outside 1 to 3 clears all slots.
            switch (value.GroupDepth)
            {
                case 1:
                    ActiveGroups[0] = value;
                    ActiveGroups[1] = null;
                    ActiveGroups[2] = null;
                    break;

                case 2:
                    ActiveGroups[0] = value.ParentGroup;
                    ActiveGroups[1] = value;
                    ActiveGroups[2] = null;
                    break;

                case 3:
                    ActiveGroups[0] = value.ParentGroup.ParentGroup;
                    ActiveGroups[1] = value.ParentGroup;
                    ActiveGroups[2] = value;
                    break;

                default:
                    ClearActiveGroups();
                    break;
            }
        }
        else
        {
            ClearActiveGroups();
        }
    }

    protected void OnSceneChanged() {
        UpdateSceneIndexFor(SceneListView.ActiveScene);
    }

    public void UpdateSceneIndexFor(SceneData selectedScene) {
        // IndexOf gives -1 for a scene that is not in the sequence, so the next forward step
        // starts again from 0.
        currentSceneIndex = SceneSequence.IndexOf(selectedScene);
    }

    public virtual void RefreshSequence() {
        // Only empties the list. In editor or presenter mode the index is reset, and the presenter
        // flag is cleared so that this reset happens once.
        SceneSequence.Clear();
        
        if(Static.IsEditor)
            currentSceneIndex = -1;

        if (Static.IsPresenter)
        {
            currentSceneIndex = -1;
            Static.IsPresenter = false;
        }
    }
    
    public void ChangeScene(bool forward = true)
    {
        if (!isSequenceReady) {
            RefreshSequence();
        }
        if (SceneSequence.Count > 0)
        {
            // The step is clamped: going forward from -1 gives 0, and stepping forward at the last
            // index or back at 0 keeps the same scene. Assigning ActiveScene fires the scene
            // events, which call UpdateSceneIndexFor with this same scene.
            currentSceneIndex = Mathf.Clamp(currentSceneIndex + (forward ? 1 : -1), 0, SceneSequence.Count - 1);
            SceneListView.ActiveScene = SceneSequence[currentSceneIndex];
            if (SceneListView.ActiveScene.ExtraData.SceneViewFirstMedia && SceneListView.activeScene.Medias.Count > 0)
            {
                // Runs only for scenes flagged to open on their first media that also have media,
                // and it passes the step direction on.
                MediaManagerController.Instance.SetFirtViewMedia(forward); 
            }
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

    public GroupBox CreateGroupBox(GroupData groupData, GroupData parentGroup, int index = -1)
    {
        
        // Top-level groups go under GroupsTransform and nested groups go under their parent's box,
        // so the parent's GroupBox must already exist.
        var go = Instantiate(Prefab_GroupBox, parentGroup.IsRoot ? GroupsTransform : parentGroup.GroupBox.SubgroupsTransform);
        var script = go.InitAsExistingGroup(this, groupData, parentGroup);

        // An index of -1 leaves the new box last among its siblings.
        if (index != -1)
            script.transform.SetSiblingIndex(index);

        return script;
    }
}
