/*
 * Downloads one file by appending a name to a base URL and saving it under the run directory,
 * reporting any failure as false.
 */
using System;
using System.Net;

namespace zxUser
{
    // 从升级服务器下载文件到程序目录
    public class Upgrade
    {
        private string mRunDir;

        public Upgrade(string runDir)
        {
            mRunDir = runDir;
        }

        // 下载 url + fileName，另存为 runDir + saveName，失败返回 false
        public bool downloadFile(string url, string fileName, string saveName)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    // This is plain concatenation, so url and mRunDir must already end with their
                    // separators.
                    client.DownloadFile(url + fileName, mRunDir + saveName);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
