/*
 * Drives the home-screen presentation list in Unity. When logged in, it fetches presentation info
 * from the data server, turns each entry into an editable PresentData and spawns a PresentBox
 * under the matching group view. When logged out, it reads playable files from the local presents
 * folder instead. Start picks the path; GetPresents(bool) goes through GetPresentsInfoList and the
 * GetPresents coroutine, which builds group views, converts the presents one at a time and hands
 * the list back through callbacks. Shared state includes the static LoadedPresentations list, the
 * static groupid chosen for the next fetch, presentsSearch for spawned boxes and presentGroupViews
 * for group containers. Other entry points search, create, import, copy and regroup presentations,
 * and back up, restore or delete the local data folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Coffee.UIExtensions;
using DataServer;
using LicenseServer;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vectrosity;
using Version;
using File = System.IO.File;
using Paths = System.IO.Path;
using Directory = System.IO.Directory;


/// <summary>
/// Singleton; static members reach the live component through Instance, as ImportPresentation and
/// GetPlayablePresents do when they spawn boxes.
/// </summary>
public class PresentListController : Single.SingletonBase<PresentListController>
{
    public PresentBox Prefab_LocalPresentationBox;
    public PresentBox Prefab_RemotePresentationBox;
    public Transform canvasTransform;
    public Scrollbar kaydirmaCubugu;
    public float ExpandHeightSize = 250;
    public float MinimizeHeightSize = 120;
    public Transform RemotePresentationsContainer;
    public Transform LocalPresentationsContainer;
    [SerializeField] public Text MyPresentsTitle;
    [SerializeField] public Canvas Canvas;
    public GameObject RemoteListGameObject;
    public PresentGroupView GroupPresentation;
    public Transform RecentPresentationContent;
    public GameObject RecentPresentationContainer;
    public GameObject ButtonImportPresent;
    public PresentShareWindow PresentShareWindow;
    public OnlineLibraryWindow OnlineLibraryWindow;
    public GameObject OnlineLibraryButton;
    public Text LisansInfoText;
    public GameObject ButtonUploadList;
    /// <summary>
    /// Holds every box made by SpawnPresentation. GetPresents(bool) uses it to skip presentations
    /// already listed, and ChangePresentGroup uses it to find a box by present id; search results
    /// are never added here.
    /// </summary>
    private List<PresentBox> presentsSearch = new List<PresentBox>();
    public GameObject GroupsPresent_Gameobject;
    public TMP_InputField InputField;
    public Transform SearchResultContent;
    public UIShiny LoadingShiny;


    /// <summary>
    /// Static, so it outlives this component across scene loads. GetPresents(bool) replaces it with
    /// the freshly fetched list, while the create, copy and import paths append to it.
    /// </summary>
    public static List<PresentData> LoadedPresentations = new List<PresentData>();
    public List<DataServer.GroupPresent> groupPresents;
    public List<PresentGroupView> presentGroupViews;


    /// <summary>
    /// Group whose presents GetPresents(false) requests. GetPresentGroup sets it, and
    /// InstantineGrubBox overwrites it with the main group id when the main group view is built.
    /// </summary>
    private static int groupid;
    /// <summary>
    /// Flipped by each OnClicked_SortByName call: true sorts groups by name, false by creation
    /// time.
    /// </summary>
    private bool sortValue;
    /// <summary>
    /// Copies the presentation currently being dragged, by its name. On success the copy is added
    /// to LoadedPresentations and spawned as a box; on failure the error is shown. The progress
    /// indicator is closed in both callbacks.
    /// </summary>
    public void OnCopyRemotePresent()
    {
        XProgress.Begin(STR.CopyingPresent);
        PresentationDragHandler.ActiveDraggedPresendationData.CopyPresentByPresentOnlyInfo
        (PresentationDragHandler.ActiveDraggedPresendationData.Name, false, delegate(PresentData newPresent)
        {
            LoadedPresentations.Add(newPresent);
            SpawnPresentation(newPresent);
            XProgress.End();
        }, delegate(string error)
        {
            XProgress.End();
            Tools.WarningMessage(error);
        });
    }

    /// <summary>
    /// Writes the license expiration date into the info label through the STR.LicenseInfoDate
    /// format; does nothing when no label is assigned.
    /// </summary>
    public void LisansInfo()
    {
        if (LisansInfoText != null)
        {
            string dataSourceWarningDay = ApplicationContainer.LicenseLoginData.expiration_date;

            LisansInfoText.text = string.Format(STR.LicenseInfoDate, dataSourceWarningDay);
        }
    }

    /// <summary>
    /// Only text longer than two characters starts a search: "abc" clears old results, shows the
    /// loading effect and searches, while "ab" just clears. Update also calls this when Enter is
    /// pressed.
    /// </summary>
    public void OnClickedSearch()
    {
        if (InputField.text.ToString().Length > 2)
        {
            LoadingShiny.gameObject.SetActive(true);
            ClearList();
            Search(InputField.text.ToString());
        }
        else if(InputField.text.ToString().Length <= 2)
        {
            ClearList();
        }
    }

    public void Search(string input)
    {
        // Each result is rebuilt as a web object stamped with the current user id and data model
        // version, then converted to an editable PresentData before a box is made for it.
        DataServer_SearchPresent SearchPresentRequest = new DataServer_SearchPresent(input);
        SearchPresentRequest.Send(response =>
        {
            foreach (PresentInfoWeb presentInfoWeb in SearchPresentRequest.Response.UserPresentsInfo)
            {
                PresentDataWeb presentDataWeb = new PresentDataWeb
                {
                    UserId = ApplicationContainer.LicenseLoginData.user_id,
                    Version = Tools.GetInitConfig().DataModelVersion
                };
                presentDataWeb.ApplyInfoData(presentInfoWeb);
                presentDataWeb.GetForEdit(delegate(PresentData newPresentationData)
                {
                    // Uses the same prefab rule as SpawnPresentation, but the boxes go under
                    // SearchResultContent and are not tracked in presentsSearch, so ClearList
                    // alone removes them.
                    PresentBox presentBox = (newPresentationData.IsOwned || !FileWizard.IsLoggedIn)
                        ? Instantiate(Prefab_LocalPresentationBox, SearchResultContent)
                        : Instantiate(Prefab_RemotePresentationBox, SearchResultContent);
                    Static.IsSearcPresentBox = true;
                    presentBox.LoadPresentation(newPresentationData, this);
                });
            }
        }, delegate
        {
            // The failure callback only logs; the loading effect turned on by OnClickedSearch is
            // turned off only by ClearList.
            Debug.LogError("Search Error");
        });
    }

    public  void ClearList()
    {
        // The count is read once before the loop. Unity's Destroy takes effect at the end of the
        // frame, so GetChild(i) still sees every child while the loop runs.
        int transformsCount = SearchResultContent.childCount;
        for (int i = 0; i < transformsCount; i++)
        {
            Destroy(SearchResultContent.GetChild(i).gameObject);
        }

        // Since Update calls this every frame while the search text is two characters or fewer,
        // the loading effect stays hidden in that state.
        LoadingShiny.gameObject.SetActive(false);
    }

    /// <summary>
    /// Chooses between the online list (logged in) and local playable files (logged out). The
    /// XProgress.Begin below is closed by the callbacks of GetPresents(bool) or by the team-user
    /// error handler.
    /// </summary>
    void Start()
    {
        XCache.ResetEditorCaches();
        PathOf.CreatePaths();
        if (FileWizard.IsLoggedIn)
        {
            LisansInfo();

            presentGroupViews = new List<PresentGroupView>();
            groupPresents = new List<DataServer.GroupPresent>();
            Static.AutoRun = false;
            XProgress.Begin(STR.RefreshingPresents);
            // With both the test server and old version configured, the team-user request is
            // skipped and presents are fetched directly.
            if (Tools.GetInitConfig().UseTestServer && Tools.GetInitConfig().UseOldVersion)
            {
                GetPresents(true);
            }
            else
            {
                var requestGetTeamUsers = new DataServer_GetTeamUsers();
                requestGetTeamUsers.Send(teamUsersResponse =>
                {
                    // The current user is removed before the list is handed over, so the share
                    // window's ids hold only other team members.
                    requestGetTeamUsers.Response.UserList.Remove(ApplicationContainer.LicenseLoginData.user_id);
                    PresentShareWindow.TeamUserIds = requestGetTeamUsers.Response.UserList;
                    GetPresents(true);
                }, error =>
                {
                    Debug.LogError(error);
                    XProgress.End();
                    Tools.WarningMessage(STR.PresentationListsCannotBeDownloaded);
                });
            }
           

            // Mobile builds hide the import button, the license label and the upload-list button.
            if (Static.IsMobile)
            {
                ButtonImportPresent.SetActive(false);
                if(LisansInfoText != null)
                    LisansInfoText.gameObject.SetActive(false);
                if (ButtonUploadList != null)
                    ButtonUploadList.SetActive(false);
            }

            // With a TeamID below 1 the remote list is hidden; the fetch coroutine likewise loads
            // team sub-presents only when TeamID is above 0.
            if (ApplicationContainer.LicenseLoginData.TeamID < 1)
                RemoteListGameObject.SetActive(false);
   
        }
        else
        {
            // When logged out, server-only controls are hidden and the list is filled from local
            // playable files.
            MyPresentsTitle.text = STR.ReadyToPlayPresents;
            if (ButtonUploadList != null)
                ButtonUploadList.SetActive(false);
            if (LisansInfoText != null)
                LisansInfoText.gameObject.SetActive(false);
            RemoteListGameObject.SetActive(false);
            ButtonImportPresent.SetActive(false);
            GetPlayablePresents();
        }
    }

    /// <summary>
    /// IsMain true loads all groups and builds their views; false loads only the group stored in
    /// groupid. The success callback spawns a box for each presentation not already in
    /// presentsSearch.
    /// </summary>
    void GetPresents(bool IsMain)
    {

        GetPresentsInfoList(delegate(List<PresentData> presents)
        {
            LoadedPresentations = presents;

            List<PresentBox> presentBoxToSet = new List<PresentBox>();
            
            // Newest first: a presentation opened yesterday sorts before one opened last week, and
            // never-opened ones (default DateTime, smallest Ticks) come last.
            LoadedPresentations = LoadedPresentations.OrderByDescending(t => t.LastOpenTime.Ticks).ToList();
            foreach (PresentData presentationData in LoadedPresentations)
            {
                // Data-source presentations are listed only while Static.IsdataSourceShow is set.
                if (presentationData.IsDataSource && !Static.IsdataSourceShow)
                    continue;

                //Eğer daha önceden sunum listelenmemiş ise listeleme yapılır.
                if (!presentsSearch.FirstOrDefault(p => p.PresentData.Id == presentationData.Id))
                {
                    PresentBox spawnedPresentBox = SpawnPresentation(presentationData);

                    // A default DateTime has year 1, so this test picks out presentations that
                    // have a recorded open time.
                    if (spawnedPresentBox.PresentData.LastOpenTime.Year != 1)
                    {
                        presentBoxToSet.Add(spawnedPresentBox);
                    }
                }
            }
            XProgress.End();
        }, delegate(string error)
        {
            Tools.WarningMessage(STR.PresentationListsCannotBeDownloaded);
            Debug.LogError(error);
            XProgress.End();
        }, IsMain);
    }


    public void OnClicked_Refresh()
    {
        // Refreshing is done by Static.LoadHomeScreen rather than by fetching again here.
        Static.LoadHomeScreen();
    }

    /// <summary>
    /// Each frame, the mouse wheel scrolls the list, short search text clears the results, and
    /// Enter or keypad Enter runs the search.
    /// </summary>
    void Update()
    {
        if(Input.mouseScrollDelta != Vector2.zero)
        {
            // A scroll delta y of 1 moves the scrollbar by 0.1; Unity's Scrollbar clamps the value
            // to the 0..1 range.
            kaydirmaCubugu.value += Input.mouseScrollDelta.y * 0.1f;
        }

        if(InputField.text.ToString().Length <= 2)
        {
            ClearList();
        }

        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            OnClickedSearch();
        }
    }

    public void OnClicked_DeleteOfflineFiles()
    {
        // Asks for confirmation first, because deleting offline data drops presentation changes
        // not yet uploaded.
        Tools.ConfirmPromptV1(STR.YouWillLoseUnuploadedChangesInPresentations + Environment.NewLine +
                              STR.DoYouConfirm, Confirmed_DeleteOfflineFiles);
    }

    void Confirmed_DeleteOfflineFiles()
    {
        // In debug builds the upload list is emptied first. Then the whole data folder is removed,
        // short-term caches are reset and the home scene is reloaded, in that order.
        Tools.BigLoading(STR.ClearingOfflineData, delegate
        {
            if (Debug.isDebugBuild)
                FileWizard.Instance.UploadList.Clear();
            FileManager.DeleteDirectory(PathOf.Data, true);
            XCache.ResetShortTermCaches();
            SceneManager.LoadScene(STR.SceneHome);
        });
    }

    public void  OnClicked_CreatePresent()
    {
        // Opens the prompt with an empty default and an empty list; a confirmed name goes to
        // Confirmed_CreatePresent, and cancel does nothing.
        Tools.ShortTextPrompt(STR.EnterNewPresentName, "", STR.PresentNameExists,
                              new List<string>(), Confirmed_CreatePresent, () => { });

    }

    /// <summary>
    /// Owned presentations, and every presentation when logged out, get the local prefab under
    /// their group's container; others get the remote prefab under RemotePresentationsContainer.
    /// The box is recorded in presentsSearch and returned so callers can act on it, as
    /// Confirmed_CreatePresent does to open the editor.
    /// </summary>
    public PresentBox SpawnPresentation(PresentData presentationData)
    {
        Transform spawnTransform = presentationData.IsOwned || !FileWizard.IsLoggedIn
                                       ? GetPresentGroupTransForm(presentationData.GroupPresentId) : RemotePresentationsContainer;

        PresentBox presentBox = presentationData.IsOwned || !FileWizard.IsLoggedIn
                                    ? Instantiate(Prefab_LocalPresentationBox, spawnTransform)
                                    : Instantiate(Prefab_RemotePresentationBox, spawnTransform);

        presentBox.LoadPresentation(presentationData, this);
        presentsSearch.Add(presentBox);
        return presentBox;
    }

    /// <summary>
    /// When logged in with group views present, returns the container of the view whose groupId
    /// matches. Otherwise it builds a main group view if none exists and uses the first view, so
    /// logged-out presentations all land in one group.
    /// </summary>
    Transform GetPresentGroupTransForm(int groupId)
    {
        PresentGroupView selectedPresentGroup;


        if (presentGroupViews.Count > 0 && FileWizard.IsLoggedIn)
        {
            selectedPresentGroup = presentGroupViews.FirstOrDefault(g => g.groupId == groupId);
        }
        else
        {

            if (presentGroupViews.Count == 0)
            {
                var groups = new GroupPresent();
                groups.IsMainGroup = true;
                // Because IsMainGroup is set, InstantineGrubBox also sets Static.MainGroupId and
                // groupid from this new GroupPresent.
                InstantineGrubBox(groups);
            }

            selectedPresentGroup = presentGroupViews.First();
        }

        return selectedPresentGroup.RecentTransform.transform;
    }

    /// <summary>
    /// Stores the id in the static field that the fetch coroutine reads, then fetches with IsMain
    /// false.
    /// </summary>
    public void GetPresentGroup(int groupId)
    {
        groupid = groupId;
        GetPresents(false);
    }

    /// <summary>
    /// Both ids are written to the GroupWindow on the source object before Instantiate, so the
    /// window created under canvasTransform starts out with them.
    /// </summary>
    public void InstantiateGroupsWindows(int presentId, int presentGroupId)
    {
        var windowController = GroupsPresent_Gameobject.GetComponent<GroupWindow>();

        windowController.ChangeGroupSceneId = presentId;
        windowController.selectedSceneGroupId = presentGroupId;

        Instantiate(GroupsPresent_Gameobject, canvasTransform);
    }

    /// <summary>
    /// Needs a login and a live data-server connection. The server creates the record; its returned
    /// info is applied, and the editable copy is cached, listed, spawned and opened for editing.
    /// </summary>
    public void Confirmed_CreatePresent(string newPresentationName)
    {
        if (FileWizard.IsLoggedIn && ConnectionStatus.DataServerConnection)
        {
            XProgress.Begin(STR.CreatingPresent);
            PresentDataWeb newPresentationWebData = new PresentDataWeb
            {
                UserId = ApplicationContainer.LicenseLoginData.user_id,
                Name = newPresentationName,
                Version = Tools.GetInitConfig().DataModelVersion
            };

            DataServer_AddPresent requestAddPresent = new DataServer_AddPresent(newPresentationWebData);

            requestAddPresent.Send(response =>
            {
                newPresentationWebData.ApplyInfoData(response.PresentInfo);
                newPresentationWebData.GetForEdit(delegate(PresentData newPresentationData)
                {
                    newPresentationData.SaveToCache();
                    LoadedPresentations.Add(newPresentationData);
                    SpawnPresentation(newPresentationData).OnClicked_EditPresentation();

                    XProgress.End();
                });
            }, error =>
            {
                Debug.LogError(error);
                XProgress.End();
                Tools.WarningMessage(STR.CreatingPresentFailed);
            });
        }
        else

        {
            Tools.WarningMessage(STR.ConnectionProblem);
        }
    }

    /// <summary>
    /// Same flow as Confirmed_CreatePresent, but without opening the editor. The return value is
    /// the Id held by the web object when Send returns, or -1 when the login or connection check
    /// fails.
    /// </summary>
    public int Standart_CreatePresent(string newPresentationName)
    {
        if (FileWizard.IsLoggedIn && ConnectionStatus.DataServerConnection)
        {
            XProgress.Begin(STR.CreatingPresent);
            PresentDataWeb newPresentationWebData = new PresentDataWeb
            {
                UserId = ApplicationContainer.LicenseLoginData.user_id,
                Name = newPresentationName,
                Version = Tools.GetInitConfig().DataModelVersion
            };

            DataServer_AddPresent requestAddPresent = new DataServer_AddPresent(newPresentationWebData);

            requestAddPresent.Send(response =>
            {
                newPresentationWebData.ApplyInfoData(response.PresentInfo);
                newPresentationWebData.GetForEdit(delegate(PresentData newPresentationData)
                {
                    newPresentationData.SaveToCache();
                    LoadedPresentations.Add(newPresentationData);
                    SpawnPresentation(newPresentationData);

                    XProgress.End();
                });
            }, error =>
            {
                Debug.LogError(error);
                XProgress.End();
                Tools.WarningMessage(STR.CreatingPresentFailed);
            });

            Debug.Log("newPresentationWebData.Id " + newPresentationWebData.Id);
            return newPresentationWebData.Id;
        }
        else
        {
            Tools.WarningMessage(STR.ConnectionProblem);
            return -1;
        }
        
    }

    /// <summary>
    /// Copies the whole data folder into a new folder inside the chosen location. The new folder is
    /// named by a prefix from STR followed by a UTC time stamp.
    /// </summary>
    public void OnClicked_CreateDatabaseBackup()
    {

        FileManager.SelectFolderPanel(delegate(string f)
        {
            Tools.BigLoading(STR.CreatingBackup, delegate
            {
                var time = DateTime.UtcNow;

                // The parts are not zero-padded and are joined with dots: a time of 09:07:03 UTC
                // ends the name with "9.7.3".
                string now = time.Day + "." + time.Month + "." + time.Year + " "
                             + time.Hour + "." + time.Minute + "." + time.Second;

                FileManager.CopyDirectory(PathOf.Data, FileManager.CombinePaths(f, STR.MetropolisFullBackup + now));

                Tools.WarningMessage(STR.BackupSucceed);
            });
        }, null, STR.CreateDatabaseBackup, STR.Create, Directory.GetCurrentDirectory());
    }

    /// <summary>
    /// Only the first selected file is imported. The file panel is limited to the STR.ex_xmtp
    /// extension, and the import runs as a coroutine under XProgress.Run.
    /// </summary>
    public void tiklandi_sunum_yukle()
    {

        FileManager.LoadFilePanel(new[] { STR.ex_xmtp }, delegate (string[] selectedFilePaths) {
            
            if (selectedFilePaths != null && selectedFilePaths.Length > 0)
            {
                XProgress.Run(ImportPresentation(selectedFilePaths[0]));
            }
        }, null, false, STR.ImportPresentation, STR.Import, Directory.GetCurrentDirectory());
    }

    /// <summary>
    /// Loads the presentation from disk, then takes one of two routes. Without Static.IsStandart it
    /// imports the data, waits until every queued file upload finishes and saves the presentation
    /// to the server. With it, a server record is created first, and then the data is imported and
    /// cached locally.
    /// </summary>
    public static IEnumerator ImportPresentation(string path)
    {
        XProgress.Begin(STR.ImportingPresentation);
        // Yielding one frame lets the progress text show before the load runs.
        yield return new WaitForEndOfFrame();

        PresentData importingPresentData = Loader.LoadFromPath(path);


        XProgress.SetInfo(string.Format(STR.UploadingDataToXServer, DataServer.DataServerController.DataServerAdress));
        yield return new WaitForEndOfFrame();

        if (!Static.IsStandart)
        {
            // Snapshot of the upload queue; after ImportDataCoroutine, Except yields just the
            // files that this import queued.
            var lastAdded = FileWizard.Instance.UploadList.ToList();
            yield return importingPresentData.ImportDataCoroutine();

            List<XFile> newAdded = FileWizard.Instance.UploadList.Except(lastAdded).ToList();

            // The callback given to Begin removes those newly queued files from the upload queue,
            // keeps the file currently uploading, and saves the queue.
            XProgress.Begin(STR.UploadingFiles, true, delegate
            {
                if (newAdded.Count > 0)
                {
                    FileWizard.Instance.UploadList.RemoveAll(it => newAdded.Contains(it) && it != FileWizard.Instance.XFileInProgress);
                    FileWizard.Instance.Save();
                }
            });

            FileWizard.Instance.StackUploadingFiles();
            // While waiting, each finished file also removes a process from XProgress; the handler
            // is detached once the wait ends.
            FileWizard.OnAnyFileProgressCompleted += XProgress.RemoveProcess;

            yield return new WaitForEndOfFrame();

            // Polled every frame: the text shows the remaining count, and the wait ends once the
            // queue is empty and no file is in progress.
            yield return new WaitUntil(() =>
            {
                XProgress.SetInfo(
                    string.Format(STR.XFilesLeft, FileWizard.Instance.UploadList.Count));

                return FileWizard.Instance.UploadList.Count == 0 &&
                       FileWizard.Instance.XFileInProgress == null;
            });

            FileWizard.OnAnyFileProgressCompleted -= XProgress.RemoveProcess;

            XProgress.Begin(STR.UploadingPresent);

            // The presentation itself is saved to the server only after all uploads finish; then
            // it is listed and spawned.
            importingPresentData.SaveToServer(delegate
            {
                LoadedPresentations.Add(importingPresentData);
                Instance.SpawnPresentation(importingPresentData);
                XProgress.End();
            }, delegate(string error)
            {
                Debug.LogError(error);
                XProgress.End();
            });
        }
        else
        {
            XProgress.Begin(STR.CreatingPresent);

            PresentDataWeb newPresentationWebData = new PresentDataWeb
            {
                UserId = ApplicationContainer.LicenseLoginData.user_id,
                Name = importingPresentData.Name,
                Version = Tools.GetInitConfig().DataModelVersion
        };

            // Send reports through callbacks, so these flags let the coroutine wait for either
            // outcome; when addFailed is set, the coroutine stops before any data is imported.
            bool addDone = false;
            bool addFailed = false;
            DataServer_AddPresent requestAddPresent = new DataServer_AddPresent(newPresentationWebData);
            requestAddPresent.Send(response =>
            {
                addDone = true;
                newPresentationWebData.ApplyInfoData(response.PresentInfo);
                newPresentationWebData.GetForEdit(delegate(PresentData newPresentationData)
                {
                    newPresentationData.SaveToCache();
                    LoadedPresentations.Add(newPresentationData);
                    Instance.SpawnPresentation(newPresentationData);
                    // The imported presentation takes the Id of the newly created server record.
                    importingPresentData.Id = newPresentationData.Id;
                    XProgress.End();

                });
            }, error =>
            {
                Debug.Log("Hata");
                Tools.WarningMessage(STR.CreatingPresentFailed);
                addFailed = true;
                addDone = true;
            });
            yield return new WaitUntil(() => addDone);
            if (addFailed)
            {
                XProgress.End();
                yield break;
            }
            yield return new WaitForEndOfFrame();
            // The data is imported into the loaded presentation, which is then cached locally.
            yield return importingPresentData.ImportDataCoroutine();
            importingPresentData.SaveToCache();
            XProgress.End();
        }
    }

    public void OnClicked_RestoreDatabase()
    {
        FileManager.SelectFolderPanel(delegate (string selectedFolder)
        {
            RestoreDatabase(selectedFolder);
        }, null, STR.RestoreDatabase, STR.Restore, Directory.GetCurrentDirectory());
    }

    /// <summary>
    /// The data folder is deleted before the chosen folder is copied in, so files missing from the
    /// backup do not remain; then the home screen reloads.
    /// </summary>
    static void RestoreDatabase(string geri_yuklenecek_veritabani_adresi)
    {
        Tools.BigLoading(STR.RestoringDatabase, delegate
        {
            FileManager.DeleteDirectory(PathOf.Data, true);
            FileManager.CopyDirectory(geri_yuklenecek_veritabani_adresi, PathOf.Data);
            Static.LoadHomeScreen();
        });
    }

    public void tiklandi_oturumu_kapat_ve_cik()
    {
        // Application.Quit has no effect while running inside the Unity editor.
        Application.Quit();
    }

    /// <summary>
    /// Builds the logged-out list by reading .xprc files first and .xprs files second, keeping only
    /// playable ones. An .xprs file whose Id was already found in an .xprc file is skipped: two
    /// files sharing Id 7 yield one box, from the .xprc copy. Duplicates within the .xprc set are
    /// not filtered.
    /// </summary>
    public static void GetPlayablePresents()
    {

        MapCacheData.Get();
        List<PresentData> playablePresents = new List<PresentData>();
        foreach (string file in Directory.GetFiles(PathOf.PresentsFolder, "*.xprc"))
        {
            PresentData presentData = new PresentData();
            presentData.FromJsonOverwrite(file);
            if (presentData.IsPlayable)
            {
                playablePresents.Add(presentData);
            }
        }
        foreach (string file in Directory.GetFiles(PathOf.PresentsFolder, "*.xprs"))
        {
            PresentData presentData = new PresentData();
            presentData.FromJsonOverwrite(file);
            if (presentData.IsPlayable && !playablePresents.Any(it => it.Id == presentData.Id))
            {
                playablePresents.Add(presentData);
            }
        }
        foreach (PresentData presentData in playablePresents)
        {
            Instance.SpawnPresentation(presentData);
        }
    }

    /// <summary>
    /// Runs only when logged in with a data-server connection; otherwise it may show a warning, and
    /// neither callback is called.
    /// </summary>
    public static void GetPresentsInfoList(Action<List<PresentData>> onSuccess, Action<string> onFailed, bool IsMain)
    {
        if (FileWizard.IsLoggedIn && ConnectionStatus.DataServerConnection)
        {
            
            XProgress.Run(Instance.GetPresents(delegate (List<PresentData> presents)
            {
                // A data-source presentation is created on the server only when the fetched list
                // is non-empty, has no data source yet and lies entirely in the main group. A
                // fetch limited to another group, or an empty fetch, never creates one.
                if (presents.TrueForAll(it => !it.IsDataSource) && presents.TrueForAll(t => t.GroupPresentId == Static.MainGroupId) && presents.Count >0)
                {
                    var dataSourcePresent = new PresentData
                    {
                        Name = STR.DataSources,
                        Properties = new PresentProperties {IsDataSource = true}
                    };

                    // Three scene-id requests run one after another, each from the previous one's
                    // success callback; their ids become the UniqueId values of the root groups.
                    // Any failure shows its own warning and calls onFailed.
                    DataServer_GetNewScene markerSourceRequest = new DataServer_GetNewScene(STR.MarkerSources);
                    markerSourceRequest.Send(delegate (NewSceneResponse markerSourcesIdResponse)
                    {

                        DataServer_GetNewScene groupingSourceRequest = new DataServer_GetNewScene(STR.GroupingSources);
                        groupingSourceRequest.Send(delegate (NewSceneResponse groupingPolygonSourcesIdResponse)
                        {
                            DataServer_GetNewScene tableSourceRequest = new DataServer_GetNewScene(STR.GroupingSources);
                            tableSourceRequest.Send(delegate (NewSceneResponse tableSourcesIdResponse)
                            {

                                //SOURCES

                                GroupData markerRootGroup = new GroupData { Name = STR.MarkerSources };
                                markerRootGroup.ExtraData.UniqueId = markerSourcesIdResponse.Id;
                                markerRootGroup.ExtraData.DataSourceType = DataSourceType.MapMarkers;

                                GroupData polygonRootGroup = new GroupData { Name = STR.GroupingSources };
                                polygonRootGroup.ExtraData.UniqueId = groupingPolygonSourcesIdResponse.Id;
                                polygonRootGroup.ExtraData.DataSourceType = DataSourceType.GroupingPolygons;


                                GroupData tableRootGroup = null;
                                // The table root group exists only when TableSources is enabled in
                                // the init config; the same check guards adding it below.
                                if (Tools.GetInitConfig().TableSources)
                                {
                                    tableRootGroup = new GroupData { Name = STR.TableSources };
                                    tableRootGroup.ExtraData.UniqueId = tableSourcesIdResponse.Id;
                                    tableRootGroup.ExtraData.DataSourceType = DataSourceType.DataTables;


                                }



                                dataSourcePresent.RootGroup.Groups.Add(markerRootGroup);
                                dataSourcePresent.RootGroup.Groups.Add(polygonRootGroup);
                                if (Tools.GetInitConfig().TableSources)
                                    dataSourcePresent.RootGroup.Groups.Add(tableRootGroup);

                                // The presentation is converted to web form and added on the
                                // server. The returned record is converted back and given its user
                                // info, then appended to the fetched list; only then is onSuccess
                                // called.
                                dataSourcePresent.GetForWeb((dataSourceWebToAdd) => {

                                    var requestAddNewSceneV2 = new DataServer_AddPresent(dataSourceWebToAdd);
                                    requestAddNewSceneV2.Send(response =>
                                    {
                                        PresentDataWeb newDataSourceWeb =
                                                new PresentDataWeb();
                                        newDataSourceWeb.ApplyInfoData(response.PresentInfo);
                                        newDataSourceWeb.GetForEdit(delegate (PresentData newEditableDataSource) {
                                            
                                            newEditableDataSource.UserInfo = newDataSourceWeb.UserInfo;
                                            presents.Add(newEditableDataSource);
                                            onSuccess?.Invoke(presents);
                                            
                                        });                                       
                                    }, error => onFailed?.Invoke(error));
                                }, null);
                            }, delegate (string error) {
                                Tools.WarningMessage(STR.DataSourceError_TableSourceList);
                                onFailed?.Invoke(error);
                            });
                        }, delegate (string error) {
                            Tools.WarningMessage(STR.DataSourceError_GroupingSourceList);
                            onFailed?.Invoke(error);
                        });
                    }, delegate (string error)
                    {
                        Tools.WarningMessage(STR.DataSourceError_MarkerSourceList);
                        onFailed?.Invoke(error);
                    });
                }
                else
                    onSuccess?.Invoke(presents);
            }, delegate (string error)
            {
                onFailed?.Invoke(error);
            }, IsMain));
        }
        else
        {
            if (LoginController.AskForLogin)
                Tools.WarningMessage(STR.ConnectionFailed);
        }
    }

    /// <summary>
    /// Forgets a removed box, so the duplicate check in GetPresents(bool) and the lookup in
    /// ChangePresentGroup no longer find it.
    /// </summary>
    public void DeletePresentBox(PresentBox ps)
    {
        presentsSearch.Remove(ps);
    }

    internal void NotifyPresentRemoved(PresentData present)
    {
        LoadedPresentations.Remove(present);
        StartCoroutine(RecentFilesCoroutine());
    }

    /// <summary>
    /// Waiting until the end of the frame lets boxes destroyed this frame leave
    /// RecentPresentationContent before its childCount is checked; an empty container is then
    /// hidden.
    /// </summary>
    public IEnumerator RecentFilesCoroutine()
    {
        yield return new WaitForEndOfFrame();
        if (RecentPresentationContainer.activeSelf && RecentPresentationContent.childCount == 0)
        {
            RecentPresentationContainer.gameObject.SetActive(false);
        }
    }

    public void OnClicked_CreatePresentGroup()
    {
        Tools.ShortTextPrompt(STR.EnterNewPresentGroupName, "", STR.PresentGroupNameExists,
                              new List<string>(),Confirmed_AddPresentGroup , () => { });
    }

    /// <summary>
    /// The server call creates the group, and the first returned group becomes a view placed right
    /// after the main group.
    /// </summary>
    public void Confirmed_AddPresentGroup(string arg0)
    {
        var requestgetParent = new DataServer_GroupPresent(arg0);
        requestgetParent.Send(groupPresentResponse =>
        {                        
            InstantineGrubBox(groupPresentResponse.GroupPresents.FirstOrDefault(),isNew:true);
        },error =>
        {
            Debug.LogError(error);
        });
    }

    /// <summary>
    /// Fetch coroutine shared by both list modes. Presents are converted one at a time, and the
    /// first conversion failure calls onFailed and ends the coroutine without calling onSuccess.
    /// </summary>
    IEnumerator GetPresents(Action<List<PresentData>> onSuccess, Action<string> onFailed, bool IsMain)
    {
        bool failed = false;

        List<PresentData> presentations = new List<PresentData>();

        DataServer_GetAllGroupPresents presentInfosRequestV2;

        DataServer_GetPresentsByGroup presentInfosRequestV3;

        PresentsInfoListResponse resp = null;
        GroupPresentListResponse respV2 = null;

        if (groupid == 0)
        {
            yield return new WaitForEndOfFrame();
        }

        if (IsMain)
        {
            // In main mode a view is built for every returned group before any present is
            // converted, so SpawnPresentation later finds their containers.
            presentInfosRequestV2 = new DataServer_GetAllGroupPresents();
            yield return presentInfosRequestV2.Process();

            respV2 = presentInfosRequestV2.Response;
            foreach (var group in respV2.GroupPresents)
            {                
                InstantineGrubBox(group);
            }
        }
        else
        {
            presentInfosRequestV3 = new DataServer_GetPresentsByGroup(groupid);
            yield return presentInfosRequestV3.Process();

            respV2 = presentInfosRequestV3.Response;                
        }

        // With OnlineStore on, the same present infos feed the online library. It is opened once
        // if Static.IsOnlineStore was set, and that flag is cleared. With it off, the library
        // button and window are destroyed.
        if (Tools.GetInitConfig().OnlineStore)
        {
            resp = new PresentsInfoListResponse { UserPresentsInfo = respV2.Presents };
            InitializeOnlineLibrary(resp);
            if (Static.IsOnlineStore)
            {
                OnlineLibraryWindow.Open();
                Static.IsOnlineStore = false;
            }
        }
        else
        {
            if (OnlineLibraryButton != null)
            {
                OnlineLibraryButton.DisableAndDestroy();
            }

            if (OnlineLibraryWindow != null)
            {
                OnlineLibraryWindow.gameObject.DisableAndDestroy();
            }
        }

        foreach (var info in respV2.Presents)
        {
            var web = new PresentDataWeb();
            web.ApplyInfoData(info);
            var editableHolder = new DataHolder<PresentData>();
            yield return web.GetForEditCoroutine(editableHolder);
            if (editableHolder.Status == OperationStatus.COMPLETED)
            {
                editableHolder.Data.UserInfo = info.UserInfo;
                presentations.Add(editableHolder.Data);
            }
            else
            {
                failed = true;
                onFailed?.Invoke("Sunum dönüştürülemedi: " + web.Id);
                break;
            }
        }

        if (failed)
            yield break;

        if (ApplicationContainer.LicenseLoginData.TeamID > 0)
        {
            foreach (var info in respV2.SubPresents)
            {
                var web = new PresentDataWeb();
                web.ApplyInfoData(info);

                // One license-server request is made per team sub-present. On success, the owner's
                // name, surname and organization are copied onto the web object; on failure those
                // fields are left as they were.
                var userInfoRequest = new LicenseServer_GetUserInfo(info.UserId);
                yield return userInfoRequest.Process();
                if (!userInfoRequest.Failed)
                {
                    web.UserInfo.Name = userInfoRequest.Response.name + " " + userInfoRequest.Response.surname;
                    web.UserInfo.Foundation = userInfoRequest.Response.corporate;
                }

                var editableHolder = new DataHolder<PresentData>();
                yield return web.GetForEditCoroutine(editableHolder);
                if (editableHolder.Status == OperationStatus.COMPLETED)
                {
                    editableHolder.Data.UserInfo = info.UserInfo;
                    presentations.Add(editableHolder.Data);
                }
                else
                {
                    failed = true;
                    onFailed?.Invoke(
                        STR.Error_PresentConversion + web.Id);
                    break;
                }
            }

            if (failed)
                yield break;

        }

        // onSuccess receives the group's presents first and the team sub-presents after them, each
        // group in server order.
        onSuccess?.Invoke(presentations);
    }

    /// <summary>
    /// Moves the present's box into the target group's container and updates its GroupPresentId
    /// locally; no server request is made here.
    /// </summary>
    public void ChangePresentGroup(int presentId,int GroupId)
    {
        var presentInfos = presentsSearch.FirstOrDefault(p => p.PresentData.Id == presentId);
        
        presentInfos.transform.SetParent(GetPresentGroupTransForm(GroupId));
        presentInfos.PresentData.GroupPresentId = GroupId;
    }

    public void DeletePresentGroup(int GroupId)
    {
        var selectedGroup = presentGroupViews.FirstOrDefault(a => a.groupId == GroupId);

        int transformsId = selectedGroup.RecentTransform.transform.childCount;
        for (int i = 0; i < transformsId; i++)
        {
            Debug.Log(i);
            // Reparenting removes the child from this container, so index 0 always holds the next
            // remaining box; the count is read before the loop for that reason.
            selectedGroup.RecentTransform.transform.GetChild(00).transform.SetParent(GetPresentGroupTransForm(Static.MainGroupId));
        }

        // Single throws if the id matches no view or more than one.
        var remore = presentGroupViews.Single(r => r.groupId == GroupId);
        presentGroupViews.Remove(remore);

        Destroy(selectedGroup.gameObject);
    }

    public void UpdatePresentGroupName(GroupPresent groupPresent)
    {
        var selectedGroup = presentGroupViews.FirstOrDefault(a => a.groupId == groupPresent.GroupPresentId);

        // Only the label of the matching view changes.
        selectedGroup.TmpGroupName.text = groupPresent.GroupName;
    }

    public void OnClicked_SortByName()
    {
        sortValue = !sortValue;
        if (sortValue)
        {
            presentGroupViews = presentGroupViews.OrderBy(t => t.TmpGroupName.text).ToList();
        }
        else
        {
            presentGroupViews = presentGroupViews.OrderByDescending(t => t.Created_dateTime).ToList();
        }

        // Moving each view to the last sibling in list order makes the hierarchy follow the sorted
        // list; the main group is then forced back to the top.
        foreach (var item in presentGroupViews)
        {
            item.transform.SetAsLastSibling();
        }

        var mainGroup = presentGroupViews.FirstOrDefault(t => t.groupId == Static.MainGroupId);
        mainGroup.transform.SetAsFirstSibling();    
    }
    /// <summary>
    /// Creates a group view under LocalPresentationsContainer and registers it in both
    /// groupPresents and presentGroupViews.
    /// </summary>
    public void InstantineGrubBox(GroupPresent groupPresent,bool isNew =false)
    {
        var instantiateWindow = Instantiate(GroupPresentation, LocalPresentationsContainer);
        groupPresents.Add(groupPresent);
        // The main group view is kept open, cannot be clicked, deleted or renamed, and sits first.
        // It shows STR.Presentations and sets both groupid and Static.MainGroupId.
        if (groupPresent.IsMainGroup)
        {
            instantiateWindow.RecentTransform.gameObject.SetActive(true);
            instantiateWindow.IsClicked = true;
            instantiateWindow.IsChanged = false;
            instantiateWindow.GetComponent<Image>().enabled = false;
            instantiateWindow.ButtonDeleteGroup.SetActive(false);
            instantiateWindow.ButtonEditGroup.SetActive(false);
            instantiateWindow.transform.SetAsFirstSibling();
            instantiateWindow.GetComponent<Button>().interactable = false;
            groupPresent.GroupName = STR.Presentations;
            groupid = groupPresent.GroupPresentId;
            Static.MainGroupId = groupPresent.GroupPresentId;
        }

        if (isNew)
        {          
            // Index 1 places a new group right after the main group, which sits at index 0.
            instantiateWindow.transform.SetSiblingIndex(1);
        }

        instantiateWindow.Initialize(groupPresent.GroupName, groupPresent.ModifiedLong);
        instantiateWindow.gameObject.SetActive(true);
        instantiateWindow.groupId = groupPresent.GroupPresentId;
        instantiateWindow.IsChanged = true;
        presentGroupViews.Add(instantiateWindow);

    }

    /// <summary>
    /// Skipped on mobile; otherwise each present info becomes a LibraryPresentData for the window.
    /// </summary>
    private void InitializeOnlineLibrary(PresentsInfoListResponse resp)
    {
        if (!Static.IsMobile)
        {
            var libraryPresentations = resp.UserPresentsInfo.ConvertAll(it => new LibraryPresentData(it));
            OnlineLibraryWindow.Initialize(libraryPresentations);
        }
    }
}
