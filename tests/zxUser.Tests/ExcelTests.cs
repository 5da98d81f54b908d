/*
 * Exercises the Excel wrapper in a fresh temporary directory for each test. xUnit builds a new
 * instance per test, so the constructor creates the directory and Dispose deletes it with
 * everything in it. The tests cover appending rows, reading by header or by given names,
 * overwriting by sensor number, empty-file detection and a file that does not exist.
 */
using System;
using System.Data;
using System.IO;
using Xunit;
using zxUser;

namespace zxUser.Tests
{
    public class ExcelTests : IDisposable
    {
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "zxUserExcel" + Guid.NewGuid().ToString("N"));
        private readonly Excel mExcel = new Excel();

        public ExcelTests()
        {
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        [Fact]
        public void RecordFileReadsBackHeaderNamedColumnsAndRows()
        {
            string file = Path.Combine(mDir, "A001.xlsx");
            Assert.True(mExcel.EXCEL_Create(file, new[] { "传感器编号", "频率", "采集时间" }));
            Assert.True(mExcel.EXCEL_Write(file, new[] { "A001", "1500.5", "2024/01/02 03:04:05" }));
            Assert.True(mExcel.EXCEL_Write(file, new[] { "A001", "1501", "2024/01/02 04:04:05" }));
            // Null names keep the header as column names, and the values come back as the strings
            // that were written.
            DataTable table = mExcel.EXCEL_Read(file, null, null);
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("1500.5", table.Rows[0]["频率"]);
            Assert.Equal("2024/01/02 04:04:05", table.Rows[1]["采集时间"]);
            // Given names replace the header by position, so "F" names the second column.
            Assert.Equal("1501", mExcel.EXCEL_Read(file, new[] { "sn", "F", "time" }, null).Rows[1]["F"]);
        }

        [Fact]
        public void WriteExOverwritesTheRowOfAnSnAndAppendsANewOne()
        {
            string file = Path.Combine(mDir, "f0.xlsx");
            mExcel.EXCEL_Create(file, new[] { "传感器编号", "初频" });
            mExcel.EXCEL_WriteEx(file, new[] { "ab12", "1000" });
            mExcel.EXCEL_WriteEx(file, new[] { "CD34", "2000" });
            // The sensor number matches without regard to case. This row replaces ab12 in place
            // and takes the new casing; no third row is appended.
            Assert.True(mExcel.EXCEL_WriteEx(file, new[] { "AB12", "1100" }));
            DataTable table = mExcel.EXCEL_Read(file, new[] { "传感器编号", "初频" }, null);
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("AB12", table.Rows[0]["传感器编号"]);
            Assert.Equal("1100", table.Rows[0]["初频"]);
            Assert.Equal("CD34", table.Rows[1]["传感器编号"]);
        }

        [Fact]
        public void IsEmptyTellsAFileWithoutHeaderFromOneWithIt()
        {
            string empty = Path.Combine(mDir, "empty.xlsx");
            string withHead = Path.Combine(mDir, "head.xlsx");
            // A null header leaves a file that counts as empty.
            mExcel.EXCEL_Create(empty, null);
            mExcel.EXCEL_Create(withHead, new[] { "传感器编号", "初频" });
            Assert.True(mExcel.EXCEL_IsEmpty(empty));
            Assert.False(mExcel.EXCEL_IsEmpty(withHead));
        }

        [Fact]
        public void MissingFileDoesNotExistAndClosesWithoutError()
        {
            // The file name is only the extension. Closing it before it exists must not throw, and
            // a null header still creates it.
            string missing = Path.Combine(mDir, ".xlsx");
            Assert.False(mExcel.EXCEL_IsExists(missing));
            mExcel.EXCEL_Close(missing);
            Assert.True(mExcel.EXCEL_Create(missing, null));
            Assert.True(mExcel.EXCEL_IsExists(missing));
        }
    }
}
