/*
 * Holds the saved description of one map marker: its kind, coordinates, path points, colours,
 * text/shape/image flags and icon file. Fields marked NonSerialized link it to its runtime map
 * object and list row. Origin is filled lazily from the centroid of Coordinates. Polygon triangles
 * are computed on demand and cached until ClearTriangles empties them. GetForEdit, GetForPlayer
 * and GetForWeb prepare the icon for each use, and GetNew and GetForExport build copies. Selection
 * goes through SetSelected: selecting an item of one kind (path point, POI or other marker) clears
 * the static selection lists of the other two kinds, then pushes the state to the list row and the
 * map object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataServer;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Altevel.MetropolisConnect.Toolbox.WrapperInterface;

/// <summary>
/// CompareTo orders markers by Name alone. GetHashCode also uses only Name, which stays consistent
/// with Equals because Equals requires equal names.
/// </summary>
[Serializable]
public class MapMarkerData : IComparable<MapMarkerData>, IColorable, ISelectable
{
	/// <summary>
	/// Starting value for both ShapeSize and TextFontSize.
	/// </summary>
	public const float DefaultTextSize = 2f;

	public string Name = string.Empty;
	public MarkerType MarkerType;
	public List<Vector2> Coordinates = new List<Vector2>();
	public List<PathPointData> PathPoints = new List<PathPointData>();
	public bool IsPrior = false;
	public Color Color = new Color(0.35f, 0.62f, 1f);
	public Color OutlineColor = Color.white;
	public bool HideOutline = false;


	public int ShapeId = -1;
	public bool IsTextElement = false;
	public bool IsShapeElement = false;
	public bool IsImageElement = false;

	public bool IsGroupMarker = false;

	public int GroupTextureId = -1;
	public float TextRotationZ = 0f;

	public float ShapeSize = DefaultTextSize;
	public bool HasSizeEffect = false;

	public float TextFontSize = DefaultTextSize;

	public IconData IconData = new IconData();
	public XFile Icon = new XFile();

	public bool IsVisible = true;
	public bool DynamicPath = true;

	public bool VisibleInLejant = false;
	public bool LeftOrRight = false;
	public float Delay = 0;

	/// <summary>
	/// An empty array means the triangles are not yet computed. PrepareTriangles fills it only for
	/// polygons, and GetNew hands the same array instance to the copy.
	/// </summary>
	private int[] triangles = new int[] { };

	/// <summary>
	/// The fields below marked NonSerialized are runtime links and flags that serializers honouring
	/// this attribute skip.
	/// </summary>
	[NonSerialized]
	public bool Countable = false;

	[NonSerialized]
	public SceneData ParentScene;

	[NonSerialized]
	public MapMarker MapMarker;

	[NonSerialized]
	public MarkerListItemView MapMarkerBox;

	[NonSerialized]
	public MapMarker ParentMapMarker;

	[NonSerialized]
	public bool Selected;

	/// <summary>
	/// Vector2.zero is treated as unset, so an origin of exactly (0,0) is replaced by the centroid
	/// on the next GetOrigin call.
	/// </summary>
	public Vector2 Origin;
	public int TempId { get; internal set; }
	/// <summary>
	/// Fills Origin from the centroid of Coordinates only while it is still zero, so an explicitly
	/// set origin is kept.
	/// </summary>
	void FixOrigin()
	{
		if (Origin == Vector2.zero)
		{
			Origin = XMath.FindCentroid(Coordinates);
		}
	}
	/// <summary>
	/// Maps the 2D origin onto the ground plane, for example Origin (3,5) becomes (3,0,5).
	/// </summary>
	public Vector3 GetOrigin3D()
	{
		FixOrigin();

		return new Vector3(Origin.x, 0, Origin.y);
	}
	public Vector2 GetOrigin2D()
	{
		FixOrigin();

		return Origin;
	}

	/// <summary>
	/// Runs only for polygons and only while the cache is empty. After editing Coordinates, call
	/// ClearTriangles first or the old triangles are returned.
	/// </summary>
	public void PrepareTriangles()
	{
		if (MarkerType != MarkerType.Polygon)
		{
			return;
		}
		if (triangles.Length > 0)
		{
			return;
		}

		triangles = new Triangulator(Coordinates).Triangulate();
	}

	/// <summary>
	/// Wraps this same instance, not a copy, as the only marker of a new scene tagged with the
	/// logged-in user's id.
	/// </summary>
	public SceneData ToSceneData()
	{
		return new SceneData
		{
			Name = Name,
			MapData = new MapData()
			{
				MapMarkers = new List<MapMarkerData>() { this }
			},
			UserId = ApplicationContainer.LicenseLoginData.user_id
		};
	}

	public void ImportData()
	{
		Icon.ImportData();
	}

	public IEnumerator ImportDataCoroutine()
	{
		yield return Icon.ImportDataCoroutine();
	}

	/// <summary>
	/// When the icon export yields data, a GetNew copy receives the exported icon and this marker's
	/// own icon is left untouched. Otherwise the holder gets this very instance.
	/// </summary>
	public IEnumerator GetForExport(DataHolder<MapMarkerData> exportableMapMarkerDataHolder)
	{
		DataHolder<XFile> exportableIconHolder = new DataHolder<XFile>();
		yield return Icon.GetForExport(exportableIconHolder);

		if (exportableIconHolder.Data != null)
		{
			exportableMapMarkerDataHolder.Data = GetNew();

			exportableMapMarkerDataHolder.Data.Icon = exportableIconHolder.Data;
		}
		else
		{
			exportableMapMarkerDataHolder.Data = this;
		}
	}

	public void ClearTriangles()
	{
		this.triangles = new int[] { };
	}

	/// <summary>
	/// Always goes through PrepareTriangles, so polygons are triangulated on first use. For other
	/// kinds it returns whatever array is cached.
	/// </summary>
	public int[] GetTriangles()
	{
		this.PrepareTriangles();
		return this.triangles;
	}

	public void Remove()
	{
		if (MapMarker != null)
		{
			MapMarker.Remove();
		}
	}

	public int CompareTo(MapMarkerData other)
	{
		return Name.CompareTo(other.Name);
	}

	/// <summary>
	/// Refreshes the map object's label and the list row, each only when it is linked.
	/// </summary>
	public void Rename(string newName)
	{
		Name = newName;

		if (MapMarker != null)
		{
			MapMarker.adi_guncelle();
		}

		if (MapMarkerBox != null)
		{
			MapMarkerBox.UpdateView();
		}
	}

	/// <summary>
	/// PathPoints and Icon are copied through their GetNew, Coordinates into a new list, and
	/// IconData through its copy constructor. The triangles array is shared. Runtime links,
	/// Selected, Countable and TempId are not carried over.
	/// </summary>
	public MapMarkerData GetNew()
	{
		return new MapMarkerData
		{
			Name = Name,
			PathPoints = this.PathPoints.ConvertAll(it => it.GetNew()),
			IsPrior = IsPrior,
			MarkerType = MarkerType,
			Color = Color,
			OutlineColor = OutlineColor,
			Coordinates = this.Coordinates.ToList(),
			HideOutline = HideOutline,
			Icon = this.Icon.GetNew(),
			TextRotationZ = TextRotationZ,
			TextFontSize = TextFontSize,
			IsTextElement = IsTextElement,
			IsImageElement = IsImageElement,
			ShapeId = ShapeId,
			IsShapeElement = IsShapeElement,
			ShapeSize = ShapeSize,
			IsVisible = IsVisible,
			DynamicPath = DynamicPath,
			triangles = triangles,
			IconData = new IconData(this.IconData),
			IsGroupMarker = this.IsGroupMarker,
			VisibleInLejant = VisibleInLejant,
			LeftOrRight = LeftOrRight,
			Delay = Delay,
			HasSizeEffect = HasSizeEffect,
			GroupTextureId = GroupTextureId,
			Origin = Origin
		};
	}

	/// <summary>
	/// The progress text falls back to the type's display name when Name is empty. The progress
	/// entry is removed here only for polygons.
	/// </summary>
	public IEnumerator GetForEdit()
	{
		XProgress.SetInfo(STR.Process + Environment.NewLine + (Name.HasValue() ? Name : STR.MarMarkerTypeName[MarkerType]));
		yield return Icon.GetForEdit();
		if (MarkerType == MarkerType.Polygon)
		{
			XProgress.RemoveProcess();
		}
	}

	/// <summary>
	/// Unlike GetForEdit, this also builds the triangle cache before waiting on the icon.
	/// </summary>
	public IEnumerator GetForPlayer()
	{
		XProgress.SetInfo(STR.Process + Environment.NewLine + (Name.HasValue() ? Name : STR.MarMarkerTypeName[MarkerType]));
		PrepareTriangles();
		yield return Icon.GetForPlayer();
		if (MarkerType == MarkerType.Polygon)
		{
			XProgress.RemoveProcess();
		}
	}

	/// <summary>
	/// Clears the triangle cache instead of building it.
	/// </summary>
	public IEnumerator GetForWeb()
	{
		XProgress.SetInfo(STR.Process + Environment.NewLine + (Name.HasValue() ? Name : STR.MarMarkerTypeName[MarkerType]));
		ClearTriangles();
		yield return Icon.GetForWeb();
		if (MarkerType == MarkerType.Polygon)
		{
			XProgress.RemoveProcess();
		}
	}

	/// <summary>
	/// Appends to the caller's list without clearing it, the marker icon first and then each path
	/// point's icon, so one list can gather files across many markers.
	/// </summary>
	public void GetXFiles(List<XFile> list)
	{
		list.Add(Icon);
		PathPoints.ForEach(it => it.GetXFiles(list));
	}

	/// <summary>
	/// Builds a single-coordinate POI marker. Its colour comes from EditorAyarlari's default when
	/// that instance exists, and is black otherwise.
	/// </summary>
	public static MapMarkerData ConvertToMapMarkerData(POIData poiData)
	{
		return new MapMarkerData
		{
			Name = poiData.Name,
			IsPrior = poiData.IsPrior,
			Coordinates = new List<Vector2>() { poiData.Coordinate },
			MarkerType = MarkerType.POI,
			Color = SingletonBase<EditorAyarlari>.Instance ? SingletonBase<EditorAyarlari>.Instance.DefaultMarkerColor : Color.black
		};
	}

	public override bool Equals(object obj)
	{
		return this.Equals((MapMarkerData)obj);
	}

	/// <summary>
	/// Compares kind, coordinates in order, the three element flags, whether each icon is valid
	/// (not the icons themselves) and Name. Colours, path points and sizes are ignored, so two
	/// markers that differ only in colour are equal.
	/// </summary>
	public bool Equals(MapMarkerData marker)
	{
		// Return true if the fields match:
		return (marker != null) &&
			(MarkerType == marker.MarkerType) &&
			Coordinates.SequenceEqual(marker.Coordinates) &&
			IsTextElement == marker.IsTextElement &&
			IsImageElement == marker.IsImageElement &&
			IsShapeElement == marker.IsShapeElement &&
			Icon.IsValid() == marker.Icon.IsValid() &&
			marker.Name.Equals(Name);
	}

	/// <summary>
	/// Applies the click to the selection state, then refreshes GostergeModulu.
	/// </summary>
	public void tiklandi()
	{
		tetiklendi();
		SingletonBase<GostergeModulu>.Refresh();
	}

	/// <summary>
	/// Modifiers are checked in order, so Shift wins over Alt and Ctrl. Shift toggles based on
	/// membership in ActiveMapMarkerSelections. Alt deselects. Ctrl toggles based on the Selected
	/// flag. With no modifier, everything is deselected and then this marker is selected.
	/// </summary>
	void tetiklendi()
	{
		if (Input.GetKey(KeyCode.LeftShift))
		{
			this.SetSelected(!Static.ActiveMapMarkerSelections.Contains(this));
		}
		else if (Input.GetKey(KeyCode.LeftAlt))
		{
			SetSelected(false);
		}
		else if (Input.GetKey(KeyCode.LeftControl))
		{
			this.SetSelected(!Selected);
		}
		else
		{
			SingletonBase<EditorHaritaModulu>.Instance.DeselectAll();
			this.SetSelected(true);
		}
	}

	public void SetSelected(bool isSelected)
	{
		switch (MarkerType)
		{
			// A path point is added only if absent. Adding it clears every marker and POI
			// selection, plus path points of other parent markers, so multi-selection stays within
			// one parent.
			case MarkerType.PathPoint:
				if (isSelected)
				{
					if (!Static.ActivePathPointSelections.Contains(this))
					{
						// The static lists are copied first because each SetSelected(false) call
						// removes its item from the list being iterated.
						List<MapMarkerData> allSelections = new List<MapMarkerData>();
						allSelections.AddRange(Static.ActiveMapMarkerSelections);
						allSelections.AddRange(Static.ActivePOISelections);
						allSelections.ForEach(it => it.SetSelected(false));
						new List<MapMarkerData>(Static.ActivePathPointSelections).Where(it => it.ParentMapMarker != ParentMapMarker).ToList().ForEach(it => it.SetSelected(false));
						Static.ActivePathPointSelections.Add(this);
						Selected = true;
					}
				}
				else
				{
					Static.ActivePathPointSelections.Remove(this);
					Selected = false;
				}
				break;
			case MarkerType.POI:
				if (isSelected)
				{
					// Unlike the path point case, the other kinds are cleared even when this POI
					// is already selected.
					List<MapMarkerData> allSelections = new List<MapMarkerData>();
					allSelections.AddRange(Static.ActiveMapMarkerSelections);
					allSelections.AddRange(Static.ActivePathPointSelections);
					allSelections.ForEach(it => it.SetSelected(false));

					if (!Static.ActivePOISelections.Contains(this))
					{
						Static.ActivePOISelections.Add(this);
						Selected = true;
					}
				}
				else
				{
					Static.ActivePOISelections.Remove(this);
					Selected = false;
				}
				break;
			default:
				// The default case covers every other marker type. It clears path point and POI
				// selections before joining ActiveMapMarkerSelections.
				if (isSelected)
				{
					List<MapMarkerData> pathPointSelections = new List<MapMarkerData>();
					pathPointSelections.AddRange(Static.ActivePathPointSelections);
					pathPointSelections.AddRange(Static.ActivePOISelections);
					pathPointSelections.ForEach(it => it.SetSelected(false));

					if (!Static.ActiveMapMarkerSelections.Contains(this))
					{
						Static.ActiveMapMarkerSelections.Add(this);
						Selected = true;
					}
				}
				else
				{
					Static.ActiveMapMarkerSelections.Remove(this);
					Selected = false;
				}
				break;
		}

		// Runs after every branch, so deselecting a marker that was not in any list still sets the
		// views to unselected.
		if (MapMarkerBox != null)
		{
			MapMarkerBox.SetSelection(Selected);
		}

		if (MapMarker != null)
		{
			MapMarker.SetSelected(Selected);
		}
	}
	/// <summary>
	/// Deselects first so the marker leaves the static selection lists. It then deletes the map
	/// object if one is linked and removes the list row.
	/// </summary>
	public void Bilesenleri_Kaldir()
	{
		SetSelected(false);
		if (MapMarker != null && MapMarker.gameObject != null)
		{
			MapMarker.Delete();
		}
		MarkerListView.Instance.RemoveViewByMapMarkerData(this);
	}
	public void Bilesenleri_Olustur()
	{
		MarkerListView.Instance.AddViewByMapMarkerData(this);
	}
	/// <summary>
	/// Iterates a copy (kopya), so the caller may pass a list that SetSelected changes, such as
	/// Static.ActivePathPointSelections. The save and the refreshes run once, after the loop.
	/// </summary>
	public void Duraklari_Sil(List<MapMarkerData> silinecek_duraklar)
	{
		List<MapMarkerData> kopya = new List<MapMarkerData>(silinecek_duraklar);
		foreach (MapMarkerData mapMarker in kopya)
		{
			mapMarker.SetSelected(false);
			if (mapMarker.MapMarker != null && mapMarker.MapMarker.gameObject != null)
			{
				mapMarker.MapMarker.Delete();
			}
			// List.Remove matches through PathPointData.Equals, which compares only coordinates,
			// and removes the first path point with that position.
			PathPoints.Remove(mapMarker.ConvertToPathPoint());
		}

		SceneListView.ActiveScene.Save();
		MarkerListView.Instance.UpdateView();
		SingletonBase<GostergeModulu>.Refresh();
	}

	/// <summary>
	/// Uses only the first coordinate. An empty Coordinates list makes the indexer throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	public POIData ConvertToPOI()
	{
		return new POIData
		{
			Name = Name,
			Coordinate = Coordinates[0],
			IsPrior = IsPrior,
			Icon = Icon.GetNew()
		};
	}

	public override int GetHashCode()
	{
		return Name.GetHashCode();
	}

	public void Select()
	{
		SetSelected(true);
	}

	/// <summary>
	/// Calls MapMarker without a null check, so the marker must already have a linked map object.
	/// </summary>
	public void SetColor(Color color)
	{
		Color = color;
		MapMarker.rengi_guncelle();
	}

	public Color GetColor()
	{
		return Color;
	}
}
