using Telririx.Unit.Library;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Bits
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The working directory is set to the executable's folder so the log below, and any
            // relative path, resolves beside the executable however the process is started.
            string executablePath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
            Directory.SetCurrentDirectory(executablePath);

            // The logger is created before the handlers are hooked up, because both handlers write
            // to it.
            Global.Logger = new Logger();
            Global.Logger.Open(null, Path.Combine(Environment.CurrentDirectory, "bits.log"));
            Global.Logger.Write(Environment.NewLine);

            // These handlers only log. They do not end the process or change the exit code.
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            try
            {
                Application.Run(new MainForm());
            }
            catch (Exception ex)
            {
                Global.Logger.Write(string.Format("Exception in Application.Run: {0}, {1}", ex.Message, ex.StackTrace));
            }

            // If the exit code has not been set, set to -1.
            if (Environment.ExitCode == 0)
            {
                Environment.ExitCode = -1;
            }
        }

        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            Global.Logger.Write("Unhandled Application_ThreadException: " + e.Exception.Message + " - " + e.Exception.StackTrace);
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Global.Logger.Write("Unhandled CurrentDomain_UnhandledException: " + e.ExceptionObject.ToString());
        }
    }
}
