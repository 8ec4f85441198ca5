namespace Telririx.Unit.Shell.Interfaces {
	/// <summary>
	/// Gives the cabinet access to the shell and the I/O layer without depending on concrete types.
	/// </summary>
	public interface ICabinetHost {
		/// <summary>Get the shell.</summary>
		IShell Shell{get;}
		/// <summary>Get the io.</summary>
		IIO GetIO();
	}
}
