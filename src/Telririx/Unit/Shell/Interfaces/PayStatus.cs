/*
 * Only PAY_ONGOING (0) and PAY_FINISHED (1) are non-negative; failures, INITIALISING and MISSING
 * are all negative.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public enum PayStatus :int {
		PAY_ONGOING = 0,
		PAY_FINISHED = 1,
		PAY_EMPTY = -1,
		PAY_JAMMED = -2,
		PAY_US = -3,
		PAY_FRAUD = -4,
		PAY_FAILED_BLOCKED = -5,
		PAY_NO_HOPPER = -6,
		PAY_INHIBITED = -7,
		PAY_SECURITY_FAIL = -8,
		PAY_HOPPER_RESET = -9,
		PAY_NOT_EXACT = -10,
		PAY_GHOST = -11,
		INITIALISING = -12,
		MISSING = -13,
	}
}
