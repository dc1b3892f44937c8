namespace QUAREVIA.Framework.Core.Time
{
    using System;

    /// <summary>
    /// Arguments of a scheduled notification: the time it is for.
    /// </summary>
    public class SchedulerEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public SchedulerEventArgs(DateTime notificationTime)
        {
            NotificationTime = notificationTime;
        }

        /// <summary>
        /// UTC time of the notification.
        /// </summary>
        public DateTime NotificationTime { get; private set; }
    }
}
