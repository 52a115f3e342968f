using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a TableData: one TableRow a row, as high as the sheet's row. Cell styles and
/// merges are applied a frame later, once the rows have their layout.
/// </summary>
public class TableView : SingletonBase<TableView>
{
    [SerializeField] private Transform RowContainer;
    [SerializeField] private TableRow RowPrefab;
    [SerializeField] private Transform CellPrefab;

    private readonly List<TableRow> rows = new List<TableRow>();

    public void ShowTable(TableData tableData)
    {
        gameObject.SetActive(true);

        foreach (TableRow row in rows)
        {
            if (row != null) Destroy(row.gameObject);
        }
        rows.Clear();

        for (int i = 0; i < tableData.RowDatas.Count; i++)
        {
            TableRow row = Instantiate(RowPrefab, RowContainer);
            row.gameObject.SetActive(true);
            float[] heights = tableData.TableConfig.RowHeights;
            if (heights != null && i < heights.Length)
            {
                // Sheet heights are in points; cells scale font sizes by the same 3.5.
                row.GetComponent<LayoutElement>().preferredHeight = heights[i] * 3.5f;
            }
            row.PrepareCells(tableData.RowDatas[i].CellDatas, CellPrefab, tableData.TableConfig);
            rows.Add(row);
        }

        StartCoroutine(FinalizeCells(tableData));
    }

    private IEnumerator FinalizeCells(TableData tableData)
    {
        yield return null;

        // Row by row, so each merge root is styled before the cells that point to it.
        foreach (RowData rowData in tableData.RowDatas)
        {
            foreach (CellData cellData in rowData.CellDatas)
            {
                cellData.Finalized();
            }
        }
    }

    public void OnClicked_Close()
    {
        gameObject.SetActive(false);
    }
}
