/*
 * Adds text controls to an element's property window: content box, padding fields, font dropdown,
 * alignment icons and color, each behind its own flag and drawn in that order. Edits apply at once
 * to the serialized Text and raise the save-required event; only the font choice is also written
 * to the element's Data.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;

public class TextMeshProExposer : MonoRuntimeExposer
{
	[ShowIf(nameof(ExposeAlignment))] [SerializeField]
	public System.Collections.Generic.List<AlignTypeSpritePair> Aligns = new();

	[BoxGroup("Settings")] public bool ExposeTextBox;

	[BoxGroup("Settings")] public bool ExposeMarginBox;

	[BoxGroup("Settings")] public bool ExposeFont;

	[BoxGroup("Settings")] public bool ExposeAlignment;

	[BoxGroup("Settings")] public bool ExposeColor;

	[SerializeField] TextMeshProUGUI Text;

	EditorElement Target;

	RuntimeAssets assets;

	public override void OnDraw(RuntimeEditorElement element, InspectContainer editorToDraw)
	{
		// The element must be an EditorElement; any other RuntimeEditorElement subclass makes this
		// cast throw.
		Target = (EditorElement)element;
		assets = RuntimeAssets.Instance;
		if (ExposeTextBox)
			DrawTextBox(editorToDraw);

		if (ExposeMarginBox)
			DrawMarginBox(editorToDraw);

		if (ExposeFont)
			DrawFontSelection(editorToDraw);

		if (ExposeAlignment)
			DrawAlignment(editorToDraw);

		if (ExposeColor)
			DrawColorSelection(editorToDraw);
	}

	public override string GetTitle()
	{
		return STR.TextSettings;
	}

	void DrawColorSelection(InspectContainer editor)
	{
		editor.Add<InspectLabel>().Set(STR.Color);
		var style = editor.Add<InspectColorPicker>();
		style.Set(STR.Color, Text.color, STR.Color, false);
		style.OnColorChanged.AddListener(c =>
		{
			Text.color = c;
			EventManager.OnSaveRequiredOperation?.Invoke();
		});
	}

	void DrawAlignment(InspectContainer editor)
	{
		editor.Add<InspectLabel>().Set(STR.TextAlignment);
		var layout = editor.Add<InspectHorizontalLayout>();
		layout.GetHorizontalLayout().childForceExpandWidth = true;
		// Each icon maps to one Aligns entry by its captured index, converted to TextMeshPro
		// alignment options on click.
		for (var i = 0; i < Aligns.Count; i++)
		{
			var index = i;
			var icon = layout.Add<InspectIcon>();
			icon.Set(Aligns[index].Sprite);
			icon.Scale(0.7f);
			icon.LayoutElement.preferredHeight = 40;
			icon.LayoutElement.preferredWidth = 40;
			icon.OnClick.AddListener(() =>
			{
				Text.alignment = Aligns[index].TextAlignment.ToAlignmentOptions();
				EventManager.OnSaveRequiredOperation?.Invoke();
			});
		}
	}

	void DrawFontSelection(InspectContainer editor)
	{
		// Dropdown options follow the font list order, so the chosen option index is the
		// FontAssetIndex used when loading.
		var fonts = RuntimeAssets.Instance.GetFonts();
		var style = editor.Add<InspectDropdown>();
		style.ApplyData(new()
		{
			Title = "Font",
			DefaultValue = Target.Data.FontAssetIndex,
			Options = fonts.ConvertAll(t => new TMPro.TMP_Dropdown.OptionData(t.name)).ToArray(),
			OnValueChanged = new(x =>
			{
				Target.Data.FontAssetIndex = x;
				// Fonts are fetched again at click time through the RuntimeAssets instance cached
				// in OnDraw.
				Text.font = assets.GetFonts()[x];
				EventManager.OnSaveRequiredOperation?.Invoke();
			})
		});
		style.SetTextAlign(TextAlign.Center);
	}

	void DrawMarginBox(InspectContainer editor)
	{
		editor.Add<InspectLabel>().Set(STR.Padding);
		var layout = editor.Add<InspectHorizontalLayout>();
		layout.GetHorizontalLayout().childForceExpandWidth = true;
		var l = layout.Add<InspectInputText>();
		// Text.margin holds left, top, right and bottom in x, y, z and w; each field replaces one
		// component and keeps the other three.
		l.Set(STR.Left, Text.margin.x.ToString(), s =>
		{
			// Input that does not parse as a float in the current culture is ignored and the
			// margin stays unchanged; typing 12 sets the left padding to 12.
			if (!float.TryParse(s, out float d))
				return;

			Text.margin = new(d, Text.margin.y, Text.margin.z, Text.margin.w);
			EventManager.OnSaveRequiredOperation?.Invoke();
		});
		var u = layout.Add<InspectInputText>();
		u.Set(STR.Up, Text.margin.y.ToString(), s =>
		{
			if (!float.TryParse(s, out float d))
				return;

			Text.margin = new(Text.margin.x, d, Text.margin.z, Text.margin.w);
			EventManager.OnSaveRequiredOperation?.Invoke();
		});
		var r = layout.Add<InspectInputText>();
		r.Set(STR.Right, Text.margin.z.ToString(), s =>
		{
			if (!float.TryParse(s, out float d))
				return;

			Text.margin = new(Text.margin.x, Text.margin.y, d, Text.margin.w);
			EventManager.OnSaveRequiredOperation?.Invoke();
		});
		var d = layout.Add<InspectInputText>();
		d.Set(STR.Down, Text.margin.w.ToString(), s =>
		{
			if (!float.TryParse(s, out float c))
				return;

			Text.margin = new(Text.margin.x, Text.margin.y, Text.margin.z, c);
			EventManager.OnSaveRequiredOperation?.Invoke();
		});
	}

	void DrawTextBox(InspectContainer editor)
	{
		var textView = editor.Add<InspectTextBox>();
		textView.HideTitle();
		// The box is filled without firing its change listener, so drawing the window does not
		// mark the document as needing a save.
		textView.SetTextWithoutNotify(Text.text);
		textView.AddOnValueChangedListener(s =>
		{
			Text.text = s;
			EventManager.OnSaveRequiredOperation?.Invoke();
		});
	}
}
