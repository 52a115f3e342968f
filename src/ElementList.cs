using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The content of a text slide: its background and its elements, saved as JSON.
/// </summary>
[Serializable]
public class ElementList
{
    public Color BackgroundColor;
    public bool ContentType;
    public List<ElementData> List = new List<ElementData>();
}
