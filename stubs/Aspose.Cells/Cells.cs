// 替身：Aspose.Cells 的 Cells / Cell（本项目只调用到的成员），交给 NPOI 的 ISheet
using System.Data;
using NPOI.SS.UserModel;

namespace Aspose.Cells
{
    public class Cells
    {
        private readonly ISheet mSheet;

        internal Cells(ISheet sheet)
        {
            mSheet = sheet;
        }

        // 最后一个有数据的行号，没有数据时为 -1
        public int MaxDataRow
        {
            // LastRowNum also counts rows that hold only empty cells, such as those the indexer
            // creates, so this stub can report more rows than Aspose.Cells, whose MaxDataRow skips
            // cells without data.
            get { return mSheet.PhysicalNumberOfRows == 0 ? -1 : mSheet.LastRowNum; }
        }

        // 最后一个有数据的列号，没有数据时为 -1
        public int MaxDataColumn
        {
            get
            {
                int max = -1;
                for (int r = 0; r <= MaxDataRow; r++)
                {
                    IRow row = mSheet.GetRow(r);
                    if (row != null && row.LastCellNum - 1 > max)
                    {
                        max = row.LastCellNum - 1;
                    }
                }
                return max;
            }
        }

        public Cell this[int row, int column]
        {
            get
            {
                IRow r = mSheet.GetRow(row) ?? mSheet.CreateRow(row);
                return new Cell(r.GetCell(column) ?? r.CreateCell(column));
            }
        }

        // 单元格不存在或为空时返回 null
        public Cell CheckCell(int row, int column)
        {
            IRow r = mSheet.GetRow(row);
            ICell c = r == null ? null : r.GetCell(column);
            return (c == null || c.CellType == CellType.Blank) ? null : new Cell(c);
        }

        // 导出为字符串表，exportColumnName 为 true 时首行作为列名
        public DataTable ExportDataTableAsString(int firstRow, int firstColumn, int totalRows, int totalColumns, bool exportColumnName)
        {
            DataTable table = new DataTable();
            for (int c = 0; c < totalColumns; c++)
            {
                Cell head = CheckCell(firstRow, firstColumn + c);
                table.Columns.Add(exportColumnName && head != null ? head.StringValue : "Column" + (c + 1), typeof(string));
            }
            for (int r = exportColumnName ? 1 : 0; r < totalRows; r++)
            {
                DataRow row = table.NewRow();
                for (int c = 0; c < totalColumns; c++)
                {
                    Cell cell = CheckCell(firstRow + r, firstColumn + c);
                    row[c] = cell == null ? "" : cell.StringValue;
                }
                table.Rows.Add(row);
            }
            return table;
        }
    }

    public class Cell
    {
        private readonly ICell mCell;

        internal Cell(ICell cell)
        {
            mCell = cell;
        }

        public string StringValue
        {
            get { return new DataFormatter().FormatCellValue(mCell); }
        }

        public void PutValue(string value)
        {
            mCell.SetCellValue(value);
        }
    }
}
