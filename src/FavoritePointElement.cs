/*
 * Map marker for a favorite point, registered with the fixed-point controller while it exists. A
 * titled point shows its title in upper case. An untitled one shows the placeholder sprite and
 * asynchronously loads the icon of each matching presentation POI; a successful load swaps the
 * text and main image for that icon.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FavoritePointElement : MapElement
{
	public Text Text;

	public GameObject ChildBackground;

	public CanvasGroup CanvasGroup;

	public RectTransform RectTransform;
	[NonSerialized]
	public bool ZoomDependent;
	[NonSerialized]
	public bool Shown;

	public Image MainImage;
	public Sprite UnnamedSprite;
	public RawImage Icon;

	private bool isDestroyed;

	private MapElementData mapElementData;

	public override void SetContext(MapElementData mapPointData)
	{
		MapFixedPointController.Add(this);
		ZoomDependent = mapPointData.ZoomDependent;
		var mapPoint = mapPointData.MapMarkerData.ConvertToPOI();

		if (mapPointData.Title.IsNullOrEmpty())
		{
			MainImage.sprite = UnnamedSprite;
			// Each POI equal to this marker starts its own load, so duplicates in the list trigger
			// repeated loads into the same icon.
			foreach (var poi in Static.ActivePresent.POIs)
				if (Equals(mapPoint, poi))
					poi.Icon.AsyncLoadAt(this.Icon, true, OnImageLoaded);
		}
		else
		{
			Text.text = mapPointData.Title.ToUpperLocal();
		}
	}

	private void OnImageLoaded(bool succees, Texture texture)
	{
		// The load can finish after the element is destroyed. The flag set in OnDestroy stops the
		// callback from touching destroyed UI.
		if (isDestroyed || !succees)
			return;
		Text.gameObject.SetActive(false);
		MainImage.gameObject.SetActive(false);
		Icon.gameObject.SetActive(true);
		MainImage.sprite = Single.SingletonBase<RuntimeAssets>.Instance.Transparent1X1;
	}

	private void OnDestroy()
	{
		isDestroyed = true;
		MapFixedPointController.Remove(this);
	}
}
