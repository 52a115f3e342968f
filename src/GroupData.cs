/*
 * Holds one node of a serializable tree of groups and scenes, with recursive passes that prune,
 * disable, copy and convert the tree. Parent links are not serialized, so passes such as
 * FixHierarchyDepthOverflow, UpdateDataSources and ImportDataCoroutine set ParentGroup on children
 * as they descend, and GroupDepth relies on those links. Coroutine passes handle children one at a
 * time and wait for each. They report through a DataHolder whose Status is set to COMPLETED only
 * on success. Save and Delete climb the parent chain so that the top group calls
 * Static.ActivePresent.Save(true).
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class GroupData : IComparable<GroupData>
{
    /// <summary>
    /// Copies made by GetNewCoroutine and GetLinked keep this at 0, and ImportDataCoroutine resets
    /// it to 0.
    /// </summary>
    public int Id;
    public string Name = string.Empty;
    /// <summary>
    /// A UTC Windows file time in 100-nanosecond ticks since 1601; _date converts it to and from
    /// DateTime.
    /// </summary>
    public long Date = DateTime.UtcNow.ToFileTimeUtc();
    public bool Active = true;

    /// <summary>
    /// These three fields are left out of serialization, so after loading they hold defaults until
    /// a pass sets them again.
    /// </summary>
    [NonSerialized] public bool IsRoot;
    [NonSerialized] public GroupData ParentGroup;
    [NonSerialized] public GroupBox GroupBox;

    public List<GroupData> Groups = new List<GroupData>();
    public List<SceneData> Scenes = new List<SceneData>();

    /// <summary>
    /// Holds scene Ids, not list positions; DisableNonCountableScenes adds to it.
    /// </summary>
    public List<int> DisabledScenes = new List<int>();

    public GroupExtraData ExtraData = new GroupExtraData();

    public GroupData()
        : this(false)
    { }
        

    /// <summary>
    /// Only a group built with root true has depth 0; the parameterless constructor makes a
    /// non-root group.
    /// </summary>
    public GroupData(bool root) 
    {
        IsRoot = root;
    }

    /// <summary>
    /// Counts parent links up to the root: the root is 0, its children are 1 and their children are
    /// 2. A non-root group needs ParentGroup set on itself and on every ancestor.
    /// </summary>
    public int GroupDepth
    {
        get { return IsRoot ? 0 : ParentGroup.GroupDepth+1; }
    }

    public DateTime _date
    {
        get { return DateTime.FromFileTimeUtc(Date); }
        set { Date = value.ToFileTimeUtc(); }
    }

    /// <summary>
    /// Merges groups nested deeper than depth 3 into their parent. Children get their parent link
    /// and are fixed first, so a depth-5 group's scenes move to depth 4, and that group then moves
    /// them and its own scenes to depth 3 and removes itself. The loop walks a copy because a
    /// child's call removes that child from this Groups list.
    /// </summary>
    public void FixHierarchyDepthOverflow()
    {
        var groups = Groups.GetCopy();
        foreach (var group in groups)
        {
            group.ParentGroup = this;
            group.FixHierarchyDepthOverflow();
        }

        if(GroupDepth>3)
        {
            // At this point each sub-group is deeper still and has already moved its scenes here
            // and removed itself.
            ParentGroup.Scenes.AddRange(Scenes);
            Scenes.ForEach((addedScene) => addedScene.ParentGroup = ParentGroup);
            ParentGroup.Groups.Remove(this);
        }
    }

    /// <summary>
    /// Climbs ParentGroup links to the top group and saves through Static.ActivePresent from there;
    /// nothing is saved at the levels in between.
    /// </summary>
    public void Save()
    {
        if(ParentGroup!=null)
        {
            ParentGroup.Save();
        }
        else
        {
            Static.ActivePresent.Save(true);
        }
    }

    /// <summary>
    /// The lists and ExtraData are assigned by reference, so both objects share them afterwards;
    /// IsRoot, ParentGroup and GroupBox keep their current values.
    /// </summary>
    public void ApplyData(GroupData data)
    {
        Id = data.Id;
        Name = data.Name;
        Active = data.Active;
        Groups = data.Groups;
        Scenes = data.Scenes;
        DisabledScenes = data.DisabledScenes;
        ExtraData = data.ExtraData;
        Date = data.Date;
    }

    /// <summary>
    /// Only this group's own scenes are marked unbound; sub-groups are not visited.
    /// </summary>
    public void UnbindData()
    {
        Scenes.ForEach(it => it.ExtraData.IsDataBinded = false);
    }

    public void DeletePointMarkers()
    {
        Groups.ForEach(it => it.DeletePointMarkers());
        Scenes.ForEach(it => it.MapData.MapMarkers.RemoveAll(it2 => it2.MarkerType == MarkerType.Point));
    }


    /// <summary>
    /// Drops scenes with no markers, depth first. Sub-groups stay even when they are left with no
    /// scenes.
    /// </summary>
    public void RemoveEmptyScenes()
    {
        Groups.ForEach(it => it.RemoveEmptyScenes());
        Scenes.RemoveAll((it) => it.MapData.MapMarkers.Count == 0);
    }

    /// <summary>
    /// A scene is disabled when none of its markers is Countable, and that includes a scene with no
    /// markers at all. Scenes are only added here, never re-enabled.
    /// </summary>
    public void DisableNonCountableScenes()
    {
        Groups.ForEach(it => it.DisableNonCountableScenes());

        foreach (var scene in Scenes)
        {
            if (scene.MapData.MapMarkers.FindAll(it => it.Countable).Count == 0)
            {
                DisabledScenes.AddUnique(scene.Id);
            }
        }
    }

    /// <summary>
    /// Children are handled first so that their Active flags are final before this group checks
    /// them. A group is switched off only if none of its own scenes has markers and no direct
    /// sub-group is still active. Nothing here sets Active back to true.
    /// </summary>
    public void DisableEmptyGroups()
    {
        Groups.ForEach(it => it.DisableEmptyGroups());

        if (Scenes.Count((it) => it.MapData.MapMarkers.Count > 0) == 0)
        {
            if (Groups.Where(it => it.Active).Count() == 0)
            {
                Active = false;
            }
        }
    }

    /// <summary>
    /// Removes scenes that are both data sources and bound; RemoveBindedData removes the bound
    /// scenes that are not data sources.
    /// </summary>
    public void RemoveTemporaryDataSourceScenes()
    {
        Groups.ForEach(it => it.RemoveTemporaryDataSourceScenes());
        Scenes.RemoveAll(it => it.IsDataSource && it.ExtraData.IsDataBinded);
    }

    /// <summary>
    /// Like PrepareTriangles, this touches only this group's own scenes, not those of sub-groups.
    /// </summary>
    public void ClearTriangles()
    {
        Scenes.ForEach(it => it.ClearTriangles());
    }

    public void PrepareTriangles()
    {
        Scenes.ForEach(it => it.PrepareTriangles());
    }

    /// <summary>
    /// Inactive direct children are removed before recursing, so the subtrees of removed groups are
    /// never walked.
    /// </summary>
    public void RemoveDisabledGroups()
    {
        var disabledGroups = Groups.Where(it => !it.Active);
        Groups.RemoveAll(it => disabledGroups.Contains(it));

        Groups.ForEach((it) => it.RemoveDisabledGroups());
    }

    public void RemoveBindedData()
    {
        Groups.ForEach((it) => it.RemoveBindedData());
        Scenes.RemoveAll((it) => it.ExtraData.IsDataBinded && !it.IsDataSource);
    }

    /// <summary>
    /// Shows a progress label, then updates the first scene and each sub-group in turn. It sets
    /// parent links first because GroupDepth needs them. onFinished runs once all of them are done.
    /// </summary>
    public IEnumerator UpdateDataSources(Action<string> onFailed = null,Action onFinished = null)
    {
        // Depth 2 or less shows Name. Depth 3 shows the parent name, a line break, then Name.
        // Depth 4 or more shows "Grandparent - Parent" on the first line.
        if(GroupDepth > 2)
        {
            if (GroupDepth > 3)
            {
                XProgress.SetInfo(ParentGroup.ParentGroup.Name + " - " + ParentGroup.Name + Environment.NewLine + Name);
            }
            else
            {
                XProgress.SetInfo(ParentGroup.Name + Environment.NewLine + Name);
            }
        }
        else
        {
            XProgress.SetInfo(Name);
        }

        // Only Scenes[0] is passed to UpdateDataSources; later scenes in this group are not.
        if (Scenes.Count > 0)
        {
            Scenes[0].ParentGroup = this;
            yield return Scenes[0].UpdateDataSources(null);
        }

        for (int i = 0; i < Groups.Count; i++)
        {
            Groups[i].ParentGroup = this;
            yield return Groups[i].UpdateDataSources();
        }

        onFinished?.Invoke();
    }

    public void StackMediasAndPolygons()
    {
        Groups.ForEach(it => it.StackMediasAndPolygons());
        Scenes.ForEach(it => it.StackMediasAndPolygons());
    }

    public void GetXFiles(List<XFile> list)
    {
        Scenes.ForEach(it => it.GetXFiles(list));
        Groups.ForEach(it => it.GetXFiles(list));
    }

    /// <summary>
    /// Adds all direct children before descending, so children A and B, with A holding A1, give [A,
    /// B, A1].
    /// </summary>
    public void GetGroups(List<GroupData> list)
    {
        list.AddRange(Groups);

        Groups.ForEach(it => it.GetGroups(list));
    }

    /// <summary>
    /// Returns at once; the work runs as a coroutine hosted on Tools.Instance and reports through
    /// the callbacks.
    /// </summary>
    public void Unlink(Action onSuccess, Action onFailed)
    {
        Tools.Instance.StartCoroutine(UnlinkCoroutine(onSuccess,onFailed));
    }

    /// <summary>
    /// Unlinks sub-groups and scenes first without checking their outcome, then replaces this
    /// group's data with a fresh copy from GetNewCoroutine. The copy has Id 0, so after success
    /// this group's Id is 0 as well. On failure the fields are left as they were.
    /// </summary>
    public IEnumerator UnlinkCoroutine(Action onSuccess = null,Action onFailed = null)
    {
        foreach (var group in Groups)
        {
            yield return group.UnlinkCoroutine();
        }

        foreach (var scene in Scenes)
        {
            yield return scene.UnlinkCoroutine();
        }

        var groupHolder = new DataHolder<GroupData>();
        yield return GetNewCoroutine(groupHolder);

        if(groupHolder.Status == OperationStatus.COMPLETED)
        {
            ApplyData(groupHolder.Data);
            onSuccess?.Invoke();
        }
        else
        {
            onFailed?.Invoke();
        }
    }

    /// <summary>
    /// Builds a fresh copy of the subtree, giving each scene and sub-group its own new copy. One
    /// failure marks the whole result failed while the loops keep going. On failure groupHolder is
    /// left untouched, so callers must check Status rather than Data.
    /// </summary>
    public IEnumerator GetNewCoroutine(DataHolder<GroupData> groupHolder)
    {
        var operationStatus = OperationStatus.COMPLETED;

        var newScenes = new List<SceneData>();
        foreach (var scene in Scenes)
        {
            var newSceneHolder = new DataHolder<SceneData>();
            yield return scene.GetNewCoroutine(newSceneHolder);

            if (newSceneHolder.Status == OperationStatus.COMPLETED)
            {
                newScenes.Add(newSceneHolder.Data);
            }
            else
            {
                Debug.LogError("Cannot GetNew for Scene While Getting New Group");
                operationStatus = OperationStatus.FAILED;
            }
        }

        var newGroups = new List<GroupData>();
        foreach (var group in Groups)
        {
            var newGroupHolder = new DataHolder<GroupData>();
            yield return group.GetNewCoroutine(newGroupHolder);

            if (newGroupHolder.Status == OperationStatus.COMPLETED)
            {
                newGroups.Add(newGroupHolder.Data);
            }
            else
            {
                Debug.LogError("Cannot GetNew for Group While Getting New Group");
                operationStatus = OperationStatus.FAILED;
            }
        }

        if (operationStatus == OperationStatus.COMPLETED)
        {
            groupHolder.Status = OperationStatus.COMPLETED;
            // The copy keeps Id 0, shares the DisabledScenes list with this group, gets a separate
            // ExtraData and takes a new Date.
            groupHolder.Data = new GroupData()
            {
                Name = Name,
                Active = Active,
                Groups = newGroups,
                Scenes = newScenes,
                ParentGroup = ParentGroup,
                DisabledScenes = DisabledScenes,
                ExtraData = ExtraData.GetNew(),
                Date = DateTime.UtcNow.ToFileTime()
            };
        }
    }

    /// <summary>
    /// A synchronous copy like GetNewCoroutine, but it keeps Date, leaves ParentGroup unset and
    /// cannot fail; DisabledScenes is still the same list.
    /// </summary>
    public GroupData GetLinked()
    {
        return new GroupData()
        {
            Name = Name,
            Active = Active,
            Groups = Groups.ConvertAll(it => it.GetLinked()),
            Scenes = Scenes.ConvertAll(it => it.GetLinked()),
            DisabledScenes = DisabledScenes,
            ExtraData = ExtraData.GetNew(),
            Date = Date
        };
    }

    /// <summary>
    /// Only the top call with save true detaches this group from its parent and saves. Recursive
    /// calls pass false, so sub-groups stay in their lists. A root group is saved but not detached.
    /// </summary>
    public void Delete(bool save)
    {
        foreach (var group in Groups)
        {
            group.Delete(false);
        }

        if(ParentGroup!=null)
        {
            if(save)
            {
                ParentGroup.Groups.Remove(this);

                ParentGroup.Save();
            }
        }
        else
        {
            if(save)
            {
                Static.ActivePresent.Save(true);
            }
        }
    }

    /// <summary>
    /// Runs the export coroutine through XProgress with no holder, so the result arrives only
    /// through the callback.
    /// </summary>
    public void GetForExport(Action<GroupData> groupDataCallback)
    {
        XProgress.Run(GetForExport(null, groupDataCallback));
    }

    public IEnumerator GetForExport(DataHolder<GroupData> groupDataHolder = null, Action<GroupData> groupDataCallback = null)
    {
        var operationStatus = OperationStatus.COMPLETED;

        // Works on a GetLinked copy, so the exported children and the cleared SceneSorting never
        // touch this group. The copy's ExtraData holds its own SceneSorting list.
        var groupForExport = GetLinked();
        var exportableSubGroups = new List<GroupData>();
        foreach (var subGroup in groupForExport.Groups)
        {
            var subGroupDataHolder = new DataHolder<GroupData>();
            yield return subGroup.GetForExport(subGroupDataHolder);

            exportableSubGroups.Add(subGroupDataHolder.Data);
        }
        groupForExport.Groups = exportableSubGroups;

        var exportableScenes = new List<SceneData>();
        foreach (var scene in groupForExport.Scenes)
        {
            var sceneDataHolder = new DataHolder<SceneData>();
            yield return scene.GetForExport(sceneDataHolder);

            exportableScenes.Add(sceneDataHolder.Data);
        }
        groupForExport.Scenes = exportableScenes;
        groupForExport.ExtraData.SceneSorting.Clear();

        if (operationStatus == OperationStatus.COMPLETED)
        {
            if (groupDataHolder != null)
            {
                groupDataHolder.Data = groupForExport;
                groupDataHolder.Status = OperationStatus.COMPLETED;
            }
            groupDataCallback?.Invoke(groupForExport);
        }
        else
        {
            Debug.LogError("GroupData export failed: " + Id);
        }
    }

    /// <summary>
    /// Prepares each sub-group and scene in place and returns this same object, not a copy. A
    /// failing child is logged and the rest still run. The holder and callback are used only when
    /// every child succeeded.
    /// </summary>
    public IEnumerator GetForEdit(DataHolder<GroupData> groupDataHolder = null, Action<GroupData> groupDataCallback = null)
    {
        var operationStatus = OperationStatus.COMPLETED;

        foreach (var groupData in Groups)
        {
            var subGroupDataHolder = new DataHolder<GroupData>();
            yield return groupData.GetForEdit(subGroupDataHolder);

            if (subGroupDataHolder.Status == OperationStatus.FAILED)
            {
                operationStatus = OperationStatus.FAILED;
                Debug.LogError("GroupData GetForEdit failed: " + groupData.Id);
            }
        }

        foreach (var sceneData in Scenes)
        {
            var sceneDataHolder = new DataHolder<SceneData>();
            yield return sceneData.GetForEditCoroutine(sceneDataHolder);

            if (sceneDataHolder.Status == OperationStatus.FAILED)
            {
                operationStatus = OperationStatus.FAILED;
                Debug.LogError("SceneData GetForEdit failed: " + sceneData.Id);
            }
        }

        if (operationStatus == OperationStatus.COMPLETED)
        {
            if (groupDataHolder != null)
            {
                groupDataHolder.Data = this;
                groupDataHolder.Status = OperationStatus.COMPLETED;
            }
            groupDataCallback?.Invoke(this);
        }
        else
        {
            Debug.LogError("SceneData GetForEdit failed: " + Id);
        }
    }

    public IEnumerator GetForPlayer(DataHolder<GroupData> groupDataHolder = null, Action<GroupData> groupDataCallback = null)
    {
        var operationStatus = OperationStatus.COMPLETED;

        foreach (var groupData in Groups)
        {
            var subGroupDataHolder = new DataHolder<GroupData>();
            yield return groupData.GetForPlayer(subGroupDataHolder);

            if (subGroupDataHolder.Status == OperationStatus.FAILED)
            {
                operationStatus = OperationStatus.FAILED;
                Debug.LogError("GroupData GetForPlayer failed: " + groupData.Id);
            }
        }

        foreach (var sceneData in Scenes)
        {
            var sceneDataHolder = new DataHolder<SceneData>();
            yield return sceneData.GetForPlayer(sceneDataHolder);

            if (sceneDataHolder.Status == OperationStatus.FAILED)
            {
                operationStatus = OperationStatus.FAILED;
                Debug.LogError("SceneData GetForPlayer failed: " + sceneData.Id);
            }
        }

        if (operationStatus == OperationStatus.COMPLETED)
        {
            if (groupDataHolder != null)
            {
                groupDataHolder.Data = this;
                groupDataHolder.Status = OperationStatus.COMPLETED;
            }
            groupDataCallback?.Invoke(this);
        }
        else
        {
            Debug.LogError("SceneData GetForPlayer failed: " + Id);
        }
    }

    /// <summary>
    /// Clears identifiers and source settings before importing children. Each scene gets its parent
    /// link first, while sub-groups are imported with whatever ParentGroup they already have.
    /// </summary>
    public IEnumerator ImportDataCoroutine()
    {
        Id = 0;
        ExtraData.DataSourceType = DataSourceType.None;
        ExtraData.SceneSorting.Clear();
        ExtraData.UniqueId = 0;

        foreach (var scene in Scenes)
        {
            scene.ParentGroup = this;
            yield return scene.ImportDataCoroutine();
        }
        foreach (var group in Groups)
        {
            yield return group.ImportDataCoroutine();
        }
    }

    /// <summary>
    /// Converts the subtree to GroupDataWeb, children first; Data is always filled with the parts
    /// that converted, even when Status ends as FAILED.
    /// </summary>
    public IEnumerator GetForWeb(DataHolder<GroupDataWeb> groupWebDataHolder)
    {
        groupWebDataHolder.Status = OperationStatus.COMPLETED;
        var groupWebDatas = new List<GroupDataWeb>();
        foreach (var groupData in Groups)
        {
            var subgroupWebDataHolder = new DataHolder<GroupDataWeb>();
            yield return groupData.GetForWeb(subgroupWebDataHolder);

            if (subgroupWebDataHolder.Status == OperationStatus.COMPLETED)
            {
                groupWebDatas.Add(subgroupWebDataHolder.Data);
            }
            else
            {
                Debug.LogWarning("GroupWebData not produced!");
                // A failed child still lets the loop continue, and this FAILED value is kept at
                // the end.
                groupWebDataHolder.Status = OperationStatus.FAILED;
            }
        }

        var sceneWebDatas = new List<SceneDataWeb>();
        // Rebuilt from the current scene order so that GroupDataWeb.GetForEditCoroutine can
        // restore it. Each Id is recorded even when that scene fails to convert.
        ExtraData.SceneSorting = new List<int>();
        foreach (var scene in Scenes)
        {
            var sceneWebDataHolder = new DataHolder<SceneDataWeb>();
            yield return scene.GetForWeb(sceneWebDataHolder);

            ExtraData.SceneSorting.Add(scene.Id);

            if (sceneWebDataHolder.Status == OperationStatus.COMPLETED)
            {
                sceneWebDatas.Add(sceneWebDataHolder.Data);
            }
            else
            {
                Debug.LogWarning("SceneWebData not produced!");
                groupWebDataHolder.Status = OperationStatus.FAILED;
            }
        }

        // Names longer than 39 characters are cut to their first 39; DisabledScenes and ExtraData
        // are stored as serialized strings.
        groupWebDataHolder.Data = new GroupDataWeb()
        {
            Id = Id,
            Date = Date,
            Name = Name.Length > 39 ? Name.Substring(0, 39) : Name,
            Active = Active,
            Groups = groupWebDatas,
            Scenes = sceneWebDatas,
            DisabledScenes = Tools.SerializeList(DisabledScenes),
            ExtraData = Tools.SerializeObject(ExtraData)
        };
    }

    public bool HasAnySubscene()
    {
        return Scenes.Count > 0 || Groups.Any(it => it.HasAnySubscene());
    }

    /// <summary>
    /// A scene counts as linkable when its Id is not 0.
    /// </summary>
    public bool HasAnyLinkableScene()
    {
        return Scenes.Exists(it => it.Id != 0) || Groups.Any(it => it.HasAnyLinkableScene());
    }

    public bool HasAnyConnectedScene()
    {
        return Scenes.Exists(it => it.ExtraData.IsConnected) || Groups.Any(it => it.HasAnyConnectedScene());
    }

    /// <summary>
    /// Appends this group's scenes, then each sub-group's, depth first. The return value checks the
    /// whole list, so a list passed in with entries already in it gives true even for an empty
    /// group.
    /// </summary>
    public bool GetAllSubscenes(List<SceneData> sceneList)
    {
        sceneList.AddRange(Scenes);

        foreach (var group in Groups)
        {
            group.GetAllSubscenes(sceneList);
        }

        return sceneList.Count > 0;
    }

    public void GetScenes(List<SceneData> list)
    {
        list.AddRange(Scenes);

        Groups.ForEach(it => it.GetScenes(list));
    }

    public List<SceneData> GetScenes()
    {
        var list = new List<SceneData>();
        list.AddRange(Scenes);

        Groups.ForEach(it => it.GetScenes(list));

        return list;
    }

    /// <summary>
    /// Orders by Name using the culture-sensitive string comparison.
    /// </summary>
    public int CompareTo(GroupData other)
    {
        return Name.CompareTo(other.Name);
    }
}
