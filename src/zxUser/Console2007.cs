/*
 * Reads and writes strings in the first worksheet's cells, opening the file lazily on first
 * access; every write saves the whole workbook to the file, so calls after Close reopen it and see
 * earlier writes.
 */
using System;
using Aspose.Cells;

namespace zxUser
{
    // Excel 2007 (.xlsx) 文件的单元格读写，每次写入后立即保存到文件
    public class Console2007
    {
        private Workbook mWorkbook;
        private string mFileName;

        public Console2007(string fileName)
        {
            mFileName = fileName;
        }

        public Console2007(Workbook workbook)
        {
            mWorkbook = workbook;
            mFileName = workbook.FileName;
        }

        // 第一次用到时才打开文件
        private Cells GetCells()
        {
            if (null == mWorkbook)
            {
                mWorkbook = new Workbook(mFileName);
            }
            return mWorkbook.Worksheets[0].Cells;
        }

        public void SetCellValue(int row, int col, string value)
        {
            GetCells()[row, col].PutValue(value);
            mWorkbook.Save(mFileName);
        }

        // 空单元格返回 null
        public string GetCellValue(int row, int col)
        {
            Cell cell = GetCells().CheckCell(row, col);
            return (null == cell) ? null : cell.StringValue;
        }

        // 有数据的行数
        public int GetRowCount()
        {
            // MaxDataRow is zero-based and -1 on an empty sheet, so data in rows 0 to 4 gives 5
            // and an empty sheet gives 0.
            return GetCells().MaxDataRow + 1;
        }

        public void Close()
        {
            mWorkbook = null;
        }
    }
}
