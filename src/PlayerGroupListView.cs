/*
 * Builds the player's flat scene order from the active presentation's group tree and keeps the
 * group tree view in step with the active groups. RefreshSequence walks three levels of groups,
 * sets each group's and scene's ParentGroup, and appends every scene not listed in its group's
 * DisabledScenes before marking the sequence ready. UpdateTreeView runs on each group-change event
 * while the view is enabled. It expands and selects the groups on the ActiveGroups path, collapses
 * or deselects the rest, and in selection mode scrolls to the deepest selected group.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerGroupListView : GroupListView
{
    private RectTransform GroupsRectTransform;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means only enabled views react to group
    /// changes.
    /// </summary>
    private void OnEnable()
    {
        EventManager.OnGroupChanged += OnGroupChanged;
    }

    private void OnDisable()
    {
        EventManager.OnGroupChanged -= OnGroupChanged;
    }

    public override void RefreshSequence()
    {
        // After the base call, scenes are appended depth first, with each group's own scenes
        // before those of its subgroups; groups nested deeper than three levels are not visited.
        base.RefreshSequence();
        foreach (GroupData gr in Static.ActivePresent.RootGroup.Groups)
        {
            // Parent links are rewritten on every refresh, so they match the current tree.
            gr.ParentGroup = Static.ActivePresent.RootGroup;
            foreach (SceneData s in gr.Scenes)
            {
                s.ParentGroup = gr;
                if (!gr.DisabledScenes.Contains(s.Id))
                {
                    SceneSequence.Add(s);
                }
            }

            foreach (GroupData grs in gr.Groups)
            {
                grs.ParentGroup = gr;
                foreach (SceneData ss in grs.Scenes)
                {
                    ss.ParentGroup = grs;
                    if (!grs.DisabledScenes.Contains(ss.Id))
                    {
                        SceneSequence.Add(ss);
                    }
                }

                foreach (GroupData grss in grs.Groups)
                {
                    grss.ParentGroup = grs;
                    foreach (SceneData sss in grss.Scenes)
                    {
                        sss.ParentGroup = grss;
                        if (!grss.DisabledScenes.Contains(sss.Id))
                        {
                            SceneSequence.Add(sss);
                        }
                    }
                }
            }
        }
        isSequenceReady = true;
    }

    public void OnGroupChanged()
    {
        UpdateTreeView();
    }

    public void UpdateTreeView()
    {
        GroupBox groupBoxToScrollTo = null;
        
        foreach (GroupData rootGroup in Static.ActivePresent.RootGroup.Groups)
        {
            rootGroup.GroupBox.SetSubgroupsVisibility(false);
                    
            // ActiveGroups holds the selected group at each depth. Index 1 is read only inside a
            // matched root that has subgroups, and index 2 only inside a matched second-level
            // group that has subgroups.
            if (rootGroup == ActiveGroups[0])
            {
                rootGroup.GroupBox.SetSubgroupsVisibility(true);
                // Each deeper match overwrites this, so the scroll target ends up as the deepest
                // selected group.
                groupBoxToScrollTo = rootGroup.GroupBox;
                rootGroup.GroupBox.SetSelected(true);

                foreach (GroupData group in rootGroup.Groups)
                {
                    group.GroupBox.SetSubgroupsVisibility(false);
                    if (group == ActiveGroups[1])
                    {
                        group.GroupBox.SetSubgroupsVisibility(true);
                        group.GroupBox.SetSelected(true);
                        groupBoxToScrollTo = group.GroupBox;

                        foreach (GroupData subGroup in group.Groups)
                        {
                            subGroup.GroupBox.SetSubgroupsVisibility(false);

                            if (subGroup == ActiveGroups[2])
                            {
                                subGroup.GroupBox.SetSubgroupsVisibility(true);
                                subGroup.GroupBox.SetSelected(true);
                                groupBoxToScrollTo = subGroup.GroupBox;
                            }
                            else
                            {
                                subGroup.GroupBox.SetSelected(false);
                            }
                        }
                    }
                    else
                    {
                        group.GroupBox.SetSelected(false);
                    }
                }
            }
            else
            {
                rootGroup.GroupBox.SetSelected(false);
            }
        }
        //update scroll rect 
        if (groupBoxToScrollTo != null && PresenterUIController.SelectionMode)
        {
            // Layout is forced first so the positions read below reflect this call's expand and
            // collapse changes.
            Canvas.ForceUpdateCanvases();
            if (GroupsRectTransform == null)
            {
                GroupsRectTransform = GroupsTransform.GetComponent<RectTransform>();
            }
            // The anchored position becomes the offset from the target box to the content
            // transform, both measured in the scroll rect's local space; y is then lowered by 300.
            GroupsRectTransform.anchoredPosition =
                (Vector2) GroupsScrollRect.transform.InverseTransformPoint(GroupsTransform.position) -
                (Vector2) GroupsScrollRect.transform.InverseTransformPoint(groupBoxToScrollTo.transform.position);
                    
            Vector2 position = GroupsRectTransform.anchoredPosition;
            GroupsRectTransform.anchoredPosition = new Vector2(position.x, position.y-300);
        }
    }
}
