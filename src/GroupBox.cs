/*
 * Shows one GroupData as a row in a group tree list and keeps the row's highlight and subgroup
 * rows in step with that data. InitAsExistingGroup binds the row to its data, links the data back
 * to the row, and sets the indent from the group's depth. Clicking moves the shared
 * GroupListView.ActiveGroup selection. Expanding creates child rows from the list view's prefab,
 * and collapsing destroys them.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class GroupBox : MonoBehaviour
{
	/// <summary>
	/// Holds child rows only while subgroups are expanded; SetSubgroupsVisibility fills it and
	/// clears it.
	/// </summary>
	public List<GroupBox> SubgroupBoxes = new List<GroupBox>();
}

public partial class GroupBox : MonoBehaviour
{
	public TextWrapper TextGroupName;

	public GroupData         GroupData;
	public GameObject        SubgroupHighlight;
	public GameObject        Tabber;
	public Transform         SubgroupsTransform;
	public GameObject        Highlight;
	public bool              isSubgroupsVisible;
	bool                     canHaveSubgroups;
	protected GroupListView  groupListView;

	protected virtual void Start()
	{
	}
	protected virtual void OnEnable()
	{
		// The highlight is refreshed on every enable, since the active group may change while the
		// row is disabled; with no active group it keeps its previous state.
		if (GroupListView.ActiveGroup != null)
			Highlight.SetActive(GroupListView.ActiveGroup.Equals(GroupData));

		EventManager.OnGroupChanged += OnGroupChanged;
	}

	protected virtual void OnDisable()
	{
		EventManager.OnGroupChanged -= OnGroupChanged;
	}

	protected virtual void OnGroupChanged()
	{
	}

	public virtual void UpdateSubgroupButton()
	{
		// A group without subgroups leaves its subgroup highlight untouched.
		if (GroupData.Groups.Count > 0)
		{
			SubgroupHighlight.SetActive(isSubgroupsVisible);	
		}
	}

	public GroupBox InitAsExistingGroup(GroupListView groupListView, GroupData groupData, GroupData parentGroup)
	{
		this.groupListView = groupListView;
		GroupData          = groupData;
		GroupData.GroupBox = this;
		GroupData.ParentGroup = parentGroup;
		UpdateTransformDepth();
		UpdateSubgroupButton();
		TextGroupName.text = Static.IsEditor? groupData.Name : groupData.Name.ToUpperLocal();
		return this;
	}

	public void OnClicked_Copy()
	{
		Clipboard.Copy(GroupData);
	}

	public void UpdateTransformDepth()
	{
		// Depths 1 and 2 may hold subgroups, depth 3 and deeper may not; the indent tab shows from
		// depth 2 on.
		canHaveSubgroups = GroupData.GroupDepth < 3;
		Tabber.SetActive(GroupData.GroupDepth > 1);

	}

	public virtual void SetSelected(bool value)
	{
		if (Highlight != null)
		{
			Highlight.SetActive(value);
		}
	}

	public void OnLeftClicked()
	{
		// The first click selects this group; clicking it again moves the selection to its parent,
		// or clears it when there is no parent or the parent is the root.
		if (GroupListView.ActiveGroup != GroupData)
		{
			GroupListView.ActiveGroup = GroupData;
			return;
		}

		if (GroupData.ParentGroup != null && !GroupData.ParentGroup.IsRoot)
		{
			GroupListView.ActiveGroup = GroupData.ParentGroup;
		}
		else
		{
			GroupListView.ActiveGroup = null;
			if (Static.IsEditor)
			{
				SceneListView.ActiveScene = null;
			}
		}	
	}

	public void SetSubgroupsVisibility (bool value)
	{
		// Returning on an unchanged value means expanding twice never creates duplicate child
		// rows.
		if (value == isSubgroupsVisible || GroupData.Groups.Count == 0)
		{
			return;
		}

		isSubgroupsVisible = value;
		SubgroupsTransform.gameObject.SetActive(isSubgroupsVisible);

		if (isSubgroupsVisible)
		{
			foreach (var grp in GroupData.Groups)
			{
				grp.ParentGroup = GroupData;
				var groupBox = Instantiate(groupListView.Prefab_GroupBox, SubgroupsTransform).InitAsExistingGroup(groupListView, grp, GroupData);
				SubgroupBoxes.Add(groupBox);
			}
			SubgroupHighlight.SetActive(true);
		}
		else
		{
			// Child rows are hidden at once, because Destroy only removes them at the end of the
			// frame.
			SubgroupBoxes.ForEach(it => it.gameObject.SetActive(false));
			SubgroupBoxes.ForEach(it => Destroy(it.gameObject));
			SubgroupBoxes.Clear();
			SubgroupHighlight.SetActive(false);
		}
	}
}
