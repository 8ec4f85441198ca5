/*
 * Short-backed IO event kinds: coin or note in and out, and Input.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public enum IOEventType : short {
		CoinIn = 0,
		CoinOut = 1,
		NoteIn = 2,
		NoteOut = 3,
		Input = 4,
    }
}
