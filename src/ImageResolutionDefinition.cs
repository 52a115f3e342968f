/*
 * Serializable image resolution choices, High, Normal and Low, numbered 0, 1 and 2.
 */
using System;

[Serializable]
public enum ImageResolutionDefinition
{
    High,
    Normal,
    Low
}
