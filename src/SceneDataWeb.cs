/*
 * Web form of a scene, with map data and extra data kept as serialized strings, plus the
 * conversion back into an editable SceneData. StackProcess may deserialize the map early and keep
 * it in DeserializedMapData, which GetForEditCoroutine then takes once and clears instead of
 * deserializing again. Medias are converted one at a time and rearranged by the ids in the extra
 * data's MediaSorting, with unsorted ones appended at the end. A scene without an id gets one from
 * the server before the result is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DataServer;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class SceneDataWeb
{
	#region Public Fields

	public int Id;
	public string Name = string.Empty;
	public long Date = DateTime.UtcNow.ToFileTimeUtc();
	public string Description = string.Empty;
	public string Notes = string.Empty;
	public List<MediaBoxDataWeb> Medias = new List<MediaBoxDataWeb>();
	public string MapData = string.Empty;
	public List<string> ExternalLinks = new List<string>();
	public string ExtraData = string.Empty;

	public int UserId;
	#endregion

	#region NonSerialized Fields
	[NonSerialized]
	public MapData DeserializedMapData;
	#endregion


	#region Public Methods
	public void StackProcess()
	{
		XProgress.AddProcess(Medias.Count);
		if (MapData.HasValue())
		{
			DeserializedMapData = Tools.DeserializeObject<MapData>(MapData);
			DeserializedMapData.StackPolygons();
		}
	}

	public IEnumerator GetForEditCoroutine(DataHolder<SceneData> sceneDataHolder = null, Action<SceneData> sceneDataCallback = null)
	{
		var operationStatus = OperationStatus.COMPLETED;
		var extraData = new SceneExtraData();
        if (ExtraData.HasValue())
        {
			extraData = Tools.DeserializeObject<SceneExtraData>(ExtraData);
		}
		// Array indexed by sorting position, sized to cover every sorted id; duplicate ids
		// overwrite each other.
		var editableMediaBoxDatas = new MediaBoxData[Math.Max(Medias.Count, extraData.MediaSorting.Count)];
		var editableMediaBoxDatasMain = new List<MediaBoxData>();
		var editableMediaBoxDatasLeft = new List<MediaBoxData>();

		foreach (var mediaBoxWebData in Medias)
		{
			var mediaBoxDataHolder = new DataHolder<MediaBoxData>();
			yield return mediaBoxWebData.GetForEdit(mediaBoxDataHolder);
			if (mediaBoxDataHolder.Status == OperationStatus.COMPLETED)
			{
				var id = mediaBoxDataHolder.Data.Id;
				// The position is the first occurrence of the id in the sorting list. Example:
				// sorting [7, 3] and medias with ids 3, 9, 7 fill the array as [7, 3, null], and 9
				// is appended after them.
				var itemInd = extraData.MediaSorting.IndexOf(id);
				if(itemInd != -1)
				{
					editableMediaBoxDatas[itemInd] = mediaBoxDataHolder.Data;
				}
				else
				{
					editableMediaBoxDatasLeft.Add(mediaBoxDataHolder.Data);
				}
				
			}
			else
			{
				Debug.LogWarning("MediaBoxData " + mediaBoxWebData.Id + " not generated");
				operationStatus = OperationStatus.FAILED;
			}
		}


		// Slots for sorted ids with no matching media stay null and are skipped, which keeps the
		// relative order.
		for (int i = 0; i < editableMediaBoxDatas.Length; i++)
		{
			if (editableMediaBoxDatas[i] != null)
			{
				editableMediaBoxDatasMain.Add(editableMediaBoxDatas[i]);
			}
		}

		// Any failed media skips the map and id steps; the holder, when given, is marked FAILED.
		if (operationStatus == OperationStatus.COMPLETED)
		{
			MapData mapData;
			if (DeserializedMapData != null)
			{
				//import ile geliyor
				mapData = DeserializedMapData;
				DeserializedMapData = null;
			}
			else if (MapData.HasValue())
			{
				//yoksa bağlıyoruz.
				mapData = Tools.DeserializeObject<MapData>(MapData);
				// Only a map deserialized here goes through GetForEdit; a map taken from
				// DeserializedMapData is used as it is.
				yield return mapData.GetForEdit();
			}
			else
			{
				mapData = new MapData();
			}

			if (Id == 0)
			{
				var newSceneRequest = new DataServer_GetNewScene(Name);
				yield return newSceneRequest.Process();
				// If the id request fails, the coroutine ends without touching the holder or
				// calling the callback.
				if (newSceneRequest.Failed)
				{
					yield break;
				}
				Id = newSceneRequest.Response.Id;
			}

			var editableSceneData = new SceneData()
			{
				Id = Id,
				UserId = UserId,
				Name = Name,
				Description = Description,
				Notes = Notes,
				MapData = mapData,
				Medias = editableMediaBoxDatasMain,
				ExternalLinks = ExternalLinks,
				ExtraData = extraData
			};
			editableSceneData.Medias.AddRange(editableMediaBoxDatasLeft);

			if (sceneDataHolder != null)
			{
				sceneDataHolder.Data = editableSceneData;
				sceneDataHolder.Status = OperationStatus.COMPLETED;
			}
			sceneDataCallback?.Invoke(editableSceneData);
		}
		else if (sceneDataHolder != null)
		{
			sceneDataHolder.Status = OperationStatus.FAILED;
		}
	}

	#endregion

	/// <summary>
	/// A scene whose Id is 0 equals nothing, itself included, so new scenes without an id never
	/// match each other.
	/// </summary>
	public bool Equals(SceneDataWeb obj)
	{
		if (obj == null)
		{
			return false;
		}

		if (Id == 0)//Yeni eklenenler ID alırken equal koymalıyız.
		{
			return false;
		}
		return Id == obj.Id;
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}

		var objAsPart = (SceneDataWeb)obj;
		if (Id == 0)//Yeni eklenenler ID alırken equal koymalıyız.
		{
			return false;
		}
		return Id == objAsPart.Id;
	}

	/// <summary>
	/// The hash uses Id alone, which matches what both Equals overloads compare.
	/// </summary>
	public override int GetHashCode()
	{
		return Id.GetHashCode();
	}
}
