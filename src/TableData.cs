/*
 * Holds a table as JSON-serializable data: column widths and row heights, then rows of cells with
 * text and style. Parse overwrites a fresh TableData, so fields the JSON omits keep their
 * defaults, and Load does the same from a file's text. Each CellData also carries non-serialized
 * UI references that Finalized reads. Finalized either styles the cell or, for a cell merged into
 * another, removes its own image and stretches the root's.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

[Serializable]
public class TableData {
    public TableConfig TableConfig = new TableConfig();
    public List<RowData> RowDatas = new List<RowData>();

    public static TableData Parse(string jsonTableData) {
        TableData tableData = new TableData();
        JsonUtility.FromJsonOverwrite(jsonTableData, tableData);
        return tableData;
    }

    public static TableData Load(string jsonFilePath) {
        return Parse(System.IO.File.ReadAllText(jsonFilePath));
    }

    public string GetJson() {
        return JsonUtility.ToJson(this);
    }
}

[Serializable]
public class TableConfig {
    public float[] ColumnWidths = null;
    public float[] RowHeights = null;
}

[Serializable]
public class RowData {
    public CellData[] CellDatas = null;
}

[Serializable]
public class CellData {
    [NonSerialized] public RectTransform ImageRect = null;
    [NonSerialized] public Image Image = null;
    [NonSerialized] public RectTransform LayoutRect = null;
    [NonSerialized] public TMP_Text Label = null;
    /// <summary>
    /// Non-null when this cell is merged into another cell, whose image is stretched over this one.
    /// </summary>
    [NonSerialized] public CellData MergeRoot = null;

    public string Value = null;
    public float FontSize = 0;
    public bool FontBold = false;
    public bool FontItalic = false;
    /// <summary>
    /// Color.clear means unset: the label falls back to black and the background to white.
    /// </summary>
    public Color FontColor = Color.clear;
    public Color BgColor = Color.clear;
    public float TextRotation = 0;

    public void Finalized() {
        if (MergeRoot == null) {
            Label.color = FontColor == Color.clear ? Color.black : FontColor;
            // Bold and italic are OR-ed onto the label's existing style and never remove any
            // style.
            if (FontBold) Label.fontStyle = Label.fontStyle | FontStyles.Bold;
            if (FontItalic) Label.fontStyle = Label.fontStyle | FontStyles.Italic;

            if (TextRotation != 0) {
                // Only 180 rotates by -90 degrees; 90, 255 and any other nonzero value rotate by
                // 90.
                switch (TextRotation) {
                    case 90:
                        Label.rectTransform.localEulerAngles = new Vector3(0f, 0f, 90f);
                        break;
                    case 180:
                        Label.rectTransform.localEulerAngles = new Vector3(0f, 0f, -90f);
                        break;
                    case 255:
                        Label.rectTransform.localEulerAngles = new Vector3(0f, 0f, 90f);
                        break;
                    default:
                        Label.rectTransform.localEulerAngles = new Vector3(0f, 0f, 90f);
                        break;
                }
            }
              
            // Zero keeps the label's current maximum size; otherwise the size is scaled by 3.5, so
            // 12 becomes 42.
            Label.fontSizeMax = FontSize == 0 ? Label.fontSizeMax : FontSize * 3.5f;

            Image.color = BgColor == Color.clear ? Color.white : BgColor;
            ImageRect.gameObject.SetActive(true);

        } else {
            UnityEngine.Object.Destroy(ImageRect.gameObject);
            // Only one axis is handled, and a root to the left wins over a root above. Example: a
            // root at local x 0 with width 100 and this cell at x 100 with width 100 give start
            // 100, end 200 and SetRight(-100).
            if (MergeRoot.LayoutRect.position.x < LayoutRect.position.x) {
                float start = MergeRoot.LayoutRect.localPosition.x + MergeRoot.LayoutRect.sizeDelta.x;
                float end = LayoutRect.localPosition.x + LayoutRect.sizeDelta.x;
                MergeRoot.ImageRect.SetRight(start - end);
            } else if (MergeRoot.LayoutRect.position.y > LayoutRect.position.y) {
                // Vertical merges measure from each cell's height minus its parent's local y.
                float start = MergeRoot.LayoutRect.sizeDelta.y - MergeRoot.LayoutRect.transform.parent.localPosition.y;
                float end = LayoutRect.sizeDelta.y - LayoutRect.transform.parent.localPosition.y;

                MergeRoot.ImageRect.SetBottom(start - end);
            }

            if (MergeRoot.TextRotation != 0) {
                // A rotated root label swaps axes: its width takes the image's height and its
                // height takes the image's width.
                MergeRoot.Label.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, MergeRoot.ImageRect.rect.height);
                MergeRoot.Label.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, MergeRoot.ImageRect.rect.width);
            }

            // The merge references and Value are cleared afterwards, while Label and Image stay
            // set.
            MergeRoot = null;
            ImageRect = null;
            LayoutRect = null;
            Value = null;
        }
    }
}
