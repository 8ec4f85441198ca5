using ICSharpCode.SharpZipLib.Core;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Defines possible modes for the base storage class.
	/// </summary>
	public enum FileUpdateMode
	{
		/// <summary>
		/// Perform direct incremental updates to zip files.
		/// </summary>
		/// <remarks>This is less safe since any errors will leave the
		/// zip file in an inconsistent state.</remarks>
		Direct = 1,
		/// <summary>
		/// Perform all updates in a temporary file ensuring the
		/// original file is unaltered until successful.
		/// </summary>
		Safe = 0
	}
}
