/*
 * Drives one row of the presentation list: it shows a presentation's name, date, owner and share
 * state, and turns button clicks into server requests and scene loads for editing, playing,
 * sharing, renaming, regrouping, map caching, exporting, deleting and duplicating.
 * LoadPresentation must run first, because it stores the PresentData and the list controller that
 * every later handler reads. Most actions wrap an asynchronous server call in XProgress.Begin/End
 * and end by calling Static.LoadEditor, Static.LoadPresentation or a warning message. The play
 * variants set shared Static flags (AutoRun, IsUsePdfSave, IsScreenRecord) that the player reads.
 * While enabled, the box listens to EventManager scan events to show or hide its cache button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DataServer;
using DG.Tweening;
using NaughtyAttributes;
using Newtonsoft.Json;
using SFB;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Altevel.MetropolisConnect.Popup;

/// <summary>
/// Needs PresentationDragHandler, LayoutElement and Button on the same GameObject, because several
/// branches fetch them with GetComponent and use the result without a null check.
/// </summary>
public class PresentBox : MonoBehaviour
{
    public Text adKutusu;

    public Text tarihKutusu;

    public PresentData PresentData;

    public GameObject ButtonPlay;

    public GameObject ButtonCache;

    public Image RemotePresentStatusIcon;

    public TMPro.TMP_Text UserNameText;

    public TMPro.TMP_Text FoundationText;

    public GameObject DataSourceIcon;

    public Image Background;

    /// <summary>
    /// Local copy of the share state; PresentData.IsShared sets it in LoadPresentation, the V1
    /// share callback updates it on success, and OnShareChanged recomputes it. It is copied into
    /// the editable data when the editor opens.
    /// </summary>
    private bool isShared;

    public Button ShareButton;

    public Button GroupChangeButton;

    public Color DataSourceColor;

    public Image SaveIcon;


    /// <summary>
    /// Set only by LoadPresentation; the share window, the group window and duplicate spawning all
    /// go through it.
    /// </summary>
    private PresentListController presentationListController;


    public void LoadPresentation(PresentData presentData, PresentListController presentationsListView)
    {
        // Stored before any other step, because the listeners added below and UpdateViews read
        // these fields.
        presentationListController = presentationsListView;
        PresentData = presentData;
        isShared = PresentData.IsShared;

        // Mobile builds hide the play and group-change buttons; on mobile, a click on the box
        // itself plays the presentation (see OnClicked_EditPresentation).
        if (Static.IsMobile)
        {
            if (ButtonPlay != null)
            {
                ButtonPlay.SetActive(false);
            }

            if (GroupChangeButton != null)
            {
                GroupChangeButton.gameObject.SetActive(false);
            }
        }

        if (FileWizard.IsLoggedIn)
        {
            if (PresentData.IsOwned)
            {
                // Owned rows lose their drag handler. Unity destroys components at the end of the
                // frame, so the GetComponent call in the mobile check below still finds it in the
                // same call.
                Destroy(this.GetComponent<PresentationDragHandler>());

                if (PresentData.IsDataSource)
                {
                    // The data-source presentation is shown under the localized DataSources label,
                    // and its id is recorded in XCache.
                    PresentData.Name = STR.DataSources;
                    XCache.DataSourcePresentId = PresentData.Id;
                }
                else
                {
                    //Shareable shareButton
                    ShareButton.onClick.AddListener(() => OnShareButtonClicked());
                    // The save icon appears when a local cache file for the presentation exists on
                    // disk.
                    if (File.Exists(PresentData.CachePath))
                    {
                        SaveIcon.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                // A presentation owned by someone else cannot be shared from this box; it shows
                // its owner's name and foundation instead, when UserInfo is present.
                ShareButton.gameObject.SetActive(false);


                if (PresentData.UserInfo != null)
                {
                    if (UserNameText != null)
                    {
                        UserNameText.gameObject.SetActive(true);
                        UserNameText.text = PresentData.UserInfo.Name;
                    }

                    if (FoundationText != null)
                    {
                        FoundationText.gameObject.SetActive(true);
                        FoundationText.text = PresentData.UserInfo.Foundation;
                    }
                }

                else
                {
                    // With no owner info, both labels stay hidden.
                    UserNameText.gameObject.SetActive(false);
                    FoundationText.gameObject.SetActive(false);
                }
            }

            if (Static.IsMobile)
            {
                this.GetComponent<PresentationDragHandler>().enabled = false;
            }
        }
        else
        {
            // When logged out, every server-backed control is hidden and dragging is turned off.
            ShareButton.gameObject.SetActive(false);
            GroupChangeButton.gameObject.SetActive(false);
            ButtonCache.SetActive(false);
            UserNameText.gameObject.SetActive(false);
            FoundationText.gameObject.SetActive(false);
            this.GetComponent<PresentationDragHandler>().enabled = false;
        }

        // UpdateViews runs before RefreshCacheButton. For a data source, UpdateViews hides
        // ButtonCache, and RefreshCacheButton returns early, so the button stays hidden.
        UpdateViews();
        RefreshCacheButton();

    }

    /// <summary>
    /// Old-style sharing flips the server flag directly. The button is disabled while the request
    /// is pending, so a second click cannot send a second toggle. On success, the popup text
    /// follows the new IsShared value, and isShared is updated only then; on failure, the state is
    /// left as it was.
    /// </summary>
    private void OnShareButtonClickedV1()
    {
        ShareButton.interactable = false;
        PresentData.SetShareToggle(
            !PresentData.IsShared, // Set sharing of online presentation, whatever it is before.
            success =>
            {
                if (PresentData.IsShared)
                {
                    Popup.New().Text(STR.PresentationSetToShare).Icon(RuntimeAssets.Instance.WifiIcon)
                        .Background(new Color(0f, 1f, 0.54f)) // Google green color
                        .Pop();
                }
                else
                {
                    Popup.Pop(STR.PresentationSetToPrivate, 3);
                }

                UpdateViews();
                ShareButton.interactable = true;
                isShared = PresentData.IsShared;
            },
            fail =>
            {
                Popup.Pop(fail, 3);
                ShareButton.interactable = true;
            },
            processInfo => { } // We don't need process infos.
        );
    }

    /// <summary>
    /// The init config picks the flow: the old version toggles the flag in one step, and the new
    /// version opens the share window with this box.
    /// </summary>
    private void OnShareButtonClicked()
    {
        if (Tools.GetInitConfig().UseOldVersion)
        {
            OnShareButtonClickedV1();
            return;
        }

        presentationListController.PresentShareWindow.Initialize(this);        
    }

    /// <summary>
    /// The name prompt is prefilled with the current name; cancelling does nothing. Only after the
    /// server confirms the rename are the local name and label changed and the share color
    /// refreshed.
    /// </summary>
    public void RenameOnClick()
    {

        Tools.ShortTextPrompt(STR.EnterPresentName, PresentData.Name, string.Empty, new List<string>(), (newPresentName) =>
        {
            XProgress.Begin(STR.SavingToServer, false);
            new DataServer_RenamePresent(PresentData.Id, newPresentName).Send<PresentRenameResponse>(
                renameResponse =>
                {
                    PresentData.Name = newPresentName;
                    adKutusu.text = newPresentName;
                    OnShareChanged();
                    XProgress.End();
                }, error =>
                {
                    Tools.WarningMessage(error);
                    XProgress.End();
                });
        }, () => { });
    }

    /// <summary>
    /// Passes both the presentation id and its current group id, so the window knows where the
    /// presentation sits now.
    /// </summary>
    public void ChangeGroupPresentOnClick()
    {
        presentationListController.InstantiateGroupsWindows(PresentData.Id, PresentData.GroupPresentId);
    }

    /// <summary>
    /// The share state is computed by mode: the old version reads the IsShared flag, and the new
    /// version counts SharedUsers. For example, 2 shared users gives isShared true and a fade to
    /// SharedColor over 0.3 seconds; 0 users fades to NotSharedColor.
    /// </summary>
    public void OnShareChanged()
    {
        if (Tools.GetInitConfig().UseOldVersion)
        {
            isShared = PresentData.IsShared;
        }
        else
        {
            isShared = PresentData.SharedUsers.Count > 0;
        }

        ShareButton.targetGraphic.DOColor(isShared ? SharedColor : NotSharedColor, 0.3f);
    }

    /// <summary>
    /// The shared green is the same color used as the V1 "set to share" popup background.
    /// </summary>
    public Color SharedColor = new Color(0, 1, 0.54f);
    public Color NotSharedColor = new Color(0.23f, 0.23f, 0.23f);

    /// <summary>
    /// Refreshes the labels and share color from PresentData. It can run many times, but the
    /// data-source styling and the search-height flag below also change layout each time they
    /// apply.
    /// </summary>
    public void UpdateViews()
    {
        if (adKutusu != null)
            adKutusu.text = PresentData.Name;
        if (tarihKutusu != null)
            tarihKutusu.text = PresentData.GetDateString();

        // Owned rows color the share button from IsShared; other rows show a play icon instead,
        // when that icon exists.
        if (PresentData.IsOwned)
        {
            ShareButton.targetGraphic.DOColor(PresentData.IsShared ? SharedColor : NotSharedColor, 0.3f);
        }
        else if (RemotePresentStatusIcon != null)
        {
            RemotePresentStatusIcon.gameObject.SetActive(true);
            RemotePresentStatusIcon.sprite = RuntimeAssets.Instance.PlayIcon;
        }

        // Runs after the color set above, so the share color also follows the active mode's rule
        // (flag or shared-user count).
        OnShareChanged();

        // On desktop, the data-source row hides its action buttons and date, shrinks to height 85,
        // gets teal button colors and the DataSourceColor background, and moves to sibling index 0
        // so it is listed first.
        if (PresentData.IsDataSource && !Static.IsMobile)
        {
            ButtonPlay.SetActive(false);
            ButtonCache.SetActive(false);
            ShareButton.gameObject.SetActive(false);
            GroupChangeButton.gameObject.SetActive(false);
            tarihKutusu.gameObject.SetActive(false);

            GetComponent<LayoutElement>().preferredHeight = 85;
            var button = GetComponent<Button>();
            var colors = button.colors.ChangeColor(new Color(0, 0.3f, 0.3f, 1));
            button.colors = colors.ChangeHighlightedColor(new Color(0, 0.4f, 0.4f, 1));
            DataSourceIcon.gameObject.SetActive(true);
            Background.color = DataSourceColor;
            transform.SetSiblingIndex(0);
        }

        // IsSearcPresentBox works one time per set: the first box updated after it is set gets
        // height 72 and clears the flag, so later boxes keep their height.
        if (Static.IsSearcPresentBox)
        {
            GetComponent<LayoutElement>().preferredHeight = 72;
            Static.IsSearcPresentBox = false;
        }

    }

    /// <summary>
    /// Subscribes only while enabled; OnDisable removes the same handlers, so a disabled or
    /// destroyed box gets no more scan events.
    /// </summary>
    private void OnEnable()
    {
        EventManager.OnRescanRequired += OnRescanRequired;
        EventManager.OnScanCompleted += OnScanCompleted;
    }

    private void OnDisable()
    {
        EventManager.OnRescanRequired -= OnRescanRequired;
        EventManager.OnScanCompleted -= OnScanCompleted;
    }

    /// <summary>
    /// The cache button is shown only while MapCacheData reports the map as not cached. Data
    /// sources are never touched here.
    /// </summary>
    public void RefreshCacheButton()
    {
        if (PresentData.IsDataSource) return;

        bool isCached = MapCacheData.Get().IsPresentationCached(PresentData.Id);
        ButtonCache.SetActive(!isCached);
    }

    /// <summary>
    /// Scan events carry a presentation id, and only the box with the matching id reacts: a rescan
    /// request shows the cache button again.
    /// </summary>
    public void OnRescanRequired(int presentationID)
    {
        if (PresentData.IsDataSource) return;
        if (presentationID == PresentData.Id)
            ButtonCache.SetActive(true);
    }

    /// <summary>
    /// A finished scan for this id hides the cache button.
    /// </summary>
    public void OnScanCompleted(int presentationID)
    {
        if (PresentData.IsDataSource) return;
        if (presentationID == PresentData.Id)
            ButtonCache.SetActive(false);
    }

    /// <summary>
    /// The click path depends on platform and keys: mobile plays at once, Left Ctrl shows a popup
    /// with the ids, a logged-in user opens the editor, and a logged-out user plays.
    /// </summary>
    public void OnClicked_EditPresentation()
    {
        if (Static.IsMobile)
        {
            PlayPresentation();
            return;
        }


        // CTRL+Click to see present id info
        if (Input.GetKey(KeyCode.LeftControl))
        {
            Popup.Pop($"Id {PresentData.Id} | UserId {PresentData.UserId}", 3);
            return;
        }

        if (FileWizard.IsLoggedIn)
        {
            XProgress.Begin(STR.PresentLoading);
            PresentData.GetForEdit(presentationData =>
            {

                // The loaded edit copy takes this box's share state and the current time as its
                // last open time.
                presentationData.IsShared = isShared;
                presentationData.LastOpenTime = DateTime.Now;
                
                // The copy is written to disk only when no cache file exists yet, so an existing
                // cache file is not rewritten here.
                if (!File.Exists(PresentData.CachePath))
                {
                    presentationData.SaveToDisk();
                }
                
                XProgress.End();

                // For the data-source presentation, its two source groups are renamed to localized
                // labels; both groups are expected to be found by their DataSourceType.
                if (presentationData.IsDataSource)
                {
                    presentationData.Name = STR.DataSources;
                    presentationData.RootGroup.Groups.Find(it =>
                        it.ExtraData.DataSourceType == DataSourceType.MapMarkers).Name = STR.MarkerSources;
                    presentationData.RootGroup.Groups.Find(it =>
                        it.ExtraData.DataSourceType == DataSourceType.GroupingPolygons).Name = STR.GroupingSources;
                }
                // Only xfiles with a nonzero Id are sent to the server for current file data.
                var xfiles = presentationData.GetXFiles().FindAll(it => it.Id != 0);
                if (xfiles.Count > 0)
                {
                    // For each returned file, the local JSON at XFilesFolder + "_" + Id + ".xfile"
                    // (for Id 42, XFilesFolder + "_42.xfile") is read, given the server's
                    // description and saved again. Files not on disk are skipped. The editor opens
                    // after all of them are done.
                    new DataServer.DataServer_FileDataList(xfiles.ConvertAll((it) => it.Id)).Send<DataServer.FileDataListResponse>(
                        (fileDataListResponse) =>
                        {
                            foreach (var fileData in fileDataListResponse.FileDataList)
                            {
                                var filePath = PathOf.XFilesFolder + "_" + fileData.Id + ".xfile";
                                if (File.Exists(filePath))
                                {
                                    var xfile =
                                        JsonConvert.DeserializeObject<XFile>(FileManager.ReadAllText(filePath));
                                    xfile.Description = fileData.Description;
                                    xfile.SaveXFile();
                                }
                            }

                            Static.LoadEditor(presentationData);
                        }, (error) =>
                        {
                            // If the file data fails to load, the editor opens only after the user
                            // confirms the prompt. The play path below loads anyway.
                            Debug.LogError(error);
                            Tools.ConfirmPromptV1(STR.Confirm_ErrorUpdatingMedias, () =>
                            {
                                Static.LoadEditor(presentationData);
                            });
                        });
                }
                else
                {
                    Static.LoadEditor(presentationData);
                }
            }, error =>
            {
                XProgress.End();
                Tools.WarningMessage(STR.Error_LoadPresentErrorX + error);
            });
        }
        else
        {
            OnClicked_PlayPresentation();
        }
    }

    /// <summary>
    /// Standard accounts get an upgrade prompt that opens the pricing page instead. Otherwise,
    /// auto-run with PDF saving is set, with the screenshot time one less than FixedSceneChangeTime
    /// (a value of 5 gives 4).
    /// </summary>
    public void PlayWithPDF()
    {
        if (Static.IsStandart)
        {
            Tools.ConfirmPromptV1(STR.ThisIsAProfessionalAccountfeatureWouldYouLikeToUpgradeYourAccount, () =>
            {
                Application.OpenURL("https://www.vendor.example/pricing");
            });
            return;
        }

        Static.AutoRun = true;
        Static.IsUsePdfSave = true;
        Static.ScreenShotTime = UserSettings.FixedSceneChangeTime - 1;
        Static.IsScreenRecord = false;
        PlayPresentation();
    }


    /// <summary>
    /// Same account check as PDF play; this runs automatically with no PDF and no recording.
    /// </summary>
    public void PlayAuto()
    {
        if (Static.IsStandart)
        {
            Tools.ConfirmPromptV1(STR.ThisIsAProfessionalAccountfeatureWouldYouLikeToUpgradeYourAccount, () =>
            {
                Application.OpenURL("https://www.vendor.example/pricing");
            });
            return;
        }

        Static.AutoRun = true;
        Static.IsUsePdfSave = false;
        Static.IsScreenRecord = false;
        PlayPresentation();
    }

    /// <summary>
    /// Same account check; records the screen with auto-run, using the microphone setting from
    /// UserSettings.ActiveMicrophone. Here the flags are assigned after PlayPresentation is called.
    /// </summary>
    public void RecordWithPlayAndAuto()
    {
        if (Static.IsStandart)
        {
            Tools.ConfirmPromptV1(STR.ThisIsAProfessionalAccountfeatureWouldYouLikeToUpgradeYourAccount, () =>
            {
                Application.OpenURL("https://www.vendor.example/pricing");
            });
            return;
        }

        PlayPresentation();
        Static.UseMicrophoneRecord = UserSettings.ActiveMicrophone;
        Static.IsScreenRecord = true;
        Static.AutoRun = true;
        Static.IsUsePdfSave = false;
    }

    /// <summary>
    /// Unlike the three methods above, there is no account check; this records the screen while the
    /// presenter advances manually.
    /// </summary>
    public void RecordWithPlay()
    {
        PlayPresentation();
        Static.IsScreenRecord = true;
        Static.AutoRun = false;
        Static.IsUsePdfSave = false;
    }

    /// <summary>
    /// All three mode flags are cleared first, so a mode from an earlier play does not carry over
    /// into plain play.
    /// </summary>
    public void OnClicked_PlayPresentation()
    {
        Static.IsScreenRecord = false;
        Static.AutoRun = false;
        Static.IsUsePdfSave = false;
        PlayPresentation();
    }

    /// <summary>
    /// When logged in, the presentation is fetched by id, turned into a playable form and its xfile
    /// descriptions are refreshed before loading. An error in the file-data request is only logged,
    /// and the presentation still loads. When logged out, the local data is turned into a playable
    /// form directly.
    /// </summary>
    public void PlayPresentation()
    {
        XProgress.Begin(STR.PresentLoading);

        if (FileWizard.IsLoggedIn)
        {
            PresentData.GetPresent(PresentData.Id, present =>
            {
                present.GetForPlayer((playablePresent) =>
                {
                    // Progress ends as soon as the playable form is ready, before the file-data
                    // request.
                    XProgress.End();
                    var xfiles = playablePresent.GetXFiles().FindAll(it => it.Id != 0);
                    if (xfiles.Count > 0)
                    {
                        new DataServer.DataServer_FileDataList(xfiles.ConvertAll((it) => it.Id)).Send<DataServer.FileDataListResponse>(
                            (fileDataListResponse) =>
                            {
                                foreach (var fileData in fileDataListResponse.FileDataList)
                                {
                                    var filePath = PathOf.XFilesFolder + "_" + fileData.Id + ".xfile";
                                    if (File.Exists(filePath))
                                    {
                                        var xfile =
                                            JsonConvert.DeserializeObject<XFile>(FileManager.ReadAllText(filePath));
                                        xfile.Description = fileData.Description;
                                        xfile.SaveXFile();
                                    }
                                }

                                Static.LoadPresentation(playablePresent);
                            }, (error) =>
                            {
                                Debug.LogError(error);
                                Static.LoadPresentation(playablePresent);
                            });
                    }
                    else
                    {
                        Static.LoadPresentation(playablePresent);
                    }
                });
            }, error => { XProgress.End(); Tools.WarningMessage(error); });
        }
        else
        {
            PresentData.GetForPlayer((playablePresent) =>
            {
                XProgress.End();
                Static.LoadPresentation(playablePresent);
            });
        }
    }

    /// <summary>
    /// Two nested prompts: the first confirms the scan, and the second picks the scan kind (yes
    /// means linear, no means non-linear). Cancelling the first prompt does nothing.
    /// </summary>
    public void CachePresentationMap()
    {
        Tools.ConfirmPromptV1(STR.Confirm_MapScan, () =>
        {
            Tools.ConfirmPromptV1(STR.AskForLinearScan, () => CachePresentationMapConfirmed(true),
                () => CachePresentationMapConfirmed(false));
        });
    }

    /// <summary>
    /// EditorHaritaModulu's static flags are set before LoadEditor, so the editor it loads sees
    /// them and starts a map scan in the chosen mode.
    /// </summary>
    private void CachePresentationMapConfirmed(bool linearScan)
    {
        XProgress.Begin(STR.PresentLoading);
        PresentData.GetPresent(PresentData.Id, (present) =>
        {
            present.GetForPlayer((playablePresent) =>
            {
                EditorHaritaModulu.ScanMapOnStart = true;
                EditorHaritaModulu.ScanMapLinear = linearScan;
                XProgress.End();
                Static.LoadEditor(playablePresent);
            });
        }, error => { XProgress.End(); Tools.WarningMessage(error); });
    }

    private void MapCacheCompleted()
    {
        Tools.WarningMessage(string.Format(STR.Message_MapCachedForPresentX, PresentData.Name));
    }

    /// <summary>
    /// Data sources get their own confirmation text; other presentations are named in the message.
    /// </summary>
    public void DeletePresentation()
    {
        Tools.ConfirmPromptV1(
            PresentData.IsDataSource ? STR.Confirm_DeleteDataSources : string.Format(STR.Confirm_DeletePresentX, PresentData.Name),
            DeletePresentationConfirmed);
    }

    /// <summary>
    /// Opens a save dialog in the working directory, with a default name of Name +
    /// STR.MetropolisPresent and the STR.ex_xmtp extension. A cancelled dialog returns an empty
    /// path and nothing happens; an existing file needs confirmation before it is overwritten.
    /// </summary>
    public void ExportPresentation()
    {
        string targetFilePath = StandaloneFileBrowser.SaveFilePanel(
            STR.ExportPresentation,
            Directory.GetCurrentDirectory(),
            PresentData.Name + STR.MetropolisPresent,
            STR.ex_xmtp);
        if (!targetFilePath.IsNullOrEmpty())
        {
            if (!FileManager.IsFileExist(targetFilePath))
            {
                ExportPresentationConfirmed(targetFilePath, false);
            }
            else
            {
                Tools.ConfirmPromptV1(STR.Confirm_OverwritePresentFile,
                    () => ExportPresentationConfirmed(targetFilePath, true)
                );
            }
        }
    }

    /// <summary>
    /// Export runs in three stages, each updating the progress text: fetch by id, then an editable
    /// form, then an exportable form saved as JSON. When overwrite is set, the old file is deleted
    /// just before the new one is written.
    /// </summary>
    private void ExportPresentationConfirmed(string targetFilePath, bool overwrite)
    {
        XProgress.Begin(STR.ExportingPresentation);
        
        PresentData.GetPresent(PresentData.Id, (present) =>
        {
            XProgress.SetInfo(STR.PresentLoading);
            present.GetForEdit((editablePresent) =>
            {
                XProgress.SetInfo(STR.PackagingFiles);
                editablePresent.GetForExport((exportablePresentData) =>
                {
                    if (overwrite)
                    {
                        FileManager.DeleteFile(targetFilePath);
                    }
                    
                    FileManager.SaveAsJson(exportablePresentData, targetFilePath);
                    XProgress.End();
                    Tools.WarningMessage(STR.Message_PresentExportSucceed);
                });
            }, error =>
            {
                XProgress.End();
                Tools.WarningMessage(error);
            });
        }, error => {
            Debug.LogError(error);
            XProgress.End();
            Tools.WarningMessage(STR.Error_DownloadPresentFailedX + PresentData.Name);
        });
    }

    /// <summary>
    /// Needs both login and a live data server connection. Local files are deleted only after the
    /// server confirms the removal, so a failed request leaves the presentation and its cache on
    /// disk. A deleted data source also triggers a full list refresh.
    /// </summary>
    public void DeletePresentationConfirmed()
    {
        if (FileWizard.IsLoggedIn && ConnectionStatus.DataServerConnection)
        {
            XProgress.Begin(STR.DeletingPresent, false);
            var removePresent = new DataServer.DataServer_RemovePresent(PresentData.Id);
            XProgress.SetInfo(STR.WaitingForResponse);
            removePresent.Send<DataServer.DataServerResponse>(
                response =>
                {
                    PresentListController.Instance.NotifyPresentRemoved(PresentData);
                    PresentListController.Instance.DeletePresentBox(this);
                    FileManager.DeleteFile(PresentData.Path);
                    FileManager.DeleteFile(PresentData.CachePath);
                    if (PresentData.IsDataSource)
                    {
                        PresentListController.Instance.OnClicked_Refresh();
                    }

                    // Destroys this box's GameObject as the last step of a successful delete.
                    Destroy(gameObject);
                    XProgress.End();
                }, (error) =>
                {
                    XProgress.End();
                    Tools.WarningMessage(error);
                });
        }
        else
        {
            Tools.WarningMessage(STR.ConnectionProblem);
        }
    }

    /// <summary>
    /// The name prompt is prefilled with the current name; the entered name goes to
    /// DuplicatePresentationConfirmed.
    /// </summary>
    public void DuplicatePresentation()
    {
        Tools.ShortTextPrompt(STR.Prompt_EnterNameForDuplicatePresent, PresentData.Name, string.Empty,
            new List<string>(), DuplicatePresentationConfirmed);
    }

    /// <summary>
    /// Asks whether the copy keeps its scenes connected. Yes copies with false as the second
    /// argument, and no copies with true after showing the UnlinkingScenes text. In both cases, the
    /// new presentation is added to LoadedPresentations and spawned as a new box.
    /// </summary>
    public void DuplicatePresentationConfirmed(string duplicatePresentName)
    {
        XProgress.Begin(STR.DuplicatingPresent, false);
        Tools.ConfirmPromptV1(STR.Confirm_ConnectScenesInDuplicatedPresent, () =>
        {
            PresentData.CopyPresentByPresentOnlyInfo(duplicatePresentName, false,
            (linkedDuplicate) =>
            {
                PresentListController.LoadedPresentations.Add(linkedDuplicate);
                presentationListController.SpawnPresentation(linkedDuplicate);
                XProgress.End();
            },
            (error) =>
            {
                XProgress.End();
                Tools.WarningMessage(error);
            });                                           
        },
        () =>
        { 
            XProgress.SetInfo(STR.UnlinkingScenes);
            PresentData.CopyPresentByPresentOnlyInfo(duplicatePresentName, true,
            (unlinkedDuplicate) =>
            {
                PresentListController.LoadedPresentations.Add(unlinkedDuplicate);
                presentationListController.SpawnPresentation(unlinkedDuplicate);
                XProgress.End();
            },
            (error) =>
            {
                XProgress.End();
                Tools.WarningMessage(error);
            });                                           
        });
        
        
    }
}
