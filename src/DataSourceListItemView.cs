/*
 * Holds the data that fills one data source list row, and the UI references it is drawn into. The
 * inspector context copies each data field onto the matching view element.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[SerializeField]
public class DataSourceListItemData
{
    public UnityEvent OnClick = new OnClick();

    public UnityEvent OnFilterClick = new OnClick();

    public string Description;

    public bool Filter;

    public Color HighlightColor;

    public Sprite Icon;

    public DataSource Source;

    public string Title;
}

[Serializable]
public class DataSourceListItemView
{
    #region Fields

    public Button Button;
    public TMP_Text Description;
    public Button FilterButton;
    public Image Icon;
    public TMP_Text Title;
    public Image OutlineIcon;
    #endregion
}
