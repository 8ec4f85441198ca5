using System;
using System.IO;

namespace Telririx.Unit.Library
{
    /// <summary>
    /// Appends timestamped lines to a log file: a local file when host is null, otherwise the file
    /// on that host's share.
    /// </summary>
    public class Logger
    {
        private readonly object _lock = new object();
        private string _fileName;

        public void Open(string host, string fileName)
        {
            _fileName = host == null ? fileName : @"\\" + host + @"\" + fileName;
        }

        public void Write(string text)
        {
            lock (_lock)
            {
                if (_fileName != null)
                    File.AppendAllText(_fileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text + Environment.NewLine);
            }
        }

        public void Close()
        {
            _fileName = null;
        }
    }
}
