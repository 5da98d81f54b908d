using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace zxUser.Tests
{
    // 启动 stubs/handheld 的手持机替身，收集它每帧打印的一行
    public sealed class HandheldStandIn : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "zxUserTest" + Guid.NewGuid().ToString("N"));
        public readonly string Port;
        private readonly Process mProcess;
        private readonly List<string> mLines = new List<string>();

        public static string RepoDir()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries until a folder holding stubs is found. Trimming the
            // trailing separator makes GetDirectoryName go up one level instead of only dropping
            // the separator.
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return dir;
        }

        // records、f0：替身的记录 CSV（sn,unit,F,M,W,T,time）与初频 CSV（sn,f0）的内容
        public HandheldStandIn(string records = "", string f0 = "", string port = null)
        {
            Directory.CreateDirectory(Dir);
            Port = port ?? Path.Combine(Dir, "ttyUSB0");
            string arguments = "--records " + File("records.csv", records) + " --f0 " + File("f0.csv", f0) + " --soft " + Path.Combine(Dir, "soft.bin");
            // -u keeps Python's output unbuffered, so each line reaches the reader as soon as it
            // is printed.
            ProcessStartInfo info = new ProcessStartInfo("python3", "-u " + Path.Combine(RepoDir(), "stubs", "handheld", "handheld.py") + " --port " + Port + " " + arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            mProcess = Process.Start(info);
            mProcess.OutputDataReceived += (s, e) => { if (e.Data != null) lock (mLines) mLines.Add(e.Data); };
            mProcess.BeginOutputReadLine();
            WaitForLine("handheld on");
        }

        public string File(string name, string text)
        {
            string path = Path.Combine(Dir, name);
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        public string[] Lines
        {
            get { lock (mLines) return mLines.ToArray(); }
        }

        public string WaitForLine(string prefix)
        {
            // Polls for about five seconds: 500 tries, 10 ms apart. The last matching line is
            // returned, which for frame lines is the most recent frame.
            for (int i = 0; i < 500; i++)
            {
                string line = Lines.LastOrDefault(l => l.StartsWith(prefix));
                if (line != null)
                {
                    return line;
                }
                Thread.Sleep(10);
            }
            throw new TimeoutException("stand-in printed no " + prefix + ": " + string.Join(" | ", Lines));
        }

        // 暂停/继续替身进程：暂停时手持机不应答
        public void Signal(string signal)
        {
            Process.Start("kill", "-" + signal + " " + mProcess.Id).WaitForExit();
        }

        public void Dispose()
        {
            if (!mProcess.HasExited)
            {
                // SIGTERM：替身自己删掉它的链接（Kill 在 Mono 下是 SIGKILL，链接会留下）
                Signal("CONT");
                Signal("TERM");
                mProcess.WaitForExit();
            }
            Directory.Delete(Dir, true);
        }
    }
}
