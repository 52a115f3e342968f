/*
 * Editor version of the scene list. It keeps a multi-selection of scenes, pastes a scene or a
 * whole group from the clipboard either linked or as an unlinked copy, starts moving a scene box,
 * and creates new scenes through a data server request. Each paste and add entry point returns at
 * once when Static.ActivePresent.TryToEdit is false. After pasting, the code rebuilds the group
 * sequence and updates the index for the pasted scene, then raises EventManager.OnGroupChanged so
 * other views redraw. SelectedScenes and StartSelectionScene are static, so every instance shares
 * them.
 */
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DataServer;
using Altevel.MetropolisConnect;
using Random = UnityEngine.Random;

public class EditorSceneListView : SceneListView
{
    public MoveSceneButton Prefab_MoveSceneBoxButton;
    public bool MoveMode;

    /// <summary>
    /// Shared by all instances. The bool returned by Add and Remove decides whether the active
    /// scene and the views change.
    /// </summary>
    public static HashSet<SceneData> SelectedScenes = new HashSet<SceneData>();

    [HideInInspector]
    public EditorSceneBox TargetedSceneBox;

    public GameObject HelperCreateNewSceneButton;

    public EditorInfoBox EditorInfoBox;

    public TMP_Text Title;
    /// <summary>
    /// Anchor of the latest selection. It is set only when a scene joins the selection (in
    /// AddSelection with update, or in InvertSelection) and never on removal.
    /// </summary>
    public static SceneData StartSelectionScene = null;

    /// <summary>
    /// Removes the helper button once the group has any scenes, and runs the info box check only
    /// when there is exactly one.
    /// </summary>
    void Start()
    {
        if (GroupListView.Instance.SceneSequence.Count != 0)
        {
            RemoveHelpButton();
        }

        if (GroupListView.Instance.SceneSequence.Count == 1)
        {
            EditorInfoBox.InfoCheck();
        }
    }

    public void RemoveHelpButton()
    {
        if (HelperCreateNewSceneButton)
        {
            HelperCreateNewSceneButton.DisableAndDestroy();
        }
    }

    public override void OnGroupChanged()
    {
        base.OnGroupChanged();

        // The title follows the active group's name only for data-source presentations.
        if (Static.ActivePresent.IsDataSource)
        {
            Title.text = GroupListView.ActiveGroup.Name;
        }
    }

    public void OnClicked_PasteLinked()
    {
        if (!Static.ActivePresent.TryToEdit) { return; }
        SceneData SceneData;
        // A SceneData on the clipboard is pasted as a single scene. Otherwise the clipboard is
        // read as a GroupData.
        if (Clipboard.CanPaste(typeof(SceneData)))
        {
            SceneData = Clipboard.Paste<SceneData>().GetLinked();
            // TryPasteLinked decides whether the link is allowed. On false, a warning says the
            // scene already exists and nothing changes.
            if (Static.ActivePresent.TryPasteLinked(SceneData))
            {
                // The scene joins the active group, and the group is saved before the sequence is
                // rebuilt and the index updated for that scene.
                SceneData.ParentGroup = GroupListView.ActiveGroup;
                GroupListView.ActiveGroup.Scenes.Add(SceneData);
                GroupListView.ActiveGroup.Save();
                GroupListView.Instance.RefreshSequence();
                GroupListView.Instance.UpdateSceneIndexFor(SceneData);
                EventManager.OnGroupChanged?.Invoke();
            }
            else
            {
                Tools.WarningMessage(STR.WhichSceneAlreadyExistInTheSceneCannotBePastedConnectedScene);
            }
        }
        else
        {
            var GroupData = Clipboard.Paste<GroupData>().GetLinked();
            if (Static.ActivePresent.TryPasteLinked(GroupData.GetScenes()))
            {
                var list = new List<SceneData>();
                // GetAllSubscenes fills the list. On false, nothing is added and no event is
                // raised.
                if (GroupData.GetAllSubscenes(list))
                {
                    GroupListView.ActiveGroup.Scenes.AddRange(list);
                    list.ForEach(
                        it =>
                        {
                            it.ParentGroup = GroupListView.ActiveGroup;
                            AddExistingScene(it, GroupListView.ActiveGroup);
                        });
                    GroupListView.Instance.RefreshSequence();
                    // The first scene of the pasted group is the one whose index gets updated.
                    GroupListView.Instance.UpdateSceneIndexFor(list[0]);
                    EventManager.OnGroupChanged?.Invoke();
                }
            }
        }
    }

    public void OnClicked_Paste()
    {
        if (!Static.ActivePresent.TryToEdit) { return; }
        if (Clipboard.CanPaste(typeof(SceneData)))
        {
            // Unlinked paste: the scene is added only inside Unlink's success callback. If
            // unlinking fails, only an error with the scene id is logged.
            var clipboardSceneData = Clipboard.Paste<SceneData>().GetLinked();
            clipboardSceneData.Unlink(
                () =>
                {
                    GroupListView.ActiveGroup.Scenes.Add(clipboardSceneData);
                    clipboardSceneData.ParentGroup = GroupListView.ActiveGroup;
                    // Unlike the linked paste, this path saves the pasted scene itself rather than
                    // the group.
                    clipboardSceneData.Save();
                    GroupListView.Instance.RefreshSequence();
                    GroupListView.Instance.UpdateSceneIndexFor(clipboardSceneData);
                    EventManager.OnGroupChanged?.Invoke();
                },
                () => {
                    Debug.LogError("Sahne bağı kopartılamadı: " + clipboardSceneData.Id);
                });
        }
        else
        {
            var clipboardGroupData = Clipboard.Paste<GroupData>().GetLinked();
            // The failure callback for a group is empty, so a failed group unlink changes nothing
            // and reports nothing.
            clipboardGroupData.Unlink(
                () =>
                {
                    var list = new List<SceneData>();
                    if (clipboardGroupData.GetAllSubscenes(list))
                    {
                        GroupListView.ActiveGroup.Scenes.AddRange(list);
                        list.ForEach(
                            it =>
                            {
                                it.ParentGroup = GroupListView.ActiveGroup;
                                AddExistingScene(it, GroupListView.ActiveGroup);                                
                            });
                        GroupListView.Instance.RefreshSequence();
                        GroupListView.Instance.UpdateSceneIndexFor(list[0]);
                        EventManager.OnGroupChanged?.Invoke();
                    }
                }, () =>
                {
                });
        }
    }

    /// <summary>
    /// Acts only when the scene was not already selected. With update false, the scene is added to
    /// the set but the anchor, active scene and views are left alone.
    /// </summary>
    public void AddSelection(SceneData sceneData, bool update = true)
    {
        if (SelectedScenes.Add(sceneData))
        {
            if (update)
            {
                StartSelectionScene = sceneData;
                SceneListView.ActiveScene = sceneData;

                UpdateViews();
            }
        }
    }

    /// <summary>
    /// Acts only when the scene was selected. With update, the removed scene still becomes the
    /// active scene before the views refresh.
    /// </summary>
    public void RemoveSelection(SceneData sceneData, bool update = true)
    {
        if (SelectedScenes.Remove(sceneData))
        {
            if (update)
            {
                SceneListView.ActiveScene = sceneData;
                UpdateViews();
            }
        }
    }

    /// <summary>
    /// Toggles membership: if Remove finds nothing, the scene is added and becomes the anchor. The
    /// active scene is set and the views refresh in both cases.
    /// </summary>
    public void InvertSelection(SceneData sceneData)
    {
        if (!SelectedScenes.Remove(sceneData))
        {
            SelectedScenes.Add(sceneData);
            StartSelectionScene = sceneData;
        }

        SceneListView.ActiveScene = sceneData;

        UpdateViews();
    }

    /// <summary>
    /// Sets MoveMode and creates the move button beside the box under the same parent; Hazirla
    /// receives this view and the box being moved.
    /// </summary>
    public void Start_MoveSceneBox(EditorSceneBox sceneBoxToMove)
    {
        MoveMode = true;
        var mv = Instantiate(Prefab_MoveSceneBoxButton, sceneBoxToMove.transform.parent);
        mv.Hazirla(this, sceneBoxToMove);
    }

    /// <summary>
    /// Instantiates the shared prefab as an EditorSceneBox under ScenesTransform, loads the scene
    /// into it, and tracks it in SceneBoxes.
    /// </summary>
    public EditorSceneBox AddScene(SceneData sceneData, GroupData parentGroup)
    {
        var sceneBox = Instantiate(Prefab_SceneBox as EditorSceneBox, ScenesTransform)
            .LoadScene(this, sceneData, parentGroup);
        SceneBoxes.Add(sceneBox);

        return sceneBox;
    }

    #region AddNewScene
    /// <summary>
    /// The prompt text depends on whether the presentation is a data source. Names already in the
    /// active group, or in the root group when none is active, feed the duplicate-title check.
    /// Names must be 3 to 40 characters.
    /// </summary>
    public void OnClicked_AddNewScene()
    {
        if (!Static.ActivePresent.TryToEdit) { return; }

        string inputText;
        if (Static.ActivePresent.IsDataSource) { inputText = STR.CreateDataSource; }
        else { inputText = STR.EnterSceneTitle; }

        Tools.ShortTextPrompt(
            inputText, 
            "",
            STR.EnteredSceneTitleAlreadyExistInGroup, 
            (GroupListView.ActiveGroup ?? Static.ActivePresent.RootGroup).Scenes.ConvertAll(it => it.Name), 
            Confirmed_AddNewScene,
            null,
            false,
            karakter_siniri: 40,
            minimum_karakter: 3);
    }

    public void Confirmed_AddNewScene(string newSceneName)
    {
        // Creation needs both a login and a data server connection; otherwise only a connection
        // warning is shown.
        if (FileWizard.IsLoggedIn && ConnectionStatus.DataServerConnection)
        {
            // Falls back to the root group, matching the group used for the duplicate-name list in
            // the prompt.
            var targetGroup = GroupListView.ActiveGroup;
            if (targetGroup == null)
            {
                targetGroup = Static.ActivePresent.RootGroup;
            }

            var newSceneRequest = new DataServer_GetNewScene(newSceneName);
            newSceneRequest.Send(
                    response =>
                    {
                        // The new scene takes its id from the server response, a UTC timestamp,
                        // and the user id from the license login data.
                        var sc = new SceneData
                        {
                            Id = newSceneRequest.Response.Id,
                            Name = newSceneName,
                            _date = DateTime.UtcNow,
                            UserId = MetropolisConnectCommunicationTest.Assets.Scripts.Entities.ApplicationContainer.LicenseLoginData.user_id
                        };

                        // The scene starts with the current editor camera as its forced camera
                        // view.
                        sc.MapData.ForcedCamera = EditorCamera.Instance.GetCameraTransform();
                        var yeniSahne = this.AddScene(sc, targetGroup);
                        // The sequence is marked not ready and rebuilt, and the index is updated
                        // for the new box, before OnLeftClicked selects that box.
                        GroupListView.Instance.isSequenceReady = false;
                        GroupListView.Instance.RefreshSequence();
                        GroupListView.Instance.UpdateSceneIndexFor(yeniSahne.SceneData);
                        yeniSahne.OnLeftClicked();
                    },
                    error =>
                    {
                        // The warning text differs for data-source presentations, and the raw
                        // error is logged as well.
                        var text = Static.ActivePresent.IsDataSource ?
                            STR.PleaseCheckYourInternetConnectionAndTryAgain :
                            STR.TheSceneIsNotLoaded;
                        Debug.LogError(error);
                        Tools.WarningMessage(text);
                    });
        }
        else
        {
            Tools.WarningMessage(STR.ConnectionProblem);
        }
    }
    #endregion
}
