/*
 * Serializable description of one context-menu entry: Turkish and English labels, icon, click
 * event, colors and validators. ContextView reads ValidatedColor and IsValid when it builds the
 * row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ContextData
{
    public string Text;
    public string EnText;
    
    public Sprite Sprite;
    public UnityEvent OnClicked = new UnityEvent();
    public List<ContextItemValidator> Validators = new List<ContextItemValidator>();

    public Color Color = new Color(0.75f, 0.75f, 0.75f);
    public Color DisabledColor = new Color(1f, 1f, 1f, 0.125f);
    public bool Development;
    public bool ReverseValidator;
    public bool DestroyIfNotValid;

    public Color ValidatedColor
    {
        get
        {
            // No validators means the normal color, even when ReverseValidator is set.
            if (Validators.Count == 0)
            {
                return Color;
            }
            else
            {
                if (!IsValid())
                {
                    return DisabledColor;
                }

                return Color;
            }
        }
    }

    public bool IsValid()
    {
        // The reverse flag inverts the combined result: validators true and false give false,
        // reversed true. An empty list gives true, so reversing it gives false.
        var validated = Validators.TrueForAll(it => it.IsValid());

        if (ReverseValidator)
        {
            return !validated;
        }
        
        return validated;
    }
}
