using System.Collections.Generic;

/// <summary>
/// Load state lives in fields and is cleared after each load.
/// </summary>
public class XLSXLoader
{
    private string file;
    private  Dictionary<int, CellData> MergeRoots = new Dictionary<int, CellData>();

    private int totalRows;
    private int totalColumns;

    public TableData LoadFromFile(string filePath)
    {
        file = filePath;

        TableData tableCell = new TableData();
        tableCell.TableConfig = GetConfig();
        tableCell.RowDatas = GetCellsByRows();

        // Resets counts so the next load starts from zero.
        ClearData();

        return tableCell;
    }

    private TableConfig GetConfig()
    {
        return null;
    }

    private List<RowData> GetCellsByRows()
    {
        // Clears merge roots left over from an earlier load.
        MergeRoots.Clear();
        List<RowData> tableRow = new List<RowData>();

        // Rows and columns count from 1; the cell array from 0.
        for (int rowIndex = 1; rowIndex <= totalRows; rowIndex++)
        {
            CellData[] cells = new CellData[totalColumns];

            for (int columnIndex = 1; columnIndex <= totalColumns; columnIndex++)
            {
                int mergeCell = 0;

                CellData cellData = new CellData();

                #region Merger detector

                // A positive mergeCell makes the cell point to its root cell instead of holding
                // its own value.
                if (mergeCell > 0)
                    cellData.MergeRoot = MergeRoots[mergeCell];
                else
                    cellData.Value = string.Empty;

                // Column 1 goes to index 0.
                cells[columnIndex - 1] = cellData;
                #endregion
            }

            tableRow.Add(new RowData() { CellDatas = cells });
        }

        return tableRow;
    }

    private List<IEnumerable<string>> GetRows()
    {
        List<IEnumerable<string>> rows = new List<IEnumerable<string>>();


        for (int rowIndex = 1; rowIndex <= totalRows; rowIndex++)
        {
        }

        return rows;
    }

    private IEnumerable<string> GetRow(int rowIndex)
    {
        return default;
    }

    private IEnumerable<string> GetColumn(int columnIndex)
    {
        return default;
    }

    private void ClearData()
    {
        file = null;
        totalRows = 0;
        totalColumns = 0;
        
    }
}
