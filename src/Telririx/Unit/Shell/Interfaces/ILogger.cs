/*
 * Opened on a host and file name, written strings, then closed.
 */
using Telririx.Utilities;

namespace Telririx.Unit.Shell.Interfaces {
	public interface ILogger {
		void Open(string host, string fileName);

		void Write(string data);

		void Close();
	}
}
