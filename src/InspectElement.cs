/*
 * Gives inspector elements cached access to their RectTransform and LayoutElement; sizes are set
 * as the layout's preferred width and height, so parent layout groups decide the final size.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of every inspector element. Width and Height go through the element's LayoutElement, which
/// is added when the prefab has none.
/// </summary>
public class InspectElement : MonoBehaviour
{
    private RectTransform rectTransform;
    private LayoutElement layoutElement;

    public Guid Id { get; set; }

    public RectTransform RectTransform
    {
        get
        {
            // Looked up on first use and cached for later calls.
            if (rectTransform == null)
            {
                rectTransform = GetComponent<RectTransform>();
            }
            return rectTransform;
        }
    }

    public LayoutElement LayoutElement
    {
        get
        {
            if (layoutElement == null)
            {
                layoutElement = GetComponent<LayoutElement>();
            }
            if (layoutElement == null)
            {
                // Width and Height therefore always have a LayoutElement to write to, even on
                // prefabs built without one.
                layoutElement = gameObject.AddComponent<LayoutElement>();
            }
            return layoutElement;
        }
    }

    public virtual float Width
    {
        get => LayoutElement.preferredWidth;
        set => LayoutElement.preferredWidth = value;
    }

    public virtual float Height
    {
        get => LayoutElement.preferredHeight;
        set => LayoutElement.preferredHeight = value;
    }
}
