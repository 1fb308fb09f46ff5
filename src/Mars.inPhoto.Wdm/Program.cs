using System;
using System.Windows.Forms;
using Mars.inPhoto.Core;

namespace Mars.inPhoto.Wdm
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // Both must be set before any window is created, so they come before the application
            // runs.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            new WdmApplication().Run<Bootstrapper>(args);
        }
    }
}
