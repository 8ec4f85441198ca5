/*
 * A module starts against an untyped target object, then ends.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public interface IModule {
		void Start(object target);

		void End();
	}
}
