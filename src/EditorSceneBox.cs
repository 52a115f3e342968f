/*
 * A scene tile in the editor's scene list binds itself to a SceneData, shows status signs for it,
 * and turns menu clicks into edits of that scene or its parent group. Most edit actions first
 * check Static.ActivePresent.TryToEdit, change the parent group's Scenes or DisabledScenes list,
 * and save. They then refresh GroupListView and raise EventManager events so other views redraw.
 * Copy puts the scene on the Clipboard, and both paste paths read it back as a SceneData or a
 * GroupData and insert it right after this tile's scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Altevel.MetropolisConnect.Popup;

public class EditorSceneBox : SceneBox,IPointerEnterHandler
{
    public GameObject SelectionHighlight;
    public GameObject DisabledIndicator;
    public GameObject ConnectedSign;
    public GameObject LockedSign;
    public GameObject AnimationSign;
    public GameObject MediaSign;
    public GameObject FilterSign;

    /// <summary>
    /// Links both ways: the scene learns its group and tile, and the group gains the scene at the
    /// end of its Scenes list, after which the scene is saved.
    /// </summary>
    public EditorSceneBox LoadScene(SceneListView sceneListView,SceneData sceneData, GroupData parentGroupData)
    {
        this.sceneListView = sceneListView;
        SceneData = sceneData;
        
        SceneData.ParentGroup = parentGroupData;
        SceneData.ParentGroup.Scenes.Add(SceneData);
        SceneData.SceneBox = this;
        
        SceneData.Save();
        
        return this;
    }
    
    protected override void Start()
    {
        base.Start();

        (sceneListView as EditorSceneListView)?.RemoveHelpButton();

        RefreshDisabledIndicator();
        
        UpdateView();
    }

    //Change Selection
    public void Reselect()
    {
        // Clears the shared selection first, so a plain click replaces any multi-selection with
        // just this scene.
        EditorSceneListView.SelectedScenes.Clear();
        (sceneListView as EditorSceneListView)?.AddSelection(SceneData, true);
        UpdateView();
    }

    /// <summary>
    /// Any control in the animations window sets this flag, and the window's exit handler reads it,
    /// so the scene is saved once per window rather than on every change.
    /// </summary>
    bool sceneAnimationValueChanged;
    
    #region Button Actions

    public void OnClicked_SceneAnimations()
    {
        // Scenes that are not owned still open the window, but it is read-only and shows a
        // different info text.
        var editable = SceneData.IsOwned;

        var window = Single.SingletonBase<RuntimeInspectEditor>.Instance.DrawWindow(STR.SceneAnimations);

        window.Add<InspectStatusInfo>().ApplyData(new StatusInfoData
        {
            Description = editable ? STR.SceneAnimationInfoText : STR.YouCantChangeThis,
            StatusType = StatusType.INFO
        });

        window.transform.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        var inspectScrollView = window.Add<InspectScrollView>();
        
        // Delay is bounded to 0–60 and speed to 0–10. Each change is written straight into
        // ExtraData but is only saved when the window closes.
        inspectScrollView.Add<InspectFloatInput>().ApplyData(new GenericInputData<float>()
        {
            Title = STR.Delay,
            Value = SceneData.ExtraData.AnimationDelay,
            Max = 60,
            Min = 0,
            OnValueChanged = f =>
            {
                SceneData.ExtraData.AnimationDelay = f;
                sceneAnimationValueChanged = true;
            }
        });
        
        inspectScrollView.Add<InspectFloatInput>().ApplyData(new GenericInputData<float>()
        {
            Title = STR.Speed,
            Value = SceneData.ExtraData.AnimationSpeed,
            Max = 10,
            Min = 0,
            OnValueChanged = f =>
            {
                SceneData.ExtraData.AnimationSpeed = f;
                sceneAnimationValueChanged = true;
            }
        });

        // Each SceneAnimationType value gets a toggle and is treated as a bit flag: on ORs its bit
        // in and off clears it with AND NOT. Several animations can be active at once, and
        // clearing one leaves the others set.
        foreach (var sceneAnimation in EnumHelper.GetNames<SceneAnimationType>())
        {
            inspectScrollView.Add<InspectToggle>()
                .Set(sceneAnimation.ToName(), SceneData.ExtraData.AnimationType.HasFlag(sceneAnimation), null).OnToggleChanged.AddListener(newValue =>
            {
                if (newValue)
                    SceneData.ExtraData.AnimationType |= sceneAnimation;
                else
                    SceneData.ExtraData.AnimationType &= ~sceneAnimation;
                
                sceneAnimationValueChanged = true;
            });
        }
        
        window.SetInteractable(editable);

        // Saving and the animation sign update happen only here and only if something changed. The
        // flag is then reset so the next window starts clean.
        window.OnExit.AddListener(() =>
        {
            if (sceneAnimationValueChanged)
            {
                SceneData.Save();
                sceneAnimationValueChanged = false;
                
                AnimationSign.gameObject.SetActive(SceneData.ExtraData.AnimationType != default(SceneAnimationType));
            }
        });
    }

    #region -- Copy / Paste

    /// <summary>
    /// With this scene at index 2, the pasted scene lands at index 3 and later scenes shift down by
    /// one. The linked item is fetched and Unlink is called, and all insertion happens in Unlink's
    /// success callback. On failure only an error is logged and nothing is inserted.
    /// </summary>
    public void OnClicked_Paste()
    {
        if (!Static.ActivePresent.TryToEdit)
            return; 
        
        if (Clipboard.CanPaste(typeof(SceneData)))
        {
            var clipboardSceneData = Clipboard.Paste<SceneData>().GetLinked();

            clipboardSceneData.Unlink(
                () =>
                {
                    var indexOfSelectedScene = SceneData.ParentGroup.Scenes.IndexOf(SceneData) + 1;
                    
                    clipboardSceneData.ParentGroup = SceneData.ParentGroup;
                    SceneData.ParentGroup.Scenes.Insert(indexOfSelectedScene, clipboardSceneData);
                    clipboardSceneData.Save();
                    SceneData.ParentGroup.Save();
                    
                    SingletonBase<GroupListView>.Instance.RefreshSequence();
                    SingletonBase<GroupListView>.Instance.UpdateSceneIndexFor(clipboardSceneData);
                    EventManager.OnGroupChanged?.Invoke();
                }, 
                () => { Debug.LogError("Sahne Bağı Kopartılamadı: " + clipboardSceneData.Id); }
            );
        }
        else
        {
            // If the clipboard does not hold a SceneData, it is read as a GroupData. Every scene
            // collected by GetAllSubscenes is re-parented to this scene's group and inserted as
            // one block after this scene.
            var clipboardGroupData = Clipboard.Paste<GroupData>().GetLinked();

            clipboardGroupData.Unlink(() =>
            {
                var allSubscenes = new List<SceneData>();

                if (clipboardGroupData.GetAllSubscenes(allSubscenes))
                {
                    var indexOfSelectedScene = SceneData.ParentGroup.Scenes.IndexOf(SceneData) + 1;

                    allSubscenes.ForEach(it =>
                    {
                        it.ParentGroup = SceneData.ParentGroup;
                    });
                    
                    SceneData.ParentGroup.Scenes.InsertRange(indexOfSelectedScene, allSubscenes);
                    SceneData.ParentGroup.Save();
                    
                    SingletonBase<GroupListView>.Instance.RefreshSequence();
                    SingletonBase<GroupListView>.Instance.UpdateSceneIndexFor(allSubscenes[0]);
                    EventManager.OnGroupChanged?.Invoke();
                }
            }, () =>{
                Debug.LogError("Sahne yapıştırma sırasında grup bağı kopartılamadı.");
            });
        }
        
    }
    
    /// <summary>
    /// Uses the same placement as OnClicked_Paste, but inserts the linked item as is, without
    /// Unlink, and only if ActivePresent.TryPasteLinked accepts it. Only the parent group is saved,
    /// not the pasted scene itself.
    /// </summary>
    public void OnClicked_PasteLinked()
    {
        Debug.Log("Sunum yapıştır");
        if (!Static.ActivePresent.TryToEdit)
            return;

        SceneData clipboardSceneData;
        int indexOfSelectedScene;
        
        if (Clipboard.CanPaste(typeof(SceneData)))
        {
            Debug.Log("Sunum yapıştır CanPaste");
            clipboardSceneData = Clipboard.Paste<SceneData>().GetLinked();

            if (Static.ActivePresent.TryPasteLinked(clipboardSceneData))
            {
                Debug.Log("Sunum yapıştır ActivePresent");
                indexOfSelectedScene = SceneData.ParentGroup.Scenes.IndexOf(SceneData) + 1;

                clipboardSceneData.ParentGroup = SceneData.ParentGroup;
                SceneData.ParentGroup.Scenes.Insert(indexOfSelectedScene, clipboardSceneData);
                SceneData.ParentGroup.Save();
                    
                SingletonBase<GroupListView>.Instance.RefreshSequence();
                SingletonBase<GroupListView>.Instance.UpdateSceneIndexFor(clipboardSceneData);
                EventManager.OnGroupChanged?.Invoke();
            }
            else
            {
                // A refused single scene shows a warning, while a refused group is skipped with no
                // message.
                Tools.WarningMessage(STR.WhichSceneAlreadyExistInTheSceneCannotBePasted);
            }
        }
        else
        {
            Debug.Log("Sunum yapıştır else");
            var clipboardGroupData = Clipboard.Paste<GroupData>().GetLinked();
            
            // For a group, the acceptance check runs on GetScenes, while the inserted list comes
            // from GetAllSubscenes.
            if (Static.ActivePresent.TryPasteLinked(clipboardGroupData.GetScenes()))
            {
                Debug.Log("Sunum yapıştır TryPasteLinked");
                var allSubscenes = new List<SceneData>();

                if (clipboardGroupData.GetAllSubscenes(allSubscenes))
                {
                    indexOfSelectedScene = SceneData.ParentGroup.Scenes.IndexOf(SceneData) + 1;

                    allSubscenes.ForEach(it =>
                    {
                        it.ParentGroup = SceneData.ParentGroup;
                    });
                    
                    SceneData.ParentGroup.Scenes.InsertRange(indexOfSelectedScene, allSubscenes);
                    SceneData.ParentGroup.Save();
                    
                    SingletonBase<GroupListView>.Instance.RefreshSequence();
                    SingletonBase<GroupListView>.Instance.UpdateSceneIndexFor(allSubscenes[0]);
                    EventManager.OnGroupChanged?.Invoke();
                }
            }
        }
    }

    #endregion -- Copy / Paste
    
    public void OnClicked_ShowHide(bool value)
    {
        SetActiveForPresentation(value);
    }

    public void OnClicked_Unlink()
    {
        if (!Static.ActivePresent.TryToEdit)
            return; 
        
        // The id is captured before Unlink because disabled state is keyed by id. If the old id
        // was in DisabledScenes, it is replaced by the id the scene has after unlinking, so a
        // hidden scene stays hidden.
        var oldSceneId = SceneData.Id;
            
        SceneData.Unlink(() =>
            {
                if (SceneData.ParentGroup.DisabledScenes.Remove(oldSceneId))
                    SceneData.ParentGroup.DisabledScenes.Add(SceneData.Id);
                    
                SceneData.Save();
                
                EventManager.OnSceneChanged?.Invoke();
            }, 
            () => Debug.LogError("Sahne bağı kopartılamadı."));
    }
    
    #region General
 
    //Used for Presentation function
    public void SetActiveForPresentation(bool value, bool save = true)
    {
        if (!Static.ActivePresent.TryToEdit)
            return;
        
        // Visibility is stored as the scene id's membership in the parent group's DisabledScenes.
        // Showing removes the id, and hiding adds it only when missing, so this method never adds
        // a duplicate. With save false, the group changes in memory only.
        if (value)
        {
            SceneData.ParentGroup.DisabledScenes.Remove(SceneData.Id);
            DisabledIndicator.SetActive(false);
        }
        else
        {
            if (!SceneData.ParentGroup.DisabledScenes.Contains(SceneData.Id))
                SceneData.ParentGroup.DisabledScenes.Add(SceneData.Id);

            DisabledIndicator.SetActive(true);
        }

        if (save)
            SceneData.ParentGroup.Save();
    }

    public void RefreshDisabledIndicator()
    {
        DisabledIndicator.SetActive(SceneData.ParentGroup.DisabledScenes.Contains(SceneData.Id));
    }
    
    #endregion
    
    #endregion

    /// <summary>
    /// Holding Left Shift shows the scene id in a popup for three seconds instead of changing the
    /// selection.
    /// </summary>
    public override void OnLeftClicked()
    {
        if (Input.GetKey(KeyCode.LeftShift))
        {
            Popup.Pop($"SceneId {SceneData.Id}", 3f);
        }
        else
        {
            DoSelectionControl();
        }
    }
    
    private void DoSelectionControl()
    {
        Reselect();
    }

    public void OnClicked_RenameScene()
    {
        // Unlike most actions here, renaming is gated by the scene's own TryToEdit rather than the
        // presentation's.
        if (!SceneData.TryToEdit)
            return;

        Tools.ShortTextPrompt(
            STR.RenameScene,
            SceneData.Name,
            STR.UseDifferentName,
            new List<string>(),
            mt =>
            {
                // If OrtaBaslikModulu has a PropertyDrawer, it receives the new name before the
                // rename is applied and saved.
                if (SingletonBase<OrtaBaslikModulu>.Instance.PropertyDrawer != null)
                {
                    SingletonBase<OrtaBaslikModulu>.Instance.PropertyDrawer.RefreshSceneName(mt);
                }

                Confirmed_RenameScene(mt);
            },
            null,
            false,
            40,
            3
        );
    }

    public void Confirmed_RenameScene(string sceneName)
    {
        SceneData.Name = sceneName;
        RefreshName();
        SceneData.Save();
    }
    
    #region -- Move Scene

    /// <summary>
    /// Hands this tile to the list view to start move mode. While MoveMode is on, OnPointerEnter
    /// records the tile under the cursor as the target.
    /// </summary>
    public void OnClicked_MoveScene()
    {
        if (!Static.ActivePresent.TryToEdit)
            return;
        
        ((EditorSceneListView) sceneListView).Start_MoveSceneBox(this);
    }
    
    #endregion

    #region -- Copy

    public void OnClicked_Copy()
    {
        Debug.Log("Sunum Kopyalanduı");
        
        Clipboard.Copy(SceneData);
    }
    
    #endregion

    #region -- Delete Scene

    public void OnClicked_DeleteScene()
    {
        if (!Static.ActivePresent.TryToEdit)
            return;
        
        string sceneEvaulatorText;
        
        // For data-source presentations the text warns that connected scenes stop being updated.
        // Otherwise it names the scene and says it will be deleted permanently.
        if (Static.ActivePresent.IsDataSource)
        {
            sceneEvaulatorText = STR.AnySceneConnectedToThisSceneWontBeUpdatedAnymore;
        }
        else
        {
            sceneEvaulatorText = SceneData.Name + STR.WillBeDeletedPermanentlyScene;
        }
        
        Tools.ConfirmPromptV1(sceneEvaulatorText, Confirmed_DeleteScene);
    }

    /// <summary>
    /// The tile is hidden at once, but Unity's Destroy only takes effect at the end of the frame,
    /// so SceneData is still reachable for the remaining steps. The active scene is cleared if it
    /// is this one, then the group is saved and the sequence rebuilt.
    /// </summary>
    public void Confirmed_DeleteScene()
    {
        //Deleting process
        gameObject.SetActive(false);
        
        SceneData.Delete();
        
        sceneListView.SceneBoxes.Remove(this);
        Destroy(gameObject);

        if (SceneListView.ActiveScene == SceneData)
            SceneListView.ActiveScene = null;
        
        SceneData.ParentGroup.Save();
        
        SingletonBase<GroupListView>.Instance.isSequenceReady = false;
        SingletonBase<GroupListView>.Instance.RefreshSequence();
    }
    
    #endregion
    
    /// <summary>
    /// Each sign mirrors one piece of scene state. MediaSign appears when at least one media item
    /// is not text.
    /// </summary>
    public override void UpdateView()
    {
        base.UpdateView();

        ConnectedSign.SetActive(SceneData.ExtraData.IsConnected);
        LockedSign.SetActive(!SceneData.IsOwned);
        AnimationSign.gameObject.SetActive(SceneData.ExtraData.AnimationType != default(SceneAnimationType));
        SelectionHighlight.SetActive(EditorSceneListView.SelectedScenes.Contains(SceneData));
        MediaSign.SetActive(SceneData.Medias.Count(it => it.MediaType != MediaType.Text) != 0);
        FilterSign.SetActive(SceneData.IsFiltered);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        var editorSceneListView = sceneListView as EditorSceneListView;
        
        // Hovering only matters while the owning list view is in move mode.
        if(editorSceneListView.MoveMode)
            editorSceneListView.TargetedSceneBox = this;
    }
}
