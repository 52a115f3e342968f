/*
 * Sets a text element's content, colour and font size in one call. The shorter overloads fill in
 * any omitted colour or size from the defaults assigned in the inspector.
 */
using UnityEngine;
using TMPro;

public class IN_OnlyText : SettingInput
{
    [SerializeField]
    private TextMeshProUGUI Text; 
    
    [SerializeField]
    private Color defaultColor; 

    [SerializeField]
    private float defaultFontSize; 
    

    public IN_OnlyText Set(string text, Color color, float fontSize)
    {
        Text.text = text;
        Text.color = color;
        Text.fontSize = fontSize;
        
        return this;
    }
    public IN_OnlyText Set(string text)
    {
        return Set(text,defaultColor, defaultFontSize);
    }
    public IN_OnlyText Set(string text,Color color)
    {
        return Set(text,color, defaultFontSize);
    }
    
}
