/*
 * Creates the main window as the program does and calls its private fields and handlers by name
 * through reflection, as a user's clicks would. A UI timer answers every message box with Answer
 * and records its text in Messages. The timer ticks only while messages are pumped, which happens
 * inside a modal message box or in WaitUntil.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace zxUser.Tests
{
    // 按程序自己的方式创建 Main，并像用户一样调用它的按钮处理函数；自动回答弹出的 MessageBox
    public sealed class MainDriver : IDisposable
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        public readonly Main Main = new Main();
        public readonly List<string> Messages = new List<string>();
        public DialogResult Answer = DialogResult.Yes;
        private readonly System.Windows.Forms.Timer mAnswerTimer = new System.Windows.Forms.Timer();

        public MainDriver()
        {
            // The timer is stopped before the window is shown, so the version check runs only when
            // a test calls its tick handler.
            Get<System.Windows.Forms.Timer>("timerCheckVer").Stop();
            Main.Show();
            mAnswerTimer.Interval = 50;
            mAnswerTimer.Tick += AnswerMessageBoxes;
            mAnswerTimer.Start();
        }

        // Mono 的 MessageBox 是一个内部的 MessageBoxForm，文字在 msgbox_text 字段
        private void AnswerMessageBoxes(object sender, EventArgs e)
        {
            // ToList takes a snapshot, because answering a box closes it and changes
            // Application.OpenForms during the loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                FieldInfo text = form.GetType().GetField("msgbox_text", Any);
                // Only visible, unanswered boxes are taken, so each message is recorded once.
                if (text != null && form.Visible && form.DialogResult == DialogResult.None)
                {
                    Messages.Add((string)text.GetValue(form));
                    form.DialogResult = Answer;
                }
            }
        }

        public T Get<T>(string name)
        {
            return (T)typeof(Main).GetField(name, Any).GetValue(Main);
        }

        public string Text(string control)
        {
            return Get<Control>(control).Text;
        }

        public void SetText(string control, string text)
        {
            Get<Control>(control).Text = text;
        }

        public object Call(string method, params object[] args)
        {
            return typeof(Main).GetMethod(method, Any).Invoke(Main, args);
        }

        public void Click(string handler)
        {
            Call(handler, null, EventArgs.Empty);
        }

        public void OpenPort(string port)
        {
            ComboBox comNo = Get<ComboBox>("comNo");
            comNo.Items.Add(port);
            comNo.SelectedItem = port;
            Click("btnComOpen_Click");
        }

        // 处理界面消息直到条件成立
        public void WaitUntil(Func<bool> condition, int timeoutMs = 15000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                // The test runs on the UI thread, so DoEvents lets timers and queued UI work run
                // while the test waits.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            mAnswerTimer.Stop();
            Call("UART_Close");
            Main.Hide();
        }
    }
}
