/*
 * Fills a table row with cells: it removes the existing children, then creates one prefab instance
 * for each CellData entry. It writes that instance's components back into the entry, sets the
 * cell's width from the matching column and shows the value in the label with the icon hidden.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TableRow : MonoBehaviour
{
    public RectTransform r;
    int _rowIndex;
    CellData[] cellDatas;

    public void PrepareCells(CellData[] cellDatas, Transform cellPrefab, TableConfig tableConfig)
    {

        this.cellDatas = cellDatas;

        ClearChilds();
        for (int i = 0; i < cellDatas.Length; i++)
        {
            CellData cellData = cellDatas[i];
            Transform t = Instantiate(cellPrefab, transform);
            // The prefab's first child is used as the icon image.
            var iconGO = t.GetChild(0).gameObject;
            cellData.ImageRect = iconGO.GetComponent<RectTransform>();
            cellData.LayoutRect = t.GetComponent<RectTransform>();
            // ColumnWidths is indexed by cell position, so it needs at least as many entries as
            // cellDatas.
            t.GetComponent<LayoutElement>().flexibleWidth = tableConfig.ColumnWidths[i];
            cellData.Image = cellData.ImageRect.GetComponent<Image>();
            cellData.Label = t.GetComponentInChildren<TMP_Text>();
            cellData.Label.text = cellData.Value;
            cellData.ImageRect.gameObject.SetActive(false);
        }

        void ClearChilds()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.DisableAndDestroy();
            }
        }
    }
}
