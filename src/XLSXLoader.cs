/*
 * Reads the first worksheet of an Excel file into a TableData: column widths, row heights, then a
 * grid of cells with their text and font styles. LoadFromFile must run GetConfig before
 * GetCellsByRows, because GetConfig opens the workbook and sets the sheet, the merged ranges and
 * the grid size that the second step reads. ClearData then disposes the workbook and resets those
 * fields so the loader can be used again. A cell inside a merged range that is not its top-left
 * cell carries only a reference to that root cell's data.
 */
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;

public class XLSXLoader
{
    private string file;
    private  Dictionary<int, CellData> MergeRoots = new Dictionary<int, CellData>();

    private int totalRows;
    private int totalColumns;

    // The first worksheet of the open file and its merged ranges; a range's key in MergeRoots is
    // its index here plus one.
    private XLWorkbook workbook;
    private IXLWorksheet sheet;
    private List<IXLRange> mergedRanges = new List<IXLRange>();

    public TableData LoadFromFile(string filePath)
    {
        file = filePath;

        TableData tableCell = new TableData();
        tableCell.TableConfig = GetConfig();
        tableCell.RowDatas = GetCellsByRows();

        ClearData();

        return tableCell;
    }

    private TableConfig GetConfig()
    {
        workbook = new XLWorkbook(file);
        sheet = workbook.Worksheet(1);
        mergedRanges = sheet.MergedRanges.ToList();

        // Both are 0 for an empty sheet, which gives empty arrays and no rows.
        totalRows = sheet.LastRowUsed()?.RowNumber() ?? 0;
        totalColumns = sheet.LastColumnUsed()?.ColumnNumber() ?? 0;
        foreach (IXLRange range in mergedRanges)
        {
            // Merged ranges can reach past the last used cell, so the grid is widened to cover
            // them. For example, if used cells end at A1 but a range spans A1:D3, the grid becomes
            // 3 rows by 4 columns.
            totalRows = System.Math.Max(totalRows, range.RangeAddress.LastAddress.RowNumber);
            totalColumns = System.Math.Max(totalColumns, range.RangeAddress.LastAddress.ColumnNumber);
        }

        // Widths and heights are the sheet's own; the table view sizes columns and rows from them.
        TableConfig config = new TableConfig();
        config.ColumnWidths = new float[totalColumns];
        config.RowHeights = new float[totalRows];
        // Sheet indices start at 1 and the arrays start at 0, hence the -1.
        for (int columnIndex = 1; columnIndex <= totalColumns; columnIndex++)
            config.ColumnWidths[columnIndex - 1] = (float)sheet.Column(columnIndex).Width;
        for (int rowIndex = 1; rowIndex <= totalRows; rowIndex++)
            config.RowHeights[rowIndex - 1] = (float)sheet.Row(rowIndex).Height;

        return config;
    }

    private List<RowData> GetCellsByRows()
    {
        // This is the only place the map is reset, so roots from a previous file do not carry
        // over.
        MergeRoots.Clear();
        List<RowData> tableRow = new List<RowData>();

        for (int rowIndex = 1; rowIndex <= totalRows; rowIndex++)
        {
            CellData[] cells = new CellData[totalColumns];

            for (int columnIndex = 1; columnIndex <= totalColumns; columnIndex++)
            {
                IXLCell cell = sheet.Cell(rowIndex, columnIndex);
                // FindIndex takes the first range that holds the cell, and each lookup scans every
                // range.
                int mergeIndex = mergedRanges.FindIndex(r => Contains(r, rowIndex, columnIndex));
                bool isMergeRoot = mergeIndex >= 0 && cell.Address.Equals(mergedRanges[mergeIndex].RangeAddress.FirstAddress);
                // For a non-root cell inside a range this is the MergeRoots key, and otherwise it
                // is 0. For example, with A1:B2 at index 0, B1 gets key 1 and A1, the root, gets
                // 0.
                int mergeCell = mergeIndex >= 0 && !isMergeRoot ? mergeIndex + 1 : 0;

                CellData cellData = new CellData();

                #region Merger detector

                // The root is already stored because it is the range's top-left cell and the scan
                // visits cells row by row, left to right.
                if (mergeCell > 0)
                    cellData.MergeRoot = MergeRoots[mergeCell];
                else
                {
                    // This is the text as Excel displays it, using the cell's number format.
                    cellData.Value = cell.GetFormattedString();
                    cellData.FontSize = (float)cell.Style.Font.FontSize;
                    cellData.FontBold = cell.Style.Font.Bold;
                    cellData.FontItalic = cell.Style.Font.Italic;
                    cellData.TextRotation = cell.Style.Alignment.TextRotation;
                    // The top-left cell of a merged range is its root.
                    if (isMergeRoot)
                        MergeRoots[mergeIndex + 1] = cellData;
                }

                cells[columnIndex - 1] = cellData;
                #endregion
            }

            // Each row holds exactly totalColumns cells, one for every column index.
            tableRow.Add(new RowData() { CellDatas = cells });
        }

        return tableRow;
    }

    private List<IEnumerable<string>> GetRows()
    {
        List<IEnumerable<string>> rows = new List<IEnumerable<string>>();


        for (int rowIndex = 1; rowIndex <= totalRows; rowIndex++)
        {
            rows.Add(GetRow(rowIndex));
        }

        return rows;
    }

    private IEnumerable<string> GetRow(int rowIndex)
    {
        // ToList reads the cells now; a deferred query would touch the sheet only when enumerated,
        // which could be after ClearData has nulled it.
        return Enumerable.Range(1, totalColumns).Select(c => sheet.Cell(rowIndex, c).GetFormattedString()).ToList();
    }

    private IEnumerable<string> GetColumn(int columnIndex)
    {
        return Enumerable.Range(1, totalRows).Select(r => sheet.Cell(r, columnIndex).GetFormattedString()).ToList();
    }

    private static bool Contains(IXLRange range, int rowIndex, int columnIndex)
    {
        IXLAddress first = range.RangeAddress.FirstAddress;
        IXLAddress last = range.RangeAddress.LastAddress;
        // Both bounds are inclusive, so a single-cell range holds exactly its own address.
        return rowIndex >= first.RowNumber && rowIndex <= last.RowNumber
            && columnIndex >= first.ColumnNumber && columnIndex <= last.ColumnNumber;
    }

    private void ClearData()
    {
        file = null;
        totalRows = 0;
        totalColumns = 0;
        // The ?. lets ClearData run even when no workbook was opened.
        workbook?.Dispose();
        workbook = null;
        sheet = null;
        mergedRanges.Clear();
    }
}
