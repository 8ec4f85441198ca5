/*
 * Declares a parameterless handler for notice that content has changed.
 */
namespace Telririx.Unit.Shell.Interfaces
{
    public delegate void ContentChangedHandler();
}
