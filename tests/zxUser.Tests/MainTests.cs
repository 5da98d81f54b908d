/*
 * Checks the main window's start state, port refresh, and opening a file or the help document. It
 * also checks the prompt each job shows when something it needs is missing. MainDriver answers the
 * message boxes and keeps their texts in order in Messages.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace zxUser.Tests
{
    // 主窗口：启动、刷新串口、查看文件、使用说明，以及各项操作的提示
    public class MainTests
    {
        private static string[] Ports(MainDriver driver)
        {
            return driver.Get<ComboBox>("comNo").Items.Cast<string>().ToArray();
        }

        [Fact]
        public void StartShowsTheTitleAndTheSystemsPortsAndRefreshFindsANewOne()
        {
            using (MainDriver driver = new MainDriver())
            {
                Assert.Equal("蓝湾测控  1.4", driver.Main.Text);
                // At start the port list holds the system's port names, in the same order.
                Assert.Equal(SerialPort.GetPortNames(), Ports(driver));
                using (HandheldStandIn handheld = new HandheldStandIn("", "", "/dev/ttyUSB97"))
                {
                    driver.Click("btnComRefresh_Click");
                    Assert.Contains("/dev/ttyUSB97", Ports(driver));
                }
            }
        }

        [Fact]
        public void ViewFileAndHelpHandTheFileToTheDesktopOpener()
        {
            string dir = Path.Combine(Path.GetTempPath(), "zxUserOpen" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string log = Path.Combine(dir, "opened.txt");
            // Writes an opener script that appends its first argument to a log. Putting its
            // directory first on PATH makes the program's opener call reach this script. PATH is
            // process-wide, so finally restores it.
            File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$1\" >> " + log + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(dir, "xdg-open")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            try
            {
                using (MainDriver driver = new MainDriver())
                {
                    driver.SetText("excel_path", "/tmp/records/A001.xlsx");
                    driver.Click("btn_open_file_Click");
                    driver.WaitUntil(() => File.Exists(log));
                    driver.Click("btn_help_Click");
                    // The opener runs as a separate process, so the test waits for the second log
                    // line.
                    driver.WaitUntil(() => File.ReadAllLines(log).Length == 2);
                    // mRunDir is joined to the file name with no separator added.
                    Assert.Equal(new[] { "/tmp/records/A001.xlsx", driver.Get<string>("mRunDir") + "使用说明.pdf" }, File.ReadAllLines(log));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void EachJobTellsWhatIsMissing()
        {
            using (HandheldStandIn handheld = new HandheldStandIn())
            using (MainDriver driver = new MainDriver())
            {
                foreach (string job in new[] { "btn_update_time_Click", "btn_upload_Click", "btn_clean_Click", "btnUploadF0_Click", "btnDownloadF0_Click", "btnCleanF0_Click", "btnWrite_Click" })
                {
                    driver.Click(job);
                }
                driver.Click("btn_open_file_Click");
                driver.Click("btn_open_curve_Click");
                driver.Get<ComboBox>("comNo").SelectedIndex = -1;
                driver.Click("btnComOpen_Click");
                // Without an open port, each of the seven port jobs shows the same prompt, and
                // both file buttons ask for a record file.
                Assert.Equal(Enumerable.Repeat("请先打开串口", 7).Concat(new[] { "请先选择记录文件", "请先选择记录文件", "打开串口失败" }), driver.Messages);
                driver.Messages.Clear();

                handheld.Signal("STOP");
                driver.OpenPort(handheld.Port);
                Assert.Equal("打开串口", driver.Text("btnComOpen"));
                handheld.Signal("CONT");
                driver.OpenPort(handheld.Port);
                foreach (string job in new[] { "btn_upload_Click", "btnUploadF0_Click", "btnDownloadF0_Click", "btnWrite_Click" })
                {
                    driver.Click(job);
                }
                // The program path does not exist, so opening it fails and the button is enabled
                // again.
                driver.SetText("softFilePath", Path.Combine(handheld.Dir, "none.bin"));
                driver.Click("btnWrite_Click");
                Assert.True(driver.Get<Button>("btnWrite").Enabled);
                // Empty paths give one prompt per job, in click order: import directory, file,
                // file, program file.
                Assert.Equal(new[] { "手持机进入USB通讯模式失败", "请先选择导入目录", "请先选择文件", "请先选择文件", "请先选择程序文件", "打开程序文件失败" }, driver.Messages);
            }
        }
    }
}
