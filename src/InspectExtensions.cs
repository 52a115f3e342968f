/*
 * Builds and restyles inspector UI through extension methods. A Transform gets a new
 * InspectContainer from the editor's prefab list, and a container can collect its leaf elements of
 * one type or be enlarged for mobile. ColorBlock values get copies with one colour replaced, or
 * have their normal and highlighted colours read out.
 */
using System.Collections.Generic;
using Single;
using UnityEngine;
using UnityEngine.UI;

public static class InspectExtensions
{
    public static InspectContainer ToInspectContainer(this Transform containerContent)
    {
        // Instantiates the InspectContainer prefab registered in RuntimeInspectEditor under
        // containerContent, keeping local rather than world placement (false). It then resets the
        // container to the parent's origin with a top-centre pivot.
        InspectContainer container = Object.Instantiate(RuntimeInspectEditor.Instance.GetInspectElement<InspectContainer>(), containerContent, false);
        container.RectTransform.localPosition = Vector2.zero;
        container.RectTransform.SetPivot(new Vector2(0.5f, 1f));
        return container;
    }

    /// <summary>
    /// The leaf elements (see GetAllChildren) that are of type T, in order.
    /// </summary>
    public static List<T> GetChildrenOfType<T>(this InspectContainer container)
    {
        var children = new List<T>();
        foreach (var child in container.GetAllChildren())
        {
            if (child is T item)
            {
                children.Add(item);
            }
        }
        return children;
    }

    public static void ToMobileContainer(this InspectContainer containerContent)
    {
        // Inactive children are included (true), so hidden parts are scaled too. Each call
        // multiplies again: a preferred height of 40 becomes 60, and a second call makes it 90.
        var layoutElements = containerContent.GetComponentsInChildren<LayoutElement>(true);
        foreach (var layoutElement in layoutElements)
        {
            layoutElement.preferredHeight *= 1.5f;
        }
        
        var textComponents = containerContent.GetComponentsInChildren<TMPro.TMP_Text>(true);
        foreach (var label in textComponents)
        {
            // Both the auto-size ceiling and the current size are scaled, for example 20 to 30, so
            // auto-sized text is not capped at its old maximum.
            label.fontSizeMax *= 1.5f;
            label.fontSize *= 1.5f;
        }
    }

    public static ColorBlock ChangeHighlightedColor(this ColorBlock block, Color highlightedColor)
    {
        // ColorBlock is a struct, so the argument is left unchanged; callers must assign the
        // returned copy, which differs only in highlightedColor.
        return new ColorBlock
        {
            colorMultiplier = block.colorMultiplier,
            disabledColor = block.disabledColor,
            fadeDuration = block.fadeDuration,
            highlightedColor = highlightedColor,
            normalColor = block.normalColor,
            pressedColor = block.pressedColor,
            selectedColor = block.selectedColor
        };
    }
    
    public static ColorBlock ChangeColor(this ColorBlock block, Color color)
    {
        return new ColorBlock
        {
            colorMultiplier = block.colorMultiplier,
            disabledColor = block.disabledColor,
            fadeDuration = block.fadeDuration,
            highlightedColor = block.highlightedColor,
            normalColor = color,
            pressedColor = block.pressedColor,
            selectedColor = block.selectedColor
        };
    }
    
    public static Color GetColor(this ColorBlock block)
    {
        return block.normalColor;
    }
    
    public static Color GetHighlightColor(this ColorBlock block)
    {
        return block.highlightedColor;
    }
}
