/*
 * Simulates the framework clock and scheduler for tests. Reported UTC time is the machine's UTC
 * time plus an offset that SetUpCurrentTime sets, so a test can move the clock while it keeps
 * running in real time. A 500 ms System.Timers.Timer drives both one periodic callback and a list
 * of one-shot waiters. The timer starts when either kind of callback is registered and stops only
 * when a cancel call leaves neither. Tests can also fire the periodic and next-time-update
 * callbacks by hand; registration, cancellation and time reads all take the same lock object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Timers;
using QUAREVIA.Framework.Core.Time;
using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Test.Mocks.Time
{
    [ExcludeFromCodeCoverage]
    public class TimeManagerMockImpl : ITimeManager, ITimeProvider, IDisposable
    {
        #region NotifyWaiter struct

        /// <summary>
        /// Pairs a one-shot notification time with its callback; timerHandler fires it once the
        /// clock passes that time and then removes it, relying on the struct's field-by-field
        /// equality in List.Remove.
        /// </summary>
        private struct NotifyWaiter
        {
            public readonly DateTime NotificationTime;
            public readonly EventHandler<SchedulerEventArgs> Callback;
            public NotifyWaiter(DateTime notificationTime, EventHandler<SchedulerEventArgs> callback)
            {
                NotificationTime = notificationTime;
                Callback = callback;
            }
        }

        #endregion NotifyWaiter struct

        #region Private fields

        private readonly object _syncRoot = new object();
        /// <summary>
        /// One-shot waiters in registration order; several may share a callback, and each entry is
        /// removed once it has fired.
        /// </summary>
        private readonly List<NotifyWaiter> _notifyWaiters = new List<NotifyWaiter>();

        #endregion Private fields

        /// <summary>
        /// Tick period in milliseconds; the periodMillisec passed to the subscribe methods does not
        /// change it, so periodic callbacks and waiter checks both run at this rate.
        /// </summary>
        private const int TIMER_ELAPSED_INTERVAL = 500;

        /// <summary>
        /// Calls when this ITimeManager instance is just created.
        /// </summary>
        public TimeManagerMockImpl()
        {
            // Created stopped, so the first registration starts it; a System.Timers.Timer repeats
            // by default and raises Elapsed on a thread-pool thread, so callbacks run off the test
            // thread.
            _timer = new Timer(TIMER_ELAPSED_INTERVAL);
            _timeOffset = new TimeSpan(0);
            // Periodic callbacks run on each tick until CancelPeriodicNotifications clears this
            // flag; waiters are not affected by it.
            _periodicNotificationEnabled = true;
        }

        private Timer _timer;
        /// <summary>
        /// Holds a single periodic callback; a new subscription replaces the previous one.
        /// </summary>
        private EventHandler<SchedulerEventArgs> _timerCallback;
        private EventHandler<TimeAvailableEventArgs> _timeUpdateCallback;
        private bool _periodicNotificationEnabled;

        /// <summary>
        /// Added to the machine's UTC time on every read; zero means the mock reports real time.
        /// </summary>
        private TimeSpan _timeOffset;

        #region Public methods

        public void FireNextTimeUpdate()
        {
            // NotifyOnNextTimeUpdate only stores this callback and the timer handler does not
            // invoke it, so a test triggers it here.
            EventsHelper.InvokeEventHandler(_timeUpdateCallback, this, new TimeAvailableEventArgs());
        }

        public void FireTimerCallback()
        {
            // Invokes the periodic callback with the current shifted time, regardless of whether
            // the timer runs or CancelPeriodicNotifications was called.
            EventsHelper.InvokeEventHandler(_timerCallback, this, new SchedulerEventArgs(GetUTCTime()));
        }

        public void CancelPeriodicNotifications()
        {
            _periodicNotificationEnabled = false;
        }

        #endregion Public methods

        #region ITimeManager Members

        /// <summary>
        /// Instance of callback to deliver time on next request.
        /// </summary>
        /// <param name="callback"></param>
        void ITimeManager.NotifyOnNextTimeUpdate(EventHandler<TimeAvailableEventArgs> callback)
        {
            lock (_syncRoot)
            {
                // Replaces any earlier callback, and the callback is not cleared after firing, so
                // every FireNextTimeUpdate call invokes it again.
                _timeUpdateCallback = callback;
            }
        }

        /// <summary>
        /// Time passed since system boot.
        /// </summary>
        TimeSpan ITimeManager.UpTime { get { return TimeSpan.Zero; } }

        /// <summary>
        /// Is time from other computers available already.
        /// </summary>
        public bool TimeIsAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Occurs when local time changes.
        /// </summary>
        public event EventHandler<TimeChangedEventArgs> LocalTimeChanged;

        /// <summary>
        /// Notify a client at a specified time.
        /// </summary>
        /// <param name="callback">notify callback</param>
        /// <param name="datetime">notification time</param>
        void ITimeManager.NotifyAt(EventHandler<SchedulerEventArgs> callback, DateTime datetime)
        {
            lock (_syncRoot)
            {
                // Waiters are compared with UTC readings, so Local or Unspecified times are
                // rejected rather than converted.
                if (datetime.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException("DateTime is not UTC!");
                }
                _notifyWaiters.Add(new NotifyWaiter(datetime, callback));
                // Starts the timer only if it is not already running, so a running timer keeps a
                // single attached handler.
                startTimer();
            }
        }

        /// <summary>
        /// Same as NotifyAt: the waiter joins the same list and fires on the timer thread.
        /// </summary>
        void ITimeManager.NotifyAsyncAt(EventHandler<SchedulerEventArgs> callback, DateTime datetime)
        {
            lock (_syncRoot)
            {
                if (datetime.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException("DateTime is not UTC!");
                }
                _notifyWaiters.Add(new NotifyWaiter(datetime, callback));
                startTimer();
            }
        }

        /// <summary>
        /// Clear notify queue for a target client.
        /// </summary>
        /// <param name="callback">notify callback</param>
        void ITimeManager.CancelAllNotifyAt(EventHandler<SchedulerEventArgs> callback)
        {
            lock (_syncRoot)
            {
                // Removes every waiter whose delegate equals callback; the timer then stops only
                // if no periodic callback and no waiters remain.
                _notifyWaiters.RemoveAll(item => item.Callback == callback);
                stopTimer();
            }
        }

        /// <summary>
        /// Subscribe to notify on periodic changes.
        /// </summary>
        /// <param name="callback">notify callback</param>
        /// <param name="periodMillisec">notify periodicity in milliseconds</param>
        void ITimeManager.SubscribePeriodicNotifications(EventHandler<SchedulerEventArgs> callback, uint periodMillisec)
        {
            lock (_syncRoot)
            {
                // Replaces any current periodic callback; it runs every TIMER_ELAPSED_INTERVAL
                // milliseconds rather than every periodMillisec.
                _timerCallback = callback;
                startTimer();
            }
        }

        /// <summary>
        /// Subscribe to an asynchronous notification on periodic changes.
        /// </summary>
        /// <param name="callback">notify callback</param>
        /// <param name="periodMillisec">notify periodicity in milliseconds</param>
        public void SubscribePeriodicAsyncNotifications(EventHandler<SchedulerEventArgs> callback, uint periodMillisec)
        {
            lock (_syncRoot)
            {
                _timerCallback = callback;
                startTimer();
            }
        }

        /// <summary>
        /// Unsubscribe from notification on periodic changes.
        /// </summary>
        /// <param name="callback">notify callback</param>
        void ITimeManager.UnsubscribePeriodicNotifications(EventHandler<SchedulerEventArgs> callback)
        {
            lock (_syncRoot)
            {
                // Clears whatever callback is stored, whether or not it matches the argument.
                _timerCallback = null;
                stopTimer();
            }
        }

        private void startTimer()
        {
            // The Enabled check keeps timerHandler from being attached twice, which would fire
            // each callback twice per tick.
            if (!_timer.Enabled)
            {
                _timer.Elapsed += timerHandler;
                _timer.Start();
            }
        }

        private void stopTimer()
        {
            // Stops only when nothing is left to fire; a waiter removed by timerHandler does not
            // stop the timer, so it keeps ticking until a cancel call finds both empty.
            if (_timer.Enabled && _timerCallback == null && _notifyWaiters.Count == 0)
            {
                _timer.Elapsed -= timerHandler;
                _timer.Stop();
            }
        }

        #endregion ITimeManager Members

        #region ITimeProvider Members

        public virtual DateTime GetUTCTime()
        {
            DateTime result;
            lock (_syncRoot)
            {
                result = getLocalTime();
                // Example: if the machine reads 12:00:00 and the offset is minus four hours, this
                // returns 08:00:00.
                result = result.Add(_timeOffset);
            }
            return result;
        }

        #endregion ITimeProvider Members

        #region ITimeChangeNotifier Members

        /// <summary>
        /// Notify all subscribers about new server time.
        /// </summary>
        public event TimeChanged ServerUtcTimeChanged;

        /// <summary>
        /// Sets server UTC time.
        /// </summary>
        /// <param name="serverUtcTime"></param>
        public void SetServerUtcTime(DateTime serverUtcTime)
        {
            // Throws, so SetUpCurrentTime is the only way to move this mock's clock.
            throw new NotImplementedException();
        }

        #endregion ITimeChangeNotifier Members

        #region IDisposable Members

        /// <summary>
        /// Releases unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            lock (_syncRoot)
            {
                // Taking the lock serializes disposal with registrations; a second Dispose finds
                // the timer null and does nothing.
                dispose();
            }
            GC.SuppressFinalize(this);
        }

        private void dispose()
        {
            //Release the timer resource
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }

        #endregion IDisposable Members

        public int GetTimerElapsedInterval()
        {
            // Lets a test wait about one tick before checking that a waiter or periodic callback
            // ran.
            return TIMER_ELAPSED_INTERVAL;
        }

        public void SetUpCurrentTime(DateTime currentTime)
        {
            lock (_syncRoot)
            {
                // The offset is measured against the machine time at this moment, so the clock
                // reads currentTime now and advances from there; setting 10:00:00 and waiting 1.5
                // s reads about 10:00:01.5.
                _timeOffset = currentTime - getLocalTime();
            }
        }

        private static DateTime getLocalTime()
        {
            return TimeUtilities.LocalSystemUtcTime;
        }

        private void timerHandler(object sender, ElapsedEventArgs args)
        {
            // Read once per tick, so the periodic callback and every waiter check in this tick see
            // the same time.
            var currentTime = GetUTCTime();
            EventHandler<SchedulerEventArgs> timerCallback;
            lock (_syncRoot)
                timerCallback = _timerCallback;
            if (_periodicNotificationEnabled)
            {
                if (timerCallback != null)
                {
                    timerCallback(sender, new SchedulerEventArgs(currentTime));
                }
            }
            lock (_syncRoot)
            {
                // FindAll returns a separate list, so removing from _notifyWaiters inside the loop
                // is allowed. A waiter fires on the first tick strictly after its
                // NotificationTime; for example, one set for 10:00:01 at 10:00:00 fires on the
                // tick near 10:00:01.5.
                foreach (var waiter in _notifyWaiters.FindAll(item => currentTime > item.NotificationTime))
                {
                    // Receives its own NotificationTime, not the tick time, and runs while the
                    // lock is held; the same thread may re-enter the lock, for example to call
                    // NotifyAt from the callback.
                    waiter.Callback(this, new SchedulerEventArgs(waiter.NotificationTime));
                    _notifyWaiters.Remove(waiter);
                }
            }
        }
    }
}
