namespace Telririx.Unit.Shell.Interfaces
{
    /// <summary>
    /// Registration Manager handles registration of this EBox with the portal.
    /// </summary>
    public interface IRegistrationManager
    {
        /// <summary>
        /// Is this unit registered
        /// </summary>
        bool IsRegistered { get; }

        /// <summary>
        /// Register this unit
        /// </summary>
        RegistrationResult Register(string username, string password, string platformID, string terminalReference);

        /// <summary>
        /// Get the current registration information
        /// </summary>
        Registration CurrentRegistration { get; }
    }
}
