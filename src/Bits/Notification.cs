using System;

namespace Bits
{
    /// <summary>
    /// A single timestamped message passed to notification handlers; the time is local, taken when
    /// constructed.
    /// </summary>
    public class Notification
    {
        public NotificationType Type { get; set; }
        public DateTime WhenOccurred { get; set; }
        public string Message { get; set; }
        public Notification(string message)
        {
            this.Type = NotificationType.Message;
            this.Message = message;
            WhenOccurred = DateTime.Now;
        }

        public enum NotificationType
        {
            Message
        }
    }
}
