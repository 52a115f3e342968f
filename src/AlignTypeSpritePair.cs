using System;
using UnityEngine;

/// <summary>
/// One alignment button: the alignment it sets and its icon.
/// </summary>
[Serializable]
public class AlignTypeSpritePair
{
    public TextAlign TextAlignment;
    public Sprite Sprite;
}
