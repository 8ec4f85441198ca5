namespace Telririx.Unit.Shell.Interfaces {
	/// <summary>
	/// CcTalk interfacer interface.
	/// </summary>
	public interface ICctalkInterfacer : IInterfacer {
		/// <summary>
		/// Read the moeny bus.
		/// </summary>
		/// <returns> The bus </returns>
		System.IntPtr GetBus();
	}
}
