// 替身：升级程序 upgrade.exe，打印启动它的参数后退出
using System;

static class Program
{
    static void Main(string[] args)
    {
        Console.WriteLine(string.Join(" ", args));
    }
}
