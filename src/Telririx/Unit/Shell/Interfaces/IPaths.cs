// IPaths.cs
//
namespace Telririx.Unit.Shell.Interfaces {
	/// <summary>
	/// Interface for paths
	/// </summary>
	public interface IPaths {
		/// <summary>
		/// Root folders for the shell's variable data, the game variables and the blackbox data.
		/// </summary>
		string ShellVarsRoot {get;} 
		string VarsRoot {get;} 
		string BbmRoot {get;} 
	}
}
