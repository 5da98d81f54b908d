/*
 * Builds a record workbook whose three rows are written out of time order, then checks that two
 * fields give their points sorted by time. It shows and refreshes each window so the paint handler
 * runs, first with data and then after the file has been overwritten with plain text.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace zxUser.Tests
{
    // 查看曲线：记录文件的字段随采集时间变化的点
    public class CurveTests
    {
        [Fact]
        public void PointsOfAFieldComeInTimeOrderAndAnUnreadableFileGivesNone()
        {
            string file = Path.Combine(Path.GetTempPath(), "zxUserCurve" + Guid.NewGuid().ToString("N") + ".xlsx");
            Excel excel = new Excel();
            excel.EXCEL_Create(file, new[] { "传感器编号", "频率", "频模", "物理量", "单位", "温度", "采集时间" });
            excel.EXCEL_Write(file, new[] { "A001", "1501", "2253", "12.5", "MPa", "21", "2024/01/03 03:04:05" });
            excel.EXCEL_Write(file, new[] { "A001", "1500.5", "2251.5", "12.25", "MPa", "20.5", "2024/01/02 03:04:05" });
            excel.EXCEL_Write(file, new[] { "A001", "1502", "2256", "13", "MPa", "22", "2024/01/04 00:00:00" });
            using (MainDriver driver = new MainDriver())
            {
                Curve curve = new Curve(driver.Main, file);
                // The second written row is the earliest, so its 12.25 comes first.
                Assert.Equal(new[] { 12.25, 12.5, 13 }, curve.CURVE_GetPoints("物理量").Select(p => p.Value));
                Assert.Equal(new[] { 20.5, 21, 22 }, curve.CURVE_GetPoints("温度").Select(p => p.Value));
                Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), curve.CURVE_GetPoints("温度")[0].Key);
                curve.Show();
                curve.Refresh();
                curve.Close();

                // Once overwritten with text, the file no longer reads as a workbook. The curve
                // must give no points, and showing it must not throw.
                File.WriteAllText(file, "not a workbook");
                Curve broken = new Curve(driver.Main, file);
                Assert.Empty(broken.CURVE_GetPoints("物理量"));
                broken.Show();
                broken.Refresh();
                broken.Close();
            }
            File.Delete(file);
        }
    }
}
