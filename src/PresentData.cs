/*
 * Models one presentation as a serializable tree rooted at RootGroup, with intro and logo files,
 * points of interest and properties, and moves it between local files, the data server, the editor
 * and the player. Loading starts in GetPresentCoroutine, which prefers the local .xprc cache, then
 * the .xprs file, and asks the server only whether the local copy is stale. A downloaded
 * presentation is made editable through GetForEditCoroutine and written to disk. GetForEdit,
 * GetForPlayer, GetForWeb and GetForExport each handle the root group first and then the intro and
 * logo, reporting through an optional DataHolder and a callback. The IsChanged, IsEditable and
 * IsPlayable flags decide which preparation steps run and whether results go to the cache file or
 * the main file.
 */
using DataServer;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Altevel.MetropolisConnect.Popup;
using Debug = UnityEngine.Debug;

[System.Serializable]
public class PresentData
{
    public string Name = string.Empty;
    public int Id = 0;
    /// <summary>
    /// Windows file time in UTC, read back by _date through DateTime.FromFileTimeUtc.
    /// GetPresentCoroutine compares it with the server's value to judge whether a local copy is
    /// current.
    /// </summary>
    public long Date = 0;
    public bool IsShared = false;
    public int UserId = 0;
    public PresentProperties Properties = new PresentProperties();
    public XFile Intro = new XFile();
    public XFile Logo = new XFile();
    public GroupData RootGroup = new GroupData(true);
    public Vector3 StartCam = Vector3.zero;
    public int GroupPresentId = 0;
    public string GroupName = null;
    public List<POIData> POIs = new List<POIData>();
    /// <summary>
    /// Overwritten with the configured data model version on every SaveToDisk and SaveToCache, and
    /// on export copies.
    /// </summary>
    public int Version = 0;
    /// <summary>
    /// Set by Save and cleared after a successful server save. While it is true, GetForEdit and
    /// GetForPlayer write to the cache path rather than the main file.
    /// </summary>
    public bool IsChanged = false;
    /// <summary>
    /// Once true, GetForEditCoroutine skips preparing the root group, intro and logo.
    /// GetForPlayerCoroutine sets it together with IsPlayable.
    /// </summary>
    public bool IsEditable = false;
    public bool IsPlayable = false;

    /// <summary>
    /// NonSerialized keeps these out of Unity serialization such as JsonUtility, so they live only
    /// in memory. ApplyData still copies them between instances.
    /// </summary>
    [NonSerialized] public UserInfo UserInfo = null;
    [NonSerialized] public List<int> SharedUsers = new List<int>();

    public DateTime LastOpenTime
    {
        get
        {
            // Stored per presentation under a PlayerPrefs key built from the Id, so Id 42 gives
            // "LastOpenTime42" and every unsaved presentation shares the Id 0 key. With nothing
            // stored, the default DateTime is formatted and then parsed back. Both directions use
            // the current culture's string format.
            string key = "LastOpenTime" + this.Id.ToString();
            return DateTime.Parse((PlayerPrefs.GetString(key, new DateTime().ToString())));
        }
        set
        {
            string key = "LastOpenTime" + this.Id.ToString();
            PlayerPrefs.SetString(key, value.ToString());
        }
    }
    public bool IsDataSource
    {
        get
        {
            return this.Properties.IsDataSource;
        }
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;

        var presentData = (PresentData)obj;

        // An Id of 0 marks an unsaved presentation that is never equal to anything, itself
        // included. Otherwise equality rests on Id alone, so a disk copy and a downloaded copy of
        // the same presentation compare equal. The == operator is not overloaded and still
        // compares references.
        if (Id == 0)
        {
            return false;
        }

        return Id == presentData.Id;
    }

    /// <summary>
    /// The hash is taken from Id, as equality is.
    /// </summary>
    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }

    public void StackMediasAndPolygons()
    {
        // Clears XProgress before the root group walks its media and polygons; the two calls must
        // keep this order.
        XProgress.ClearProcess();
        this.RootGroup.StackMediasAndPolygons();
    }
    public void StackScenes()
    {
        XProgress.ClearProcess();
        // GetScenes walks the whole group tree into a new list, so this count costs a full
        // traversal.
        int sceneCount = GetScenes().Count;
        XProgress.AddProcess(sceneCount);
    }

    /// <summary>
    /// Distinct LANVETIA URLs across all scenes; scenes without one are skipped.
    /// </summary>
    public List<string> GetAvailableLanvetiaUrls()
    {
        // A scene passes the filter when HasValue is true for its URL. The HashSet then drops
        // repeats, so scenes with URLs a, b, a give a list of a and b.
        return new HashSet<string>
            (GetScenes()
                .Where(it => it.ExtraData.LanvetiaSetting.Url.HasValue())
                .ToList()
                .ConvertAll(it => it.ExtraData.LanvetiaSetting.Url))
            .ToList();
    }

    public void Unlink(Action onSuccess, Action onFailed)
    {
        // Wraps the root group's unlink so that a failure is logged before onFailed runs. Either
        // callback may be null.
        this.RootGroup.Unlink(() =>
        {
            onSuccess?.Invoke();
        }, () =>
        {
            Debug.LogError("Sunum kök grubu bağı koparılamadı");
            onFailed?.Invoke();
        });
    }
    /// <summary>
    /// Copies every field by plain assignment. Reference fields such as RootGroup, POIs, Properties
    /// and SharedUsers therefore end up shared between the two instances rather than duplicated.
    /// LastOpenTime is not a field and follows the new Id.
    /// </summary>
    public void ApplyData(PresentData data)
    {
        this.Date = data.Date;
        this.Id = data.Id;
        this.Intro = data.Intro;
        this.IsShared = data.IsShared;
        this.Logo = data.Logo;
        this.Name = data.Name;
        this.POIs = data.POIs;
        this.GroupPresentId = data.GroupPresentId;
        this.Properties = data.Properties;
        this.RootGroup = data.RootGroup;
        this.StartCam = data.StartCam;
        this.UserId = data.UserId;
        this.GroupName = data.GroupName;
        this.Version = data.Version;
        this.IsChanged = data.IsChanged;
        this.IsEditable = data.IsEditable;
        this.UserInfo = data.UserInfo;
        this.IsPlayable = data.IsPlayable;
        this.SharedUsers = data.SharedUsers;
    }
    /// <summary>
    /// Reading this property has a side effect. When the current user does not own the
    /// presentation, it shows a red error popup for 5 seconds and returns false. SaveToServer reads
    /// it first and stops on false.
    /// </summary>
    public bool TryToEdit
    {
        get
        {
            if (!IsOwned)
            {
                PopupManager.Pop(new PopupData(STR.PermissionDenied_EditPresent, Single.SingletonBase<RuntimeAssets>.Instance.ErrorIcon), new PopupProperties()
                {
                    BackgroundColor = Color.red,
                    Time = 5f
                });
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Refuses deletion only for data-source presentations, using the same red popup style.
    /// Ownership is not checked here.
    /// </summary>
    public bool TryToDelete
    {
        get
        {
            if (IsDataSource)
            {
                Popup.New()
                    .Text(STR.PermissionDenied_DeleteDataSource)
                    .Icon(Single.SingletonBase<RuntimeAssets>.Instance.ErrorIcon)
                    .Background(Color.red)
                    .Time(5f)
                    .Pop();
                return false;
            }
            return true;
        }
    }
    public bool IsOwned
    {
        get
        {
            // Ownership is a match between the stored UserId and the logged-in license user.
            // Copies made by GetLinked, GetDuplicate and ImportDataCoroutine take the current
            // user's id, while export copies carry UserId 0.
            return this.UserId == ApplicationContainer.LicenseLoginData.user_id;
        }
    }
    public string Path
    {
        get
        {
            // Main file for a saved presentation: Id 42 gives PresentsFolder plus "42.xprs".
            // GetPresentCoroutine builds the same names itself from an Id.
            return PathOf.PresentsFolder + this.Id + ".xprs";
        }
    }
    public string CachePath
    {
        get
        {
            // Cache file that SaveToDisk deletes and GetPresentCoroutine reads in preference to
            // the .xprs file.
            return PathOf.PresentsFolder + this.Id + ".xprc";
        }
    }
    public string GetDateString()
    {
        // Formats the shifted _date value, not the raw Date.
        return string.Format(STR.LastUpdated, Tools.DateToString(_date));
    }
    public DateTime _date
    {
        get
        {
            // The getter converts the stored UTC file time and then moves it back 8 hours and 1
            // minute. The setter stores the given value's UTC file time with no shift, so the
            // shift is applied only on read.
            DateTime serverTime = DateTime.FromFileTimeUtc(this.Date);
            serverTime = serverTime.AddHours(-8);
            serverTime = serverTime.AddMinutes(-1);
            return serverTime;
        }
        set { this.Date = value.ToFileTimeUtc(); }
    }
    /// <summary>
    /// Save changes in-memory state only and writes no file itself. An Id of 0 returns before
    /// anything changes. A data-source presentation is published to XCache. Only the active
    /// presentation, compared by reference, raises OnPresentSaveRequired. Passing false, as
    /// DownloadPresent does, leaves IsChanged as it was.
    /// </summary>
    public void Save(bool isChanged = true)
    {
        if (this.Id == 0)
        {
            return;
        }

        if (this.IsDataSource)
        {
            XCache.DataSourcePresent = this;
        }

        if (isChanged)
        {
            IsChanged = true;
        }

        if (Static.ActivePresent == this)
        {
            EventManager.OnPresentSaveRequired?.Invoke();
        }
    }
    public PresentData GetLinked()
    {
        // Builds an unsaved copy (Id 0, not shared, GroupPresentId 0) owned by the current user,
        // keeping Date. The root group, intro and logo come from their GetLinked, and POIs and
        // properties come from GetNew. GroupName, UserInfo and SharedUsers are not carried over.
        return new PresentData
        {
            IsShared = false,
            UserId = ApplicationContainer.LicenseLoginData.user_id,
            Id = 0,
            Version = Version,
            StartCam = this.StartCam,
            GroupPresentId = 0,
            Date = this.Date,
            Name = this.Name,
            RootGroup = this.RootGroup.GetLinked(),
            Intro = this.Intro.GetLinked(),
            POIs = this.POIs.ConvertAll(it => it.GetNew()),
            Properties = this.Properties.GetNew(),
            Logo = this.Logo.GetLinked(),
            IsEditable = this.IsEditable,
            IsChanged = this.IsChanged,
            IsPlayable = this.IsPlayable,
        };
    }
    public PresentData GetDuplicate()
    {
        // Same as GetLinked, except that the date is set to the current UTC time through the _date
        // setter.
        return new PresentData
        {
            IsShared = false,
            UserId = ApplicationContainer.LicenseLoginData.user_id,
            Id = 0,
            Version = Version,
            StartCam = this.StartCam,
            _date = DateTime.UtcNow,
            Name = this.Name,
            GroupPresentId = 0,
            RootGroup = this.RootGroup.GetLinked(),
            Intro = this.Intro.GetLinked(),
            POIs = this.POIs.ConvertAll(it => it.GetNew()),
            Properties = this.Properties.GetNew(),
            Logo = this.Logo.GetLinked(),
            IsPlayable = this.IsPlayable,
            IsChanged = this.IsChanged,
            IsEditable = this.IsEditable,
        };
    }
    public void GetForExport(Action<PresentData> presentationDataCallback)
    {
        // Starts the export coroutine on XProgress with no holder, so the result arrives only
        // through the callback.
        XProgress.Run(GetForExport(null, presentationDataCallback));
    }
    public IEnumerator GetForExport
        (DataHolder<PresentData> presentationHolder = null,
        Action<PresentData> presentationCallback = null)
    {
        OperationStatus operationStatus = OperationStatus.COMPLETED;
        // Export works on a linked copy, so this instance's fields are not reassigned. The copy
        // drops ownership (UserId 0) and is stamped with the current data model version.
        PresentData presentForExport = this.GetLinked();

        presentForExport.UserId = 0;
        presentForExport.Version = Tools.GetInitConfig().DataModelVersion;

        DataHolder<GroupData> exportableRootHolder = new DataHolder<GroupData>();
        // Root group first, then intro and logo. Each part's exported form replaces the copy's
        // part through its own holder.
        yield return presentForExport.RootGroup.GetForExport(exportableRootHolder);
        presentForExport.RootGroup = exportableRootHolder.Data;

        DataHolder<XFile> exportableIntroHolder = new DataHolder<XFile>();
        yield return Intro.GetForExport(exportableIntroHolder, null, false, false);
        presentForExport.Intro = exportableIntroHolder.Data;

        DataHolder<XFile> exportableLogoHolder = new DataHolder<XFile>();
        yield return Logo.GetForExport(exportableLogoHolder, null, false, false);
        presentForExport.Logo = exportableLogoHolder.Data;

        if (operationStatus == OperationStatus.COMPLETED)
        {
            if (presentationHolder != null)
            {
                presentationHolder.Data = presentForExport;
                presentationHolder.Status = OperationStatus.COMPLETED;
            }

            presentationCallback?.Invoke(presentForExport);
        }
        else
        {
            Debug.LogWarning("PresentData export failed: " + Logo.Id);
        }
    }
    public bool TryPasteLinked(List<SceneData> testScenes)
    {
        // True only when no scene here has an Id matching any scene in testScenes, so an empty
        // testScenes list is always pasteable. Every pair is compared, so the cost grows with both
        // counts.
        bool pasteable = !GetScenes()
            .Any(it => testScenes
                .Any(it2 => it.Id == it2.Id));

        if (!pasteable)
        {
            Tools.WarningMessage(STR.CannotPasteLinkedAvailableScene);
        }

        return pasteable;

    }
    public bool TryPasteLinked(SceneData testScene)
    {
        // Same test for a single scene, without the warning message.
        return !GetScenes().Any(it => it.Id == testScene.Id);
    }
    public void GetForEdit(Action<PresentData> presentationDataCallback, Action<string> onFailed = null)
    {
        // Runs the coroutine on XProgress, so results arrive only through the callbacks.
        XProgress.Run(GetForEditCoroutine(null, presentationDataCallback, onFailed));
    }
    public IEnumerator GetForEditCoroutine
        (DataHolder<PresentData> presentationHolder = null,
        Action<PresentData> presentationCallback = null,
        Action<string> onFailed = null)
    {
        OperationStatus operationStatus = OperationStatus.COMPLETED;
        DataHolder<PresentData> presentHolder = new DataHolder<PresentData>();

        // Always reloads this presentation by Id through GetPresentCoroutine, which may read a
        // local file or download. The result overwrites this instance's fields before anything
        // else runs. A load failure warns and calls onFailed.
        yield return GetPresentCoroutine(this.Id, presentHolder);

        if (presentHolder.Status == OperationStatus.COMPLETED)
        {
            ApplyData(presentHolder.Data);
        }
        else
        {
            string error = STR.ErrorOnReadingPresent;
            Tools.WarningMessage(error);
            onFailed?.Invoke(error);
            yield break;
        }

        // An editable cached data-source presentation with the same Id wins over the reloaded
        // data. It is applied and returned at once, skipping preparation and saving.
        if (XCache.DataSourcePresentId == this.Id && XCache.DataSourcePresent != null && XCache.DataSourcePresent.IsEditable)
        {
            ApplyData(XCache.DataSourcePresent);

            if (presentationHolder != null)
            {
                presentationHolder.Data = this;
                presentationHolder.Status = OperationStatus.COMPLETED;
            }

            presentationCallback?.Invoke(this);

            yield break;
        }

        // Preparation runs only while IsEditable is false. It clears XProgress, registers media
        // and polygons, then prepares the root group, intro and logo in turn. A failure in one
        // part is logged and remembered, but later parts still run. An invalid intro or logo is
        // skipped and does not affect the status.
        if (!IsEditable)
        {
            XProgress.SetInfo(STR.InitializingContent);

            StackMediasAndPolygons();

            DataHolder<GroupData> rootGroupHolder = new DataHolder<GroupData>();
            yield return RootGroup.GetForEdit(rootGroupHolder);

            if (rootGroupHolder.Status == OperationStatus.FAILED)
            {
                operationStatus = OperationStatus.FAILED;
                Debug.LogWarning("RootGroup GetForEdit failed: " + this.Id);
            }

            DataHolder<XFile> introHolder = new DataHolder<XFile>();
            if (Intro.IsValid())
            {
                yield return Intro.GetForEdit(introHolder);

                if (introHolder.Status == OperationStatus.FAILED)
                {
                    operationStatus = OperationStatus.FAILED;
                    Debug.LogWarning("Intro GetForEdit failed: " + Intro.Id);
                }
            }

            DataHolder<XFile> logoHolder = new DataHolder<XFile>();
            if (Logo.IsValid())
            {
                yield return Logo.GetForEdit(logoHolder);

                if (logoHolder.Status == OperationStatus.FAILED)
                {
                    operationStatus = OperationStatus.FAILED;
                    Debug.LogWarning("Logo GetForEdit failed: " + Logo.Id);
                }
            }
        }

        if (operationStatus == OperationStatus.COMPLETED)
        {
            if (!IsEditable)
            {
                // Setting the flag before saving puts it into the written file, so the next load
                // skips preparation. When IsChanged is true the result goes to the .xprc cache.
                // Otherwise SaveToDisk writes the .xprs file and removes any cache file.
                this.IsEditable = true;

                if (IsChanged)
                {
                    SaveToCache();
                }
                else
                {
                    SaveToDisk();
                }
            }

            if (XCache.DataSourcePresentId == this.Id)
            {
                XCache.DataSourcePresent = this;
            }

            if (presentationHolder != null)
            {
                presentationHolder.Data = this;
                presentationHolder.Status = OperationStatus.COMPLETED;
            }

            // Debug builds also write the prepared presentation as JSON to GetForEdit_Last.txt
            // under PathOf.Data, replacing the previous dump.
            if (Debug.isDebugBuild)
            {
                System.IO.File.WriteAllText(PathOf.Data + "GetForEdit_Last.txt", JsonUtility.ToJson(this));
            }

            presentationCallback?.Invoke(this);
        }
        else
        {
            // On failure the holder is left untouched, so a caller waiting on it must treat any
            // status other than COMPLETED as failure.
            Debug.LogWarning("PresentationData GetForEdit failed: " + Logo.Id);
            onFailed?.Invoke(STR.GetEditablePresentFailed);
        }
    }
    public void GetForPlayer(Action<PresentData> presentationDataCallback)
    {
        XProgress.Run(GetForPlayer(null, presentationDataCallback));
    }
    public IEnumerator GetForPlayer
        (DataHolder<PresentData> presentationHolder = null,
        Action<PresentData> presentationCallback = null)
    {
        OperationStatus operationStatus = OperationStatus.COMPLETED;

        // Mirrors the edit preparation but calls GetForPlayer on each part. Failures are logged
        // and collected in the same way, and later parts still run.
        if (!IsPlayable)
        {
            XProgress.SetInfo(STR.InitializingContent);

            StackMediasAndPolygons();

            DataHolder<GroupData> rootGroupHolder = new DataHolder<GroupData>();
            yield return RootGroup.GetForPlayer(rootGroupHolder);

            if (rootGroupHolder.Status == OperationStatus.FAILED)
            {
                operationStatus = OperationStatus.FAILED;
                Debug.LogWarning("RootGroup GetForPlayer failed: " + Intro.Id);
            }

            DataHolder<XFile> introHolder = new DataHolder<XFile>();
            if (Intro.IsValid())
            {
                yield return Intro.GetForPlayer(introHolder);

                if (introHolder.Status == OperationStatus.FAILED)
                {
                    operationStatus = OperationStatus.FAILED;
                    Debug.LogWarning("Intro GetForPlayer failed: " + Intro.Id);
                }
            }

            DataHolder<XFile> logoHolder = new DataHolder<XFile>();
            if (Logo.IsValid())
            {
                yield return Logo.GetForPlayer(logoHolder);

                if (logoHolder.Status == OperationStatus.FAILED)
                {
                    operationStatus = OperationStatus.FAILED;
                    Debug.LogWarning("Logo GetForPlayer failed: " + Logo.Id);
                }
            }
        }

        if (operationStatus == OperationStatus.COMPLETED)
        {

            // A playable presentation is also marked editable, so a later GetForEditCoroutine
            // skips its own preparation. Where the result is saved follows IsChanged, as in the
            // edit path.
            if (!IsPlayable)
            {
                IsPlayable = true;
                IsEditable = true;

                if (IsChanged)
                {
                    SaveToCache();
                }
                else
                {
                    SaveToDisk();
                }
            }

            if (presentationHolder != null)
            {
                presentationHolder.Data = this;
                presentationHolder.Status = OperationStatus.COMPLETED;
            }

            if (Debug.isDebugBuild)
            {
                System.IO.File.WriteAllText(PathOf.Data + "GetForPlayer_Last.txt", JsonUtility.ToJson(this));
            }

            presentationCallback?.Invoke(this);
        }
        else
        {
            // On failure only a warning is logged; neither the holder nor the callback is touched.
            Debug.LogWarning("PresentationData GetForPlayer failed: " + Logo.Id);
        }
    }

    public IEnumerator ImportDataCoroutine()
    {
        // Rebinds imported data as a new, unsaved presentation of the current user inside the main
        // group. It then imports the root group, intro and logo in sequence, and saves nothing.
        this.UserId = ApplicationContainer.LicenseLoginData.user_id;
        this.IsShared = false;
        this.Id = 0;
        this.GroupPresentId = Static.MainGroupId;

        yield return RootGroup.ImportDataCoroutine();

        yield return Intro.ImportDataCoroutine();

        yield return Logo.ImportDataCoroutine();
    }

    public void GetForWeb(Action<PresentDataWeb> onSuccess, Action<string> onFailed = null)
    {
        // Runs the web conversion on XProgress with no holder.
        XProgress.Run(GetForWebCoroutine(null, onSuccess, onFailed));
    }
    public IEnumerator GetForWebCoroutine
        (DataHolder<PresentDataWeb> presentationWebDataHolder = null,
        Action<PresentDataWeb> onSuccess = null,
        Action<string> onFailed = null)
    {
        OperationStatus operationStatus = OperationStatus.COMPLETED;

        // Converts the root group, then turns the intro and logo into server ids. An invalid intro
        // or logo skips conversion and leaves its holder unset. A failed part marks the whole
        // conversion failed, but later parts still run.
        DataHolder<GroupDataWeb> rootGroupWebDataHolder = new DataHolder<GroupDataWeb>();
        yield return RootGroup.GetForWeb(rootGroupWebDataHolder);

        if (rootGroupWebDataHolder.Status == OperationStatus.FAILED)
        {
            Debug.LogWarning("RootGroup Web Data not produced!");
            operationStatus = OperationStatus.FAILED;
        }

        DataHolder<int> introIdHolder = new DataHolder<int>();
        if (Intro.IsValid())
        {
            yield return Intro.GetForWeb(introIdHolder);

            if (introIdHolder.Status == OperationStatus.FAILED)
            {
                Debug.LogWarning("Intro Id not produced!");
                operationStatus = OperationStatus.FAILED;
            }
        }

        DataHolder<int> logoIdHolder = new DataHolder<int>();
        if (Logo.IsValid())
        {
            yield return Logo.GetForWeb(logoIdHolder);

            if (logoIdHolder.Status == OperationStatus.FAILED)
            {
                Debug.LogWarning("Logo Id not produced!");
                operationStatus = OperationStatus.FAILED;
            }
        }

        // Every media in every scene must already be uploaded, and so must each media box's valid
        // audio file. The first one that is not stops all three loops and fails the conversion.
        // For example, if scene 1 is fully uploaded but scene 2 has one media that is not, the
        // result is FAILED and no web data is built.
        bool uploaded = true;
        foreach (SceneData sceneData in GetScenes())
        {
            foreach (MediaBoxData mediaBoxData in sceneData.Medias)
            {
                foreach (var mediaData in mediaBoxData.MediaDatas)
                {
                    if (mediaData.HasUploaded == false)
                    {
                        uploaded = false;
                        operationStatus = OperationStatus.FAILED;
                        break;
                    }
                }

                if (mediaBoxData.Properties.AudioXFile.IsValid() && mediaBoxData.Properties.AudioXFile.HasUploaded == false)
                {
                    uploaded = false;
                    operationStatus = OperationStatus.FAILED;
                    break;
                }

                if (uploaded == false)
                {
                    break;
                }
            }

            if (uploaded == false)
            {
                break;
            }
        }

        // Plain fields are copied directly. StartCam, POIs and Properties are serialized to
        // strings by Tools, and the intro and logo are sent as the ids the conversions produced.
        if (operationStatus == OperationStatus.COMPLETED)
        {
            PresentDataWeb presentationWebData = new PresentDataWeb
            {
                IsShared = IsShared,
                UserId = this.UserId,
                Id = this.Id,
                Version = Version,
                StartCam = Tools.SerializeObject(this.StartCam),
                Date = this.Date,
                Name = this.Name,
                GroupPresentId = this.GroupPresentId,
                RootGroup = rootGroupWebDataHolder.Data,
                Intro = introIdHolder.Data,
                POIs = Tools.SerializeList(this.POIs),
                Logo = logoIdHolder.Data,
                Properties = Tools.SerializeObject(Properties),
            };

            if (presentationWebDataHolder != null)
            {
                presentationWebDataHolder.Data = presentationWebData;
                presentationWebDataHolder.Status = OperationStatus.COMPLETED;
            }

            onSuccess?.Invoke(presentationWebData);
        }
        else
        {
            // A failure passes the message to onFailed and marks the holder FAILED, unlike the
            // edit and player paths.
            Debug.Log("Get Presentation For Web Failed: " + Id);
            onFailed?.Invoke(STR.ConversionToWebPresentationfailed);

            if (presentationWebDataHolder != null)
            {
                presentationWebDataHolder.Status = OperationStatus.FAILED;
            }
        }
    }
    public List<XFile> GetXFiles()
    {
        // Logo and intro are added first, without a validity check. The root group then appends
        // its own files to the same list.
        List<XFile> xFiles = new List<XFile>();
        xFiles.Add(Logo);
        xFiles.Add(Intro);

        RootGroup.GetXFiles(xFiles);

        return xFiles;
    }
    public List<SceneData> GetScenes()
    {
        List<SceneData> scenes = new List<SceneData>();
        RootGroup.GetScenes(scenes);
        return scenes;
    }
    public List<GroupData> GetGroups()
    {
        List<GroupData> groups = new List<GroupData>();
        RootGroup.GetGroups(groups);
        return groups;
    }
    public void SaveToServer(Action onSuccess, Action<string> onFailed)
    {
        // When the user does not own the presentation, the popup from TryToEdit is the only
        // feedback; neither onSuccess nor onFailed is called.
        if (TryToEdit == false)
        {
            return;
        }

        // A saved presentation writes its local .xprc copy before the upload. An unsaved one (Id
        // 0) writes no cache file, since CachePath would be "0.xprc".
        if (this.Id != 0)
        {
            SaveToCache();
        }

        GetForWeb(PresentationWebData =>
        {
            // A positive Id updates an existing server record, while Id 0, as on copies from
            // GetLinked, adds a new one. Either way the server's Id and Date replace the local
            // ones and IsChanged is cleared. SaveToDisk then writes the .xprs file and deletes the
            // cache, so the next GetPresentCoroutine finds equal dates and reads from disk.
            if (PresentationWebData.Id > 0)
            {
                new DataServer_UpdatePresent(PresentationWebData).Send(
                    (PresentUpdateResponse presentUpdateResponse) =>
                {
                    this.Id = presentUpdateResponse.PresentInfo.Id;
                    this.Date = presentUpdateResponse.PresentInfo.Date;
                    IsChanged = false;
                    SaveToDisk();

                    onSuccess?.Invoke();
                }, (string error) =>
                {
                    onFailed?.Invoke(error);
                });
            }
            else
            {
                new DataServer_AddPresent(PresentationWebData).Send(
                    (PresentUpdateResponse addPresentResponse) =>
                {
                    Id = addPresentResponse.PresentInfo.Id;
                    Date = addPresentResponse.PresentInfo.Date;
                    IsChanged = false;

                    SaveToDisk();

                    onSuccess?.Invoke();
                }, (string error) =>
                {
                    onFailed?.Invoke(error);
                });
            }
        }, onFailed);
    }

    public void SaveToDisk()
    {
        // Stamps the current data model version, removes the cache file, then writes the main
        // .xprs file. After this, GetPresentCoroutine finds no .xprc and reads the .xprs.
        this.Version = Tools.GetInitConfig().DataModelVersion;

        FileManager.DeleteFile(CachePath);
        FileManager.SaveAsJson(this, Path);
    }
    public void SaveToCache()
    {
        // Leaves the .xprs file untouched and writes the .xprc file, which GetPresentCoroutine
        // reads first. OnPresentSavedToCache is raised after the write.
        this.Version = Tools.GetInitConfig().DataModelVersion;

        FileManager.SaveAsJson(this, CachePath);
        EventManager.OnPresentSavedToCache?.Invoke();
    }
    public void ClearTriangles()
    {
        RootGroup.ClearTriangles();
    }
    public void PrepareTriangles()
    {
        RootGroup.PrepareTriangles();
    }

    public void SetShareToggle(bool isShared, Action<string> onSuccess, Action<string> onFailed, Action<string> processInformation = null)
    {
        // Only presentations already on the server (Id > 0) can change sharing. Otherwise onFailed
        // gets a message containing the Id, and no request is sent.
        if (this.Id > 0)
        {
            processInformation?.Invoke("Sunum paylaşılıyor...");

            new DataServer_TogglePresentShare(Id, isShared).Send((response) =>
            {
                // The local flag changes only after the server confirms, and Save then marks the
                // presentation changed.
                this.IsShared = isShared;
                this.Save();
                onSuccess?.Invoke("Sunum paylaşıma açıldı.");
            },
            (error) =>
            {
                onFailed?.Invoke(error);
            });
        }
        else
        {
            onFailed?.Invoke("Sunucuya kaydedilmemiş bir sunumu paylaşamazsınız: " + this.Id);
        }
    }

    public void CopyPresentByPresentOnlyInfo(string copiedPresentName, bool unlinkScenes, Action<PresentData> onSuccess, Action<string> onFailed, Action<string> progressUpdate = null)
    {
        Debug.Log("Present copying");
        // Loads a copy by Id rather than using this instance, then builds an unsaved linked copy
        // placed in the main group.
        PresentData.GetPresent(this.Id, presentData =>
        {
            var copyPresent = presentData.GetLinked();
            copyPresent.GroupPresentId = Static.MainGroupId;

            if (unlinkScenes)
            {
                XProgress.SetInfo(STR.UnlinkingScenes);

                // With unlinkScenes, the copy is unlinked before it is renamed and saved. This
                // branch ends XProgress on both server outcomes. An unlink failure only shows a
                // warning and calls neither callback.
                copyPresent.Unlink(() =>
                {
                    copyPresent.Name = copiedPresentName;

                    // The copy's Id is 0, so SaveToServer skips the cache write and sends an add
                    // request.
                    copyPresent.SaveToServer(() =>
                    {
                        XProgress.End();
                        onSuccess?.Invoke(copyPresent);
                    }, failed =>
                    {
                        XProgress.End();
                        onFailed?.Invoke(failed);
                    });
                }, () =>
                {
                    Tools.WarningMessage(STR.UnlinkingScenesFailed);
                });
            }
            else
            {
                copyPresent.Name = copiedPresentName;
                copyPresent.SaveToServer(() =>
                {
                    onSuccess?.Invoke(copyPresent);
                }, failed =>
                {
                    onFailed?.Invoke(failed);
                });
            }
        }, (error) => { onFailed?.Invoke(error); });
    }

    public void UpdateDataSources(Action<string> onFailed)
    {
        XProgress.Run(UpdateDataSourcesCoroutine(onFailed));
    }
    public IEnumerator UpdateDataSourcesCoroutine(Action<string> onFailed = null)
    {
        // Temporary data-source scenes and bound data are removed before the update, and
        // temporaries are removed again after it. Groups left empty are disabled first and then
        // removed, which is why disabling comes before removal.
        this.RootGroup.RemoveTemporaryDataSourceScenes();
        this.RootGroup.RemoveBindedData();

        yield return this.RootGroup.UpdateDataSources(onFailed);

        this.RootGroup.RemoveTemporaryDataSourceScenes();
        this.RootGroup.DisableEmptyGroups();
        this.RootGroup.RemoveDisabledGroups();

        // Marks the presentation changed and ends the progress display. It then reloads the editor
        // with Static.ActivePresent, which need not be this instance.
        Save();

        XProgress.End();

        Static.LoadEditor(Static.ActivePresent);
    }



    #region Static

    public static void GetPresent(int presentId, Action<PresentData> onSuccess, Action<string> onFailed)
    {
        XProgress.Run(GetPresentCoroutine(presentId, null, onSuccess, onFailed));
    }

    public static IEnumerator GetPresentCoroutine
        (int presentId,
        DataHolder<PresentData> presentDataHolder = null,
        Action<PresentData> onSuccess = null,
        Action<string> onFailed = null)
    {
        // Starts as true, so the download branch runs when no local file exists.
        bool presentCacheTimeCheckRequired = true;

        string path = string.Empty;
        string cachedPresentDataPath = PathOf.PresentsFolder + presentId + ".xprc";
        string downloadedPresentDataPath = PathOf.PresentsFolder + presentId + ".xprs";

        // The .xprc cache wins over the .xprs file. The path ends up at whichever exists, or at
        // the .xprs name if neither does.
        bool fileExistPhase = File.Exists(cachedPresentDataPath);
        path = cachedPresentDataPath;

        if (!fileExistPhase)
        {
            fileExistPhase = File.Exists(downloadedPresentDataPath);
            path = downloadedPresentDataPath;
        }

        if (fileExistPhase)
        {
            PresentData cachedPresentData = new PresentData();
            JsonUtility.FromJsonOverwrite(FileManager.ReadAllText(path), cachedPresentData);

            // When not logged in, or when IsStandart is true, the local copy is returned without
            // contacting the server.
            if (FileWizard.IsLoggedIn && Static.IsStandart == false)
            {
                DataServer_GetPresentInfo getPresentInfoRequest = new DataServer_GetPresentInfo(presentId);
                yield return getPresentInfoRequest.Process();

                // The server's date decides. With a cached Date of 120, a server value of 100 or
                // 120 returns the local copy, while 130 triggers a download, whose SaveToDisk then
                // deletes any .xprc file. If the info request fails or carries no info, the local
                // copy is used.
                if (getPresentInfoRequest.Failed == false && getPresentInfoRequest.Response != null && getPresentInfoRequest.Response.PresentInfo != null)
                {
                    /* 
                    * eğer sunumun server'daki date'i
                    * sunumu cache'den çektiğimide daha eskiye denk geliyor ise
                    * yani cache daki sunum geçerli ise
                    * cache'den oku ve geri dön
                    */
                    if (getPresentInfoRequest.Response.PresentInfo.Date <= cachedPresentData.Date)
                    {
                        presentCacheTimeCheckRequired = false;

                        if (presentDataHolder != null)
                        {
                            presentDataHolder.Data = cachedPresentData;
                            presentDataHolder.Status = OperationStatus.COMPLETED;
                        }

                        onSuccess?.Invoke(cachedPresentData);

                        yield break;
                    }
                    else
                    {
                        presentCacheTimeCheckRequired = true;
                    }
                }
                else
                {
                    if (presentDataHolder != null)
                    {
                        presentDataHolder.Data = cachedPresentData;
                        presentDataHolder.Status = OperationStatus.COMPLETED;
                    }

                    onSuccess?.Invoke(cachedPresentData);

                    presentCacheTimeCheckRequired = false;
                }
            }
            else
            {
                presentCacheTimeCheckRequired = false;

                if (presentDataHolder != null)
                {
                    presentDataHolder.Data = cachedPresentData;
                    presentDataHolder.Status = OperationStatus.COMPLETED;
                }

                onSuccess?.Invoke(cachedPresentData);
            }
        }

        if (presentCacheTimeCheckRequired)
        {
            XProgress.SetInfo(STR.UpdatingPresent);

            DataHolder<PresentData> downloadDataHolder = new DataHolder<PresentData>();

            // onFailed is passed straight to DownloadPresent, which calls it on each failure. Here
            // a failure is only logged, and the caller's holder is not marked.
            yield return DownloadPresent(presentId, downloadDataHolder, null, onFailed);

            if (downloadDataHolder.Status == OperationStatus.COMPLETED)
            {
                if (presentDataHolder != null)
                {
                    presentDataHolder.Data = downloadDataHolder.Data;
                    presentDataHolder.Status = OperationStatus.COMPLETED;
                }

                onSuccess?.Invoke(downloadDataHolder.Data);
            }
            else
            {
                Debug.LogError("Error on Downloading Present");
            }
        }
    }
    private static IEnumerator DownloadPresent
        (int presentId,
        DataHolder<PresentData> presentDataHolder = null,
        Action<PresentData> onSuccess = null,
        Action<string> onFailed = null)
    {
        // Downloads the full presentation and makes the downloaded instance editable with
        // GetForEditCoroutine before saving it.
        DataServer_GetPresent getPresentRequest = new DataServer_GetPresent(presentId);

        yield return getPresentRequest.Process();

        if (getPresentRequest.Failed)
        {
            Debug.LogError("Present Request Failed");

            if (presentDataHolder != null) presentDataHolder.Status = OperationStatus.FAILED;
            onFailed?.Invoke(STR.PresentRequestFailed);

            yield break;
        }

        if (getPresentRequest.Response == null || getPresentRequest.Response.Present == null)
        {
            Debug.LogError("Present Response Null");

            if (presentDataHolder != null) presentDataHolder.Status = OperationStatus.FAILED;
            onFailed?.Invoke(STR.PresentRequestFailed);

            yield break;
        }

        DataHolder<PresentData> editableHolder = new DataHolder<PresentData>();
        yield return getPresentRequest.Response.Present.GetForEditCoroutine(editableHolder);

        if (editableHolder.Status == OperationStatus.FAILED)
        {
            Debug.LogError("Get Editable Present failed!");

            if (presentDataHolder != null) presentDataHolder.Status = OperationStatus.FAILED;
            onFailed?.Invoke(STR.GetEditablePresentFailed);

            yield break;
        }

        // Save(false) publishes a data-source presentation to XCache and notifies if it is the
        // active presentation, without marking it changed. SaveToDisk then writes the .xprs file
        // and removes any .xprc file.
        editableHolder.Data.Save(false);
        editableHolder.Data.SaveToDisk();

        if (presentDataHolder != null)
        {
            presentDataHolder.Data = editableHolder.Data;
            presentDataHolder.Status = OperationStatus.COMPLETED;
        }

        onSuccess?.Invoke(editableHolder.Data);
    }
    #endregion
}
