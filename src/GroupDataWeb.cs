/*
 * Serializable web form of a group tree, with nested groups and scenes but with DisabledScenes and
 * ExtraData kept as serialized strings. GetForEditCoroutine turns it back into GroupData,
 * recursing into sub-groups and scenes and restoring scene order from the SceneSorting list inside
 * ExtraData.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class GroupDataWeb
{
    public int Id;

    public string Name = string.Empty;
    public long Date = DateTime.UtcNow.ToFileTimeUtc();
    public bool Active = true;
    public List<GroupDataWeb> Groups = new List<GroupDataWeb>();
    public List<SceneDataWeb> Scenes = new List<SceneDataWeb>();
    public string DisabledScenes = string.Empty;
    public string ExtraData = string.Empty;

    public void StackProcess()
    {
        Groups.ForEach((it) => it.StackProcess());
        Scenes.ForEach((it) => it.StackProcess());
    }

    /// <summary>
    /// Converts children first. A failed child is logged and left out and marks the result failed,
    /// but conversion continues. The holder is filled only on full success.
    /// </summary>
    public IEnumerator GetForEditCoroutine(DataHolder<GroupData> groupDataHolder)
    {
        var operationStatus = OperationStatus.COMPLETED;
        var editableGroupDatas = new List<GroupData>();
        foreach (var groupWebData in Groups)
        {
            var editableGroupDataHolder = new DataHolder<GroupData>();
            yield return groupWebData.GetForEditCoroutine(editableGroupDataHolder);

            if (editableGroupDataHolder.Status == OperationStatus.COMPLETED)
            {
                editableGroupDatas.Add(editableGroupDataHolder.Data);
            }
            else
            {
                UnityEngine.Debug.LogWarning("MediaBoxData " + groupWebData.Id + " not generated");
                operationStatus = OperationStatus.FAILED;
            }
        }

        GroupExtraData extraData = new GroupExtraData();
        // An empty ExtraData string leaves a default GroupExtraData with an empty sorting list.
        if (ExtraData.HasValue())
        {
            extraData = Tools.DeserializeObject<GroupExtraData>(ExtraData);
        }

        var finalScenes = new List<SceneData>();
        var nonSortedScenes = new List<SceneData>();
        var sortedScenes = new SceneData[Scenes.Count];

        foreach (var sceneWebData in Scenes)
        {
            var editableSceneDataHolder = new DataHolder<SceneData>();
            yield return sceneWebData.GetForEditCoroutine(editableSceneDataHolder);

            if (editableSceneDataHolder.Status == OperationStatus.COMPLETED)
            {
                var id = editableSceneDataHolder.Data.Id;
                var sortIndex = extraData.SceneSorting.IndexOf(id);

                // A scene goes into the slot given by its Id's position in SceneSorting when that
                // position fits the array. With SceneSorting [7, 3] and scenes arriving as 3, 9,
                // 7, the slots become [7, 3, empty] and 9 waits in nonSortedScenes, so the final
                // order is 7, 3, 9.
                if (sortIndex != -1 && sortIndex < sortedScenes.Length)
                {
                    sortedScenes[sortIndex] = editableSceneDataHolder.Data;
                    continue;
                }

                nonSortedScenes.Add(editableSceneDataHolder.Data);
            }
            else
            {
                UnityEngine.Debug.LogWarning("MediaBoxData " + sceneWebData.Id + " not generated");
                operationStatus = OperationStatus.FAILED;
            }
        }

        // Slots with no scene are skipped, then unsorted scenes follow in their arrival order.
        for (int i = 0; i < sortedScenes.Length; i++)
        {
            if (sortedScenes[i] != null)
            {
                finalScenes.Add(sortedScenes[i]);
            }
        }

        finalScenes.AddRange(nonSortedScenes);

        if (operationStatus == OperationStatus.COMPLETED)
        {
            groupDataHolder.Status = OperationStatus.COMPLETED;
            var disabledScenes = new List<int>();
            // An empty string gives an empty disabled list.
            if (DisabledScenes.HasValue())
            {
                disabledScenes = Tools.DeserializeList<int>(DisabledScenes);
            }

            groupDataHolder.Data = new GroupData()
            {
                Id = Id,
                Date = Date,
                Name = Name,
                Groups = editableGroupDatas,
                Scenes = finalScenes,
                DisabledScenes = disabledScenes,
                ExtraData = extraData,
                Active = Active
            };
        }
        else
        {
            UnityEngine.Debug.LogError("Editable GroupData not produced!: " + Id);
        }
    }
}
