/*
 * Drives the editor's top toolbar as a singleton. It edits and reloads the active presentation,
 * moves between the editor, the home screen and presentation playback, and shows the title and a
 * shiny loading line. Most actions read and write shared static state in Static, GroupListView and
 * SceneListView. Many of them end by calling Static.LoadEditor, so the editor is rebuilt from the
 * changed presentation. Unsaved work goes to a local cache through SaveToCache, both before
 * leaving the editor and on application quit. SaveToServer and UpdateDataSources report success or
 * errors through callbacks.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class FileToolbar : Single.SingletonBase<FileToolbar>
{
    [SerializeField] TMP_Text TitleLabel;
    [SerializeField] Coffee.UIExtensions.UIShiny ShinyBottomLineComponent;
    public GameObject OnlineSourcesWindow;

    public Button PlayPresentationButton;
    public GameObject FilePanel;
    public MapDataImporter MapDataImporterPrefab;

    /// <summary>
    /// Clears the point markers of the active group, saves it, ends the progress display and
    /// reloads the editor so the view matches the saved data.
    /// </summary>
    public void DeletePointMarkers()
    {
        GroupListView.ActiveGroup.DeletePointMarkers();
        GroupListView.ActiveGroup.Save();
        XProgress.End();
        Static.LoadEditor(Static.ActivePresent);
    }
    public void DeleteEmptyScenes()
    {
        // Order matters: scenes are removed first so that groups they leave empty get disabled,
        // and only disabled groups are then removed.
        GroupListView.ActiveGroup.RemoveEmptyScenes();
        GroupListView.ActiveGroup.DisableEmptyGroups();
        GroupListView.ActiveGroup.RemoveDisabledGroups();
        GroupListView.ActiveGroup.Save();
        XProgress.End();
        Static.LoadEditor(Static.ActivePresent);
    }
    public void SetTitle(string title)
    {
        TitleLabel.text = title;
    }
    public void OpenOnlineSourcesWindow()
    {
        OnlineSourcesWindow.gameObject.SetActive(!OnlineSourcesWindow.gameObject.activeInHierarchy);
    }
    private void Start()
    {
        // A presentation that is a data source gets no play button and no file panel.
        if (Static.ActivePresent.IsDataSource)
        {
            PlayPresentationButton.gameObject.SetActive(false);
            FilePanel.SetActive(false); 
        }
    }
    public void OnLogoClick()
    {
        // Clicks are ignored while a ray blocker is active or a progress display is running.
        if (RayBlocker.Count > 0 || XProgress.InProgress) return;

        // Standard accounts skip the prompt and write the cache before going home.
        if (Static.IsStandart)
        {
            Static.ActivePresent.SaveToCache();
            Static.LoadHomeScreen(); return;
        }

        // With unsaved changes, the Yes action caches and then goes home; the No action is null
        // and this method returns, so nothing is loaded.
        if (Static.ActivePresent.IsChanged)
        {
            Tools.YesOrNoPrompt(STR.GoHomeScene, RuntimeAssets.Instance.GeneralCanvasTransform,
                delegate
                {
                    Static.ActivePresent.SaveToCache();
                    Static.LoadHomeScreen();
                }, null);
            return;
        }
        Static.LoadHomeScreen();
    }
    public void SetStartCamera()
    {
        EditorHaritaModulu.Instance.SetStartCamera();
    }
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.F5)) { PlayPresentation(); }
    }
    public void SaveToCache()
    {
        Static.ActivePresent.SaveToCache();
    }
    public void PlayPresentation()
    {
        // Stores the editor camera transform in XCache.FromPreviewReturn before the presentation
        // loads.
        XCache.FromPreviewReturn = EditorCamera.Instance.GetCameraTransform();

        LoadPresentationWithoutAskingToSave();
    }
    public void SaveToServer(Action<bool> onCompleted)
    {
        // Maps the presentation's two save callbacks to a single bool: true on success, or false
        // after the failure message is shown.
        Static.ActivePresent.SaveToServer(delegate
        {
            onCompleted?.Invoke(true);
        },
        delegate (string failed)
        {
            Tools.WarningMessage(failed);
            onCompleted?.Invoke(false);
        });
    }
    public void UpdateDataSources()
    {
        // Standard accounts get an upgrade prompt that opens a pricing page instead of the update.
        if (Static.IsStandart)
        {
            Tools.ConfirmPromptV1(STR.ThisIsAProfessionalAccountfeatureWouldYouLikeToUpgradeYourAccount,
                delegate { Application.OpenURL("https://www.vendor-site.example/pricing"); }, null);
            return;
        }
        // The delegate handed to the full-screen progress removes temporary data-source scenes,
        // prunes groups left empty, saves with true and reopens the editor.
        XProgress.BeginFullScreen(STR.DataSourcesUpdating, true, delegate
        {
            Static.ActivePresent.RootGroup.RemoveTemporaryDataSourceScenes();
            Static.ActivePresent.RootGroup.DisableEmptyGroups();
            Static.ActivePresent.RootGroup.RemoveDisabledGroups();
            Static.ActivePresent.Save(true);
            Static.LoadEditor(Static.ActivePresent);
        });

        // On error the warning is shown, the progress ends and the editor reloads with the current
        // presentation.
        Static.ActivePresent.UpdateDataSources(delegate (string error)
        {
            Tools.WarningMessage(error);
            XProgress.End();
            Static.LoadEditor(Static.ActivePresent);
        });
    }
    void LoadPresentationWithoutAskingToSave()
    {

        // Scene, presentation and group are captured now so the action can put them back, in
        // preview mode, when the presenter starts.
        var scene = SceneListView.ActiveScene;
        var present = Static.ActivePresent;
        var group = GroupListView.ActiveGroup;

        Action action = delegate
        {
            NavigationController.PreviewMode = true;
            if (scene != null)
            {
                SceneListView.ActiveScene = scene;
                Static.ActivePresent = present;
                // Setting null first means the next assignment is a change from null to the
                // captured group, even when that group was already active.
                GroupListView.ActiveGroup = null;
                GroupListView.ActiveGroup = group;
                MediaManagerController.Instance?.OnSceneChanged_EventHandler();
            }
        };

        Static.RunOnPresenterStart += action;

        if (Static.ActivePresent.IsChanged) Static.ActivePresent.SaveToCache();

        // Playback from the editor runs without screen recording, auto-run or PDF saving.
        Static.IsScreenRecord = false;
        Static.AutoRun = false;
        Static.IsUsePdfSave = false;
        Static.LoadPresentation(Static.ActivePresent, false);
    }
    public MapDataImporter CreateMapDataImporter()
    {
        // Reuses the live importer if one exists; otherwise a new one is created under the general
        // canvas.
        if (MapDataImporter.Instance != null) return MapDataImporter.Instance;

        return Instantiate(MapDataImporterPrefab,
            RuntimeAssets.Instance.GeneralCanvasTransform);
    }
    public void OpenPresentationSettings()
    {
        // Settings open only if the presentation allows editing.
        if (!Static.ActivePresent.TryToEdit) return;

        DrawPresentationSettingWindow();
    }

    void DrawPresentationSettingWindow()
    {
        // The window position is looked up under the key "PresentationSettings".
        InspectWindowUtils.GetTargetLocation("PresentationSettings",out var location);

        var window = RuntimeInspectEditor.Instance.DrawWindow
            (STR.PresentationSettings, location, false);

        new PresentSettingsWindowDrawer(window)
            .Draw();
    }
    public void ShowLoading()
    {
        ShinyBottomLineComponent.enabled = true;
    }
    public void CloseLoading()
    {
        ShinyBottomLineComponent.enabled = false;
    }
    public void Revert()
    {
        // Deleting the cache file first drops local unsaved changes, then an editable copy is
        // fetched again. On success the editor reloads with it; on failure a warning is shown.
        FileManager.DeleteFile(Static.ActivePresent.CachePath);

        Static.ActivePresent.GetForEdit((editable) => Static.LoadEditor(editable),
            error => Tools.WarningMessage(error));
    }
    private void OnApplicationQuit()
    {
        // Only changed presentations are cached on quit.
        if (Static.ActivePresent.IsChanged)
        {
            SaveToCache();
        }
    }
}
