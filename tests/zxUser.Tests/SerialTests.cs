using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace zxUser.Tests
{
    // 串口上的手持机：打开/关闭串口、同步时间、导入、清空记录
    public class SerialTests
    {
        private const string Records = "sn,unit,F,M,W,T,time\n"
            + "A001,0,1500.5,2251.5,12.25,20.5,2024/01/02 03:04:05\n"
            + "B002,5,1800,3240,3.5,21,2024/01/02 03:05:00\n"
            + "A001,0,1501,2253,12.5,20.75,2024/01/03 03:04:05\n";

        [Fact]
        public void AFrameCarriesItsOwnChecksumAndTailRightAfterItsData()
        {
            Communication commu = new Communication();
            // A frame is built first, so the second frame must not depend on what that first one
            // left in mPacketBuf.
            commu.COMMU_BuildReqPacket(packetType_en.CLEAN_DATA, 0, 0, 0, null);
            int length = commu.COMMU_BuildReqPacket(packetType_en.UPDATE_TIME, 1, 2, 4, new byte[] { 1, 2, 3, 4 });
            // Each of the three numbers takes two bytes, low byte first, so 1, 2 and 4 become 1 0,
            // 2 0 and 4 0. The four data bytes and two closing bytes follow, 14 bytes in all,
            // which is the returned length.
            Assert.Equal(new byte[] { 0xAA, 0x12, 1, 0, 2, 0, 4, 0, 1, 2, 3, 4, 0xCD, 0x55 }, commu.mPacketBuf.Take(length));
        }

        [Fact]
        public void OpenEntersUsbModeAndCloseExitsIt()
        {
            using (HandheldStandIn handheld = new HandheldStandIn())
            using (MainDriver driver = new MainDriver())
            {
                driver.OpenPort(handheld.Port);
                // Opening the port sends ENTER_USB_MODE without showing any message box.
                Assert.Empty(driver.Messages);
                handheld.WaitForLine("ENTER_USB_MODE");
                Assert.Equal("关闭串口", driver.Text("btnComOpen"));
                driver.Click("btnComOpen_Click");
                handheld.WaitForLine("EXIT_USB_MODE");
                Assert.Equal("打开串口", driver.Text("btnComOpen"));
            }
        }

        [Fact]
        public void UpdateTimeSendsSecondsSince2016()
        {
            using (HandheldStandIn handheld = new HandheldStandIn())
            using (MainDriver driver = new MainDriver())
            {
                driver.OpenPort(handheld.Port);
                driver.Click("btn_update_time_Click");
                // Substring(12) skips "UPDATE_TIME" and the space after it. The sent time must be
                // within five seconds of now.
                DateTime sent = DateTime.ParseExact(handheld.WaitForLine("UPDATE_TIME").Substring(12), "yyyy/MM/dd HH:mm:ss", null);
                Assert.True(Math.Abs((DateTime.Now - sent).TotalSeconds) < 5);
                Assert.Equal(new[] { "时间同步成功" }, driver.Messages);
            }
        }

        [Fact]
        public void ImportWritesAFileASensorThenCleanLeavesNothingToImport()
        {
            using (HandheldStandIn handheld = new HandheldStandIn(Records))
            using (MainDriver driver = new MainDriver())
            {
                // The workbooks are expected at this directory plus the sensor number plus .xlsx,
                // so the trailing separator is given here.
                string dir = handheld.Dir + Path.DirectorySeparatorChar;
                driver.OpenPort(handheld.Port);
                driver.SetText("excel_dir", dir);
                driver.Click("btn_upload_Click");
                // Import runs in the background, and the state leaves its running text when the
                // import ends.
                driver.WaitUntil(() => driver.Text("upload_state") != "正在导入...");
                Assert.Equal("导入完成", driver.Text("upload_state"));
                Assert.Equal("3/3", driver.Text("upload_progress"));

                Excel excel = new Excel();
                DataTable a = excel.EXCEL_Read(dir + "A001.xlsx", null, null);
                DataTable b = excel.EXCEL_Read(dir + "B002.xlsx", null, null);
                // Unit codes from the CSV become text in the 单位 column: 0 becomes MPa for A001 and
                // 5 becomes mm for B002.
                Assert.Equal("单位", b.Columns[4].ColumnName);
                Assert.Equal(2, a.Rows.Count);
                Assert.Equal(new object[] { "A001", "1500.5", "2251.5", "12.25", "MPa", "20.5", "2024/01/02 03:04:05" }, a.Rows[0].ItemArray);
                Assert.Equal(new object[] { "A001", "1501", "2253", "12.5", "MPa", "20.75", "2024/01/03 03:04:05" }, a.Rows[1].ItemArray);
                Assert.Equal(new object[] { "B002", "1800", "3240", "3.5", "mm", "21", "2024/01/02 03:05:00" }, b.Rows[0].ItemArray);

                driver.Click("btn_clean_Click");
                handheld.WaitForLine("CLEAN_DATA");
                Assert.Equal("清空成功", driver.Text("upload_state"));
                driver.Click("btn_upload_Click");
                driver.WaitUntil(() => driver.Text("upload_state") != "正在导入...");
                Assert.Equal("导入完成", driver.Text("upload_state"));
                // After CLEAN_DATA the handheld has no records, so the import completes with 0/0.
                Assert.Equal("0/0", driver.Text("upload_progress"));
            }
        }

        [Fact]
        public void ImportFailsAfterThreeTriesWhenTheHandheldDoesNotAnswer()
        {
            using (HandheldStandIn handheld = new HandheldStandIn(Records))
            using (MainDriver driver = new MainDriver())
            {
                driver.OpenPort(handheld.Port);
                driver.SetText("excel_dir", handheld.Dir + Path.DirectorySeparatorChar);
                handheld.Signal("STOP");
                driver.Click("btn_upload_Click");
                driver.WaitUntil(() => driver.Text("upload_state") != "正在导入...");
                Assert.Equal("导入失败", driver.Text("upload_state"));
                Assert.Equal(new[] { "f0.csv", "records.csv", "ttyUSB0" }, Directory.GetFileSystemEntries(handheld.Dir).Select(Path.GetFileName).OrderBy(n => n));
            }
        }
    }
}
