using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Bits.Tests
{
    /// <summary>
    /// A copy of the built program in a folder of its own, started by the README's start command
    /// with its own application data, UIF stand-in folder and port.
    /// </summary>
    public class BitsRun : IDisposable
    {
        static readonly string Repo = FindRepo(AppDomain.CurrentDomain.BaseDirectory);
        public readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "bits-run-" + Guid.NewGuid().ToString("N"))).FullName;
        public string Bin => Path.Combine(Folder, "bin");
        public string Uif => Path.Combine(Folder, "uif");
        public string AppData => Path.Combine(Folder, "config");
        public string BitsRoot => Path.Combine(AppData, "Telririx", "Bits");
        public string Log => File.Exists(Path.Combine(Bin, "bits.log")) ? File.ReadAllText(Path.Combine(Bin, "bits.log")) : "";
        public readonly int Port;
        public string Display;

        public BitsRun()
        {
            Directory.CreateDirectory(Bin);
            Directory.CreateDirectory(Uif);
            foreach (string file in Directory.GetFiles(Path.Combine(Repo, "src", "Bits", "bin", "Release", "net48")))
            {
                if (file.EndsWith(".exe") || file.EndsWith(".dll") || file.EndsWith(".config"))
                    File.Copy(file, Path.Combine(Bin, Path.GetFileName(file)));
            }
            Port = FreePort();
        }

        /// <summary>
        /// A loopback port that nothing listens on now.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static string FindRepo(string folder)
        {
            while (!File.Exists(Path.Combine(folder, "start.sh")))
                folder = Path.GetDirectoryName(folder.TrimEnd('/'));
            return folder;
        }

        public string Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Runs start.sh with the arguments and returns Bits's exit code, or null when it is still
        /// running once done() holds or the time is up; then the whole run is ended.
        /// </summary>
        public int? Start(string arguments, Func<bool> done = null, int seconds = 60)
        {
            var info = new ProcessStartInfo("setsid", "bash " + Path.Combine(Repo, "start.sh") + " " + arguments) { UseShellExecute = false };
            info.EnvironmentVariables["BITS_BIN"] = Bin;
            info.EnvironmentVariables["UIF_PORT"] = Port.ToString();
            info.EnvironmentVariables["UIF_FOLDER"] = Uif;
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = AppData;
            if (Display != null)
                info.EnvironmentVariables["DISPLAY"] = Display;
            using (Process process = Process.Start(info))
            {
                DateTime end = DateTime.Now.AddSeconds(seconds);
                while (!process.WaitForExit(200))
                {
                    if (DateTime.Now > end || (done != null && done()))
                    {
                        Thread.Sleep(500);
                        Process.Start("kill", "-TERM -- -" + process.Id).WaitForExit();
                        process.WaitForExit();
                        return null;
                    }
                }
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Runs a command on this run's display and returns what it printed.
        /// </summary>
        public string Command(string file, string arguments)
        {
            var info = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            if (Display != null)
                info.EnvironmentVariables["DISPLAY"] = Display;
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Trim();
            }
        }

        /// <summary>
        /// The open handles on the file of every process here, one a line, or "" when none.
        /// </summary>
        public string Holders(string path)
        {
            return Command("sh", "-c \"find /proc/[0-9]*/fd -lname '" + path + "' 2>/dev/null\"");
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
