/*
 * Represents one user-editable text or image element on a canvas, kept in a static list while
 * alive and converted to and from ElementData. Loading copies the data into Data and the
 * transform, then SetViews applies font, sprite or texture; saving reads the live Text, Image or
 * RawImage back. Selecting shows the panel's resize handles and builds a property window from the
 * child exposers, and unselecting hides both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EditorElement : RuntimeEditorElement
{
}

public abstract class RuntimeEditorElement : RuntimeSelectable, INnspectable
{
	public static readonly List<RuntimeEditorElement> Elements = new();

	[NonSerialized]
	public ElementData Data;

	List<MonoRuntimeExposer> Exposers;

	public ElementType ElementType;

	public TextMeshProUGUI Text;
	public Image Image;
	public RawImage RawImage;


	/// <summary>
	/// In editor mode the element sits two levels below a panel, so the panel's RectTransform is
	/// the one moved, saved and destroyed.
	/// </summary>
	public RectTransform RectTransform => Static.IsEditor
		? transform.parent.parent.GetComponent<RectTransform>()
		: transform.GetComponent<RectTransform>();

	public DynamicPanels.Panel Panel => transform.parent.parent.GetComponent<DynamicPanels.Panel>();

	public void Delete()
	{
		EventManager.OnSaveRequiredOperation?.Invoke();
		Destroy(RectTransform.gameObject);
	}

	public ElementData GetForSave()
	{
		var elementData = new ElementData();
		elementData.Id = Data.Id;
		elementData.FontAssetIndex = Data.FontAssetIndex;
		elementData.ShapeAssetIndex = Data.ShapeAssetIndex;
		elementData.IconData = new IconData(Data.IconData);
		elementData.OrderIndex = RectTransform.GetSiblingIndex();
		// Anchors are stretched only while the layout is captured, so the saved data is in
		// stretched form, then reset to lower-left anchoring for editing.
		RectTransform.StretchWithAnchors();
		elementData.RectTransformData.PullFromTransform(RectTransform);
		RectTransform.ApplyAnchorPreset(TextAnchor.LowerLeft, false, false);
		elementData.ElementType = ElementType;

		// Only the first present view is read: a text element never saves Image or RawImage state,
		// and only an Image-type RawImage keeps its XFile.
		if (Text != null)
		{
			elementData.Color = Text.color;
			elementData.TextAlign = Text.alignment;
			elementData.Text = Text.text;
		}
		else if (Image != null)
		{
			elementData.PreserveAspect = Image.preserveAspect;
			elementData.Color = Image.color;
		}
		else if (RawImage != null)
		{
			if (ElementType is ElementType.Image)
				elementData.XFile = Data.XFile;

			elementData.Color = RawImage.color;
		}

		return elementData;
	}

	public void LoadDataSetViews(ElementData data)
	{
		LoadData(data);
		SetViews();
		Unselect();
	}

	public void LoadData(ElementData data)
	{
		Data = new();
		Data.Id = data.Id;
		Data.FontAssetIndex = data.FontAssetIndex;
		Data.ShapeAssetIndex = data.ShapeAssetIndex;
		Data.PreserveAspect = data.PreserveAspect;
		Data.Text = data.Text;
		Data.Color = data.Color;
		Data.TextAlign = data.TextAlign;
		Data.OrderIndex = data.OrderIndex;
		Data.XFile = data.XFile;
		Data.IconData = new(data.IconData);
		// The transform is set from the incoming data rather than from Data, then re-anchored
		// lower-left as in GetForSave.
		data.RectTransformData.PushToTransform(RectTransform);
		RectTransform.ApplyAnchorPreset(TextAnchor.LowerLeft, false, false);
	}

	void SetViews()
	{
		if (Text != null)
		{
			Text.font = RuntimeAssets.Instance.GetFonts()[Data.FontAssetIndex];
			Text.text = Data.Text;
			Text.color = Data.Color;
			Text.alignment = Data.TextAlign;
		}

		if (Image != null)
		{
			Image.color = Data.Color;
			Image.preserveAspect = Data.PreserveAspect;
			// A ShapeAssetIndex of -1 means no stock shape, so the sprite comes from the icon data
			// instead.
			if (Data.ShapeAssetIndex > -1)
			{
				Image.sprite = RuntimeAssets.Instance.GetShapes()[Data.ShapeAssetIndex];
			}
			else
			{
				Image.sprite = RuntimeAssets.Instance.IconLoader.GetSprite(Data.IconData);
			}
		}

		if (RawImage != null)
		{
			// The image stays invisible until a texture arrives; both the preview and the full
			// texture are requested, and the callbacks below cope with either finishing first.
			RawImage.color = Color.clear;
			Data.XFile.GetPreview<Texture2D>(OnPreviewLoaded);
			Data.XFile.GetData<Texture2D>(OnLoaded, false);
		}
	}

	/// <summary>
	/// previewCancel is set once the full texture is shown so a later preview cannot replace it;
	/// destroyed stops callbacks that arrive after the object is gone.
	/// </summary>
	bool previewCancel;
	bool destroyed;

	void OnPreviewLoaded(bool hasPreview, Texture2D texture)
	{
		if (destroyed)
			return;

		if (hasPreview)
		{
			if (!previewCancel)
				RawImage.texture = texture;

			RawImage.color = Color.white;
		}
		else
		{
			Debug.LogError("hasTexture is false for preview");
		}
	}

	void OnLoaded(bool hasTexture, Texture2D texture)
	{
		if (destroyed)
			return;

		if (hasTexture)
		{
			previewCancel = true;
			RawImage.texture = texture;
			RawImage.color = Color.white;
		}
		else
		{
			Debug.LogError("hasTexture is false");
		}
	}


	protected virtual void Awake()
	{
		Exposers = GetComponentsInChildren<MonoRuntimeExposer>().ToList();
	}

	void Start()
	{
		Elements.Add(this);
	}

	public static InspectWindow ElementWindow;

	public override void OnDestroy()
	{
		destroyed = true;
		Elements.Remove(this);
	}

	public virtual void OnInspectDraw()
	{
		// The window is kept out of the general close sweep in Unselect and is instead closed
		// through the static ElementWindow reference.
		InspectWindowUtils.GetTargetLocation("TextEditorElementProperties", out var targetLocation);
		ElementWindow = Single.SingletonBase<RuntimeInspectEditor>.Instance.DrawWindow(STR.Properties, targetLocation, false);
		ElementWindow.CanClose = false;
		foreach (var exposer in Exposers)
		{
			ElementWindow.Add<InspectLabel>().Set(exposer.GetTitle());
			exposer.OnDraw(this, ElementWindow);
		}
	}

	public override void Select()
	{
		// Data is created here when nothing was loaded, so exposers and GetForSave have something
		// to read.
		if (Data == null)
		{
			Data = new();
		}

		if (Panel)
		{
			Panel.resizeZonesParent.gameObject.SetActive(true);
		}

		base.Select();
		OnInspectDraw();
	}

	public override void Unselect()
	{
		base.Unselect();
		if (Panel)
		{
			Panel.resizeZonesParent.gameObject.SetActive(false);
		}

		if (ElementWindow != null)
		{
			ElementWindow.Exit();
			ElementWindow = null;
		}

		foreach (var window in FindObjectsOfType<InspectWindow>())
		{
			if (window.CanClose)
			{
				window.Exit();
			}
		}
	}
}
