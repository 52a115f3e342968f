/*
 * Editor row for one group in the group list. It extends GroupBox with actions to create, rename,
 * delete, move, paste and enable groups in the active presentation. Most click handlers return at
 * once if Static.ActivePresent.TryToEdit fails; otherwise they open a prompt or act directly. The
 * follow-up changes the GroupData tree, saves it, and rebuilds the visible subgroup boxes by
 * hiding and then showing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class EditorGroupBox : GroupBox
{
    public GameObject SubgroupButton;
    public GameObject DisabledIndicator;

    protected override void Start()
    {
        base.Start();

        (groupListView as EditorGroupListView)?.RemoveHelpButton();
    }

    protected override void OnGroupChanged()
    {
        base.OnGroupChanged();

        // The row is selected only when its own group is the active one.
        SetSelected(GroupListView.ActiveGroup == GroupData);

        // If ActiveGroups contains this group while its subgroups are hidden, they are shown by
        // switching them off and then on.
        if (!isSubgroupsVisible && GroupListView.ActiveGroups.Contains(GroupData))
        {
            SetSubgroupsVisibility(false);
            SetSubgroupsVisibility(true);
        }
    }

    /// <summary>
    /// Builds the GroupData for a new group tied to this box and attaches it under its parent's
    /// group when its depth is above 0, or under the presentation root otherwise. It then saves the
    /// group and shows its name.
    /// </summary>
    public EditorGroupBox InitAsNewGroup(GroupListView groupListView, string groupName, GroupData parentGroupData)
    {
        this.groupListView = groupListView;

        GroupData = new GroupData()
        {
            Name = groupName,
            ParentGroup = parentGroupData,
            GroupBox = this
        };

        UpdateTransformDepth();

        if (GroupData.GroupDepth > 0)
        {
            GroupData.ParentGroup.Groups.Add(GroupData);
            // The parent's subgroup button is refreshed now that the parent has a child.
            GroupData.ParentGroup.GroupBox.UpdateSubgroupButton();
            GroupData.ParentGroup.GroupBox.SubgroupBoxes.Add(this);
        }
        else
        {
            Static.ActivePresent.RootGroup.Groups.Add(GroupData);
        }

        GroupData.Save();

        TextGroupName.text = GroupData.Name;
        UpdateSubgroupButton();

        return this;
    }

    public void OnClicked_PasteLinked()
    {
        if (!Static.ActivePresent.TryToEdit) return;

        GroupData groupData = Clipboard.Paste<GroupData>().GetLinked();

        // The group is attached only if the presentation accepts its linked scenes; otherwise
        // nothing changes.
        if (Static.ActivePresent.TryPasteLinked(groupData.GetScenes()))
        {
            GroupData.Groups.Add(groupData);
            groupData.ParentGroup = GroupData;

            // Runs after ParentGroup is set, so it works on the group's new position in the tree.
            groupData.FixHierarchyDepthOverflow();

            Static.ActivePresent.Save(true);
            SingletonBase<GroupListView>.Instance.RefreshSequence();

            SetSubgroupsVisibility(false);
            SetSubgroupsVisibility(true);

            EventManager.OnGroupChanged?.Invoke();
        }
    }

    public void OnClicked_UnlinkHieararchy()
    {
        if (!Static.ActivePresent.TryToEdit) return;

        GroupData.Unlink(onSuccess: () => Debug.Log(GroupData.Name + " grubundaki tüm sahnelerin bağı kopartıldı."), onFailed: () => Debug.LogError(GroupData.Name + " grubundaki sahnelerin bağı kopartılamadı."));
    }

    public void OnClicked_PasteGroup()
    {
        if (!Static.ActivePresent.TryToEdit) return;

        // Unlike the linked paste, this unlinks the copy first and attaches it only in onSuccess.
        GroupData clipboardGroupData = Clipboard.Paste<GroupData>().GetLinked();

        clipboardGroupData.Unlink(onSuccess: () =>
        {
            GroupData.Groups.Add(clipboardGroupData);
            clipboardGroupData.ParentGroup = GroupData;

            clipboardGroupData.FixHierarchyDepthOverflow();

            Static.ActivePresent.Save(true);
            SingletonBase<GroupListView>.Instance.RefreshSequence();

            SetSubgroupsVisibility(false);
            SetSubgroupsVisibility(true);

            EventManager.OnGroupChanged?.Invoke();
        },
        onFailed: () => Debug.LogError("Grup bağı kopartılamadı: " + clipboardGroupData.Name));
    }

    public override void UpdateSubgroupButton()
    {
        base.UpdateSubgroupButton();

        SubgroupButton.SetActive(GroupData.Groups.Count > 0);
    }

    public GroupBox GetNewParentGroupBox()
    {
        // Takes the GroupBox three transform levels up, so it depends on how the row is nested.
        return transform.parent.parent.parent.GetComponent<GroupBox>();
    }

    public void SetActiveForPresentation(bool value, bool save = true)
    {
        if (!Static.ActivePresent.TryToEdit) return;

        GroupData.Active = value;

        if (save)
        {
            GroupData.Save();
        }

        // The indicator is refreshed even when save is false, so the UI shows the new value at
        // once.
        RefreshDisabledIndicator();
    }

    public void RefreshDisabledIndicator()
    {
        DisabledIndicator.SetActive(!GroupData.Active);
    }

    public void OnClicked_NewSubgroup()
    {
        if (!Static.ActivePresent.TryToEdit) return;

        string notif1 = STR.EnterGroupName;
        string notif2 = STR.EnteredGroupNameAlreadyExist;
        // Existing child names are forbidden, so a new subgroup's name differs from every sibling.
        List<string> forbiddenWords = GroupData.Groups.ConvertAll(it => it.Name);

        Tools.ShortTextPrompt(notif1, string.Empty, notif2, forbiddenWords, Confirmed_NewSubgroup, null, false, 40, 3);
    }

    public void Confirmed_NewSubgroup(string girilen_metin)
    {
        // No GroupBox is set here. The new subgroup is selected through its GroupBox only after
        // the hide and show below rebuild the subgroup boxes.
        GroupData subGroupData = new GroupData()
        {
            Name = girilen_metin,
            ParentGroup = GroupData
        };

        GroupData.Groups.Add(subGroupData);
        GroupData.Save();

        SetSubgroupsVisibility(false);
        SetSubgroupsVisibility(true);

        subGroupData.GroupBox.OnLeftClicked();
    }

    public void OnClicked_DeleteGroup()
    {
        if (!Static.ActivePresent.TryToEdit) return;

        Tools.ConfirmPromptV1(GroupData.Name + STR.WillBeDeletedPermanently, Confirmed_DeleteGroup, null);
    }

    public void Confirmed_DeleteGroup()
    {
        // The row is hidden at once because Destroy is deferred. GroupData stays readable for the
        // rest of the method.
        gameObject.SetActive(false);
        GroupData.Delete(true);

        if (GroupData.GroupDepth > 0)
        {
            // The box is removed from the parent's SubgroupBoxes only while the parent shows its
            // subgroups.
            if (GroupData.ParentGroup.GroupBox != null && GroupData.ParentGroup.GroupBox.isSubgroupsVisible)
            {
                GroupData.ParentGroup.GroupBox.SubgroupBoxes.Remove(this);
            }

            GroupData.ParentGroup.Groups.Remove(GroupData);
            GroupData.ParentGroup.Save();

            if (GroupData.ParentGroup.GroupBox != null)
            {
                GroupData.ParentGroup.GroupBox.UpdateSubgroupButton();
            }
        }
        else
        {
            // A root-level group lives in the presentation's root, so the whole presentation is
            // saved.
            Static.ActivePresent.RootGroup.Groups.Remove(GroupData);
            Static.ActivePresent.Save(true);
        }

        Destroy(gameObject);

        // If the deleted group was active, the selection is cleared and the marker list is
        // redrawn.
        if (GroupListView.ActiveGroups.Contains(GroupData))
        {
            GroupListView.ActiveGroup = null;
            Single.SingletonBase<MarkerListView>.Instance.UpdateView();
        }
    }

    public void OnClicked_RenameGroup()
    {
        if (!Static.ActivePresent.TryToEdit) return;

        List<string> forbiddenWords = new List<string>();

        // With a parent, every sibling name, this group's current name included, is forbidden.
        // Without a parent, only the current name is blocked.
        if (GroupData.ParentGroup != null)
        {
            forbiddenWords.AddRange(GroupData.ParentGroup.Groups.ConvertAll(it => it.Name));
        }
        else
        {
            forbiddenWords.Add(GroupData.Name);
        }

        Tools.ShortTextPrompt(STR.RenameGroup, GroupData.Name, STR.PleaseEnterADifferentGroupName, forbiddenWords, Confirmed_RenameGroup, null, false, 40, 3);
    }

    public void Confirmed_RenameGroup(string newGroupName)
    {
        GroupData.Name = newGroupName;

        GroupData.Save();

        TextGroupName.text = GroupData.Name;

        // Header modules refresh only when the renamed group is the active one.
        if (GroupListView.ActiveGroup == GroupData)
        {
            OrtaBaslikModulu.Refresh();
            SceneNameModule.Refresh();
        }
    }

    public void OnClicked_MoveGroup()
    {
        if (!Static.ActivePresent.TryToEdit) return;

        // Subgroups are hidden before the move begins.
        SetSubgroupsVisibility(false);
        (groupListView as EditorGroupListView).Start_MoveGroup(this);
    }
}
