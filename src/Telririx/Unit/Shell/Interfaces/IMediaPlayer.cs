/*
 * Volume read and set as an int, plus test audio that can loop.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public interface IMediaPlayer {
		int GetVolume();

		void SetVolume(int volume);

		void PlayTestAudio(bool loop);

		void StopAudio();
	}
}
