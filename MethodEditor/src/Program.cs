/*
 * Turns on visual styles and GDI text rendering for new controls, then runs FormMain on this STA
 * thread until that window closes.
 */
using System;
using System.Windows.Forms;

namespace MethodEditor
{
    internal static class Program
    {
        /// <summary>
        /// Starts the editor's main window.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }
    }
}
