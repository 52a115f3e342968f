using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Video;
using Debug = UnityEngine.Debug;
using TMPro;
using Application = UnityEngine.Application;

#pragma warning disable 649

public partial class FileWizard
{
	public  List<XFile>           UploadList = new List<XFile>();

	List<FileFormat> TextureLoaderFormats = new List<FileFormat> {FileFormat.jpg, FileFormat.png};
	List<FileFormat> ByteLoaderFormats    = new List<FileFormat> {FileFormat.mp4, FileFormat.xlsx, FileFormat.wav};
	List<FileFormat> StringLoaderFormats  = new List<FileFormat> {FileFormat.txt};
	
	List<FileFormat> AllFormats           = new List<FileFormat>
											{
												FileFormat.txt, FileFormat.jpg, FileFormat.mp4, FileFormat.png
											};
}

[Serializable]
public partial class FileWizard : MonoBehaviour
{
	public static bool       IsLoggedIn;
	public static FileWizard Instance;
	public static bool IsImporting;
	[NonSerialized]
	public        XFile      XFileInProgress;
	public static Action     OnAnyFileProgressCompleted;

	public static readonly bool IsMobile
#if UNITY_ANDROID
	= true;
#else
	= false;
#endif

	void Start () {
		DontDestroyOnLoad(gameObject);
		Instance = this;
		Instance.gameObject.SetActive(false);

		Static.InitCategoryIcons();
		Static.InitMapMarkerTypeNames();
		Static.InitImporterTypeNames();
		
		if (File.Exists(PathOf.UploadListFile))
		{
			FileManager.FromJsonOverwrite(Instance,PathOf.UploadListFile);
		}
		else
		{
			Instance.Save();
		}
		Instance.gameObject.SetActive(true);
		Instance.StartCoroutine(Instance.UploadWizard());
	}

	public void StackUploadingFiles()
	{
		XProgress.AddProcess(UploadList.Count);
	}

	private static int lastFileIndex = 0;
	
	public void Save()
	{
		FileManager.SaveAsJson(this,PathOf.UploadListFile);
	}

	public IEnumerator UploadWizard()
	{
		yield return new WaitForSeconds(0.1f);
		while (true)
		{
			yield return new WaitForSeconds(0.25f);
			
			bool anyFileUploaded = false;
			var isAnyFileProcessed = false;
			if (IsLoggedIn && ConnectionStatus.DataServerConnection)
			{
				while (UploadList.Count > 0 && !IsImporting && XFileInProgress == null && !Static.IsStandart)
				{
					isAnyFileProcessed = true;
					XFileInProgress = UploadList[0];
					XFileInProgress.UploadError = false;
					XFileInProgress.OnUploadResumed();
					var length = 0;
					if(!XFileInProgress.UpdateRequired)
					{
						yield return XFileInProgress.LoadDataCoroutine(true);
						yield return XFileInProgress.LoadPreviewDataCoroutine(true);
						length = XFileInProgress.DataBytes?.Length ?? 0;
					}

					UploadsWindow.Instance.RefreshFileInfo(XFileInProgress);
					EventManager.OnFileUploadStatusChanged?.Invoke(new UploadStatus()
					{
						FilesLeft = UploadList.Count, 
						SizeLeft = length
					});
					
					if(!XFileInProgress.HasUploaded && !XFileInProgress.UploadError)
					{
						var uploadFileResponseDataHolder = new DataHolder<UploadFileResponse>();
						yield return DataServerFileController.Instance.UploadFileCoroutine(XFileInProgress,uploadFileResponseDataHolder);
						if (uploadFileResponseDataHolder.Status is OperationStatus.COMPLETED)
						{
							if (uploadFileResponseDataHolder.Data.Error.Number == 0)
							{
								anyFileUploaded = true;
								XFileInProgress.SaveXFile();
							}
							else
							{
								Debug.LogError("Upload Error: " + uploadFileResponseDataHolder.Data.Error.Message);
								XFileInProgress.UploadError = true;	
							}
						}
						else
						{
							Debug.LogError("Upload Failed: " + XFileInProgress.ReadDataPath);			
							XFileInProgress.UploadError = true;
						}
					}
					else if (XFileInProgress.UpdateRequired && !XFileInProgress.UploadError)
					{
						var  updateFileResponseDataHolder = new DataHolder<DataServer.DataServerResponse>();
						yield return DataServerFileController.Instance.UpdateFileCoroutine(XFileInProgress,updateFileResponseDataHolder);
						if (updateFileResponseDataHolder.Status is OperationStatus.COMPLETED)
						{
							if (updateFileResponseDataHolder.Data.Error.Number != 0)
							{
								Debug.LogError("Update Error: " + updateFileResponseDataHolder.Data.Error.Message);	
								XFileInProgress.UploadError = true;
							}
						}
						else if (updateFileResponseDataHolder.Status is OperationStatus.INVALID_SESSION)
						{
							Debug.LogError("Update Failed: " + XFileInProgress.ReadDataPath);
							
							XFileInProgress.UploadError = true;
						}
						else
						{
							Debug.LogError("Update Failed: " + XFileInProgress.ReadDataPath);
							XFileInProgress.UploadError = true;
						}
					}
					else if (!XFileInProgress.UploadError)
					{
						Debug.LogError($"Why XFile in {(XFileInProgress.UpdateRequired ? "Update" : "Upload")} List?: " + XFileInProgress.ReadDataPath);
						XFileInProgress.UploadError = true;
					}
					
					var releasedFile = XFileInProgress;
					ReleaseFile(XFileInProgress);
					if (releasedFile.UploadError)
					{
						Tools.ConfirmPromptV1(STR.AnErrorOccuredWhileUploadingAMediaFile, 
							delegate
							{
								releasedFile.SaveToServer(releasedFile.UpdateRequired);
							}
						);
					}
				}
				yield return new WaitForSeconds(0.25f);
			}
			
			if(isAnyFileProcessed)
			{
				EventManager.OnFileUploadStopped?.Invoke();
				if (anyFileUploaded)
				{
					Static.ActivePresent?.SaveToCache();	
				}	
			}

		}
	}

	void ReleaseFile(XFile xFile)
	{
		Debug.Log("File Released: " + xFile.Format + "   Id: " + xFile.Id + "  CacheId: " + xFile.CacheId);
		UploadList.Remove(xFile);
		UploadsWindow.Instance.RemoveFile(xFile);
		Save();
		xFile.UpdateRequired = false;
		xFile.IsUploading = false;
		xFile.SaveXFile();
		if (xFile.UploadAnimator)
		{
			xFile.UploadAnimator.OnUploadCompleted();
		}
		xFile.OnUploadCompleted?.Invoke();
		xFile.OnUploadCompleted = null;
		XFileInProgress = null;

		EventManager.OnFileUploadStatusChanged?.Invoke(new UploadStatus()
		{
			FilesLeft = UploadList.Count, 
			SizeLeft = 0
		});
		OnAnyFileProgressCompleted?.Invoke();
	}

	public static void ImportFileFromBytes(FileFormat fileFormat, byte[] byteData, Action<XFile> onFileImported,
		Action onFileImportFailed = null, XFileImportSettings customSettings = null)
	{
		Instance.StartCoroutine(ImportFileFromBytesCoroutine(fileFormat, byteData, onFileImported, onFileImportFailed,
			customSettings));
	}

	public static void ImportFileFromBase64(FileFormat fileFormat, string base64Data, Action<XFile> onFileImported,
		Action onFileImportFailed = null, XFileImportSettings customSettings = null)
	{
		var bytesData = Convert.FromBase64String(base64Data);
		Instance.StartCoroutine(ImportFileFromBytesCoroutine(fileFormat, bytesData, onFileImported, onFileImportFailed,
			customSettings));
	}
	
	public static IEnumerator ImportFileFromBase64Coroutine(FileFormat fileFormat, string base64Data,
		Action<XFile> onFileImported,
		Action onFileImportFailed = null,  XFileImportSettings customSettings = null)
	{
		var bytesData = Convert.FromBase64String(base64Data);
		yield return ImportFileFromBytesCoroutine(fileFormat, bytesData, onFileImported, onFileImportFailed, customSettings);
	}
	
	public static IEnumerator ImportFileFromBytesCoroutine(FileFormat fileFormat, byte[] byteData,
		Action<XFile>   onFileImported,
		Action          onFileImportFailed = null, XFileImportSettings customSettings = null)
	{
		if (fileFormat == FileFormat.none)
		{
			Debug.LogError("Import file format error!");
			onFileImportFailed?.Invoke();
			yield break;
		}
		
		var tempFilePath = PathOf.Data + "temp_" + DateTime.Now.Ticks + "." + fileFormat.ToString();
		File.WriteAllBytes(tempFilePath,byteData);
		GC.Collect();
		yield return Instance.ImportFileCoroutine(fileFormat,tempFilePath, onFileImported, onFileImportFailed);
		File.Delete(tempFilePath);
	}
	
	public static void ImportFile(FileFormat fileFormat, string externalPath, Action<XFile> onFileImported, Action onFileImportFailed = null, XFileImportSettings customSettings = null)
	{
		Instance.StartCoroutine(Instance.ImportFileCoroutine(fileFormat, externalPath, onFileImported, onFileImportFailed, customSettings));
	}
	
	public static void ImportFiles(FileFormat importFormat, string[] externalPaths, Action<XFile> onFileImported, Action onEachFileImported = null, Action onFailed = null)
	{
		Instance.StartCoroutine(Instance.ImportFilesCoroutine(importFormat, externalPaths, onFileImported, onEachFileImported, onFailed));
	}

	public IEnumerator ImportFilesCoroutine(FileFormat fileFormat, string[] externalPaths, Action<XFile> onEachFileImported, Action onFilesImported = null, Action onFailed = null)
	{
		foreach (var externalPath in externalPaths)
		{
			yield return ImportFileCoroutine(fileFormat, externalPath, onEachFileImported, onFailed);
		}

		onFilesImported?.Invoke();
	}
	
	public IEnumerator ImportFileCoroutine(FileFormat fileFormat, string externalPath, Action<XFile> onFileImported, Action onFileImportFailed = null, XFileImportSettings customSettings = null)
	{
		OperationStatus importStatus = OperationStatus.FAILED;

		XFile newXFile = new XFile();
		if (File.Exists(externalPath))
		{
			if (fileFormat == FileFormat.none)
			{
				Debug.LogError("Import file format error: " + externalPath);
				onFileImportFailed?.Invoke();
				yield break;
			}
			
			IsImporting         = true;
			newXFile.Format     = fileFormat;
			newXFile.CacheId    = GetUniqueFileId();
			newXFile.Name       = Path.GetFileNameWithoutExtension(externalPath);
			newXFile.BackgroundValue  = 153;
				
			newXFile.SaveXFile();
			if (TextureLoaderFormats.Contains(fileFormat))
			{
				yield return TextureLoader(externalPath, newXFile, false);
				if (newXFile.DataTexture != null)
				{
					switch (fileFormat)
					{
						case FileFormat.jpg:
							ProcessJPG(newXFile);
							importStatus = OperationStatus.COMPLETED;
							break;
						case FileFormat.png:
							ProcessPNG(newXFile);
							importStatus = OperationStatus.COMPLETED;
							break;
					}
				}
				else
				{
					Debug.LogWarning("Import texture failed: " + externalPath);
				}
			}
			else if (ByteLoaderFormats.Contains(fileFormat))
			{
				yield return ByteLoader(externalPath, newXFile, false);
				if (newXFile.DataBytes != null)
				{
					switch (fileFormat)
					{
						case FileFormat.mp4     :   yield return ProcessMP4(newXFile);      importStatus = OperationStatus.COMPLETED;   break;
						case FileFormat.xlsx    :   ProcessXLSX(newXFile);                  importStatus = OperationStatus.COMPLETED;   break;
						case FileFormat.wav     :   ProcessWAV(newXFile);                   importStatus = OperationStatus.COMPLETED;   break;
					}
				}
				else
				{
					Debug.LogWarning("Import bytes failed: " + externalPath);
				}
			}
			else if (StringLoaderFormats.Contains(fileFormat))
			{

				yield return StringLoader(externalPath, newXFile, false);
				if (newXFile.DataBytes == null && newXFile.DataString.HasValue())
				{
					newXFile.DataBytes = System.Text.Encoding.UTF8.GetBytes(newXFile.DataString);
				}
				
				if (newXFile.DataBytes != null)
				{
					if (fileFormat == FileFormat.txt)
					{
						ProcessTXT(newXFile);
						importStatus = OperationStatus.COMPLETED;
					}
				}
				else
				{
					Debug.LogWarning("Import text failed: " + externalPath);
				}
			}
			else
			{
				Debug.LogWarning("Importer for \"."+fileFormat+"\" format is not implemented");
			}
		}
		
		if (importStatus == OperationStatus.COMPLETED)
		{
			onFileImported(newXFile);
			if (newXFile.Format != FileFormat.txt)
			{
				newXFile.SaveToServer(false);	
			}
		}
		else
		{ 
			Debug.LogWarning("File Import Failed: " + externalPath);
			onFileImportFailed?.Invoke();
		}
		
		IsImporting          = false;
	}
	
	public static TableData ExcelLoader(string externalPath)	
	{
		XLSXLoader xlsxLoader = new XLSXLoader();
		return xlsxLoader.LoadFromFile(externalPath);
	}

	public static void ProcessWAV(XFile xFile)
	{
		xFile.WriteData();
	}
	
	public static void ProcessXLSX(XFile xFile)
	{
		xFile.WriteData();
	}

	public static void ProcessTXT(XFile xFile)
	{
		xFile.WriteData();
	}
	
	public static IEnumerator ProcessMP4(XFile xFile)
	{
		xFile.WriteData();
		yield return Instance.GenerateVideoPreview(xFile.ReadDataPath, xFile);
		if (xFile.PreviewTexture == null)
		{
			yield break;
		}
		xFile.PreviewTexture  = Tools.DownsizeImage(xFile.PreviewTexture, 256, 256);
		xFile.PreviewBytes    = xFile.PreviewTexture.EncodeToJPG(70);
		xFile.WritePreviewData();
	}
	
	public static void ProcessPNG(XFile xFile)
	{
		ImageResolution imageResolution = Tools.GetInitConfig().ImageResolutionLimit;
		xFile.DataTexture           = Tools.DownsizeImage(xFile.DataTexture, imageResolution.Width, imageResolution.Height);
		xFile.DataBytes       = xFile.DataTexture.EncodeToPNG();
		xFile.WriteData();
		xFile.PreviewTexture        = new Texture2D(xFile.DataTexture.width, xFile.DataTexture.height, xFile.DataTexture.format, false);
		Graphics.CopyTexture        (xFile.DataTexture, xFile.PreviewTexture);
		xFile.PreviewTexture        = Tools.DownsizeImage(xFile.PreviewTexture, 128, 128);
		xFile.PreviewBytes    = xFile.PreviewTexture.EncodeToPNG();
		xFile.WritePreviewData();
	}

	public static void ProcessJPG(XFile xFile)
	{
		ImageResolution imageResolution = Tools.GetInitConfig().ImageResolutionLimit;
		xFile.DataTexture           = Tools.DownsizeImage(xFile.DataTexture, imageResolution.Width, imageResolution.Height);
		xFile.DataBytes             = xFile.DataTexture.EncodeToJPG(70);
		xFile.WriteData();
		xFile.PreviewTexture        = new Texture2D(xFile.DataTexture.width, xFile.DataTexture.height, xFile.DataTexture.format, false);
		Graphics.CopyTexture        (xFile.DataTexture, xFile.PreviewTexture);
		xFile.PreviewTexture        = Tools.DownsizeImage(xFile.PreviewTexture, 128, 128);
		xFile.PreviewBytes          = xFile.PreviewTexture.EncodeToJPG(50);
		xFile.WritePreviewData();
	}

	public static IEnumerator GetAudioFile(XFile xFile, DataHolder<AudioClip> clipHolder)
	{
		yield return xFile.LoadDataCoroutine(true);
		using (var www = UnityWebRequestMultimedia.GetAudioClip("file:///"+xFile.ReadDataPath.FixPathForOSX(), AudioType.WAV))
		{
			yield return www.SendWebRequest();
                
			if (www.isNetworkError || www.isHttpError) 
			{
				Debug.LogError(STR.AudioReadError+": " + www.error);
				clipHolder.Status = OperationStatus.FAILED;
			}
			else 
			{
				AudioClip myClip = DownloadHandlerAudioClip.GetContent(www);
				clipHolder.Data = myClip;
				clipHolder.Status = OperationStatus.COMPLETED;
			}
		} 
	}

	public IEnumerator TextureLoader(string externalPath, XFile xFile, bool preview = false)
	{
		if (!File.Exists(externalPath))
		{
			Debug.LogError("File doesn't exist: " + externalPath);
			yield break;
		}
		
		using (var www = UnityWebRequestTexture.GetTexture(externalPath.PrepareAsURL()))
		{
			yield return www.SendWebRequest();
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError(www.error + "   Used URI: " + www.uri);
				yield break;
			}

			while (!www.isDone)
			{
				yield return new WaitForEndOfFrame();
			}

			if (preview)
			{
				xFile.PreviewTexture = DownloadHandlerTexture.GetContent(www);
			}
			else
			{
				xFile.DataTexture = DownloadHandlerTexture.GetContent(www);
			}
		}
	}

	public IEnumerator ByteLoader(string externalPath, XFile xFile, bool preview = false)
	{
		if (!File.Exists(externalPath))
		{
			Debug.LogError("File doesn't exist: " + externalPath);
			XProgress.End();
			yield break;
		}
		using (var www = UnityWebRequest.Get(externalPath.PrepareAsURL()))
		{
			yield return www.SendWebRequest();
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError(www.error + "   Used URI: " + www.uri);
				yield break;
			}

			while (!www.isDone)
			{
				yield return new WaitForEndOfFrame();
			}

			if (preview)
			{
				xFile.PreviewBytes = www.downloadHandler.data;
			}
			else
			{
				xFile.DataBytes = www.downloadHandler.data;
			}
		}
	}

	public IEnumerator StringLoader(string externalPath, XFile xFile, bool preview = false)
	{
		using (var www = UnityWebRequest.Get(externalPath.PrepareAsURL()))
		{
			yield return www.SendWebRequest();
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log("Used URI: " + www.uri); 
				Debug.Log("ERR: " + www.error);
				yield break;
			}

			while (!www.isDone)
			{
				yield return new WaitForEndOfFrame();
			}

			if (preview)
			{
				xFile.PreviewString = www.downloadHandler.text;
			}
			else
			{
				xFile.DataString = www.downloadHandler.text;
			}
		}
	}
   
	public static XFile CreateNewXFile (FileFormat format)
	{
		XFile xFile = new XFile {Format = format, CacheId = GetUniqueFileId()};
		xFile.SaveXFile();
		return xFile;
	}

	public static IEnumerator GetXFile(DataHolder<XFile> xFileHolder, int serverId)
	{
		xFileHolder.Data = new XFile {Id = serverId};
		yield return xFileHolder.Data.InitializeCoroutine();
		xFileHolder.Status = OperationStatus.COMPLETED;
	}
	
	public IEnumerator GenerateVideoPreview(string videoPath, XFile xFile)
	{
		while(Tools.Instance.VideoPreviewGeneratorBusy)
		{
			yield return new WaitForSecondsRealtime(0.25f);
		}
		
		Tools.Instance.VideoPreviewGeneratorBusy = true;
		Tools.Instance.VideoPlayer.url = videoPath;
		Tools.Instance.VideoPlayer.time = 0;
		
		var videoError = false;
		VideoPlayer.ErrorEventHandler onVideoError = (source, message) => videoError = true;
		Tools.Instance.VideoPlayer.errorReceived += onVideoError;
		Tools.Instance.VideoPlayer.Play();
		
		while (!Tools.Instance.VideoPlayer.isPlaying && !videoError)
		{
			yield return new WaitForEndOfFrame();
		}
		Tools.Instance.VideoPlayer.errorReceived -= onVideoError;
		if (videoError)
		{
			Debug.LogWarning("Video preview failed: " + videoPath);
			Tools.Instance.VideoPlayer.Stop();
			Tools.Instance.VideoPreviewGeneratorBusy = false;
			yield break;
		}
		
		int width = Tools.Instance.VideoPlayer.texture.width;
		int height = Tools.Instance.VideoPlayer.texture.height;
            
		RenderTexture renderTexture = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
		renderTexture.name = "Render";
		
		Tools.Instance.VideoPlayer.targetTexture = renderTexture;
		yield return new WaitForSeconds(.33f);

		Texture2D tex = new Texture2D(width, height, TextureFormat.RGBA32, false);
		RenderTexture.active = Tools.Instance.VideoPlayer.targetTexture;
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();

		Tools.Instance.VideoPlayer.Pause();

		RenderTexture.active = null;
		Tools.Instance.VideoPlayer.targetTexture = null;
		Tools.Instance.VideoPlayer.Stop();
		Destroy(renderTexture);
            
		Texture2D  tex2   = Tools.DownsizeImage(tex, 128, 128);
		xFile.PreviewTexture = tex2;
		yield return new WaitForEndOfFrame();

		Tools.Instance.VideoPreviewGeneratorBusy = false;
	}
	
	public static int GetUniqueFileId()
	{
		string lastIndexFile  = PathOf.XFilesFolder + "i";
		lastFileIndex++;
		string testFile       = PathOf.XFilesFolder + lastFileIndex;

		var fileFormats = Instance.AllFormats;
		if (fileFormats.Any(it => File.Exists(testFile + "." + it)) || File.Exists(testFile + ".xfile"))
		{
			if (File.Exists(lastIndexFile))
			{
				lastFileIndex = Math.Max(lastFileIndex, int.Parse(File.ReadAllText(lastIndexFile)) + 1);
			}

			var c = 1;

			testFile = FileManager.CombinePaths(PathOf.XFilesFolder, lastFileIndex.ToString());
			while (fileFormats.Any(it => File.Exists(testFile + "." + it)) || File.Exists(testFile + ".xfile"))
			{
				lastFileIndex += c;
				testFile = FileManager.CombinePaths(PathOf.XFilesFolder, lastFileIndex.ToString());
				c++;
			}
		}

		File.WriteAllText(lastIndexFile, lastFileIndex.ToString());
		return             lastFileIndex;
	}
}
