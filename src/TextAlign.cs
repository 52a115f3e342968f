/*
 * Three text alignments, with an extension that maps each one to a TextMeshPro alignment option.
 */
using System;

[Serializable]
public enum TextAlign
{
    Left,
    Center,
    Right
}

public static class TextAlignExtensions
{
    public static TMPro.TextAlignmentOptions ToAlignmentOptions(this TextAlign align)
    {
        // Any value other than Left or Right maps to Center.
        return align == TextAlign.Left ? TMPro.TextAlignmentOptions.Left : align == TextAlign.Right ? TMPro.TextAlignmentOptions.Right : TMPro.TextAlignmentOptions.Center;
    }
}
