/*
 * Runs the Main form as the application's window, with visual styles, on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace zxUser
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new Main());
        }
    }
}
