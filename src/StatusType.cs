/*
 * Status severities from NONE to ERROR, and a serializable pairing of one with a color and a
 * sprite.
 */
using System;
using UnityEngine;

public enum StatusType
{
    NONE = 0,
    INFO = 1,
    WARNING = 2,
    ERROR = 3,
}

[Serializable]
public struct StatusTypePair
{
    public StatusType Type;
    public Color Color;
    public Sprite Sprite;
}
