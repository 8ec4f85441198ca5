namespace Bits
{
	public class WorkerState
	{
		public enum StateID
		{
			/// <summary>
			/// As the first member, None is the default value of StateID.
			/// </summary>
			None,
			Running,
			Completed
		}
		public StateID State { get; set; }

		public WorkerState(StateID state)
		{
			this.State = state;
		}
	}
}
