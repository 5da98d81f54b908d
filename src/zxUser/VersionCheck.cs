/*
 * Runs a one-time update check. The first timer tick downloads the remote config as config_.ini
 * and compares its version codes with the local config.ini, read through the kernel32 INI
 * functions. If the upgrader's code is newer, it downloads the upgrader and records the new code.
 * If the application's code is newer and the user agrees, it starts the upgrader and exits.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;

namespace zxUser
{
    public partial class Main : Form
    {
        const string INI_VER_SECTION = "VERSION";           // INI配置文件的节名称
        const string APP_VERCODE_KEY = "AppVerCode";        // 应用版本代码键名称
        const string UPGRADE_VERCODE_KEY = "UpgradeVerCode";// 升级工具版本代码键名称
        const string UPGRADE_VERNAME_KEY = "UpgradeVerName";// 升级工具版本名称键名称

        /// <summary>
        /// These bind to kernel32 profile functions, so reading and writing the version codes
        /// depends on the Windows INI API.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string defVal, StringBuilder retVal, int size, string filePath);
        // 申明重载函数，以byte[]接收结果
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string defVal, byte[] retVal, int size, string filePath);

        /* 开始升级进程 */
        private void StartUpgradeProcess()
        {
            //传参1：最新应用程序地址
            //传参2：旧的应用程序的名称（用于关闭进程）
            //传参3：旧的配置文件名称
            //传参4：旧的配置文件另存为新名称
            string argString = DownloadUrl + "|" + appFileName + "|" + iniFileName + "|" + "config_.ini";
            // Starts the upgrader from the run directory with the '|'-joined arguments, then
            // MainExit ends this process.
            System.Diagnostics.Process.Start(mRunDir + UpgradeExeName, argString);
            // 不调用this.Close() 或 TerminateProcess(getpeocessid()) 是无法退出应用程序的
            MainExit();
        }

        private void timerCheckVer_Tick(object sender, EventArgs e)
        {
            // 防止反复通知
            timerCheckVer.Stop();
            // The timer has already been stopped, so this check runs once even though the
            // downloads and the message box below block the UI thread. Everything that follows
            // runs only when the config download reports success.
            if(mUpgrade.downloadFile(DownloadUrl, iniFileName, "config_.ini"))
            {
                // 如果不存在，那么直接用新的文件覆盖
                if (!File.Exists(mRunDir + iniFileName))
                {
                    // Copying the downloaded config makes the local and remote codes equal, so a
                    // first run without config.ini triggers no upgrade.
                    File.Copy(mRunDir + "config_.ini", mRunDir + iniFileName, true);
                }
                // 比较升级程序是否有新版本，如果有就升级
                int LocalUpgradeVerCode = readIntValue(INI_VER_SECTION, UPGRADE_VERCODE_KEY, mRunDir + iniFileName);          // 这是本地文件的升级程序版本号
                int NewUpgradeVerCode = readIntValue(INI_VER_SECTION, UPGRADE_VERCODE_KEY, mRunDir + "config_.ini");          // 这是最新的升级程序版本号
                // Codes are compared as integers; a missing or non-numeric key reads as 0, so a
                // missing local code makes any positive remote code newer.
                if (LocalUpgradeVerCode < NewUpgradeVerCode)
                {
                    // 如果升级程序版本号不一致就下载升级程序，然后覆盖掉本地的升级程序
                    if (mUpgrade.downloadFile(VersionUrl, UpgradeExeName, UpgradeExeName))
                    {
                        // 下载成功后才将该版本写到本地文件中
                        writeIntValue(INI_VER_SECTION, UPGRADE_VERCODE_KEY, NewUpgradeVerCode, mRunDir + iniFileName);
                        // The version name is copied from the downloaded config; readStringValue
                        // returns at most 19 characters.
                        writeStringValue(INI_VER_SECTION, UPGRADE_VERNAME_KEY, readStringValue(INI_VER_SECTION, UPGRADE_VERNAME_KEY, mRunDir + "config_.ini"), mRunDir + iniFileName);
                    }
                }
                // 比较应用程序是否有新版本，如果有则升级
                int LocalVerCode = readIntValue(INI_VER_SECTION, APP_VERCODE_KEY, mRunDir + iniFileName);                     // 这是本地文件的版本号
                int NewVerCode = readIntValue(INI_VER_SECTION, APP_VERCODE_KEY, mRunDir + "config_.ini");                     // 这是最新的应用程序版本号
                if (LocalVerCode < NewVerCode)
                {
                    if (DialogResult.Yes == MessageBox.Show("发现新版本，是否立即升级？", "询问", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        // 通知用户是否需要升级，如果升级则调用升级程序
                        StartUpgradeProcess();
                    }
                }
            }
        }

        // 读INI文件获取int数值
        private int readIntValue(string section, string key, string filePath)
        {
            // 声明一个缓冲区
            StringBuilder buf = new StringBuilder(20);
            // A 20-character buffer takes at most 19 characters. A missing key yields an empty
            // string, and TryParse leaves value at 0 for it or for text such as "12a".
            GetPrivateProfileString(section, key, "", buf, 20, filePath);
            // 没有该键或不是数字时为 0
            int value;
            int.TryParse(buf.ToString(), out value);
            return value;
        }

        // 写Int类型INI文件
        private void writeIntValue(string section, string key, int value, string filePath)
        {
            WritePrivateProfileString(section, key, value.ToString(), filePath);
        }

        // 读INI文件字符串类型
        private string readStringValue(string section, string key, string filePath)
        {
            // 声明一个缓冲区
            StringBuilder buf = new StringBuilder(20);
            // The same 20-character buffer, so longer values come back cut to 19 characters.
            GetPrivateProfileString(section, key, "", buf, 20, filePath);
            return buf.ToString();
        }

        // 写字符串类型INI文件
        private void writeStringValue(string section, string key, string value, string filePath)
        {
            WritePrivateProfileString(section, key, value, filePath);
        }
    }
}
