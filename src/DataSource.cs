/*
 * Describes a data source that points at a server scene by SceneId and turns that scene's LANVETIA
 * results into scenes and groups in the editor. GetSourceScene fetches the source scene once,
 * keeps it in XCache.DataSourceScenes and returns it through a DataHolder. GetAvailableFilters and
 * UpdateDataSource both start from that scene. ApplyFilters stores the filters that
 * UpdateDataSource sends with every LANVETIA query. UpdateDataSource reads ParentScene, so
 * ParentScene must be assigned before it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataServer;
using NaughtyAttributes;
using UnityEngine;

[Serializable]
public class DataSource {
    public string Name = string.Empty;
    public DataSourceType Type;
    public MarkerType MarkerType;
    public bool DisablePolygonFill;
    public int PresentId;
    public int GroupId;
    public int SceneId;
    /// <summary>
    /// Not serialized, so it is empty after deserialization; UpdateDataSource dereferences it
    /// without a null check.
    /// </summary>
    [NonSerialized] public SceneData ParentScene;
    [NonSerialized] public bool SplitAsGroups = true;


    public List<DateFilter> ActiveDateFilters = new();
    public List<NumberFilter> ActiveNumberFilters = new();
    public List<TextFilter> ActiveTextFilters = new();

    /// <summary>
    /// True as soon as any one of the three lists holds a filter, e.g. one text filter and no
    /// others.
    /// </summary>
    public bool IsFiltered => (ActiveDateFilters.Count + ActiveNumberFilters.Count + ActiveTextFilters.Count) > 0;

    /// <summary>
    /// Copies only identity, type and marker type; the new instance starts with empty filter lists,
    /// DisablePolygonFill false and no ParentScene.
    /// </summary>
    public DataSource GetNew() {
        return new() {
            Name = Name,
            SceneId = SceneId,
            GroupId = GroupId,
            PresentId = PresentId,
            Type = Type,
            MarkerType = MarkerType
        };
    }

    public void ApplyFilters(List<DateFilter> dateFilters, List<NumberFilter> numberFilters, List<TextFilter> textFilters) {
        // Filters without a value are dropped, so IsFiltered and the LANVETIA query only see filters
        // that were actually set.
        ActiveDateFilters = dateFilters.Where(it => it.HasValue()).ToList();
        ActiveNumberFilters = numberFilters.Where(it => it.HasValue()).ToList();
        ActiveTextFilters = textFilters.Where(it => it.HasValue()).ToList();


        // The view refresh is skipped when no scene is active or it has no scene box; the filters
        // are still stored.
        if (SceneListView.ActiveScene != null && SceneListView.ActiveScene.SceneBox != null)
            SceneListView.ActiveScene.SceneBox.UpdateView();
    }

    /// <summary>
    /// Starts the lookup as a coroutine through XProgress. The filter lists come from the source
    /// scene's LANVETIA setting.
    /// </summary>
    public  void GetAvailableFilters(Action<List<DateFilter>, List<NumberFilter>, List<TextFilter>> filtersCallback, Action<string> onFailed = null) {
        XProgress.Run(GetAvailableFiltersCoroutine(filtersCallback, onFailed));
    }

    /// <summary>
    /// Passes the source scene's own filter lists to the callback, not copies and not this source's
    /// active filters.
    /// </summary>
    private IEnumerator GetAvailableFiltersCoroutine(Action<List<DateFilter>, List<NumberFilter>, List<TextFilter>> filtersCallback, Action<string> onFailed = null) {
        DataHolder<SceneData> sourceSceneHolder = new();
        yield return GetSourceScene(sourceSceneHolder);
            
        if (sourceSceneHolder.Status == OperationStatus.FAILED) {
            onFailed?.Invoke(STR.CannotAccessToSourceScene);
            yield break;
        } else {
            var scene = sourceSceneHolder.Data;
            filtersCallback?.Invoke(scene.ExtraData.LanvetiaSetting.DateFilters, scene.ExtraData.LanvetiaSetting.NumberFilters, scene.ExtraData.LanvetiaSetting.TextFilters);
        }
    }

    /// <summary>
    /// Results come back through the holder because an iterator method cannot have out parameters.
    /// Only the first call for a SceneId goes to the server; later calls return the same cached
    /// SceneData instance.
    /// </summary>
    public IEnumerator GetSourceScene(DataHolder<SceneData> dataSceneHolder) {
        if (!XCache.DataSourceScenes.ContainsKey(SceneId)) {
            var getSceneRequest = new DataServer_GetScene(SceneId);
            yield return getSceneRequest.Process();
            if (getSceneRequest.Failed) {
                Tools.WarningMessage(string.Format(STR.CannotAccessToDataSource, SceneId));
                yield break;
            }

            DataHolder<SceneData> sceneDataHolder = new();
            // The raw server scene is converted for editing before it is cached, so the cache
            // holds the converted form.
            yield return getSceneRequest.Response.Scene.GetForEditCoroutine(sceneDataHolder);

            if (sceneDataHolder.Status == OperationStatus.FAILED) {
                Tools.WarningMessage(string.Format(STR.ErrorOnReformattingDataSource, SceneId));
                yield break;
            }

            XCache.DataSourceScenes.Add(SceneId, sceneDataHolder.Data);
            dataSceneHolder.Data = sceneDataHolder.Data;
            dataSceneHolder.Status = OperationStatus.COMPLETED;
        }
        else {
            dataSceneHolder.Data = XCache.DataSourceScenes[SceneId];
            dataSceneHolder.Status = OperationStatus.COMPLETED;
        }
    }

    public IEnumerator UpdateDataSource(Action<string> onFailed) {
        // The camera stays off for the whole update; every exit path below turns it back on.
        EditorCamera.Instance.enabled = false;
        DataHolder<SceneData> dataSceneHolder = new();
        yield return GetSourceScene(dataSceneHolder);

        if (dataSceneHolder.Status == OperationStatus.FAILED) {
            Debug.LogWarning("Source Scenes Not Found!");
            EditorCamera.Instance.enabled = true;
            yield break;
        }

        var lanvetiaSetting = dataSceneHolder.Data.ExtraData.LanvetiaSetting;

        // A source scene without a LANVETIA URL cannot produce data, so the update stops here.
        if (!lanvetiaSetting.Url.HasValue()) {
            Debug.LogError("ERROR: CANNOT USE DATA SOURCES WITHOUT LANVETIA SETUP AT THE MOMENT");
            EditorCamera.Instance.enabled = true;
            yield break;
        }

        // Decides the output shape: only the last data source in the parent's list creates scenes
        // directly; the others split results into groups.
        var isLastDataSource = this == ParentScene.ExtraData.DataSources.Last();
        List<SceneData> allLanvetiaScenes = new();

        // One LANVETIA query per marker of the parent scene, bounded by that marker's coordinates.
        // With 2 markers returning 3 scenes each, allLanvetiaScenes ends with 6 scenes.
        for (int i = 0; i < ParentScene.MapData.MapMarkers.Count; i++) {
            MapMarkerData marker = ParentScene.MapData.MapMarkers[i];
            DataHolder<List<SceneData>> lanvetiaScenesDataHolder = new();
            // The filter chain is the same for every marker; it is built lazily and read by the
            // LANVETIA request.
            IEnumerable<FilterBase> filters = ActiveDateFilters.Cast<FilterBase>().Concat(ActiveNumberFilters).Concat(ActiveTextFilters);
            yield return lanvetiaSetting.GetLanvetiaScenesCoroutine(lanvetiaScenesDataHolder, marker.Coordinates, filters);

            // A failed query aborts the update before anything is attached, because results are
            // only used after this loop.
            if (lanvetiaScenesDataHolder.Status == OperationStatus.FAILED) {
                Debug.LogError("Error while generating LANVETIA scenes");
                Tools.WarningMessage($"\"{lanvetiaSetting.Url}\" LANVETIA servisinden \"{marker.Name}\" poligonu içerisindeki veriler \"{lanvetiaSetting.FeatureType.Name}\" özelliğiyle edinilemedi");
                EditorCamera.Instance.enabled = true;
                yield break;
            }

            allLanvetiaScenes.AddRange(lanvetiaScenesDataHolder.Data);
        }

        foreach (SceneData lanvetiaScene in allLanvetiaScenes) {
            if (isLastDataSource) {
                if (lanvetiaScene.MapData.MapMarkers.Count <= 0) {
                    Debug.LogWarning("No markers in scene: " + lanvetiaScene.Name);
                    continue;
                }
                
                // An Id of 0 is treated as a scene not yet created on the server, so a new Id is
                // requested first. If that request fails, scenes added in earlier iterations stay
                // in the group.
                if (lanvetiaScene.Id == 0) {
                    var newSceneRequest = new DataServer_GetNewScene(lanvetiaScene.Name);
                    yield return newSceneRequest.Process();

                    if (newSceneRequest.Failed) {
                        Debug.LogError(newSceneRequest.Message);
                        Tools.WarningMessage(STR.ServerConnectionError);
                        EditorCamera.Instance.enabled = true;
                        yield break;
                    }

                    lanvetiaScene.Id = newSceneRequest.Response.Id;
                }

                lanvetiaScene.ParentGroup = ParentScene.ParentGroup;
                lanvetiaScene.ExtraData.IsDataBinded = true;
                
                // Polygon fill is hidden by making the marker colour fully transparent.
                if (DisablePolygonFill)
                    lanvetiaScene.MapData.MapMarkers.FindAll(it => it.MarkerType == global::MarkerType.Polygon).ForEach(it => it.Color = Color.clear);

                // An unnamed scene takes the name of its first marker; the count check keeps index
                // 0 valid.
                if (!lanvetiaScene.Name.HasValue() && lanvetiaScene.MapData.MapMarkers.Count >= 1) {
                    lanvetiaScene.Name = lanvetiaScene.MapData.MapMarkers[0].Name;
                }
                        
                lanvetiaScene.ParentGroup.Scenes.Add(lanvetiaScene);
                Debug.Log("Scene Added: " + lanvetiaScene.Name);

            }
            else {
                // Polygons are taken out of the returned scene; the other markers of that scene
                // are not carried over.
                var polygons = lanvetiaScene.MapData.MapMarkers.FindAll(it => it.MarkerType == global::MarkerType.Polygon);
                    
                polygons.ForEach(it => lanvetiaScene.MapData.MapMarkers.Remove(it));
                    
                // Each polygon becomes its own group under the parent's group, holding one scene
                // with just that polygon. A scene with 2 polygons yields 2 groups.
                foreach (var p in polygons) {
                    var newGroupData = new GroupData() { 
                        ParentGroup = ParentScene.ParentGroup,
                    };

                    var newSceneData = new SceneData {
                        ParentGroup = newGroupData
                    };
                    p.ParentScene = newSceneData;
                        
                    newGroupData.ParentGroup.Groups.Add(newGroupData);
                    // The new scene inherits every data source of the parent except this one.
                    newSceneData.ExtraData.DataSources = ParentScene.ExtraData.DataSources.FindAll(it => it != this);
                    newSceneData.Name = p.Name;
                    newSceneData.ExtraData.IsDataBinded = true;
                    // The new scene shares the LANVETIA setting object of the returned scene.
                    newSceneData.ExtraData.LanvetiaSetting = lanvetiaScene.ExtraData.LanvetiaSetting;

                    newSceneData.MapData.MapMarkers.Add(p);

                    newGroupData.Name = p.Name;
                    newGroupData.Scenes.Add(newSceneData);
                    Debug.Log($"Data Group Added: {newGroupData.Name}");
                }
            }
        }

        EditorCamera.Instance.enabled = true;
    }
}

/// <summary>
/// Carries a coroutine's result and status back to the caller; callers check Status before reading
/// Data.
/// </summary>
public class DataHolder<T> {
    public OperationStatus Status;
    public T Data;
}
