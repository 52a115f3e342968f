/*
 * Load destroys the panels under Page and then rebuilds one panel for each ElementData in the
 * list. The Add methods build a fresh ElementData and go through the same CreateElement path.
 * GetJson finds every RuntimeEditorElement under Page again and saves each one's data. Page's
 * children are the only record of the elements: the editor keeps no separate list, so whatever
 * sits under Page when GetJson runs is what gets saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The text-slide editor: builds an ElementList's text, shape and image elements as panels on its
/// page, adds new ones, and writes them back as ElementList JSON. The slider holds the media
/// background value (0-255) that the player uses as the backdrop's alpha.
/// </summary>
public class RuntimeTextEditor : SingletonBase<RuntimeTextEditor>
{
    /// <summary>
    /// Elements are instantiated here, and GetElements finds them again by searching this
    /// transform's children, inactive ones included.
    /// </summary>
    [SerializeField] private RectTransform Page;
    [SerializeField] private Slider BackgroundSlider;
    [SerializeField] private Image BackgroundPreview;
    /// <summary>
    /// One panel prefab an ElementType, in the enum's order; the element sits two levels below the
    /// panel's root.
    /// </summary>
    [SerializeField] private List<RectTransform> ElementPrefabs = new List<RectTransform>();

    /// <summary>
    /// This field and contentType are copied from the loaded list and written back unchanged by
    /// GetJson; nothing in the editor edits them.
    /// </summary>
    private Color backgroundColor = Color.white;
    private bool contentType;

    private void Awake()
    {
        // Covers changes the user makes by dragging; SetSliderValue handles changes made from
        // code.
        BackgroundSlider.onValueChanged.AddListener(OnSliderValueChanged);
    }

    public void SetSliderValue(int value)
    {
        BackgroundSlider.value = value;
        // Setting the slider to the value it already holds fires no onValueChanged, so the preview
        // is updated directly here as well.
        OnSliderValueChanged(value);
    }

    public int GetSliderValue()
    {
        // The slider holds a float, so it is rounded to the nearest integer, e.g. 127.6 becomes
        // 128.
        return Mathf.RoundToInt(BackgroundSlider.value);
    }

    private void OnSliderValueChanged(float value)
    {
        // A slider value of 128 gives black at alpha 128/255, about 0.5.
        BackgroundPreview.color = new Color(0f, 0f, 0f, value / 255f);
    }

    public void Load(ElementList elementList)
    {
        foreach (RuntimeEditorElement element in GetElements())
        {
            Destroy(element.RectTransform.gameObject);
        }

        backgroundColor = elementList.BackgroundColor;
        contentType = elementList.ContentType;
        // Elements are created in ascending OrderIndex, so their sibling order under Page follows
        // it; OrderBy keeps list order for equal indices.
        foreach (ElementData data in elementList.List.OrderBy(it => it.OrderIndex))
        {
            CreateElement(data);
        }
    }

    public string GetJson()
    {
        // The list is sorted by each element's saved OrderIndex, not by its sibling position under
        // Page.
        var elementList = new ElementList
        {
            BackgroundColor = backgroundColor,
            ContentType = contentType,
            List = GetElements().Select(it => it.GetForSave()).OrderBy(it => it.OrderIndex).ToList()
        };
        // The second argument to JsonUtility.ToJson turns pretty printing on or off.
        return JsonUtility.ToJson(elementList, FileManager.json_beautify);
    }

    public void AddText()
    {
        ElementData data = NewElementData(ElementType.Text);
        data.Text = STR.IsTurkish ? "Metin" : "Text";
        data.Color = Color.black;
        data.TextAlign = TMPro.TextAlignmentOptions.Center;
        CreateElement(data);
    }

    public void AddShape()
    {
        ElementData data = NewElementData(ElementType.Shape);
        // Index 0 is the first sprite in the shared shape list.
        data.ShapeAssetIndex = 0;
        CreateElement(data);
    }

    public void AddImage()
    {
        FileManager.LoadFilePanel(new[] { "jpg", "jpeg", "png" }, paths =>
        {
            // If the panel is cancelled or no file is chosen, nothing is added.
            if (paths == null || paths.Length == 0) return;

            // Only the first chosen path is used. Any extension other than .png is imported as
            // jpg, so "a.JPEG" becomes jpg and "a.PNG" becomes png.
            FileFormat format = Path.GetExtension(paths[0]).ToLowerInvariant() == ".png" ? FileFormat.png : FileFormat.jpg;
            // The element is created only when the import calls back, so it does not appear at
            // once.
            FileWizard.ImportFile(format, paths[0], xFile =>
            {
                ElementData data = NewElementData(ElementType.Image);
                data.XFile = xFile;
                data.PreserveAspect = true;
                CreateElement(data);
            });
        }, null, false, STR.ImageAdd, STR.ImageAdd);
    }

    private RuntimeEditorElement CreateElement(ElementData data)
    {
        // The prefab is picked by the enum's integer value, so ElementPrefabs must list one panel
        // per ElementType in enum order.
        RectTransform panel = Instantiate(ElementPrefabs[(int)data.ElementType], Page);
        // Passing true lets the search find the element even if the prefab has it inactive.
        RuntimeEditorElement element = panel.GetComponentInChildren<RuntimeEditorElement>(true);
        element.ElementType = data.ElementType;
        element.LoadDataSetViews(data);
        return element;
    }

    private List<RuntimeEditorElement> GetElements()
    {
        return Page.GetComponentsInChildren<RuntimeEditorElement>(true).ToList();
    }

    /// <summary>
    /// A new element fills the middle half of the page.
    /// </summary>
    private static ElementData NewElementData(ElementType type)
    {
        var data = new ElementData
        {
            Id = Guid.NewGuid().ToString(),
            ElementType = type,
            Color = Color.white
        };
        // The anchors span 0.25 to 0.75 on both axes, the middle half of the page.
        data.RectTransformData.AnchorMin = new Vector2(0.25f, 0.25f);
        data.RectTransformData.AnchorMax = new Vector2(0.75f, 0.75f);
        data.RectTransformData.Pivot = new Vector2(0.5f, 0.5f);
        data.RectTransformData.Rotation = Quaternion.identity;
        data.RectTransformData.Scale = Vector3.one;
        return data;
    }
}
