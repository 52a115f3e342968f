/*
 * Adds size and position preset buttons to an element's property window, one icon per configured
 * sprite. Each click resizes or moves the panel two levels up, measured against that panel's
 * parent rect with a 10-unit margin, and raises the save-required event.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class RectTransformExposer : MonoRuntimeExposer
{
	[SerializeField, BoxGroup("Size"), ShowIf(nameof(ExposeSize))]
	List<Sprite> sizeAligns = new();

	[Serializable]
	class RectPositionData
	{
		public RectPosition Position;
		public Sprite Sprite;
		
		public enum RectPosition
		{
			Left,
			TopCenter,
			Right,
			BotCenter,
			Center
		}
	}

	[SerializeField, BoxGroup("Positions"), ShowIf(nameof(ExposePosition))]
	List<RectPositionData> positionAligns = new();

	[BoxGroup("Size")] public bool ExposeSize;

	[BoxGroup("Positions")] public bool ExposePosition;

	RectTransform rectTransform;

	/// <summary>
	/// rectTransform is only set here, so the click handlers rely on Start having run before the
	/// window is used.
	/// </summary>
	public override void Start()
	{
		rectTransform = (RectTransform)transform;
	}


	public override void OnDraw(RuntimeEditorElement target, InspectContainer editor)
	{
		if (ExposeSize)
			ExposeAutoSizePositions(editor);

		if (ExposePosition)
			ExposePositions(editor);
	}

	public override string GetTitle()
	{
		return STR.Positioning;
	}

	public void ExposeAutoSizePositions(InspectContainer editor)
	{
		var layout = editor.Add<InspectHorizontalLayout>();
		layout.GetHorizontalLayout().childForceExpandWidth = true;
		for (var i = 0; i < sizeAligns.Count; i++)
		{
			var icon = layout.Add<InspectIcon>();
			// index is copied per iteration so each click handler keeps its own button number.
			var index = i;
			icon.OnClick.AddListener(() =>
			{
				// The panel is the grandparent and the reference area is its parent; the
				// arithmetic treats the area's lower-left corner as the origin.
				var parent = transform.parent.parent.parent.GetComponent<RectTransform>().rect;
				var panelTransform = transform.parent.parent.GetComponent<RectTransform>();
				var childRect = rectTransform.rect;
				var margin = 10;
				// Presets 0 to 2 make a full-width band one third high at top, middle or bottom,
				// preset 3 fills the area, and further icons only raise the save event. Example: a
				// 1000 by 600 area gives a 980 by 200 band, and preset 0 places it at y = 590
				// minus this object's height.
				switch (index)
				{
					case 0:
						panelTransform.sizeDelta = new Vector2(parent.width - margin * 2, parent.height / 3);
						panelTransform.anchoredPosition = new Vector2(margin, parent.height - childRect.height - margin);
						break;
					case 1:
						panelTransform.sizeDelta = new Vector2(parent.width - margin * 2, parent.height / 3);
						panelTransform.anchoredPosition = new Vector2(margin, parent.height / 2 - childRect.height / 2);
						break;
					case 2:
						panelTransform.sizeDelta = new Vector2(parent.width - margin * 2, parent.height / 3);
						panelTransform.anchoredPosition = new Vector2(margin, margin);
						break;
					case 3:
						panelTransform.sizeDelta = new Vector2(parent.width - margin * 2, parent.height - margin * 2);
						panelTransform.anchoredPosition = new Vector2(margin, margin);
						break;
				}

				EventManager.OnSaveRequiredOperation?.Invoke();
			});
			icon.Set(sizeAligns[i]);
		}
	}

	public void ExposePositions(InspectContainer editor)
	{
		var layout = editor.Add<InspectHorizontalLayout>();
		layout.GetHorizontalLayout().childForceExpandWidth = true;
		for (var i = 0; i < positionAligns.Count; i++)
		{
			var index = i;
			var icon = layout.Add<InspectIcon>();
			icon.Set(positionAligns[index].Sprite);
			icon.OnClick.AddListener(() =>
			{
				var parent = transform.parent.parent.parent.GetComponent<RectTransform>().rect;
				var panelTransform = transform.parent.parent.GetComponent<RectTransform>();
				var childRect = rectTransform.rect;
				var margin = 10;
				// Index order is left, top center, right, bottom center, center, matching the
				// RectPosition enum, and the size is kept. Example: a 1000 by 600 area and a 200
				// by 100 object at preset 1 give x = 400, y = 490.
				switch (index)
				{
					case 0:
						panelTransform.anchoredPosition = new Vector2(margin, parent.height / 2 - childRect.height / 2);
						break;
					case 1:
						panelTransform.anchoredPosition = new Vector2(parent.width / 2 - childRect.width / 2,
							parent.height - childRect.height - margin);
						break;
					case 2:
						panelTransform.anchoredPosition = new Vector2(parent.width - childRect.width - margin,
							parent.height / 2 - childRect.height / 2);
						break;
					case 3:
						panelTransform.anchoredPosition = new Vector2(parent.width / 2 - childRect.width / 2, margin);
						break;
					case 4:
						panelTransform.anchoredPosition = new Vector2(parent.width / 2 - childRect.width / 2,
							parent.height / 2 - childRect.height / 2);
						break;
				}

				EventManager.OnSaveRequiredOperation?.Invoke();
			});
		}
	}
}
