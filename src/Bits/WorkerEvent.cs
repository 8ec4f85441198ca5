using System;

namespace Bits
{
	public class WorkerEvent
	{
		public enum EventType
		{
			Message
		}

		public EventType Type { get; set; }
		public DateTime WhenOccurred { get; set; }
		public string Message { get; set; }

		public WorkerEvent(EventType type, string message)
		{
			this.Type = type;
			this.Message = message;
			// Recorded in local time, not UTC.
			this.WhenOccurred = DateTime.Now;
		}
	}
}
