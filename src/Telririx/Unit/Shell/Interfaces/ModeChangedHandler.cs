/*
 * Mode delegates carry a ModeSetting, an error description, or a description with its Exception;
 * IMode raises the ended, error and exception delegates.
 */
using System;

namespace Telririx.Unit.Shell.Interfaces {
	public delegate void ModeChangedHandler(object sender, ModeSetting mode);

	public delegate void ModeEndedHandler(object sender, ModeSetting mode);

	public delegate void ModeErrorHandler(object sender, String description);

	public delegate void ModeExceptionHandler (object sender, String description, Exception ex);

	/// <summary>
	/// Short-backed, and UNKNOWN is zero, so a default-initialised ModeSetting reads as UNKNOWN.
	/// </summary>
	public enum ModeSetting : short {
		UNKNOWN = 0,
		NONE = 1,
		BOOT = 2,
		EXIT = 3,
		LIVE = 4,
		DEMO = 5,
		SERVICEDOOROPEN = 6,
		SERVICELOGIN = 7,
		CASHDOOROPEN = 8,
		SERVICE = 9,
		MANAGER = 10,
		COLLECTORLOGIN = 11,
		COLLECTOR = 12,
		ERROR = 13,
		MATCHINPUTS = 14,
		IOU = 15,
		HANDPAY = 16,
		DEBOUNCE = 17,
    }
}
