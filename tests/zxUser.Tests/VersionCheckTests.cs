using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;

namespace zxUser.Tests
{
    // 启动后的版本检查：从升级服务器（updates.example 指向 127.0.0.1:80）下载 config.ini 与 upgrade.exe
    public sealed class VersionCheckTests : IDisposable
    {
        private readonly string mRunDir = Path.Combine(Path.GetTempPath(), "zxUserRun" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly string mServerDir = Path.Combine(Path.GetTempPath(), "zxUserServer" + Guid.NewGuid().ToString("N"));
        private readonly FieldInfo mRunDirField = typeof(Main).GetField("mRunDir", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly string mOldRunDir;
        private Process mServer;

        public VersionCheckTests()
        {
            Directory.CreateDirectory(mRunDir);
            Directory.CreateDirectory(Path.Combine(mServerDir, "pcTools", "zxUser"));
            Directory.CreateDirectory(Path.Combine(mServerDir, "pcTools", "upgrade"));
            File.WriteAllText(Path.Combine(mServerDir, "pcTools", "upgrade", "upgrade.exe"), "new upgrade");
            mOldRunDir = (string)mRunDirField.GetValue(null);
            // mRunDir is static, so the old value is kept and put back in Dispose. MainDriver's
            // assembly setting turns off parallel tests, so no other test sees the swap.
            mRunDirField.SetValue(null, mRunDir);
        }

        public void Dispose()
        {
            mRunDirField.SetValue(null, mOldRunDir);
            if (mServer != null)
            {
                mServer.Kill();
                mServer.WaitForExit();
            }
            Directory.Delete(mRunDir, true);
            Directory.Delete(mServerDir, true);
        }

        private static string Ini(int app, int upgrade, string name)
        {
            return "[VERSION]\nAppVerCode=" + app + "\nUpgradeVerCode=" + upgrade + "\nUpgradeVerName=" + name + "\n";
        }

        private void Serve(string configIni)
        {
            File.WriteAllText(Path.Combine(mServerDir, "pcTools", "zxUser", "config.ini"), configIni);
            ProcessStartInfo info = new ProcessStartInfo("python3", "-m http.server 80 --bind 127.0.0.1 --directory " + mServerDir);
            info.UseShellExecute = false;
            // Standard error is redirected to keep the server's request log out of the test
            // output.
            info.RedirectStandardError = true;
            mServer = Process.Start(info);
            // Waits up to 100 tries, 50 ms apart, for the port to accept a connection. If it never
            // does, the test goes on and the check finds no server.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", 80).Close();
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(50);
                }
            }
        }

        private MainDriver CheckVersion(System.Windows.Forms.DialogResult answer)
        {
            MainDriver driver = new MainDriver();
            driver.Answer = answer;
            // MainDriver stopped the timer, so the check runs once, here.
            driver.Click("timerCheckVer_Tick");
            return driver;
        }

        [Fact]
        public void FirstRunTakesTheDownloadedConfig()
        {
            Serve(Ini(14, 1, "1.0"));
            using (MainDriver driver = CheckVersion(System.Windows.Forms.DialogResult.Yes))
            {
                // Without a local config.ini, the downloaded one is saved unchanged. No
                // upgrade.exe is fetched and no question is asked.
                Assert.Equal(Ini(14, 1, "1.0"), File.ReadAllText(mRunDir + "config.ini"));
                Assert.False(File.Exists(mRunDir + "upgrade.exe"));
                Assert.Empty(driver.Messages);
            }
        }

        [Fact]
        public void NewerUpgradeIsFetchedAndNewerAppAsksBeforeUpgrading()
        {
            File.WriteAllText(mRunDir + "config.ini", Ini(14, 1, "1.0"));
            Serve(Ini(15, 2, "2.0"));
            using (MainDriver driver = CheckVersion(System.Windows.Forms.DialogResult.No))
            {
                // The server's upgrade code 2 beats the local 1, so upgrade.exe is downloaded and
                // the local upgrade code and name are updated. The app code stays 14 although the
                // server has 15, and because 15 is higher the user is asked.
                Assert.Equal("new upgrade", File.ReadAllText(mRunDir + "upgrade.exe"));
                Assert.Equal(Ini(14, 2, "2.0"), File.ReadAllText(mRunDir + "config.ini"));
                Assert.Equal(new[] { "发现新版本，是否立即升级？" }, driver.Messages);
            }
        }

        [Fact]
        public void AMissingLocalVersionCountsAsZeroAndAFailedUpgradeDownloadKeepsTheOldUpgradeVersion()
        {
            File.Delete(Path.Combine(mServerDir, "pcTools", "upgrade", "upgrade.exe"));
            // The AppVerCode key is missing, so it counts as 0 and the server's 14 is newer, which
            // brings the question. upgrade.exe was removed from the server, so the download fails
            // and config.ini stays byte for byte as it was.
            File.WriteAllText(mRunDir + "config.ini", "[VERSION]\nUpgradeVerCode=1\nUpgradeVerName=1.0\n");
            Serve(Ini(14, 2, "2.0"));
            using (MainDriver driver = CheckVersion(System.Windows.Forms.DialogResult.No))
            {
                Assert.Equal("[VERSION]\nUpgradeVerCode=1\nUpgradeVerName=1.0\n", File.ReadAllText(mRunDir + "config.ini"));
                Assert.False(File.Exists(mRunDir + "upgrade.exe"));
                Assert.Equal(new[] { "发现新版本，是否立即升级？" }, driver.Messages);
            }
        }

        [Fact]
        public void NoServerLeavesEverythingAsItWas()
        {
            File.WriteAllText(mRunDir + "config.ini", Ini(14, 1, "1.0"));
            using (MainDriver driver = CheckVersion(System.Windows.Forms.DialogResult.Yes))
            {
                // With no server, the run folder keeps only its config.ini, unchanged.
                Assert.Equal(new[] { "config.ini" }, Array.ConvertAll(Directory.GetFiles(mRunDir), Path.GetFileName));
                Assert.Equal(Ini(14, 1, "1.0"), File.ReadAllText(mRunDir + "config.ini"));
                Assert.Empty(driver.Messages);
            }
        }

        [Fact]
        public void IniGivesTheDefaultForAMissingKeyAndReadsBackWhatWasWritten()
        {
            using (MainDriver driver = new MainDriver())
            {
                string file = mRunDir + "t.ini";
                StringBuilder buf = new StringBuilder(20);
                // GetPrivateProfileString is a private static method of Main with six parameters.
                // With no file it copies the default and returns its length, which is 3 for abc.
                MethodInfo read = typeof(Main).GetMethod("GetPrivateProfileString", BindingFlags.NonPublic | BindingFlags.Static, null,
                    new[] { typeof(string), typeof(string), typeof(string), typeof(StringBuilder), typeof(int), typeof(string) }, null);
                Assert.Equal(3, read.Invoke(null, new object[] { "VERSION", "AppVerCode", "abc", buf, 20, file }));
                Assert.Equal("abc", buf.ToString());
                driver.Call("writeIntValue", "VERSION", "AppVerCode", 14, file);
                driver.Call("writeStringValue", "OTHER", "Name", "x", file);
                driver.Call("writeIntValue", "VERSION", "UpgradeVerCode", 2, file);
                // Section and key names match without regard to case. This call replaces
                // AppVerCode in place with the new casing, as the final file text shows.
                driver.Call("writeIntValue", "version", "appvercode", 15, file);
                Assert.Equal(15, driver.Call("readIntValue", "VERSION", "AppVerCode", file));
                Assert.Equal("x", driver.Call("readStringValue", "OTHER", "Name", file));
                // A new key goes to the end of its section, and a new section to the end of the
                // file.
                Assert.Equal("[VERSION]\nappvercode=15\nUpgradeVerCode=2\n[OTHER]\nName=x\n", File.ReadAllText(file));
            }
        }
    }
}
