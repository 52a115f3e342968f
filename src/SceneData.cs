/*
 * Represents an editable scene, with its medias, map data and extra settings, and produces
 * variants of it for different uses. These are a fresh copy with a new server id, a linked copy
 * for export, a web form for saving, and in-place preparation for editing or playback. The
 * coroutines walk the Medias list one entry at a time, yielding on each media's own coroutine,
 * then handle MapData, and report through an optional DataHolder and an optional callback.
 * ParentGroup ties the scene to its group, which performs saving and holds the scene list and
 * disabled-scene ids. The scene also binds data sources and turns geometries or placemark
 * collections into map markers filtered by its polygon markers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataServer;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using Single;
using UnityEngine;
using UnityEngine.Events;
using Altevel.MetropolisConnect.Popup;

[Serializable]
public class SceneData : IComparable<SceneData>, IDataSourceProvider
{
	#region Public Fields

	public int Id;
	public string Name = string.Empty;
	public long Date = DateTime.UtcNow.ToFileTimeUtc();
	public int UserId;
	public string Description = string.Empty;
	public string Notes = string.Empty;
	public List<MediaBoxData> Medias = new List<MediaBoxData>();
	public MapData MapData = new MapData();
	public List<string> ExternalLinks = new List<string>();
	public SceneExtraData ExtraData = new SceneExtraData();

	#endregion

	#region NonSerialized Fields
	/// <summary>
	/// Not serialized; Save, Delete, UpdateDataSources and ImportDataCoroutine dereference it, so
	/// it must be set before any of them runs.
	/// </summary>
	[NonSerialized]
	public GroupData ParentGroup;
	[NonSerialized]
	public SceneBox SceneBox;
	#endregion

	/// <summary>
	/// A single data source is enough to make the scene a data source; IsFiltered is false when the
	/// list is empty.
	/// </summary>
	public bool IsDataSource => ExtraData.DataSources.Count != 0;

	public bool IsFiltered => ExtraData.DataSources.Any(it => it.IsFiltered);

	public void StackMediasAndPolygons()
	{
		// Registers one process per media before the map stacks its polygons.
		XProgress.AddProcess(Medias.Count);
		//process polygons
		MapData.StackPolygons();
	}

	public void GetXFiles(List<XFile> list)
	{
		MapData.GetXFiles(list);
		//get media xfiles
		Medias.ForEach(it => it.GetXFiles(list));
	}
	/// <summary>
	/// Wraps scene into Non-DataSource Group
	/// </summary>
	public GroupData ToGroupData()
	{
		return new GroupData()
		{
			Name = Name,
			Scenes = new List<SceneData> { this }
		};
	}

	/// <summary>
	/// Orders scenes by Name with the culture-sensitive string comparison; other must not be null.
	/// </summary>
	public int CompareTo(SceneData other)
	{
		return Name.CompareTo(other.Name);
	}

	/// <summary>
	/// A property with a side effect: when the scene is not owned by the logged-in user, it shows a
	/// red permission popup for 5 seconds and returns false. Otherwise the active presentation
	/// decides.
	/// </summary>
	public bool TryToEdit
	{
		get 
		{
			if (IsOwned == false)
			{
				Popup.New()
					.Background(Color.red)
					.Text(STR.PermissionDenied_EditScene)
					.Icon(RuntimeAssets.Instance.ErrorIcon, false)
					.Time(5)
					.Pop();
				return false;
			}
			return Static.ActivePresent.TryToEdit;
		}
	}

	public DateTime _date
	{
		get
		{
			return DateTime.FromFileTimeUtc(Date);
		}
		set
		{
			Date = value.ToFileTimeUtc();
		}
	}

	/// <summary>
	/// Compares UserId with the logged-in license user id, so scenes created by GetNewCoroutine or
	/// imported through ImportDataCoroutine count as owned by the current user.
	/// </summary>
	public bool IsOwned => UserId == ApplicationContainer.LicenseLoginData.user_id;
	
	public void Save()
	{
		ParentGroup.Save();
	}

	public void Unlink(Action onSuccess, Action onFailed)
	{
		Tools.Instance.StartCoroutine(UnlinkCoroutine(onSuccess, onFailed));
	}

	/// <summary>
	/// Replaces this scene's content in place with a fresh copy from GetNewCoroutine, which also
	/// gives it a new server id, then refreshes the attached box view if there is one.
	/// </summary>
	public IEnumerator UnlinkCoroutine(Action onSuccess = null, Action onFailed = null)
	{

		var newSceneHolder = new DataHolder<SceneData>();
		yield return GetNewCoroutine(newSceneHolder);
		if (newSceneHolder.Status == OperationStatus.COMPLETED)
		{
			ApplyData(newSceneHolder.Data);
			if (SceneBox != null)
			{
				(SceneBox as EditorSceneBox).UpdateView();
			}
			onSuccess?.Invoke();
		}
		else
		{
			Debug.LogError("GetNewScene failed for Unlink Process: " + Id);
			onFailed?.Invoke();
		}
	}

	/// <summary>
	/// Builds a shallow linked copy with the same Id and UserId, the same MapData instance,
	/// per-media linked copies, a copied links list and extra data marked as connected. Date is not
	/// copied, so the copy takes the current time from its field default.
	/// </summary>
	public SceneData GetLinked()
	{
		var sceneExtraData = ExtraData.GetLinked();

		return new SceneData()
		{
			Id = Id,
			UserId = UserId,
			Name = Name,
			Description = Description,
			Notes = Notes,
			MapData = MapData,
			Medias = Medias.ConvertAll(it => it.GetLinked()),
			ExternalLinks = new List<string>(ExternalLinks),
			ExtraData = sceneExtraData,
		};
	}

	public void GetNew(Action<SceneData> onSuccess, Action<string> onFailed)
	{
		Tools.Instance.StartCoroutine(GetNewCoroutine(null, onSuccess, onFailed));
	}

	public IEnumerator GetNewCoroutine(DataHolder<SceneData> newSceneHolder = null, Action<SceneData> onSuccess = null, Action<string> onFailed = null)
	{
		// The request is built from Name. On failure the holder is left untouched and onFailed
		// receives the message.
		var newSceneRequest = new DataServer_GetNewScene(Name);
		yield return newSceneRequest.Process();
		if (newSceneRequest.Failed)
		{
			Debug.LogError("New Scene Request Failed!");
			onFailed?.Invoke("New Scene Request Failed!");
		}
		else
		{
			var newMediaBoxDatas = new List<MediaBoxData>();
			// Medias are copied one at a time in order, so the new list keeps the original
			// ordering.
			foreach (var mediaBoxData in Medias)
			{
				DataHolder<MediaBoxData> newMediaBoxDataHolder = new DataHolder<MediaBoxData>();
				yield return mediaBoxData.GetNew(newMediaBoxDataHolder);
				newMediaBoxDatas.Add(newMediaBoxDataHolder.Data);
			}
			// The copy is stamped with the current user and the current UTC time, and gets new map
			// data and extra data with freshly created data sources.
			var newSceneData = new SceneData()
			{
				Id = newSceneRequest.Response.Id,
				UserId = ApplicationContainer.LicenseLoginData.user_id,
				_date = DateTime.UtcNow,
				Name = Name,
				Description = Description,
				Notes = Notes,
				MapData = MapData.GetNew(),
				Medias = newMediaBoxDatas,
				ExternalLinks = new List<string>(ExternalLinks),
				ExtraData = ExtraData.GetNew()
			};
			if(newSceneHolder != null)
            {
				newSceneHolder.Status = OperationStatus.COMPLETED;
				newSceneHolder.Data = newSceneData;
			}
			onSuccess?.Invoke(newSceneData);
		}
	}

	public void GetForExport(Action<SceneData> sceneDataCallback)
    {
		XProgress.Run(GetForExport(null, sceneDataCallback));
	}

	    /// <summary>
	    /// Export works on the linked copy, so this scene's own media list and sorting stay
	    /// unchanged; exported medias replace the copy's list in the same order.
	    /// </summary>
	    public IEnumerator GetForExport(DataHolder<SceneData> sceneDataHolder = null, Action<SceneData> sceneDataCallback = null)
	{
		var sceneDataForExport = GetLinked();
		var exportableMediaBoxes = new List<MediaBoxData>();

		foreach (var mediaBoxData in sceneDataForExport.Medias)
		{
			var mediaBoxDataHolder = new DataHolder<MediaBoxData>();
			yield return mediaBoxData.GetForExport(mediaBoxDataHolder);
			exportableMediaBoxes.Add(mediaBoxDataHolder.Data);
		}
		sceneDataForExport.Medias = exportableMediaBoxes;
		// Clearing affects only the copy, because GetLinked gives it its own sorting list through
		// ToList.
		sceneDataForExport.ExtraData.MediaSorting.Clear();

		var exportableMapDataHolder = new DataHolder<MapData>();
		// Map export runs on this scene's MapData, which is the same instance the linked copy
		// holds.
		yield return MapData.GetForExport(exportableMapDataHolder);
		sceneDataForExport.MapData = exportableMapDataHolder.Data;

		if (sceneDataHolder != null)
		{
			sceneDataHolder.Data = sceneDataForExport;
			sceneDataHolder.Status = OperationStatus.COMPLETED;
		}
		sceneDataCallback?.Invoke(sceneDataForExport);
	}

	/// <summary>
	/// Prepares this object in place and hands back this same instance, not a copy. A media whose
	/// status is anything other than COMPLETED makes the whole call fail, in which case only an
	/// error is logged: the holder is left as it was and the callback is not invoked.
	/// </summary>
	public IEnumerator GetForEditCoroutine(DataHolder<SceneData> sceneDataHolder = null, Action<SceneData> sceneDataCallback = null)
	{
		var operationStatus = OperationStatus.COMPLETED;
		foreach (var mediaBoxData in Medias)
		{
			var mediaBoxDataHolder = new DataHolder<MediaBoxData>();
			yield return mediaBoxData.GetForEdit(mediaBoxDataHolder);
			if (mediaBoxDataHolder.Status != OperationStatus.COMPLETED)
			{
				operationStatus = OperationStatus.FAILED;
				Debug.LogError("MediaBoxData GetForEdit failed: " + mediaBoxData.Id);
			}
		}
		yield return MapData.GetForEdit();
		if (operationStatus == OperationStatus.COMPLETED)
		{
			if (sceneDataHolder != null)
			{
				sceneDataHolder.Data = this;
				sceneDataHolder.Status = OperationStatus.COMPLETED;
			}
			sceneDataCallback?.Invoke(this);
		}
		else
		{
			Debug.LogError("SceneData GetForEdit failed: " + Id);
		}
	}

    #region UpdateSceneData

    public void ApplyData(SceneData sceneData)
    {
        Id = sceneData.Id;
        MapData = sceneData.MapData;
        Medias = sceneData.Medias;
        Name = sceneData.Name;
        Notes = sceneData.Notes;
        ExtraData = sceneData.ExtraData;
        ExternalLinks = sceneData.ExternalLinks;
        Date = sceneData.Date;
        Description = sceneData.Description;
        UserId = sceneData.UserId;
	}

    #endregion


    public void ClearTriangles()
	{
		MapData.ClearTriangles();
	}

    public void PrepareTriangles()
    {
        MapData.PrepareTriangles();
    }

	/// <summary>
	/// Same flow as GetForEditCoroutine but for playback, except that a media counts as failed only
	/// when its status is exactly FAILED.
	/// </summary>
	public IEnumerator GetForPlayer(DataHolder<SceneData> sceneDataHolder = null, Action<SceneData> sceneDataCallback = null)
	{
		var operationStatus = OperationStatus.COMPLETED;
		foreach (var mediaBoxData in Medias)
		{
			var mediaBoxDataHolder = new DataHolder<MediaBoxData>();
			yield return mediaBoxData.GetForPlayer(mediaBoxDataHolder);
			if (mediaBoxDataHolder.Status == OperationStatus.FAILED)
			{
				operationStatus = OperationStatus.FAILED;
				Debug.LogError("MediaBoxData GetForPlayer failed: " + mediaBoxData.Id);
			}
		}
		yield return MapData.GetForPlayer();
		
		if (operationStatus == OperationStatus.COMPLETED)
		{
			if (sceneDataHolder != null)
			{
				sceneDataHolder.Data = this;
				sceneDataHolder.Status = OperationStatus.COMPLETED;
			}
			sceneDataCallback?.Invoke(this);
		}
		else
		{
			Debug.LogError("SceneData GetForPlayer failed: " + Id);
		}
	}

	/// <summary>
	/// Rebuilds MediaSorting from the current Medias order, and this includes medias whose web
	/// conversion did not complete, so sorted ids can name medias that are absent from the web
	/// list.
	/// </summary>
	public IEnumerator GetForWeb(DataHolder<SceneDataWeb> sceneWebDataHolder)
	{
		var mediaBoxWebDatas = new List<MediaBoxDataWeb>();
		// media box sorting
		ExtraData.MediaSorting = new List<int>();
		 
		foreach (var mediaBoxData in Medias)
		{
			var mediaBoxWebDataHolder = new DataHolder<MediaBoxDataWeb>();
			yield return mediaBoxData.GetForWeb(mediaBoxWebDataHolder);
			ExtraData.MediaSorting.Add(mediaBoxData.Id);
			if (mediaBoxWebDataHolder.Status == OperationStatus.COMPLETED)
			{
				mediaBoxWebDatas.Add(mediaBoxWebDataHolder.Data);
			}
		}

		// The id is secured before the web object is built, so the web object never carries Id 0;
		// the map's web step runs after it.
		yield return RequestSceneId();
		yield return MapData.GetForWeb();


		sceneWebDataHolder.Data = new SceneDataWeb()
		{
			Id = Id,
			Name = Name,
			UserId = UserId,
			Description = Description.Length > 299? Description.Substring(0,299)  : Description,
			Notes = Notes,
			MapData = Tools.SerializeObject(MapData),
			Medias = mediaBoxWebDatas,
			ExternalLinks = ExternalLinks,
			ExtraData = Tools.SerializeObject(ExtraData)
		};
		sceneWebDataHolder.Status = OperationStatus.COMPLETED;
	}

	/// <summary>
	/// Does nothing when Id is already set. Otherwise it repeats the new scene request, with no
	/// limit on attempts, until one succeeds.
	/// </summary>
	public IEnumerator RequestSceneId()
	{
		while (Id == 0)
		{
			var newSceneRequest = new DataServer_GetNewScene(Name);
			XProgress.SetInfo(STR.WaitingForResponse + Environment.NewLine + "İşlem: Sahne Oluştur(" + Name + ")");
			yield return newSceneRequest.Process();

			if(!newSceneRequest.Failed)
			{
				Id = newSceneRequest.Response.Id;
			}
			else
			{
				Debug.LogWarning(string.Format("GetNewScene({0}) request failed: Retrying", Name));
			}
		}
	}




	#region Import
	/// <summary>
	/// Resets the scene for import into the current account by clearing the id, binding state, data
	/// sources, sorting and links and taking the current user, then imports each media in order and
	/// finally the map.
	/// </summary>
	public IEnumerator ImportDataCoroutine()
	{
		Id = 0;

		ExtraData.IsConnected = false;
		ExtraData.DataSources.Clear();
		ExtraData.IsDataBinded = false;
		ExtraData.MediaSorting.Clear();
		ExtraData.LanvetiaSetting = null;

		

		ExternalLinks.Clear();

		UserId = ApplicationContainer.LicenseLoginData.user_id;

		//media Import
		int mediaIndex = 0;
		foreach (var media in Medias)
		{
			Debug.LogWarning("Group: " + ParentGroup.Name + "   Scene: " + Name + "  MediaIndex: " + mediaIndex++);
			yield return media.ImportDataCoroutine();
		}
		//imported media num = 0 delete
		Medias.RemoveAll(it => it.MediaDatas.Count == 0);

		//mapdata import
		yield return MapData.ImportDataCoroutine();
	}
	#endregion

	/// <summary>
	/// Removes the scene's id from the group's disabled list and the scene from its scene list. For
	/// a data-source scene the group's data is also unbound, and the group is saved after that.
	/// </summary>
	public void Delete()
	{
		ParentGroup.DisabledScenes.Remove(Id);
		ParentGroup.Scenes.Remove(this);
		if (IsDataSource)
		{
			ParentGroup.UnbindData();
		}
		ParentGroup.Save();
	}

    public List<DataSource> GetDataSources()
    {
		return ExtraData.DataSources;
    }

    public void AddDataSource(DataSource source)
    {
		ExtraData.DataSources.Add(source);
    }

	public void RemoveDataSource(DataSource source)
	{
		ExtraData.DataSources.Remove(source);
	}

	/// <summary>
	/// Only the first data source is updated. Before that, the scene's id is added to the parent
	/// group's disabled scenes, once at most.
	/// </summary>
	public IEnumerator UpdateDataSources(Action<string> onFailed = null)
    {
		if (IsDataSource)
		{
			if (!ParentGroup.DisabledScenes.Contains(Id))
			{
				ParentGroup.DisabledScenes.Add(Id);
			}
			if (ExtraData.DataSources.Count > 0)
			{
				var dataSource = ExtraData.DataSources.First();
				dataSource.ParentScene = this;
				yield return dataSource.UpdateDataSource(onFailed);
			}
		}
		else
		{
			Debug.Log("Not a data source: " + Name);
		}
	}

	/// <summary>
	/// Only geometries lying inside at least one of this scene's polygon markers become markers;
	/// with no polygon markers, nothing is added.
	/// </summary>
	public void ApplyGeometriesAsMapMarkers(List<XGeometry> geometries)
    {
		var filterPolygons = MapData.MapMarkers
			.FindAll(it => it.MarkerType == MarkerType.Polygon)
			.ConvertAll(it => it.Coordinates);
		MapData.MapMarkers.AddRange(geometries
			.FindAll(geometry => filterPolygons
				.Any(filterPolygon => filterPolygon.IsGeomInPolygon(geometry)))
			.ConvertAll(geometry => geometry.ToMapMarker()));
	}

	/// <summary>
	/// Uses the same polygon filter, but the matching geometries form a single group marker, which
	/// is named after it has been added.
	/// </summary>
	public void ApplyGeometriesAsMarkerGroup(List<XGeometry> geometries, string markerGroupName)
	{
		var filterPolygons = MapData.MapMarkers.FindAll(it => it.MarkerType == MarkerType.Polygon).ConvertAll(it => it.Coordinates);
		MapData.MapMarkers.Add(geometries.FindAll(geometry => filterPolygons.Any(it => it.IsGeomInPolygon(geometry)))
															.ToMapMarkerGroup());
		MapData.MapMarkers.Last().Name = markerGroupName;
	}

	/// <summary>
	/// The collection's points are filtered by the given polygons into one white group marker, with
	/// an icon from the Markers category and the collection's name.
	/// </summary>
	public void AddGeomCollectionIntoPolygonsAsMarkerGroup(XPlacemarkCollection placemarkCollection, List<List<Vector2>> polygons)
    {
		var collectionPoints = placemarkCollection.ToFilteredPoints(polygons);
		MapData.MapMarkers.Add(
			new MapMarkerData()
			{
				Name = placemarkCollection.Name,
				Coordinates = collectionPoints,
				IsGroupMarker = true,
				IconData = new IconData() { Category = IconCategory.Markers },
				Color = Color.white,
			}
		);
	}

	/// <summary>
	/// Polygons are gathered once from the current markers, before any group is added, and each
	/// collection then becomes its own group marker.
	/// </summary>
	public void ApplyPlacemarkCollectionsAsMarkerGroups(List<XPlacemarkCollection> placemarkCollections)
    {
		var filterPolygons = MapData.MapMarkers.FindAll(it => it.MarkerType == MarkerType.Polygon).ConvertAll(it => it.Coordinates);
		placemarkCollections.ForEach(placemarkCollection => AddGeomCollectionIntoPolygonsAsMarkerGroup(placemarkCollection, filterPolygons));
	}
}
