/*
 * Serializable plain data that holds editor text together with its text and background colors.
 */
using System;
using UnityEngine;

[Serializable]
public class BasicTextEditorData
{
    public string Text;
    public Color TextColor = Color.white;
    public Color BackgroundColor = Color.black;
}
