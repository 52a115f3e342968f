/*
 * Holds app-wide static state and helpers shared by the home, editor and presenter scenes.
 * Selection lists for map markers, path points and POIs are kept in private lists behind
 * properties that log counts. The Init methods build lookup dictionaries on STR once, skipping any
 * that are already non-null. The Load methods set ActivePresent, IsEditor and related view state
 * before switching Unity scenes. Developer access combines two PlayerPrefs flags, and
 * GetMyDataSources reuses the present cached in XCache unless the fetched one is newer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Xml.Serialization;

public static class Static
{
    #region Variable
    
    public static Color seciliRenk = new Color(0f, 0.75f, 0.25f); //green
    public static Color normalRenk = new Color(0f, 0.53f, 0.84f);    //blue


    public static bool IsdataSourceShow = false;
    public static bool UseMicrophoneRecord = false;
    public static bool ShowEditorInfoBox = false;
    public static bool IsSearcPresentBox = false;

    #endregion

    #region Functions
    /// <summary>
    /// Aktif olan gösterge ve poi'leri getirir
    /// </summary>
    public static List<MapMarkerData> ActiveMapMarkerSelections
    {
        get
        {
            return _activeMapMarkers;
        }
        // The setter logs the new count, or Null, and stores the list by reference, so later
        // changes made through the caller's list show up here without any log line.
        set
        {
            Debug.Log("Seçili Gösterge Adedi:  " + (value != null ? value.Count.ToString() : "Null"));
            _activeMapMarkers = value;
        }
    }

    public static List<MapMarkerData> ActivePathPointSelections
    {
        get
        {
            return _activePathPoints;
        }
        set
        {
            Debug.Log("Seçili Durak Adedi:  " + (value != null ? value.Count.ToString() : "Null"));
            _activePathPoints = value;
        }
    }

    public static List<MapMarkerData> ActivePOISelections
    {
        get
        {
            return _activePOIs;
        }
        set
        {
            Debug.Log("Seçili Sabit Pin Adedi:  " + (value != null ? value.Count.ToString() : "Null"));
            _activePOIs = value;
        }
    }

    /// <summary>
    /// Unlike the selection properties, this setter writes no log.
    /// </summary>
    public static List<MapMarkerData> CopiedMapMarkers
    {
        get
        {
            return _copiedMapMarkers;
        }
        set
        {
            _copiedMapMarkers = value;
        }
    }

    public static void InitCategoryIcons()
    {
        // Only makes sure the dictionary exists; no entries are added here, and an existing
        // dictionary is kept as is.
        if (STR.IconCategoryName == null)
            STR.IconCategoryName = new Dictionary<string, string>();
    }

    /// <summary>
    /// MapMarkerType name'leri init etmek için
    /// </summary>
    public static void InitMapMarkerTypeNames()
    {
        // The null check makes repeated calls a no-op; without it, the second call would throw on
        // duplicate Add keys. The display texts are captured from STR when the dictionary is
        // built, so later changes to those STR values appear only after the dictionary is reset to
        // null.
        if (STR.MarMarkerTypeName == null)
        {
            STR.MarMarkerTypeName = new Dictionary<MarkerType, string>();
            STR.MarMarkerTypeName.Add(MarkerType.Point, STR.Pin);
            STR.MarMarkerTypeName.Add(MarkerType.Path, STR.Path);
            STR.MarMarkerTypeName.Add(MarkerType.PathPoint, STR.PathPoint);
            STR.MarMarkerTypeName.Add(MarkerType.Polygon, STR.Polygon);
            STR.MarMarkerTypeName.Add(MarkerType.POI, STR.POI);
        }
    }

    public static string GetVersionGooleMapVersion()
    {
        // A blocking download on the calling thread, so a network failure throws out of this
        // method. Only the digits after the first kh?v= match are returned, or null if there is no
        // match.
        var result = new WebClient().DownloadString("http://maps.googleapis.com/maps/api/js");

        Match match = Regex.Match(result, @"kh\?v=(\d+)");
        if (match.Success) return match.Groups[1].Value;

        return null;
    }

    /// <summary>
    /// Geometri İçeri Aktarım
    /// </summary>
    public static void InitImporterTypeNames()
    {
        // Each block builds a pair of dictionaries, enum to display text and back, so text picked
        // in the UI can be turned back into its enum. If two members shared a display text, the
        // reverse Add would throw.
        if (STR.GeoFilterName == null)
        {
            STR.GeoFilterName = new Dictionary<GeoFilter, string>();
            STR.GeoFilterEnum = new Dictionary<string, GeoFilter>();

            STR.GeoFilterName.Add(GeoFilter.PleaseSelectFiles, STR.PleaseSelectFiles);
            STR.GeoFilterEnum.Add(STR.PleaseSelectFiles, GeoFilter.PleaseSelectFiles);

            STR.GeoFilterName.Add(GeoFilter.None, STR.None);
            STR.GeoFilterEnum.Add(STR.None, GeoFilter.None);

            STR.GeoFilterName.Add(GeoFilter.ActivePolygons, STR.FilterByActivePolygons);
            STR.GeoFilterEnum.Add(STR.FilterByActivePolygons, GeoFilter.ActivePolygons);

            STR.GeoFilterName.Add(GeoFilter.SelectedPolygons, STR.FilterBySelectedPolygons);
            STR.GeoFilterEnum.Add(STR.FilterBySelectedPolygons, GeoFilter.SelectedPolygons);
        }

        // Each group is checked on its own, so if only some Name dictionaries are null, only those
        // pairs are rebuilt.
        if (STR.TargetNodeName == null)
        {
            STR.TargetNodeName = new Dictionary<TargetNode, string>();
            STR.TargetNodeEnum = new Dictionary<string, TargetNode>();

            STR.TargetNodeName.Add(TargetNode.PleaseSelectGeoFilter, STR.PleaseSelectGeoFilter);
            STR.TargetNodeEnum.Add(STR.PleaseSelectGeoFilter, TargetNode.PleaseSelectGeoFilter);

            STR.TargetNodeName.Add(TargetNode.ForEachSceneInPresent, STR.ForEachSceneInPresent);
            STR.TargetNodeEnum.Add(STR.ForEachSceneInPresent, TargetNode.ForEachSceneInPresent);

            STR.TargetNodeName.Add(TargetNode.ForEachSceneInSelectedGroup, STR.ForEachSceneInSelectedGroup);
            STR.TargetNodeEnum.Add(STR.ForEachSceneInSelectedGroup, TargetNode.ForEachSceneInSelectedGroup);

            STR.TargetNodeName.Add(TargetNode.ActivePresent, STR.ActivePresent);
            STR.TargetNodeEnum.Add(STR.ActivePresent, TargetNode.ActivePresent);

            STR.TargetNodeName.Add(TargetNode.SelectedGroup, STR.SelectedGroup);
            STR.TargetNodeEnum.Add(STR.SelectedGroup, TargetNode.SelectedGroup);

            STR.TargetNodeName.Add(TargetNode.SelectedScene, STR.SelectedScene);
            STR.TargetNodeEnum.Add(STR.SelectedScene, TargetNode.SelectedScene);
        }

        if (STR.StructureName == null)
        {
            STR.StructureName = new Dictionary<Structure, string>();
            STR.StructureEnum = new Dictionary<string, Structure>();

            STR.StructureName.Add(Structure.PleaseSelectTargetNode, STR.PleaseSelectTargetNode);
            STR.StructureEnum.Add(STR.PleaseSelectTargetNode, Structure.PleaseSelectTargetNode);

            STR.StructureName.Add(Structure.FilesToGroups, STR.FilesToGroups);
            STR.StructureEnum.Add(STR.FilesToGroups, Structure.FilesToGroups);

            STR.StructureName.Add(Structure.FilesToMarkerGroups, STR.FilesToMarkerGroups);
            STR.StructureEnum.Add(STR.FilesToMarkerGroups, Structure.FilesToMarkerGroups);

            STR.StructureName.Add(Structure.FilesToScenes, STR.FilesToScenes);
            STR.StructureEnum.Add(STR.FilesToScenes, Structure.FilesToScenes);

            STR.StructureName.Add(Structure.GeometriesToGroups, STR.GeometriesToGroups);
            STR.StructureEnum.Add(STR.GeometriesToGroups, Structure.GeometriesToGroups);

            STR.StructureName.Add(Structure.GeometriesToMarkerGroup, STR.GeometriesToMarkerGroup);
            STR.StructureEnum.Add(STR.GeometriesToMarkerGroup, Structure.GeometriesToMarkerGroup);

            STR.StructureName.Add(Structure.GeometriesToMarkers, STR.GeometriesToMarkers);
            STR.StructureEnum.Add(STR.GeometriesToMarkers, Structure.GeometriesToMarkers);

            STR.StructureName.Add(Structure.GeometriesToScenes, STR.GeometriesToScenes);
            STR.StructureEnum.Add(STR.GeometriesToScenes, Structure.GeometriesToScenes);
        }

        if (STR.ContentFilterName == null)
        {
            STR.ContentFilterName = new Dictionary<ContentFilter, string>();
            STR.ContentFilterEnum = new Dictionary<string, ContentFilter>();

            STR.ContentFilterName.Add(ContentFilter.None, STR.None);
            STR.ContentFilterEnum.Add(STR.None, ContentFilter.None);

            STR.ContentFilterName.Add(ContentFilter.ContainsAll, STR.ContainsAll);
            STR.ContentFilterEnum.Add(STR.ContainsAll, ContentFilter.ContainsAll);

            STR.ContentFilterName.Add(ContentFilter.ContainsAny, STR.ContainsAny);
            STR.ContentFilterEnum.Add(STR.ContainsAny, ContentFilter.ContainsAny);

            STR.ContentFilterName.Add(ContentFilter.NotContainsAll, STR.NotContainsAll);
            STR.ContentFilterEnum.Add(STR.NotContainsAll, ContentFilter.NotContainsAll);

            STR.ContentFilterName.Add(ContentFilter.NotContainsAny, STR.NotContainsAny);
            STR.ContentFilterEnum.Add(STR.NotContainsAny, ContentFilter.NotContainsAny);
        }
    }
    /// <summary>
    /// Gives a color to the sent button
    /// Gönderilen butona renk verir
    /// </summary>
    public static void butonBoya(Button buton, Color renk)
    {
        // first access the current color block
        ColorBlock cb = buton.colors;

        // change the color, which in this example is the 'normal' color
        cb.normalColor = renk;

        // finally, reassign the changed color block back to the button
        buton.colors = cb;
    }
    #endregion

    /// <summary>
    /// True only when the per-user password flag and the device-wide wish flag are both set; with
    /// the password flag off, the stored wish is ignored.
    /// </summary>
    public static bool IsDeveloper 
    {
        get
        {
            if (IsPasswordDeveloper == false)
                return false;

            return WantDeveloperPrivilege;
        }
    }

    public static bool WantDeveloperPrivilege
    {
        get
        {
            // Defaults to 1, so a device that never stored the key counts as wanting the
            // privilege; the flag is stored as 1 or 0 because PlayerPrefs has no bool type.
            var value = PlayerPrefs.GetInt("WantDeveloperPrivilege", 1);
            return value == 1;
        }
        set
        {
            PlayerPrefs.SetInt("WantDeveloperPrivilege", value ? 1 : 0);
        }
    }

    public static bool IsPasswordDeveloper
    {
        get
        {
            // The key is a fixed prefix plus the active user's name, so each user name has its own
            // flag on the device, and the default 0 means not granted. UserInfoView.ActiveUser
            // must be set before this is read or written.
            var value = PlayerPrefs.GetInt("_n0157_FIXED" + UserInfoView.ActiveUser.Name, 0);
            return value == 1;
        }
        set
        {
            PlayerPrefs.SetInt("_n0157_FIXED" + UserInfoView.ActiveUser.Name, value ? 1 : 0);
        }
    }



    #region XCache
    /// <summary>
    /// Returns the extension without its leading dot; for example, "a.tar.gz" gives "gz". A path
    /// with no extension returns Path.GetExtension's result unchanged.
    /// </summary>
    public static string GetFileExtension(this string filePath)
    {
        string fileExtension = Path.GetExtension(filePath);
        if (string.IsNullOrEmpty(fileExtension)) return fileExtension;
        return fileExtension.Substring(1, fileExtension.Length - 1);
    }
    #endregion



    #region StaticData


    /// <summary>
    /// Ana Sahne Uygulama sonrası
    /// </summary>
    public static void LoadHomeScreen()
    {
        // Saves to the cache only when leaving the editor scene in edit mode with unsaved changes,
        // and the save comes before ActivePresent is cleared by the call below.
        if (SceneManager.GetActiveScene().name.Equals(STR.SceneEditor) && IsEditor && ActivePresent.IsChanged)
        {
            FileToolbar.Instance.SaveToCache();
        }

        LoadHomeScreenWithoutAskingToSave();
    }

    public static void LoadHomeScreenWithoutAskingToSave()
    {
        // The state is cleared before the loading screen, so the home scene starts with no active
        // present or scene.
        ActivePresent = null;
        SceneListView.ActiveScene = null;

        Tools.BigLoading(STR.Loading, () =>
        {
            SceneManager.LoadScene(STR.SceneHome);
        });
    }

    /// <summary>
    /// Sunum Editör Sahnesini açar
    /// </summary>
    public static void LoadEditor(PresentData presentationData)
    {
        // Both fields are assigned before the scene switch so they are in place when the editor
        // scene loads.
        IsEditor = true;
        ActivePresent = presentationData;
        SceneManager.LoadScene(STR.SceneEditor);
    }

    /// <summary>
    /// Sunum sahnesini açar
    /// </summary>
    /// <param name="sunum"></param>
    public static void LoadPresentation(PresentData sunum, bool previewMode = false)
    {
        ActivePresent = sunum;
        //Editor mu sunum mu
        IsEditor = false;

        var label = previewMode ? STR.PresentPreviewLoading : STR.PresentLoading;

        // A preview keeps the current active groups, while a full presentation starts with them
        // cleared.
        if (previewMode == false)
            GroupListView.ClearActiveGroups();

        Tools.BigLoading(label, () =>
        {
            // The asynchronous load's returned operation is discarded, so its progress is not
            // tracked here.
            SceneManager.LoadSceneAsync(STR.ScenePresenter);
        });
    }

    /// <summary>
    /// Editör Sahnesini Kapatır
    /// </summary>
    public static void UnloadEditor()
    {
        // Resets the home-path state plus the active groups, then loads home directly, without the
        // save check or the loading screen.
        ActivePresent = null;
        SceneListView.ActiveScene = null;
        GroupListView.ClearActiveGroups();
        GroupListView.ActiveGroup = null;
        SceneManager.LoadScene(STR.SceneHome);
    }


    /// <summary>
    /// datasources presentden kontrol edilecek.
    /// </summary>
    /// <param name="onSuccess"></param>
    /// <param name="onFailed"></param>
    public static void GetMyDataSources(List<DataSourceType> Filter, Action<List<DataSource>> onSuccess, Action<string> onFailed)
    {
        // Fetches the present by XCache.DataSourcePresentId, then either converts the cached
        // editable copy or loads a fresh editable copy, caches it in XCache and converts that.
        // Errors from both the fetch and the edit load go to onFailed, if given.
        PresentData.GetPresent(XCache.DataSourcePresentId, (present) =>
        {
            // A cached Date equal to or later than the fetched one skips GetForEdit; a newer
            // fetched Date forces a reload.
            if (XCache.DataSourcePresent != null && present.Date <= XCache.DataSourcePresent.Date)
            {
                PresentToDataSources(Filter, onSuccess, XCache.DataSourcePresent);
            }
            else
            {
                present.GetForEdit(editableDataSource =>
                {
                    XCache.DataSourcePresent = editableDataSource;
                    PresentToDataSources(Filter, onSuccess, editableDataSource);

                }, (editError) =>
                {
                    if (onFailed != null)
                        onFailed(editError);
                });
            }
        }, (error) =>
        {
            if (onFailed != null)
                onFailed(error);
        });
    }


    public static void PresentToDataSources(List<DataSourceType> Filter, Action<List<DataSource>> onSuccess, PresentData editableDataSource)
    {
        // Keeps only groups whose ExtraData.DataSourceType is in Filter; an empty Filter yields an
        // empty result.
        var groups = editableDataSource.GetGroups().FindAll(it => Filter.Contains(it.ExtraData.DataSourceType));

        List<DataSource> results = new List<DataSource>();

        foreach (var group in groups)
        {
            List<SceneData> scenes = new List<SceneData>();
            // GetScenes fills the supplied list instead of returning one.
            group.GetScenes(scenes);

            foreach (var scene in scenes)
            {
                // Adds one entry per scene, carrying the present, group and scene ids; a group
                // with no scenes adds nothing.
                results.Add(new DataSource
                {
                    PresentId = editableDataSource.Id,
                    GroupId = group.ExtraData.UniqueId,
                    SceneId = scene.Id,
                    Name = scene.Name,
                    Type = group.ExtraData.DataSourceType
                });
            }
        }

        onSuccess?.Invoke(results);
    }

    #endregion

    #region Private Function
    /// <summary>
    /// The explicit values start at 1, so an unset UserPlan holds 0, which matches neither member.
    /// </summary>
    public enum UserType { Bireysel = 1, Standart = 2 }
    public static bool IsEditor;
    public static bool IsPresenter;

    public static float ScreenShotTime;
    public static PresentData ActivePresent;
    public static PresentData ProcessingPresent;

    public static int MainGroupId;

    public static bool IsOnlineStore;
    public static bool IsScreenRecord;
    public static bool AutoRun;

    public static bool IsUsePdfSave;
    public static UserType UserPlan;
    public static bool IsStandart;

    public static Action RunOnEditorStart;
    public static Action RunOnPresenterStart;
    #endregion

    #region Private Region
    /// <summary>
    /// The lists start empty, so the getters return non-null until a caller assigns null through a
    /// setter.
    /// </summary>
    private static List<MapMarkerData> _activeMapMarkers = new List<MapMarkerData>();
    private static List<MapMarkerData> _activePathPoints = new List<MapMarkerData>();
    private static List<MapMarkerData> _activePOIs = new List<MapMarkerData>();
    private static List<MapMarkerData> _copiedMapMarkers = new List<MapMarkerData>();

    /// <summary>
    /// Fixed at type initialization because it is readonly; the FileManager panel methods branch on
    /// it.
    /// </summary>
    public static readonly bool IsMobile = false;
    #endregion
}
