/*
 * Meter status codes: zero is OK, and the failure states count up from one.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public enum MeterStatusId : int {
		OK = 0,
		Missing = 1,
		Died = 2,
		Failed = 3,
	}
}
