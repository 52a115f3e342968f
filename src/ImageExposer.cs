/*
 * Adds image controls to an element's property window: color, keep-aspect toggle and an icon
 * picker, each behind its own flag. Changes go straight to the serialized Image and raise the
 * save-required event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ImageExposer : MonoRuntimeExposer
{
	[SerializeField] Image image;
	public bool ExposeColor;

	public bool ExposePredeterminedShapes;

	public bool ExposePreserveAspect;

	RuntimeEditorElement Target;

	public override void OnDraw(RuntimeEditorElement element, InspectContainer editorToDraw)
	{
		Target = element;
		if (ExposeColor)
			DrawColorBox(editorToDraw);

		if (ExposePredeterminedShapes)
			DrawPredeterminedShapes(editorToDraw);

		if (ExposePreserveAspect)
			DrawPreserveAspect(editorToDraw);
	}

	void DrawPreserveAspect(InspectContainer editorToDraw)
	{
		var checkbox = editorToDraw.Add<InspectToggle>();
		checkbox.Set(STR.KeepAspect, image.preserveAspect);
		checkbox.OnToggleChanged.AddListener(b =>
		{
			EventManager.OnSaveRequiredOperation?.Invoke();
			image.preserveAspect = b;
		});
	}

	void DrawPredeterminedShapes(InspectContainer editorToDraw)
	{
		var shapes = RuntimeAssets.Instance.GetShapes();
		var iconPicker = editorToDraw.Add<InspectIconPicker>();
		// Picking an icon clears ShapeAssetIndex to -1 so later loads use the icon data rather
		// than a stock shape.
		iconPicker.ApplyData(new() { Title = STR.Icon, SelectedIcon = Target.Data.IconData });
		iconPicker.OnIconSelected += icon =>
		{
			Target.Data.ShapeAssetIndex = -1;
			Target.Data.IconData = icon;
			image.sprite = RuntimeAssets.Instance.IconLoader.GetSprite(icon);
			EventManager.OnSaveRequiredOperation?.Invoke();
		};
		// Drawing the picker also reapplies the current sprite from Data, using the stock shape
		// first when one is set.
		if (Target.Data.ShapeAssetIndex > -1)
		{
			image.sprite = shapes[Target.Data.ShapeAssetIndex];
		}
		else
		{
			image.sprite = RuntimeAssets.Instance.IconLoader.GetSprite(Target.Data.IconData);
		}
	}

	public void DrawColorBox(InspectContainer editorToDraw)
	{
		var style = editorToDraw.Add<InspectColorPicker>();
		style.Set(STR.Color, image.color, STR.Color, false);
		// Only the Image changes here; the color in Target.Data is left as it was.
		style.OnColorChanged.AddListener(c =>
		{
			EventManager.OnSaveRequiredOperation?.Invoke();
			image.color = c;
		});
	}

	public Image GetImage()
	{
		return image;
	}

	public override string GetTitle()
	{
		return STR.PictureSettings;
	}
}
