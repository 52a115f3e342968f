/*
 * Stores one stop along a marker's path: its name, 2D coordinate, icon and a LeftOrRight flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PathPointData
{
	public string Name = string.Empty;
	public Vector2 Coordinate;
	public XFile Icon = new XFile();
	public bool LeftOrRight = false;

	/// <summary>
	/// The copy's icon comes from Icon.GetLinked rather than GetNew.
	/// </summary>
	public PathPointData GetNew()
	{
		return new PathPointData
		{
			Name = Name,
			Coordinate = Coordinate,
			LeftOrRight = LeftOrRight,
			Icon = Icon.GetLinked()
		};
	}

	public void GetXFiles(List<XFile> list)
	{
		list.Add(Icon);
	}

	/// <summary>
	/// Both Equals overloads compare only the exact x and y of Coordinate. List.Remove relies on
	/// this in MapMarkerData.Duraklari_Sil.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}

		PathPointData personObj = (PathPointData)obj;

		return this.Coordinate.x == personObj.Coordinate.x && this.Coordinate.y == personObj.Coordinate.y;
	}

	public bool Equals(PathPointData obj)
	{
		if (obj == null)
		{
			return false;
		}

		PathPointData personObj = obj;

		return this.Coordinate.x == personObj.Coordinate.x && this.Coordinate.y == personObj.Coordinate.y;
	}

	/// <summary>
	/// Builds a PathPoint-kind marker with one coordinate, using EditorAyarlari's default marker
	/// colour.
	/// </summary>
	public MapMarkerData ToMapMarker()
	{
		return new MapMarkerData
		{
			Name = Name,
			Coordinates = new List<Vector2> { Coordinate },
			MarkerType = MarkerType.PathPoint,
			LeftOrRight = LeftOrRight,
			Color = SingletonBase<EditorAyarlari>.Instance.DefaultMarkerColor,
			Icon = Icon
		};
	}
}
