/*
 * Input change delegate and a short-backed input status in which zero means Unknown.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public delegate void InputChangedHandler(object sender, InputChangedEventArgs args);

	 public enum InputStatus : short {
		Unknown = 0,
		Open = 1,
		Closed= 2,
   }
}
