/*
 * A collector mode supplies a Windows Forms UserControl and an Initialize, Start, End, Dispose
 * lifecycle. Its host hands over the IO, cabinet, shell, media player and blackbox, and can switch
 * to another mode.
 */
namespace Telririx.Unit.Shell.Interfaces {
	using Telririx.Utilities;
	using System.Windows.Forms;

	public interface ICollectorMode {
		void Initialize();

		void Dispose();

		ICollectorModeHost Host {get; set;}

		UserControl UCMain {get;}

		void Start();

		void End();
	}

    /// <summary>
    /// A collector mode host
    /// </summary>
	public interface ICollectorModeHost {
		void ChangeMode(ModeSetting newMode);

		IIO GetIO();

		ICabinet GetCabinet();

		IShell Shell {get;}

		IMediaPlayer GetMediaPlayer();

		IBlackbox GetBlackbox();
    }
}
