namespace QUAREVIA.Framework.Core.Time
{
    using System;

    /// <summary>
    /// Time-driven notifications: at a time, periodically, or when the time first becomes known.
    /// </summary>
    public interface ITimeManager
    {
        /// <summary>
        /// Raised when the local time changes.
        /// </summary>
        event EventHandler<TimeChangedEventArgs> LocalTimeChanged;

        /// <summary>
        /// Whether the time is known.
        /// </summary>
        bool TimeIsAvailable { get; }

        /// <summary>
        /// Time since the start of the time manager.
        /// </summary>
        TimeSpan UpTime { get; }

        /// <summary>
        /// Calls back once at the next time update.
        /// </summary>
        void NotifyOnNextTimeUpdate(EventHandler<TimeAvailableEventArgs> callback);

        /// <summary>
        /// Calls back once at a UTC time.
        /// </summary>
        void NotifyAt(EventHandler<SchedulerEventArgs> callback, DateTime datetime);

        /// <summary>
        /// Calls back once at a UTC time, on a worker thread.
        /// </summary>
        void NotifyAsyncAt(EventHandler<SchedulerEventArgs> callback, DateTime datetime);

        /// <summary>
        /// Cancels the pending one-time notifications of a callback.
        /// </summary>
        void CancelAllNotifyAt(EventHandler<SchedulerEventArgs> callback);

        /// <summary>
        /// Calls back every <paramref name="periodMillisec"/> milliseconds.
        /// </summary>
        void SubscribePeriodicNotifications(EventHandler<SchedulerEventArgs> callback, uint periodMillisec);

        /// <summary>
        /// Calls back every <paramref name="periodMillisec"/> milliseconds, on a worker thread.
        /// </summary>
        void SubscribePeriodicAsyncNotifications(EventHandler<SchedulerEventArgs> callback, uint periodMillisec);

        /// <summary>
        /// Stops the periodic notifications of a callback.
        /// </summary>
        void UnsubscribePeriodicNotifications(EventHandler<SchedulerEventArgs> callback);
    }
}
