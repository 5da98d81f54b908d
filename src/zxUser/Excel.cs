/*
 * Wraps Aspose.Cells workbooks and the Console2007 helper for the sensor record files and the F0
 * file. Each method catches every exception and reports it only as false or null, so callers learn
 * of failures through return values alone. Callers pass a full path on every call.
 */
using System;
using Aspose.Cells;
using System.Data;

namespace zxUser
{
    public class Excel
    {
        // 判断Excel文件是否存在
        public bool EXCEL_IsExists(string fileName)
        {
            // A file counts as existing only if Aspose can load it. A missing file, a locked file
            // and a non-workbook file all give false, and callers in Main then create the file
            // again.
            try
            {
                Workbook workbook = new Workbook(fileName);
            }
            catch
            {
                return false;
            }
            return true;
        }

        // 创建Excel文件
        public bool EXCEL_Create(string fileName, string[] header)
        {
            try
            {
                // An empty workbook is saved first so that Console2007 opens a file that already
                // exists. The header, if given, goes into row 0 with one cell per column.
                Workbook workbook = new Workbook();
                workbook.Save(fileName);
                Console2007 console = new Console2007(fileName);
                if (null == header)
                {
                    return true;
                }
                for (int i = 0; i < header.Length; i++)
                {
                    console.SetCellValue(0, i, header[i]);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        // 写数据
        public bool EXCEL_Write(string fileName, string[] content)
        {
            int RowCount;

            try
            {
                Console2007 console = new Console2007(fileName);
                // The new row index is the current row count, so with rows 0 to 2 in use the
                // content goes into row 3, one cell per field.
                RowCount = console.GetRowCount();
                if (null == content)
                {
                    return true;
                }
                for (int i = 0; i < content.Length; i++)
                {
                    console.SetCellValue(RowCount, i, content[i]);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool EXCEL_WriteEx(string fileName, string[] content)
        {
            try
            {
                Workbook workbook = new Workbook(fileName);
                Console2007 console = new Console2007(workbook);
                int readRow = 0;
                // Scans column 0 from row 0 down to the first empty cell, stopping early at a
                // case-insensitive match with content[0]. The row found is overwritten, so a known
                // serial is updated and a new one is appended. Example: with rows header, "A1",
                // "B2", content[0] "b2" writes row 2 and "C3" writes row 3.
                while (null != console.GetCellValue(readRow, 0))
                {
                    if (0 == String.Compare(console.GetCellValue(readRow, 0), content[0], true))
                    {
                        break;
                    }
                    ++readRow;
                }
                if (null == content)
                {
                    return true;
                }
                for (int i = 0; i < content.Length; i++)
                {
                    console.SetCellValue(readRow, i, content[i]);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        // 读取文件内容
        public DataTable EXCEL_Read(string fileName, string[] keyList, string[] valueList)
        {
            DataTable Data = new DataTable();

            try
            {
                Workbook workbook = new Workbook(fileName);
                Worksheets MySheets = workbook.Worksheets;
                Cells cell = MySheets[0].Cells;
                // Exports the used range as strings, and the final true makes row 0 the column
                // names, so the table holds only data rows. keyList then renames the columns in
                // order; more keys than columns throws, and the method returns null.
                Data = cell.ExportDataTableAsString(0, 0, cell.MaxDataRow + 1, cell.MaxDataColumn + 1, true);
                if (null == keyList)
                {
                    return Data;
                }
                for (int i = 0; i < keyList.Length; i++)
                {
                    Data.Columns[i].ColumnName = keyList[i];
                }
            }
            catch
            {
                return null;
            }
            return Data;
        }

        public bool EXCEL_IsEmpty(string fileName)
        {
            try
            {
                Console2007 console = new Console2007(fileName);
                // A sheet with no rows, or with an empty first cell, counts as empty. A load
                // failure returns false, so callers treat an unreadable file as not empty.
                if ((console.GetRowCount() == 0) || (null == console.GetCellValue(0, 0)))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        // 关闭
        public void EXCEL_Close(string fileName)
        {
            Console2007 console = new Console2007(fileName);
            console.Close();
        }
    }
}
