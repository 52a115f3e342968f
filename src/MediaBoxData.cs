/*
 * Describes a media box: a list of media files of one MediaType plus properties holding an
 * animation type and an optional audio file. It moves the box between editor, player, web and
 * export forms. The coroutines walk MediaDatas in order and then the audio file when it is valid,
 * yielding on each file's own coroutine, and report through a DataHolder, a callback or both.
 * GetForWeb turns the box into MediaBoxDataWeb, where file ids and properties travel as serialized
 * strings, and registers a box whose Id is 0 on the data server. MediaBoxDataWeb.GetForEdit goes
 * the other way by resolving each stored id back into an XFile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DataServer;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using UnityEngine;


[Serializable]
public class MediaBoxDataProperties
{
	public MediaAnimationType AnimationType = MediaAnimationType.Default;
	public XFile AudioXFile = new XFile();

	/// <summary>
	/// The copy gets its audio file through AudioXFile.GetNew.
	/// </summary>
	public MediaBoxDataProperties GetNew()
	{
		return new MediaBoxDataProperties
		{
			AnimationType = AnimationType,
			AudioXFile = AudioXFile.GetNew()
		};
	}

	public MediaBoxDataProperties GetLinked()
	{
		return new MediaBoxDataProperties
		{
			AnimationType = AnimationType,
			AudioXFile = AudioXFile.GetNew()
		};
	}
}

[Serializable]
public class MediaBoxData
{
	/// <summary>
	/// 0 marks a box not yet stored on the server. GetForWeb adds such a box and stores the
	/// returned id, and both import methods reset the id to 0.
	/// </summary>
	public int Id = 0;
	public List<XFile> MediaDatas = new List<XFile>();
	public MediaType MediaType;
	public MediaBoxDataProperties Properties = new MediaBoxDataProperties();

	public void GetXFiles(List<XFile> list)
	{
		list.AddRange(MediaDatas);
	}

	/// <summary>
	/// With no active scene, editing is allowed. Otherwise the active scene decides.
	/// </summary>
	public bool TryToEdit
	{
		get
		{
			if (SceneListView.ActiveScene == null)
			{
				return true;
			}
			return SceneListView.ActiveScene.TryToEdit;
		}
	}

	/// <summary>
	/// Picture and ComparePicture both map to Image, and WebPage shares Text. Any other MediaType
	/// throws IndexOutOfRangeException.
	/// </summary>
	public MediaFileType MediaFileType
	{
		get
		{
			switch (MediaType)
			{
				case MediaType.Picture:
				case MediaType.ComparePicture:
					return MediaFileType.Image;
				case MediaType.Chart:
					return MediaFileType.Chart;
				case MediaType.Video:
					return MediaFileType.Video;
				case MediaType.Text:
					return MediaFileType.Text;
				case MediaType.WebPage:
					return MediaFileType.Text;
				default:
					throw new IndexOutOfRangeException(MediaType + " is not found in FileTypes");
			}
		}
	}

	public IEnumerator Unlink()
	{
		foreach (XFile xFile in MediaDatas)
		{
			yield return xFile.Unlink();
		}
	}

	/// <summary>
	/// Keeps Id and links each file through GetLinked, so the copy still refers to the same server
	/// box.
	/// </summary>
	public MediaBoxData GetLinked()
	{
		return new MediaBoxData
		{
			Id = Id,
			MediaType = MediaType,
			MediaDatas = MediaDatas.ConvertAll(it => it.GetLinked()),
			Properties = Properties.GetLinked()
		};
	}

	/// <summary>
	/// Id is left at 0, so a later GetForWeb on the copy registers a new server box.
	/// </summary>
	public MediaBoxData GetNew()
	{
		return new MediaBoxData
		{
			MediaType = MediaType,
			MediaDatas = MediaDatas.ConvertAll(it => it.GetNew()),
			Properties = Properties.GetNew()
		};
	}

	/// <summary>
	/// Besides copying, this clones each media file on the data server one request at a time. It
	/// gives each copy the clone's id and a fresh cache id, then saves it.
	/// </summary>
	public IEnumerator GetNew(DataHolder<MediaBoxData> mediaBoxDataHolder)
	{
		mediaBoxDataHolder.Data = new MediaBoxData();

		mediaBoxDataHolder.Data.MediaType = MediaType;

		mediaBoxDataHolder.Data.MediaDatas = MediaDatas.ConvertAll(it => it.GetNew());
		mediaBoxDataHolder.Data.Properties = Properties.GetNew();

		foreach (var xFile in mediaBoxDataHolder.Data.MediaDatas)
		{
			DataServer_CloneFile cloneFileRequest = new DataServer_CloneFile(xFile.Id);
			yield return cloneFileRequest.Process();

			xFile.Id = cloneFileRequest.Response.CloneId;
			xFile.CacheId = FileWizard.GetUniqueFileId();

			xFile.SaveData();
		}
	}

	/// <summary>
	/// Loads every file and the valid audio file, then hands back this same instance rather than a
	/// copy.
	/// </summary>
	public IEnumerator GetForEdit(DataHolder<MediaBoxData> mediaBoxDataHolder = null, Action<MediaBoxData> mediaBoxDataCallback = null)
	{
		OperationStatus operationStatus = OperationStatus.COMPLETED;

		foreach (XFile xFile in MediaDatas)
		{
			yield return (xFile.GetForEdit());
		}
		if (Properties.AudioXFile.IsValid())
		{
			yield return (Properties.AudioXFile.GetForEdit());
		}

		if (operationStatus == OperationStatus.COMPLETED)
		{
			if (mediaBoxDataHolder != null)
			{
				mediaBoxDataHolder.Data = this;
				mediaBoxDataHolder.Status = OperationStatus.COMPLETED;
			}

			mediaBoxDataCallback?.Invoke(this);
		}
		else
		{
			Debug.LogError("MediaBoxData GetForEdit failed: " + Id);
		}
	}

	/// <summary>
	/// A failing file marks the whole box failed, but the loop continues so every failure is
	/// logged. On failure the holder is left untouched and the callback is skipped. The progress
	/// entry is removed in both cases.
	/// </summary>
	public IEnumerator GetForPlayer(DataHolder<MediaBoxData> mediaBoxDataHolder = null, Action<MediaBoxData> mediaBoxDataCallback = null)
	{
		OperationStatus operationStatus = OperationStatus.COMPLETED;

		foreach (XFile xFile in MediaDatas)
		{
			DataHolder<XFile> xFileHolder = new DataHolder<XFile>();
			yield return xFile.GetForPlayer(xFileHolder);
			if (xFileHolder.Status == OperationStatus.FAILED)
			{
				operationStatus = OperationStatus.FAILED;
				Debug.LogError("XFile GetForPlayer failed: " + xFile.Id);
			}
		}
		if (Properties.AudioXFile.IsValid())
		{
			DataHolder<XFile> xFileHolder = new DataHolder<XFile>();
			yield return Properties.AudioXFile.GetForPlayer(xFileHolder);
			if (xFileHolder.Status == OperationStatus.FAILED)
			{
				operationStatus = OperationStatus.FAILED;
				Debug.LogError("XFileAudio GetForPlayer failed: " + Properties.AudioXFile.Id);
			}
		}

		if (operationStatus == OperationStatus.COMPLETED)
		{
			if (mediaBoxDataHolder != null)
			{
				mediaBoxDataHolder.Data = this;
				mediaBoxDataHolder.Status = OperationStatus.COMPLETED;
			}

			mediaBoxDataCallback?.Invoke(this);
		}
		else
		{
			Debug.LogError("MediaBoxData GetForPlayer failed: " + Id);
		}

		XProgress.RemoveProcess();

		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Status starts as COMPLETED and is only lowered. Failed files are left out of MediaIds, so
	/// with three files where the second fails, MediaIds holds two ids and the status is FAILED.
	/// </summary>
	public IEnumerator GetForWeb(DataHolder<MediaBoxDataWeb> mediaBoxWebDataHolder)
	{
		mediaBoxWebDataHolder.Status = OperationStatus.COMPLETED;

		List<int> xFileIds = new List<int>();

		foreach (XFile xFile in MediaDatas)
		{
			DataHolder<int> xFileIdHolder = new DataHolder<int>();
			yield return xFile.GetForWeb(xFileIdHolder);

			if (xFileIdHolder.Status == OperationStatus.COMPLETED)
			{
				xFileIds.Add(xFileIdHolder.Data);
			}
			else
			{
				mediaBoxWebDataHolder.Status = OperationStatus.FAILED;
				Debug.LogWarning("XFile Id not produced!");
			}
		}

		if (Properties.AudioXFile.IsValid())
		{
			DataHolder<int> xFileIdHolder = new DataHolder<int>();
			yield return Properties.AudioXFile.GetForWeb(xFileIdHolder);
			if (xFileIdHolder.Status == OperationStatus.COMPLETED)
			{
				// The audio file's server id is written back before Properties is serialized
				// below, so the serialized string carries that id.
				Properties.AudioXFile.Id = xFileIdHolder.Data;
			}
			else
			{
				mediaBoxWebDataHolder.Status = OperationStatus.FAILED;
				Debug.LogWarning("XFileAudio Id not produced!");
			}
		}

		MediaBoxDataWeb mediaBoxWebData = new MediaBoxDataWeb
		{
			Id = Id,
			MediaType = (int)MediaType,
			MediaIds = xFileIds.SerializeList(),
			Properties = Properties.SerializeObject()
		};

		// Only a box with no server id is added. On success the returned id is stored on this box
		// so later calls reuse it. On failure Id stays 0.
		if (this.Id == 0)
		{
			DataServer_AddMediaBox addMediaBoxRequest = new DataServer_AddMediaBox(mediaBoxWebData);
			yield return addMediaBoxRequest.Process();


			if (addMediaBoxRequest.Failed)
			{
				Debug.LogError("Add Media Box Failed!");
				mediaBoxWebDataHolder.Status = OperationStatus.FAILED;
			}
			else
			{
				Id = addMediaBoxRequest.Response.MediaBoxData.Id;
			}
		}

		// Set again because the object above captured Id before the server could assign one.
		mediaBoxWebData.Id = Id;
		mediaBoxWebDataHolder.Data = mediaBoxWebData;

		XProgress.RemoveProcess();

		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Works on a GetLinked copy so this box's files are not replaced. Chart and WebPage files are
	/// exported with generateData set.
	/// </summary>
	public IEnumerator GetForExport(DataHolder<MediaBoxData> mediaBoxDataHolder = null, Action<MediaBoxData> mediaBoxDataCallback = null)
	{
		MediaBoxData mediaBoxForExport = GetLinked();

		List<XFile> exportableXFiles = new List<XFile>();

		foreach (XFile xFile in mediaBoxForExport.MediaDatas)
		{
			var generateData = MediaType == MediaType.Chart || MediaType == MediaType.WebPage;

			DataHolder<XFile> xFileHolder = new DataHolder<XFile>();
			yield return xFile.GetForExport(xFileHolder, null, false, generateData);
			exportableXFiles.Add(xFileHolder.Data);
		}

		mediaBoxForExport.MediaDatas = exportableXFiles;

		if (mediaBoxForExport.Properties.AudioXFile != null && mediaBoxForExport.Properties.AudioXFile.IsValid())
		{
			// The holder is pre-seeded with an empty XFile, which becomes the audio file if the
			// export leaves Data as it is.
			DataHolder<XFile> xFileHolder = new DataHolder<XFile>();
			xFileHolder.Data = new XFile();
			yield return mediaBoxForExport.Properties.AudioXFile.GetForExport(xFileHolder);
			mediaBoxForExport.Properties.AudioXFile = xFileHolder.Data;
		}

		if (mediaBoxDataHolder != null)
		{
			mediaBoxDataHolder.Data = mediaBoxForExport;
			mediaBoxDataHolder.Status = OperationStatus.COMPLETED;
		}

		mediaBoxDataCallback?.Invoke(mediaBoxForExport);
	}

	/// <summary>
	/// Text boxes with txt files keep a JSON ElementList in DataString. Each image element's file
	/// is imported, swapped for the matching upload-list entry and waited on until uploaded. The
	/// list is then re-serialized and saved, and the coroutine waits for that upload too.
	/// </summary>
	public IEnumerator ImportDataCoroutine()
	{
		this.Id = 0;
		foreach (XFile xFile in MediaDatas)
		{
			yield return xFile.ImportDataCoroutine();

			if (MediaType == MediaType.Text && xFile.Format == FileFormat.txt)
			{
				ElementList importedElementList = JsonUtility.FromJson<ElementList>(xFile.DataString);
				foreach (var importedElement in importedElementList.List)
				{
					if (importedElement.ElementType == ElementType.Image)
					{
						yield return importedElement.XFile.ImportDataCoroutine();

						if (importedElement.XFile.GetXFileFromUploadList(out XFile dbXFile))
						{
							importedElement.XFile = dbXFile;
						}
						else
						{
							Debug.LogError("Reference not Found!");
						}
						// WaitUntil re-checks every frame, so this coroutine does not continue
						// until the element's file reports HasUploaded.
						yield return new WaitUntil(() => importedElement.XFile.HasUploaded);
					}
				}

				xFile.DataString = JsonUtility.ToJson(importedElementList);

				xFile.SaveData();
				yield return new WaitUntil(() => xFile.HasUploaded);
			}
		}

		yield return this.Properties.AudioXFile.ImportDataCoroutine();

		// Invalid files are dropped only after the loop, so they still went through
		// ImportDataCoroutine above.
		MediaDatas.RemoveAll(it => !it.IsValid());
	}

	/// <summary>
	/// The synchronous form only imports each file and the audio. It does not rewrite Text element
	/// lists or drop invalid files.
	/// </summary>
	public void ImportData()
	{
		this.Id = 0;
		foreach (XFile xFile in MediaDatas)
		{
			xFile.ImportData();
		}

		Properties.AudioXFile.ImportData();
	}
}

/// <summary>
/// Server-side shape of a media box: MediaIds is a serialized list of file ids, and Properties is
/// the serialized MediaBoxDataProperties.
/// </summary>
[Serializable]
public class MediaBoxDataWeb
{
	public int Id;
	public int MediaType;
	public string MediaIds;
	public string Properties;
	public string ExtraData;

	/// <summary>
	/// Resolves each stored id through FileWizard. Ids that fail are logged and skipped. An empty
	/// Properties string yields default properties.
	/// </summary>
	public IEnumerator GetForEdit(DataHolder<MediaBoxData> mediaBoxDataHolder)
	{
		OperationStatus operationStatus = OperationStatus.COMPLETED;
		List<XFile> editableXFiles = new List<XFile>();
		if (MediaIds.HasValue())
		{
			List<int> xFileIds = Tools.DeserializeList<int>(MediaIds);

			foreach (int mediaId in xFileIds)
			{
				DataHolder<XFile> generatedXFileHolder = new DataHolder<XFile>();
				yield return FileWizard.GetXFile(generatedXFileHolder, mediaId);

				if (generatedXFileHolder.Status == OperationStatus.COMPLETED)
				{
					editableXFiles.Add(generatedXFileHolder.Data);
				}
				else
				{
					Debug.LogWarning("XFile " + mediaId + " not generated!");
				}
			}
		}
		MediaBoxDataProperties properties = new MediaBoxDataProperties();
		if (Properties.HasValue())
		{
			properties = Tools.DeserializeObject<MediaBoxDataProperties>(Properties);
		}

		if (operationStatus == OperationStatus.COMPLETED)
		{
			mediaBoxDataHolder.Data = new MediaBoxData()
			{
				Id = Id,
				MediaDatas = editableXFiles,
				MediaType = (MediaType)MediaType,
				Properties = properties
			};
			mediaBoxDataHolder.Status = OperationStatus.COMPLETED;
		}
		else
		{
			mediaBoxDataHolder.Status = OperationStatus.FAILED;
			Debug.LogError("MediaBoxData GetForEdit failed: " + Id);
		}

		XProgress.RemoveProcess();

		yield return new WaitForEndOfFrame();
	}
}
