/*
 * A disposable mode, initialized with the shell, started, and ended into the next ModeSetting,
 * with ended, error and exception events.
 */
namespace Telririx.Unit.Shell.Interfaces {
	using System;

	public interface IMode : IDisposable {
		event ModeEndedHandler ModeEnded;

		event ModeErrorHandler ModeError;

		event ModeExceptionHandler ModeException;

		void Initialize(IShell shell);		

		void Start();

		void End(ModeSetting newMode);

		IShell Shell {get;}

		void ChangeView(string view, object target);
	}
}
