/*
 * Load and Save work under a subfolder through callbacks: Load gives file names to validate and
 * load delegates and returns a long, and Save gives file names to a save delegate.
 */
using System;
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace Telririx.Unit.Shell.Interfaces {
	public delegate bool ValidateNvrDelegate(String fileName);
	public delegate bool LoadNvrDelegate(String fileName);
	public delegate void SaveNvrDelegate(String fileName);

	public interface INvrStore {
		long Load(string subFolder, ValidateNvrDelegate validateNvrDelegate, LoadNvrDelegate loadNvrDelegate);

		void Save(string subFolder, SaveNvrDelegate saveNvrDelegate);
	}
}
