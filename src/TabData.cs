/*
 * Serializable data for one tab, its icon and title, plus the view fields that display them.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TabData
{
    public Sprite Icon;
    public string Title;
}

[Serializable]
public class TabDataView
{
    public Image IconImage;
    public TMP_Text TitleLabel;
}
