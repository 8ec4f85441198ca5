/*
 * Controller contract: end into a new ModeSetting, expose the shell, switch views by name.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public interface IController {
		void End(ModeSetting newMode);
		
		IShell Shell {get;}

		void ChangeView(string view, object target);
	}
}
