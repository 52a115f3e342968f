/*
 * Per-scene settings for animation, appearance, connection state, data sources and media order,
 * with two ways to copy them: GetNew for an independent unbound scene and GetLinked for a
 * connected one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class SceneExtraData
{
	public float AnimationSpeed = 1f;
	public bool IsConnected;
	public bool IsDataBinded;
	public SceneAnimationType AnimationType;
	public float AnimationDelay;
	public bool POIVisibility = true;
	public bool SceneViewFirstMedia;
	public Color SceneBackgroundColor = new Color(0.49f, 0.5f, 0.37f);
	public LanvetiaServiceConnection LanvetiaSetting = new LanvetiaServiceConnection();
	public List<DataSource> DataSources = new List<DataSource>();
	/// <summary>
	/// Media ids in display order; SceneData.GetForWeb rebuilds this list and SceneDataWeb uses it
	/// to order medias.
	/// </summary>
	public List<int> MediaSorting = new List<int>();

	/// <summary>
	/// Copy for a fresh scene: it is unbound and data sources are recreated, but LanvetiaSetting stays a
	/// shared reference.
	/// </summary>
	public SceneExtraData GetNew()
	{
		var newSceneExtra = new SceneExtraData()
		{
			IsConnected = false,
			IsDataBinded = false,
			AnimationDelay = AnimationDelay,
			AnimationSpeed = AnimationSpeed,
			AnimationType = AnimationType,
			POIVisibility = POIVisibility,
			SceneViewFirstMedia = SceneViewFirstMedia,
			SceneBackgroundColor = SceneBackgroundColor,
			LanvetiaSetting = LanvetiaSetting,
			DataSources = DataSources.ConvertAll(it => it.GetNew()),
			MediaSorting = MediaSorting.ToList()
		};
		return newSceneExtra;
	}

	/// <summary>
	/// Marks the copy as connected but unbound. DataSources becomes a new list holding the same
	/// source objects, whereas GetNew creates new sources.
	/// </summary>
	public SceneExtraData GetLinked()
	{
		var newSceneExtra = new SceneExtraData()
		{
			IsConnected = true,
			IsDataBinded = false,
			AnimationDelay = AnimationDelay,
			AnimationSpeed = AnimationSpeed,
			AnimationType = AnimationType,
			POIVisibility = POIVisibility,
			SceneViewFirstMedia = SceneViewFirstMedia,
			SceneBackgroundColor = SceneBackgroundColor,
			LanvetiaSetting = LanvetiaSetting,
			DataSources = DataSources.ToList(),
			MediaSorting = MediaSorting.ToList()
		};
		return newSceneExtra;
	}

	/// <summary>
	/// Returns whatever color the HTML-style parse produced, such as for "#FF0000"; the success
	/// flag is not used.
	/// </summary>
	public Color HexToColor(string hexValue)
	{
		Color _color;
		ColorUtility.TryParseHtmlString(hexValue, out _color);
		return _color;
	}
}
