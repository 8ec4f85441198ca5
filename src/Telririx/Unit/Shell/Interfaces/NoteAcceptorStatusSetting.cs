/*
 * OK is 1 and INITIALISING 0; every other state is negative, so a value below zero marks a
 * failure.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public enum NoteAcceptorStatusSetting : int {
		OK = 1,
		INITIALISING = 0,
		MISSING = -1,
		DEAD = -2,
		DISABLED = -3,
		INHIBITED = -4,
		FRAUD = -5,
		BUSY = -6,
		FAULT = -7,
		UNKNOWN = -8,
    }
}
