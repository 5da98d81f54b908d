using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace zxUser.Tests
{
    // 传感器初频（上传到电脑、下载到手持机、清空初频）与升级（写入）
    public class F0AndUpgradeTests
    {
        private static readonly string[] F0Head = { "传感器编号", "初频" };

        private static string[][] ReadF0(string file)
        {
            // Reads with the two fixed names and checks that the table has exactly those columns.
            // It then returns each row as a pair of strings.
            DataTable table = new Excel().EXCEL_Read(file, F0Head, null);
            Assert.Equal(F0Head, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            return table.Rows.Cast<DataRow>().Select(r => new[] { (string)r[0], (string)r[1] }).ToArray();
        }

        private static void RunF0(MainDriver driver, string handler, string endState)
        {
            driver.Click(handler);
            // btnUploadF0 becoming enabled again is taken as the end of any of the three
            // initial-frequency jobs, not only the upload.
            driver.WaitUntil(() => driver.Get<System.Windows.Forms.Button>("btnUploadF0").Enabled);
            Assert.Equal(endState, driver.Text("f0_state"));
        }

        [Fact]
        public void UploadWritesARowASensorAndOverwritesTheSameSnNextTime()
        {
            using (HandheldStandIn handheld = new HandheldStandIn("", "A001,1500.5\nB002,1800.25\n"))
            using (MainDriver driver = new MainDriver())
            {
                string file = Path.Combine(handheld.Dir, "f0.xlsx");
                driver.OpenPort(handheld.Port);
                driver.SetText("f0_file", file);
                RunF0(driver, "btnUploadF0_Click", "上传完成");
                Assert.Equal(new[] { new[] { "A001", "1500.5" }, new[] { "B002", "1800.25" } }, ReadF0(file));

                // Sets A001's value to 1 through a lowercase sensor number. The next upload must
                // restore 1500.5 in the same row rather than add a row.
                new Excel().EXCEL_WriteEx(file, new[] { "a001", "1" });
                RunF0(driver, "btnUploadF0_Click", "上传完成");
                Assert.Equal(new[] { new[] { "A001", "1500.5" }, new[] { "B002", "1800.25" } }, ReadF0(file));
                Assert.Equal("2/2", driver.Text("f0_progress"));
            }
        }

        [Fact]
        public void DownloadSetsTheHandheldsF0AndCleanEmptiesThem()
        {
            using (HandheldStandIn handheld = new HandheldStandIn())
            using (MainDriver driver = new MainDriver())
            {
                string[][] sensors = { new[] { "C001", "1200.5" }, new[] { "C002", "1300" }, new[] { "C003", "1400.75" } };
                string source = Path.Combine(handheld.Dir, "source.xlsx");
                Excel excel = new Excel();
                excel.EXCEL_Create(source, F0Head);
                foreach (string[] sensor in sensors)
                {
                    excel.EXCEL_Write(source, sensor);
                }
                driver.OpenPort(handheld.Port);
                driver.SetText("f0_file", source);
                RunF0(driver, "btnDownloadF0_Click", "下载完成");
                Assert.Equal("SET_SENSOR_F0 3/3 C003 1400.75", handheld.WaitForLine("SET_SENSOR_F0 3/3"));

                string back = Path.Combine(handheld.Dir, "back.xlsx");
                driver.SetText("f0_file", back);
                RunF0(driver, "btnUploadF0_Click", "上传完成");
                // Uploading into a new file reads the three downloaded sensors back in order.
                Assert.Equal(sensors, ReadF0(back));

                driver.Click("btnCleanF0_Click");
                handheld.WaitForLine("CLEAN_SENSOR_F0");
                Assert.Equal("清空成功", driver.Text("f0_state"));
                driver.SetText("f0_file", Path.Combine(handheld.Dir, "none.xlsx"));
                RunF0(driver, "btnUploadF0_Click", "上传完成");
                // After clearing, the upload finds no sensors, reports 0/0 and writes no file.
                // Downloading from that missing file then fails.
                Assert.Equal("0/0", driver.Text("f0_progress"));
                Assert.False(File.Exists(Path.Combine(handheld.Dir, "none.xlsx")));
                RunF0(driver, "btnDownloadF0_Click", "下载失败");

                // The fourth row has an empty frequency. The download stops there with three of
                // four sent.
                excel.EXCEL_Write(source, new[] { "C004", "" });
                driver.SetText("f0_file", source);
                RunF0(driver, "btnDownloadF0_Click", "下载失败");
                Assert.Equal("3/4", driver.Text("f0_progress"));
            }
        }

        [Fact]
        public void WriteSendsTheProgramIn1024ByteFrames()
        {
            using (HandheldStandIn handheld = new HandheldStandIn())
            using (MainDriver driver = new MainDriver())
            {
                byte[] program = new byte[2560];
                new Random(7).NextBytes(program);
                string bin = handheld.File("app.bin", "");
                File.WriteAllBytes(bin, program);
                driver.OpenPort(handheld.Port);
                driver.SetText("softFilePath", bin);
                driver.Click("btnWrite_Click");
                driver.WaitUntil(() => driver.Get<System.Windows.Forms.Button>("btnWrite").Enabled);
                Assert.Equal("2560/2560", driver.Text("processPercent"));
                Assert.Equal("SET_SOFT 3/3 512 bytes", handheld.WaitForLine("SET_SOFT 3/3"));
                Assert.Equal(program, File.ReadAllBytes(Path.Combine(handheld.Dir, "soft.bin")));
            }
        }
    }
}
