/*
 * Runs Form1 in a Windows Forms message loop, passing it the first command-line argument or an
 * empty string.
 */
using System;
using System.Windows.Forms;

namespace NetworkInstall
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1(args.Length > 0 ? args[0] : ""));
        }
    }
}
