/*
 * Lighting starts and stops, and switches between in-play and attract states.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public interface ILightingController {
		bool Running {get;}

		void Start();

		void Stop();

		void SetInPlay();

		void SetInAttract();
	}
}
