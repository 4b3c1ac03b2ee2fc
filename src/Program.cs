/*
 * Starts the Windows Forms application with FormMain as the main window of a shared
 * ApplicationContext.
 */
using System;
using System.Windows.Forms;

namespace RALRAREX.DeDuplicator
{
    static class Program
    {
        /// <summary>
        /// Set once in Main, before the message loop starts.
        /// </summary>
        public static ApplicationContext context;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            context = new ApplicationContext();
            context.MainForm = new FormMain();

            Application.Run(context);
        }
    }
}
