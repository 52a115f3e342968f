/*
 * Models a user file that is cached on disk and can be uploaded to a data server. Before upload it
 * is named by a local CacheId; once the server assigns an Id it is named by that Id. The
 * serialized fields form the JSON metadata stored in a .xfile. The non-serialized fields hold the
 * payload loaded into memory and transfer state. Loading coroutines first run InitializeCoroutine,
 * then read local files through FileWizard loaders or download through DataServer requests and
 * write the results to disk. Public Get methods run these coroutines through XProgress and return
 * results through typed callbacks that are cast at runtime. Export turns data into base64 strings,
 * and import decodes them and queues an upload.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Video;
using Newtonsoft.Json;
using DataServer;


[Serializable]
public class XFile
{
    /// <summary>
    /// Server-side id. Zero means the file has not been uploaded yet, which is what HasUploaded
    /// tests.
    /// </summary>
    public int Id;
    /// <summary>
    /// Local id used for file names before upload. Zero is treated as absent by SaveXFile and
    /// IsLocalDataReady.
    /// </summary>
    public int CacheId;
    public string Name;
    public string Description;
    public int BackgroundValue;
    public string OriginalPath;
    public FileFormat Format;
    /// <summary>
    /// Base64 of the data, filled only on copies made by GetForExport. The import methods consume
    /// it and clear it.
    /// </summary>
    public string ExportedString;
    public string ExportedPreviewString;

    /// <summary>
    /// The fields below are runtime state: transfer flags and loaded payload in its different forms
    /// (string, bytes, sprite, texture).
    /// </summary>
    [NonSerialized]
    public bool UpdateRequired;
    [NonSerialized]
    public bool IsDownloading;
    [NonSerialized]
    public bool IsUploading;
    [NonSerialized]
    public string PreviewString;
    [NonSerialized]
    public string DataString;
    [NonSerialized]
    public byte[] PreviewBytes;
    [NonSerialized]
    public byte[] DataBytes;
    [NonSerialized]
    public Sprite PreviewSprite;
    [NonSerialized]
    public Sprite DataSprite;
    [NonSerialized]
    public Texture2D PreviewTexture;
    [NonSerialized]
    public Texture2D DataTexture;
    [NonSerialized]
    public bool UploadError;

    public Action OnUploadCompleted;
    public Action OnUploadSuspended;
    [NonSerialized]
    public UploadAnimator UploadAnimator;

    #region Properties

    public bool HasUploaded
    {
        get { return Id != 0; }
    }

    /// <summary>
    /// UTF-8 byte count of Name and Description joined together. For example, "ab" plus "ç" gives 2
    /// + 2 = 4 bytes. A null part adds nothing, because C# concatenation treats null as empty.
    /// </summary>
    public int InfoSize
    {
        get { return Encoding.UTF8.GetBytes(this.Name + this.Description).Length; }
    }

    /// <summary>
    /// True when there is no active scene, or when the active scene's TryToEdit allows editing.
    /// </summary>
    public bool IsEditable
    {
        get
        {
            return
                SceneListView.ActiveScene == null || SceneListView.ActiveScene.TryToEdit;
        }
    }

    public bool IsXFileExist
    {
        get
        {
            return FileManager.IsFileExist(this.ReadXFilePath);
        }
    }

    /// <summary>
    /// Write paths switch to the Id-based name once uploaded. For example, CacheId 7 gives
    /// "7.xfile" before upload, and Id 42 gives "_42.xfile" afterwards. The "_" prefix keeps
    /// server-id names apart from cache-id names.
    /// </summary>
    public string WriteXFilePath
    {
        get
        {
            return HasUploaded ? this.XFilePath_Id : this.XFilePath_CacheId;
        }
    }

    /// <summary>
    /// Read paths prefer the Id-based file if it exists on disk. Otherwise they fall back to the
    /// CacheId path, which may itself be missing; IsXFileExist checks for that.
    /// </summary>
    public string ReadXFilePath
    {
        get
        {
            return File.Exists(this.XFilePath_Id) ? XFilePath_Id : XFilePath_CacheId;
        }
    }

    public string WriteDataPath
    {
        get
        {
            return HasUploaded ? this.DataPath_Id : this.DataPath_CacheId;
        }
    }

    public string ReadDataPath
    {
        get
        {
            return File.Exists(this.DataPath_Id) ? this.DataPath_Id : this.DataPath_CacheId;
        }
    }

    public string WritePreviewDataPath
    {
        get
        {
            return HasUploaded ? this.PreviewDataPath_Id : this.PreviewDataPath_CacheId;
        }
    }

    public string ReadPreviewDataPath
    {
        get
        {
            return File.Exists(this.PreviewDataPath_Id) ? this.PreviewDataPath_Id : this.PreviewDataPath_CacheId;
        }
    }

    #endregion Properties

    #region Path Holders

    /// <summary>
    /// The .xfile and the data file share XFilesFolder, while previews use PreviewsFolder. The data
    /// extension is the Format enum name, so CacheId 7 with Format png gives "7.png" in each
    /// folder.
    /// </summary>
    public string XFilePath_CacheId
    {
        get { return PathOf.XFilesFolder + this.CacheId + ".xfile"; }
    }

    public string XFilePath_Id
    {
        get { return PathOf.XFilesFolder + "_" + this.Id + ".xfile"; }
    }

    public string DataPath_CacheId
    {
        get { return PathOf.XFilesFolder + this.CacheId + "." + this.Format.ToString(); }
    }

    public string DataPath_Id
    {
        get { return PathOf.XFilesFolder + "_" + this.Id + "." + this.Format.ToString(); }
    }

    public string PreviewDataPath_CacheId
    {
        get { return PathOf.PreviewsFolder + this.CacheId + "." + this.Format.ToString(); }
    }

    public string PreviewDataPath_Id
    {
        get { return PathOf.PreviewsFolder + "_" + this.Id + "." + this.Format.ToString(); }
    }

    #endregion Path Holders

    #region External Calls

    /// <summary>
    /// Unity's overloaded equality makes a destroyed animator compare as null, so a destroyed
    /// animator is skipped.
    /// </summary>
    public void OnUploadResumed()
    {
        if (this.UploadAnimator != null && this.UploadAnimator.gameObject != null)
        {
            this.UploadAnimator.OnUploadResumed();
        }
    }

    #endregion External Calls

    #region Main Methods
    /// <summary>
    /// Fetches metadata and the preview from the server only when the file is valid and no .xfile
    /// exists locally. LoadFromServer does nothing for files without a server Id.
    /// </summary>
    public IEnumerator InitializeCoroutine()
    {
        if (this.IsValid() && !IsXFileExist)
        {
            yield return this.LoadFromServer(true);
        }
    }

    /// <summary>
    /// Matches the in-progress upload by CacheId path rather than by reference, so a different
    /// instance for the same cached file also counts.
    /// </summary>
    public bool IsUploadingNow()
    {
        return
            FileWizard.Instance.XFileInProgress != null &&
            FileWizard.Instance.XFileInProgress.XFilePath_CacheId == this.XFilePath_CacheId;
    }

    /// <summary>
    /// Sets IsUploading as a side effect. On success, returns the list entry whose CacheId path
    /// matches this one, which may be a different instance.
    /// </summary>
    public bool GetXFileFromUploadList(out XFile uploadingXFile)
    {
        if (IsUploadingNow() || FileWizard.Instance.UploadList.Any(it => this.XFilePath_CacheId == it.XFilePath_CacheId))
        {
            this.IsUploading = true;
            uploadingXFile = FileWizard.Instance.UploadList.First(it => it.XFilePath_CacheId == this.XFilePath_CacheId);
            return true;
        }
        else
        {
            this.IsUploading = false;
            uploadingXFile = null;
            return false;
        }
    }

    /// <summary>
    /// For each format, works out DataBytes and writes them to WriteDataPath. For txt, xlsx and
    /// wav, a non-empty DataString replaces existing bytes; txt and xlsx encode it as UTF-8, and
    /// wav decodes it as base64. For jpg, png and mp4, existing bytes are used first. Failing that,
    /// the bytes come from base64 DataString, and for jpg and png from the sprite's or texture's
    /// JPG encoding at quality 70. If no source is found, only a warning is logged and no file is
    /// written.
    /// </summary>
    public void WriteData()
    {
        switch (this.Format)
        {
            case FileFormat.txt:
                if (this.DataString.HasValue())
                {
                    this.DataBytes = Encoding.UTF8.GetBytes(this.DataString);
                }
                if (this.DataBytes != null)
                {
                    File.WriteAllBytes(this.WriteDataPath, this.DataBytes);
                }
                else
                {
                    Debug.LogWarning("TXT Data not produced!");
                }
                break;
            case FileFormat.jpg:
                if (this.DataBytes != null)
                {
                    File.WriteAllBytes(this.WriteDataPath, this.DataBytes);
                }
                else
                {
                    if (this.DataString.HasValue())
                    {
                        this.DataBytes = Convert.FromBase64String(this.DataString);
                    }
                    else if (this.DataSprite != null)
                    {
                        this.DataBytes = this.DataSprite.texture.EncodeToJPG(70);
                    }
                    else if (this.DataTexture != null)
                    {
                        this.DataBytes = this.DataTexture.EncodeToJPG(70);
                    }
                    if (this.DataBytes != null)
                    {
                        File.WriteAllBytes(this.WriteDataPath, this.DataBytes);
                    }
                    else
                    {
                        Debug.LogWarning("JPG DataBytes not produced!");
                    }
                }
                break;

            case FileFormat.png:
                if (this.DataBytes != null)
                {
                    File.WriteAllBytes(this.WriteDataPath, this.DataBytes);
                }
                else
                {
                    if (this.DataString.HasValue())
                    {
                        this.DataBytes = Convert.FromBase64String(this.DataString);
                    }
                    else if (this.DataSprite != null)
                    {
                        this.DataBytes = this.DataSprite.texture.EncodeToJPG(70);
                    }
                    else if (this.DataTexture != null)
                    {
                        this.DataBytes = this.DataTexture.EncodeToJPG(70);
                    }
                    if (this.DataBytes != null)
                    {
                        File.WriteAllBytes(this.WriteDataPath, this.DataBytes);
                    }
                    else
                    {
                        Debug.LogWarning("PNG DataBytes not produced!");
                    }
                }
                break;

            case FileFormat.mp4:

                if (this.DataBytes != null)
                {
                    File.WriteAllBytes(this.WriteDataPath, this.DataBytes);
                }
                else
                {
                    if (this.DataString.HasValue())
                    {
                        this.DataBytes = Convert.FromBase64String(this.DataString);
                    }
                    if (this.DataBytes != null)
                    {
                        File.WriteAllBytes(this.WriteDataPath, this.DataBytes);
                    }
                    else
                    {
                        Debug.LogWarning("MP4 DataBytes not produced!");
                    }
                }
                break;

            case FileFormat.xlsx:

                if (this.DataString.HasValue())
                {
                    this.DataBytes = Encoding.UTF8.GetBytes(this.DataString);
                }
                if (this.DataBytes != null)
                {
                    File.WriteAllBytes(this.WriteDataPath, this.DataBytes);
                }
                else
                {
                    Debug.LogWarning("XLSX Data not produced!");
                }
                break;
            case FileFormat.wav:
                if (this.DataString.HasValue())
                {
                    this.DataBytes = Convert.FromBase64String(this.DataString);
                }
                if (this.DataBytes != null)
                {
                    File.WriteAllBytes(WriteDataPath, this.DataBytes);
                }
                else
                {
                    Debug.LogWarning("WAV Data not produced!");
                }
                break;
            default:
                Debug.LogError("Unknown file format! (" + this.Format + ")");
                break;
        }
    }

    /// <summary>
    /// Writes PreviewBytes to the write-side preview path. File.WriteAllBytes throws if
    /// PreviewBytes is null, so callers check it first.
    /// </summary>
    public void WritePreviewData()
    {
        File.WriteAllBytes(WritePreviewDataPath, PreviewBytes);
    }

    #endregion Main Methods

    #region Server Methods

    /// <summary>
    /// With isUpdate, the file is marked UpdateRequired and queued again even if it has already
    /// been uploaded. Without isUpdate, an uploaded file returns early. Otherwise the .xfile is
    /// saved and the file is added to FileWizard's upload list unless an entry with the same
    /// CacheId path is there. The wizard state is then persisted.
    /// </summary>
    public void SaveToServer(bool isUpdate)
    {
        if (isUpdate)
        {
            this.UpdateRequired = true;
        }
        else if (this.HasUploaded)
        {
            return;
        }
        this.SaveXFile();
        XFile uploadingXFile;
        if (!this.GetXFileFromUploadList(out uploadingXFile))
        {
            FileWizard.Instance.UploadList.Add(this);
        }
        FileWizard.Instance.Save();
    }

    /// <summary>
    /// Before upload both writes target the same path, for example "7.xfile" twice. After upload,
    /// CacheId 7 and Id 42 leave both "7.xfile" and "_42.xfile". Lookups by cache path, such as the
    /// upload list, therefore keep finding current metadata.
    /// </summary>
    public void SaveXFile()
    {
        if (this.CacheId != 0)
        {
            FileManager.SaveAsJson(this, this.XFilePath_CacheId);
        }
        FileManager.SaveAsJson(this, this.WriteXFilePath);
    }

    /// <summary>
    /// Acts only if this exact instance is not the upload in progress and was in the upload list.
    /// List.Remove uses default reference equality here. Only the data file and preview file are
    /// deleted; the .xfile stays.
    /// </summary>
    public void TryDelete()
    {
        if (
            FileWizard.Instance.XFileInProgress != this &&
            FileWizard.Instance.UploadList.Remove(this))
        {
            FileWizard.Instance.Save();

            if (FileManager.IsFileExist(ReadDataPath))
            {
                FileManager.DeleteFile(ReadDataPath);
            }
            if (FileManager.IsFileExist(ReadPreviewDataPath))
            {
                FileManager.DeleteFile(ReadPreviewDataPath);
            }
        }
    }

    #endregion Server Methods

    #region Callback Methods

    /// <summary>
    /// Any other format runs the load on XProgress, and the callback fires after the preview has
    /// been loaded or built.
    /// </summary>
    public void GetPreview<T>(Action<bool, T> result)
    {
        if (this.Format == FileFormat.txt || this.Format == FileFormat.none) // TXT files don not have previews!
        {
            result(false, default(T));
            return;
        }
        XProgress.Run(GetPreviewCoroutine(result));
    }

    private IEnumerator GetPreviewCoroutine<T>(Action<bool, T> result)
    {
        yield return LoadPreviewDataCoroutine();
        PreviewCallbackCaster(result);
    }

    /// <summary>
    /// Works out the requested type by casting the generic delegate. Texture2D is checked first,
    /// then Sprite. The sprite is created lazily from PreviewTexture over the full texture, with
    /// its pivot at the bottom-left corner, and is cached in PreviewSprite. Any other type gets
    /// false and default(T).
    /// </summary>
    private void PreviewCallbackCaster<T>(Action<bool, T> result)
    {
        var texture2DResult = result as Action<bool, Texture2D>;
        if (texture2DResult != null)
        {
            texture2DResult(this.PreviewTexture != null, this.PreviewTexture);
            return;
        }

        var spriteResult = result as Action<bool, Sprite>;
        if (spriteResult != null)
        {
            if (this.PreviewSprite == null && this.PreviewTexture != null)
            {
                this.PreviewSprite = Sprite.Create(
                    this.PreviewTexture,
                    new Rect(
                        0.0f,
                        0.0f,
                        this.PreviewTexture.width,
                        this.PreviewTexture.height),
                    new Vector2(0.0f, 0.0f));
            }
            spriteResult(this.PreviewSprite != null, this.PreviewSprite);
            return;
        }

        Debug.LogWarning("Requested Preview Type (" + typeof(T) + ") not available.");
        result(false, default(T));
    }

    /// <summary>
    /// The FileWizard loaders receive this instance and fill its data fields. bytesOnly forces a
    /// raw byte load whatever the format. txt loads as a string, and images load as textures.
    /// </summary>
    private IEnumerator LoadLocalData(bool bytesOnly = false)
    {
        if (bytesOnly)
        {
            yield return FileWizard.Instance.ByteLoader(ReadDataPath, this);
            yield break;
        }

        switch (this.Format)
        {
            case FileFormat.jpg:
            case FileFormat.png:
                yield return FileWizard.Instance.TextureLoader(ReadDataPath, this);
                break;
            case FileFormat.mp4:
            case FileFormat.xlsx:
            case FileFormat.wav:
                yield return FileWizard.Instance.ByteLoader(ReadDataPath, this);
                break;
            case FileFormat.txt:
                yield return FileWizard.Instance.StringLoader(ReadDataPath, this);
                break;
            case FileFormat.none:
                Debug.LogWarning("Unknown cache format!");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same dispatch for previews, with the loaders' flag set. mp4 previews load as textures, xlsx
    /// just waits one frame, and wav falls to the default case and loads nothing.
    /// </summary>
    private IEnumerator LoadLocalPreviewData(bool bytesOnly = false)
    {
        if (bytesOnly)
        {
            yield return FileWizard.Instance.ByteLoader(ReadPreviewDataPath, this, true);
            yield break;
        }

        switch (this.Format)
        {
            case FileFormat.jpg:
            case FileFormat.png:
            case FileFormat.mp4:
                yield return FileWizard.Instance.TextureLoader(ReadPreviewDataPath, this, true);
                break;
            case FileFormat.txt:
                yield return FileWizard.Instance.StringLoader(ReadPreviewDataPath, this, true);
                break;
            case FileFormat.xlsx:
                yield return null;
                break;
            case FileFormat.none:
                Debug.LogWarning("Unknown cache format!");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Does nothing beyond clearing IsDownloading unless the file has a server Id. In preview mode
    /// it fetches the preview only when no preview file exists, copies the metadata and writes any
    /// preview bytes, then saves the .xfile in either case. In data mode it runs only when no local
    /// data file exists. It requests the file and then the preview in turn. A failed preview
    /// request stops everything, even before the file result is checked. The preview's metadata is
    /// applied before the file failure check.
    /// </summary>
    private IEnumerator LoadFromServer(bool preview)
    {
        if (this.HasUploaded)
        {
            this.IsDownloading = true;

            if (preview)
            {
                if (!this.IsPreviewDataReady())
                {
                    var getPreviewRequest = new DataServer_GetPreview(this.Id);
                    yield return getPreviewRequest.Process();

                    if (getPreviewRequest.Failed)
                    {
                        yield break;
                    }

                    this.Description = getPreviewRequest.Response.Description;
                    this.Format = getPreviewRequest.Response.FileFormat;
                    this.BackgroundValue = getPreviewRequest.Response.BackgroundValue;

                    if (getPreviewRequest.Response.PreviewData.HasValue())
                    {
                        this.PreviewBytes = Convert.FromBase64String(getPreviewRequest.Response.PreviewData);
                        this.WritePreviewData();
                    }
                    else
                    {
                        Debug.LogWarning("File Preview not exist: " + this.Id);
                    }
                }
                this.SaveXFile();
            }
            else if (!IsLocalDataReady())
            {
                var getFileRequest = new DataServer_GetFile(this.Id);
                yield return getFileRequest.Process();
                var getPreviewRequest = new DataServer_GetPreview(this.Id);
                yield return getPreviewRequest.Process();

                if (getPreviewRequest.Failed)
                {
                    yield break;
                }

                this.Description = getPreviewRequest.Response.Description;
                this.Format = getPreviewRequest.Response.FileFormat;
                this.BackgroundValue = getPreviewRequest.Response.BackgroundValue;

                if (getFileRequest.Failed)
                {
                    Debug.LogError("Download Failed: " + this.Id);
                    yield break;
                }

                try
                {
                    // A non-none format from the file response overrides the one taken from the
                    // preview response. Base64 or missing-data errors thrown here are caught below
                    // and logged.
                    if (getFileRequest.Response.FileFormat != FileFormat.none)
                    {
                        this.Format = getFileRequest.Response.FileFormat;
                        // Text is kept as DataString so that WriteData's txt branch re-encodes it
                        // as UTF-8 bytes for the file.
                        if (this.Format == FileFormat.txt)
                        {
                            this.DataString = Encoding.UTF8.GetString(Convert.FromBase64String(getFileRequest.Response.Data));
                        }
                        else
                        {
                            this.DataBytes = Convert.FromBase64String(getFileRequest.Response.Data);
                            this.PreviewBytes = Convert.FromBase64String(getFileRequest.Response.PreviewData);
                        }
                        this.WriteData();
                    }
                }
                catch (Exception)
                {
                    Debug.LogError("File Format missing on server:  Id: " + this.Id);
                }

                this.SaveXFile();
            }
        }

        this.IsDownloading = false;
    }

    #endregion Callback Methods

    #region Utility Methods

    /// <summary>
    /// Zero ids are ignored, so a stray "0.png" never counts as this file's data.
    /// </summary>
    public bool IsLocalDataReady()
    {
        return
            (this.CacheId != 0 && File.Exists(this.DataPath_CacheId)) ||
            (this.Id != 0 && File.Exists(this.DataPath_Id));
    }

    public bool IsPreviewDataReady()
    {
        return File.Exists(this.ReadPreviewDataPath);
    }

    /// <summary>
    /// If the download does not produce a file, LoadLocalData still runs against the read path
    /// afterwards.
    /// </summary>
    public IEnumerator LoadDataCoroutine(bool bytesOnly = false)
    {
        yield return InitializeCoroutine();
        if (IsLocalDataReady())
        {
            yield return LoadLocalData(bytesOnly);
        }
        else
        {
            yield return LoadFromServer(false);
            yield return LoadLocalData(bytesOnly);
        }
    }

    /// <summary>
    /// Format none means the metadata is still unknown, so the server preview info is fetched
    /// first. Only formats listed in the init config's FileFormatsWithPreviews get a preview. A
    /// missing preview is built from the full data texture, shrunk to 128x128, encoded as JPG at
    /// quality 50 and written to the preview path.
    /// </summary>
    public IEnumerator LoadPreviewDataCoroutine(bool bytesOnly = false)
    {
        yield return InitializeCoroutine();
        if (this.Format == FileFormat.none)
        {
            yield return LoadFromServer(true);
        }
        if (Tools.GetInitConfig().FileFormatsWithPreviews.Contains(this.Format))
        {
            if (IsPreviewDataReady())
            {
                yield return LoadLocalPreviewData(bytesOnly);
            }
            else
            {
                bool wait = true;
                // GetData defaults to disposeAfter false, so DataTexture is still set after the
                // callback, which the check below relies on. The callback only allocates an empty
                // texture without mipmaps; the pixels are copied after the wait.
                this.GetData<Texture2D>((hasTexture, textureData) =>
                {
                    if (hasTexture)
                    {
                        this.PreviewTexture = new Texture2D(
                            textureData.width,
                            textureData.height,
                            textureData.format,
                            false);
                    }
                    wait = false;
                });

                // The flag is set inside the callback, which runs from a separate XProgress
                // coroutine, so this polls every frame until that load has finished.
                yield return new WaitUntil(() => !wait);

                // If no texture arrived, no preview is built. The copy needs
                // matching size and format, which the allocation above provides.
                if (this.DataTexture == null)
                {
                    yield break;
                }
                Graphics.CopyTexture(this.DataTexture, this.PreviewTexture);
                this.PreviewTexture = Tools.DownsizeImage(this.PreviewTexture, 128, 128);
                this.PreviewBytes = this.PreviewTexture.EncodeToJPG(50);
                this.WritePreviewData();
            }
        }
    }
    #endregion Utility Methods

    #region Get Methods
    /// <summary>
    /// The coroutine's own default is true, but this wrapper always passes its own disposeAfter
    /// value, which defaults to false.
    /// </summary>
    public void GetData<T>(Action<bool, T> result, bool disposeAfter = false)
    {
        XProgress.Run(GetDataCoroutine(result, disposeAfter));
    }

    public void DownloadData(Action<bool> isSucceed)
    {
        XProgress.Run(DownloadDataCoroutine(isSucceed));
    }
    #endregion Get Methods

    #region Load Methods
    private IEnumerator GetDataCoroutine<T>(Action<bool, T> result, bool disposeAfter = true)
    {
        yield return LoadDataCoroutine();
        DataCallbackCaster(result, disposeAfter);
    }

    /// <summary>
    /// Reports whether a local data file exists afterwards, not whether the request succeeded. A
    /// file already on disk therefore gives true, because LoadFromServer skips the download.
    /// </summary>
    private IEnumerator DownloadDataCoroutine(Action<bool> isSucceed)
    {
        yield return InitializeCoroutine();
        yield return LoadFromServer(false);
        isSucceed?.Invoke(IsLocalDataReady());
    }

    #endregion Load Methods

    #region Utilities
    /// <summary>
    /// Supported types are string, byte[], Texture2D and Sprite, checked in that order. With
    /// disposeAfter, the delivered field is cleared: the string to empty, the bytes to an empty
    /// array (not null), and the texture to null.
    /// </summary>
    private void DataCallbackCaster<T>(Action<bool, T> result, bool disposeAfter)
    {
        var stringResult = result as Action<bool, string>;
        if (stringResult != null)
        {
            // The string is reported as present only when it is non-empty, a texture only when it
            // is not null; bytes always report true, even when null.
            stringResult(this.DataString.HasValue(), this.DataString);
            if (disposeAfter)
            {
                this.DataString = String.Empty;
            }
            return;
        }

        var bytesResult = result as Action<bool, byte[]>;
        if (bytesResult != null)
        {
            bytesResult(true, this.DataBytes);
            if (disposeAfter)
            {
                this.DataBytes = new byte[0];
            }
            return;
        }

        var texture2DResult = result as Action<bool, Texture2D>;
        if (texture2DResult != null)
        {
            texture2DResult(this.DataTexture != null, this.DataTexture);
            if (disposeAfter)
            {
                this.DataTexture = null;
            }
            return;
        }

        var spriteResult = result as Action<bool, Sprite>;
        if (spriteResult != null)
        {
            // A Sprite request starts a second GetData for Texture2D, which reloads the data
            // through its own coroutine. The sprite is then created once from that texture, with
            // its pivot at the bottom-left, and cached in DataSprite. disposeAfter is passed on,
            // so the texture is released as well.
            this.GetData<Texture2D>((hasTexture, textureData) =>
            {
                if (this.DataSprite == null && textureData != null)
                {
                    this.DataSprite = Sprite.Create(
                        textureData,
                        new Rect(
                            0.0f,
                            0.0f,
                            textureData.width,
                            textureData.height),
                        new Vector2(0.0f, 0.0f));
                }
                spriteResult(hasTexture, this.DataSprite);
                if (disposeAfter)
                {
                    this.DataSprite = null;
                }
            }, disposeAfter);
            return;
        }

        Debug.LogWarning("Requested Data Type (" + typeof(T) + ") not available.");
        result(false, default(T));
    }

    /// <summary>
    /// Copies identity, metadata and payload by reference: arrays, textures and sprites are shared,
    /// not duplicated. Export strings, transfer flags, upload callbacks and the animator are not
    /// copied.
    /// </summary>
    public void ApplyData(XFile data)
    {
        this.Id = data.Id;
        this.CacheId = data.CacheId;
        this.Format = data.Format;
        this.Name = data.Name;
        this.Description = data.Description;
        this.BackgroundValue = data.BackgroundValue;
        this.DataSprite = data.DataSprite;
        this.PreviewSprite = data.PreviewSprite;
        this.DataString = data.DataString;
        this.PreviewString = data.PreviewString;
        this.DataBytes = data.DataBytes;
        this.PreviewBytes = data.PreviewBytes;
        this.DataTexture = data.DataTexture;
        this.PreviewTexture = data.PreviewTexture;
        this.OriginalPath = data.OriginalPath;
    }
    #endregion Utilities

    #region Link Methods
    /// <summary>
    /// Gives this instance a new identity, detached from the server file. Text is copied locally
    /// into a fresh file, which is then queued for upload. Other formats are cloned on the server,
    /// and only the clone's Id is attached to a fresh file. In both cases ApplyData replaces every
    /// copied field, so any field not set on the fresh object comes from whatever CreateNewXFile
    /// returned.
    /// </summary>
    public IEnumerator Unlink()
    {
        if (this.IsValid())
        {
            if (this.Format == FileFormat.txt)
            {
                var unlinkedXFile = FileWizard.CreateNewXFile(this.Format);
                unlinkedXFile.Name = this.Name;
                unlinkedXFile.Description = this.Description;
                unlinkedXFile.BackgroundValue = this.BackgroundValue;
                unlinkedXFile.DataString = this.DataString;
                unlinkedXFile.PreviewString = this.PreviewString;
                unlinkedXFile.Name = this.Name;
                this.ApplyData(unlinkedXFile);
                this.SaveToServer(false);
            }
            else
            {
                var cloneFileRequest = new DataServer_CloneFile(this.Id);
                yield return cloneFileRequest.Process();

                if (cloneFileRequest.Failed)
                {
                    yield break;
                }

                var cloneXFile = FileWizard.CreateNewXFile(this.Format);
                cloneXFile.Id = cloneFileRequest.Response.CloneId;
                this.ApplyData(cloneXFile);
                this.SaveXFile();
            }
        }
    }
    #endregion Link Methods

    #region Export Methods

    /// <summary>
    /// Shallow copy made with ApplyData. It keeps the same Id and CacheId and shares the loaded
    /// payload.
    /// </summary>
    public XFile GetNew()
    {
        var tempXFile = new XFile();
        tempXFile.ApplyData(this);
        return tempXFile;
    }

    public XFile GetLinked()
    {
        var tempXFile = new XFile();
        tempXFile.ApplyData(this);
        return tempXFile;
    }

    public void GetForExport(Action<XFile> xFileCallback)
    {
        XProgress.Run(GetForExport(null, xFileCallback, false));
    }

    /// <summary>
    /// The export copy has Id and CacheId zeroed and carries its content only in the two Exported
    /// strings. A top-level txt file, unless it is element data or a chart, holds a JSON
    /// ElementList. Each element's XFile is exported recursively with isElementData set, so nested
    /// text is not parsed as a list again. The element is then replaced by its export copy before
    /// the list is re-serialized and base64-encoded. Everything else is exported as base64 of the
    /// raw bytes.
    /// </summary>
    public IEnumerator GetForExport(DataHolder<XFile> xFileHolder = null, Action<XFile> xFileCallback = null, bool isElementData = false, bool isChart = false)
    {
        if (this.IsValid())
        {
            var xFileForExport = GetLinked();
            xFileForExport.Id = xFileForExport.CacheId = 0;
            yield return LoadDataCoroutine(true);

            bool isListConverted = false;

            if (!isElementData && this.Format == FileFormat.txt && !isChart)
            {
                ElementList elementsToExport = JsonUtility.FromJson<ElementList>(Encoding.UTF8.GetString(DataBytes));
                for (int i = 0; i < elementsToExport.List.Count; i++)
                {
                    var exportableElementXFile = new DataHolder<XFile>();
                    yield return elementsToExport.List[i].XFile.GetForExport(exportableElementXFile, null, true);
                    elementsToExport.List[i].XFile = exportableElementXFile.Data;
                }
                string toJson = JsonUtility.ToJson(elementsToExport);
                var bytesToJson = Encoding.UTF8.GetBytes(toJson);
                xFileForExport.ExportedString = Convert.ToBase64String(bytesToJson);
                isListConverted = true;
            }

            if (!isListConverted)
            {
                xFileForExport.ExportedString = Convert.ToBase64String(this.DataBytes);
            }

            yield return LoadPreviewDataCoroutine(true);

            // Empty or missing preview bytes leave ExportedPreviewString unset, and the import
            // methods then skip the preview.
            if (this.PreviewBytes != null && this.PreviewBytes.Length > 0)
            {
                xFileForExport.ExportedPreviewString = Convert.ToBase64String(this.PreviewBytes);
            }

            if (xFileHolder != null)
            {
                xFileHolder.Status = OperationStatus.COMPLETED;
                xFileHolder.Data = xFileForExport;
            }

            xFileCallback?.Invoke(xFileForExport);
        }
        else if (xFileHolder != null)
        {
            xFileHolder.Status = OperationStatus.FAILED;
        }
    }

    /// <summary>
    /// Loads only preview data and hands out this instance itself, not a copy. An invalid file
    /// leaves the holder untouched and does not invoke the callback.
    /// </summary>
    public IEnumerator GetForEdit(DataHolder<XFile> xFileHolder = null, Action<XFile> xFileCallback = null)
    {
        yield return InitializeCoroutine();

        if (this.IsValid())
        {
            yield return LoadPreviewDataCoroutine();

            if (xFileHolder != null)
            {
                xFileHolder.Data = this;
                xFileHolder.Status = OperationStatus.COMPLETED;
            }

            xFileCallback?.Invoke(this);
        }
    }

    /// <summary>
    /// The holder is filled before any rescaling. A picture is passed to FileWizard's processing if
    /// either dimension exceeds the configured limit. For example, with a limit of 2048x2048, a
    /// 3000x1000 image is processed. Dispose runs right after the callback, so receivers must use
    /// or copy the payload before returning.
    /// </summary>
    public IEnumerator GetForPlayer(DataHolder<XFile> xFileHolder = null, Action<XFile> xFileCallback = null)
    {
        yield return InitializeCoroutine();

        if (this.IsValid())
        {
            yield return LoadDataCoroutine();

            if (xFileHolder != null)
            {
                xFileHolder.Data = this;
                xFileHolder.Status = OperationStatus.COMPLETED;
            }

            if (this.Format == FileFormat.jpg || this.Format == FileFormat.png) // Scale large pictures
            {
                if (this.DataTexture != null)
                {
                    var imageResolutionLimit = Tools.GetInitConfig().ImageResolutionLimit;

                    if (this.DataTexture.width > imageResolutionLimit.Width || this.DataTexture.height > imageResolutionLimit.Height)
                    {
                        if (this.Format == FileFormat.jpg)
                        {
                            FileWizard.ProcessJPG(this);
                        }

                        if (this.Format == FileFormat.png)
                        {
                            FileWizard.ProcessPNG(this);
                        }
                    }
                }
            }

            xFileCallback?.Invoke(this);
            Dispose();
        }
    }

    /// <summary>
    /// Queues an upload unless one is already in progress for this file, then checks at the end of
    /// every frame until the server Id appears. There is no timeout.
    /// </summary>
    public IEnumerator GetForWeb(DataHolder<int> serverFileIdHolder = null)
    {
        yield return InitializeCoroutine();

        if (this.IsValid())
        {
            if (!HasUploaded)
            {
                if (!IsUploadingNow())
                {
                    SaveToServer(false);
                }

                while (!HasUploaded)
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            if (serverFileIdHolder != null)
            {
                serverFileIdHolder.Status = OperationStatus.COMPLETED;
                serverFileIdHolder.Data = this.Id;
            }
        }
    }

    /// <summary>
    /// The preview texture and sprite are destroyed explicitly because Unity objects are not freed
    /// by garbage collection alone. The other fields are only dropped, and then unused assets are
    /// unloaded and a collection is forced.
    /// </summary>
    private void Dispose()
    {
        this.DataTexture = null;
        this.DataSprite = null;
        this.DataBytes = null;
        this.DataString = null;
        this.PreviewBytes = null;
        if (this.PreviewTexture != null)
        {
            UnityEngine.Object.DestroyImmediate(this.PreviewTexture);
        }
        if (this.PreviewSprite != null)
        {
            UnityEngine.Object.DestroyImmediate(this.PreviewSprite);
        }
        this.PreviewTexture = null;
        this.PreviewSprite = null;
        this.PreviewString = null;
        UnityEngine.Resources.UnloadUnusedAssets();
        GC.Collect();
    }
    #endregion Export Methods

    #region Import Methods

    /// <summary>
    /// Gives the imported file a fresh local identity. The export strings are cleared before
    /// SaveXFile, so their base64 payload is not written into the .xfile. With Id 0, WriteData
    /// targets the CacheId path. Without an ExportedString, only the ids change and nothing is
    /// written.
    /// </summary>
    public void ImportData()
    {
        this.Id = 0;
        this.CacheId = FileWizard.GetUniqueFileId();

        if (this.ExportedString.HasValue())
        {
            this.DataBytes = Convert.FromBase64String(this.ExportedString);
            this.ExportedString = String.Empty;

            if (this.ExportedPreviewString.HasValue())
            {
                this.PreviewBytes = Convert.FromBase64String(this.ExportedPreviewString);
                this.ExportedPreviewString = String.Empty;
            }

            SaveXFile();
            WriteData();
            if (this.PreviewBytes != null && this.PreviewBytes.Length > 0)
            {
                WritePreviewData();
            }
            SaveToServer(false);
        }
    }

    /// <summary>
    /// Name, Description and BackgroundValue are saved first because ApplyData overwrites them with
    /// the imported file's values. They are restored once the import coroutine finishes, even if it
    /// never called back.
    /// </summary>
    public IEnumerator ImportDataCoroutine()
    {
        this.Id = 0;
        this.CacheId = 0;
        var originalName = Name;
        var originalDescription = Description;
        var originalBackgroundValue = BackgroundValue;

        if (this.ExportedString.HasValue())
        {
            yield return FileWizard.ImportFileFromBase64Coroutine(this.Format, this.ExportedString, (importedXFile) =>
            {
                this.ExportedString = String.Empty;
                GC.Collect();
                this.ApplyData(importedXFile);
            }, null, new XFileImportSettings
            {
                NotExistOnServer = true
            });

            Name = originalName;
            Description = originalDescription;
            BackgroundValue = originalBackgroundValue;
        }
        else
        {
            Debug.LogWarning("Exported String is empty!");
        }
    }

    #endregion Import Methos

    #region Save Methods

    /// <summary>
    /// The data file is written before queueing. Before upload it goes to the CacheId path, which
    /// the queued entry resolves through.
    /// </summary>
    public void SaveData(bool isUpdate = false)
    {
        this.WriteData();
        this.SaveToServer(isUpdate);
    }
    #endregion Save Methods
}
