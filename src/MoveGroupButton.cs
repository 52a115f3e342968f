/*
 * Acts as a drag placeholder for moving a group in the group list. Hazirla hides the moved group
 * box under this placeholder and records where the box came from. Each frame, Update raycasts
 * under the pointer and moves the placeholder beside the group box it finds. Cancelling puts the
 * box back at its recorded place. Confirming moves the GroupData from its old parent to the group
 * that contains the placeholder, saves both, and refreshes the list view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MoveGroupButton : MonoBehaviour
{
    public GameObject MoveHere;
    public GroupData GroupData;
    private EditorGroupBox groupBox;
    private EditorGroupListView groupListView;
    public GameObject Tabber;
    private EditorGroupBox TargetedGroupBox;
    public GroupData originalParent;
    private Transform originalBoxParent;
    private int originalBoxIndex;
    private GraphicRaycaster graphicRaycaster;
    private PointerEventData m_pointerEventData;
    private EventSystem eventSystem;

    /// <summary>
    /// The group box's original parent and sibling index are stored before it is reparented.
    /// OnClicked_Cancel needs them to restore the box exactly.
    /// </summary>
    public MoveGroupButton Hazirla(EditorGroupListView groupListView, EditorGroupBox groupBox)
    {
        this.groupListView = groupListView;
        GroupData = groupBox.GroupData;
        this.groupBox = groupBox;
        originalBoxParent = this.groupBox.transform.parent;
        originalBoxIndex = this.groupBox.transform.GetSiblingIndex();
        this.groupBox.transform.SetParent(transform);
        this.groupBox.gameObject.SetActive(false);

        eventSystem = FindObjectOfType<EventSystem>();
        graphicRaycaster = FindObjectOfType<GraphicRaycaster>();

        return this;
    }

    /// <summary>
    /// Groups deeper than level 1 are placed in their parent group box's subgroup container;
    /// top-level groups are placed in the list view's GroupsTransform.
    /// </summary>
    public Transform GetTransformContainer()
    {
        if (TargetedGroupBox.GroupData.GroupDepth > 1)
        {
            return TargetedGroupBox.GroupData.ParentGroup.GroupBox.SubgroupsTransform;
        }
        else
        {
            return groupListView.GroupsTransform;
        }
    }

    private void Update()
    {
        if (GetTargetGroupBox(out TargetedGroupBox))
        {
            // The placeholder takes the target box's sibling index, so it sits just before that
            // box. Tabber is shown for nested levels.
            transform.SetParent(GetTransformContainer());
            transform.SetSiblingIndex(TargetedGroupBox.transform.GetSiblingIndex());
            Tabber.SetActive(TargetedGroupBox.GroupData.GroupDepth > 1);
            TargetedGroupBox = null;
        }
        // Escape and the right mouse button both cancel the move.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(1))
        {
            OnClicked_Cancel();
        }
    }
    public void OnClicked_Cancel()
    {
        transform.SetParent(null);
        groupBox.transform.SetParent(originalBoxParent);
        groupBox.transform.SetSiblingIndex(originalBoxIndex);
        gameObject.DisableAndDestroy();
        groupBox.gameObject.SetActive(true);
    }

    public void OnClicked_MoveHere()
    {
        Confirmed_MoveHere();
    }

    /// <summary>
    /// Reads the EditorGroupBox three levels above the placeholder. When there is none,
    /// Confirmed_MoveHere treats the placeholder as top-level.
    /// </summary>
    public EditorGroupBox GetParentGroupBox()
    {
        return transform.parent.parent.parent.GetComponent<EditorGroupBox>();
    }

    void ShowWarning_CannotMoveHere()
    {
        Tools.WarningMessage(STR.AnotherSubGroupWithSameNameAlreadyExistInTargetedGroup);
    }

    public void Confirmed_MoveHere()
    {
        // The placeholder's sibling index is taken before anything moves. The same number is used
        // as the insertion position in the target Groups list; for example, a placeholder at index
        // 2 inserts the group at Groups[2].
        int index = transform.GetSiblingIndex();

        groupBox.transform.SetParent(transform.parent);
        groupBox.transform.SetSiblingIndex(index);

        // The group is removed from its old parent and that parent is saved before the group is
        // attached to its new parent.
        var parent = groupBox.GroupData.ParentGroup;
        parent.Groups.Remove(GroupData);
        parent.Save();

        var parentGroupBox = GetParentGroupBox();
        GroupData targetParentGroup;
        if (parentGroupBox != null)
        {
            targetParentGroup = parentGroupBox.GroupData;
        }
        else
        {
            targetParentGroup = Static.ActivePresent.RootGroup;
        }

        GroupData.ParentGroup = targetParentGroup;
        targetParentGroup.Groups.Insert(index, GroupData);
        // FixHierarchyDepthOverflow runs after ParentGroup is set, so it works against the new
        // place in the hierarchy.
        GroupData.FixHierarchyDepthOverflow();
        GroupData.Save();

        groupBox.gameObject.SetActive(true);
        gameObject.DisableAndDestroy();
        groupBox.UpdateTransformDepth();
        // Clearing isSequenceReady makes RefreshSequence rebuild the ordering. Afterwards the
        // first scene's index is updated only when the group holds scenes.
        groupListView.isSequenceReady = false;
        groupListView.RefreshSequence();
        if (GroupData.Scenes.Count > 0)
        {
            groupListView.UpdateSceneIndexFor(GroupData.Scenes[0]);
        }
    }

    /// <summary>
    /// Works only while the pointer is over UI. The first raycast hit whose grandparent has an
    /// EditorGroupBox wins. RaycastAll clears and refills the shared results list, so the list is
    /// reused on every frame.
    /// </summary>
    private bool GetTargetGroupBox(out EditorGroupBox target)
    {
        if (eventSystem.IsPointerOverGameObject())
        {
            m_pointerEventData = new PointerEventData(eventSystem);
            m_pointerEventData.position = Input.mousePosition;
            eventSystem.RaycastAll(m_pointerEventData, results);

            EditorGroupBox box = null;

            foreach (var result in results)
            {
                if (result.gameObject.transform.parent != null)
                {
                    if (result.gameObject.transform.parent.parent != null)
                    {
                        box = result.gameObject.transform.parent.parent.GetComponent<EditorGroupBox>();
                    }
                }
                
                if (box != null)
                {
                    target = box;
                    return true;
                }
            }
        }
        target = null;
        return false;
    }
    List<RaycastResult> results = new List<RaycastResult>();
}
