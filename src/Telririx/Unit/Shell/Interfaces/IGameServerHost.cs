namespace Telririx.Unit.Shell.Interfaces {
	/// <summary>
	/// IGameServerHost.
	/// </summary>
	public interface IGameServerHost	{
		/// <summary>Shell instance</summary>
		IShell Shell {get;}

		/// <summary>
		/// Forwards to the game server instance so modes do not need to hold it.
		/// </summary>
		void SendTerm(string appId);

		void SendActivate(bool touched);

		void SendProperty(string sessionId, string propertyName, string value);

        /// <summary>The parent game server instance</summary>
        IGameServer Instance { get; }

        /// <summary>
        /// Loads an extra handler assembly from the file.
        /// </summary>
        void LoadPlugin(string fileName);
    }
}
