/*
 * Holds a point of interest, with its name, priority flag, a single map coordinate and an icon.
 * Equals treats two POIs as equal when their coordinates match.
 */
using System;
using UnityEngine;

[Serializable]
public class POIData
{
	public string Name = string.Empty;
	public bool IsPrior = false;
	public Vector2 Coordinate;
	public XFile Icon;

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}

		POIData personObj = (POIData)obj;

		return this.Coordinate == personObj.Coordinate;
	}

	public POIData GetNew()
	{
		return new POIData
		{
			Name = Name,
			Coordinate = Coordinate,
			IsPrior = IsPrior,
			Icon = Icon
		};
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
