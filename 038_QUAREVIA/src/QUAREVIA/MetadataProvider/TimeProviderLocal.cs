/*
 * Time provider backed by the local clock that can raise ServerUtcTimeChanged on a timer once
 * Start is called.
 */
using System;
using System.Timers;
using QUAREVIA.Framework.Core.TimeContract;

namespace QUAREVIA.MetadataProvider
{
    public sealed class TimeProviderLocal: ITimeProvider, IDisposable
    {
        public TimeProviderLocal(TimeSpan timerInterval)
        {
            // A negative interval creates no timer, so Start and Dispose do nothing and the event
            // never fires.
            if (timerInterval >= TimeSpan.Zero)
            {
                _timer = new Timer(timerInterval.TotalMilliseconds);
                _timer.Elapsed += (o, e) => ServerUtcTimeChanged?.Invoke(this, GetUTCTime());
            }
        }

        public DateTime GetUTCTime() => DateTime.UtcNow;

        public event TimeChanged ServerUtcTimeChanged;

        /// <summary>
        /// The given time is ignored, because GetUTCTime always reads the local clock.
        /// </summary>
        public void SetServerUtcTime(DateTime serverUtcTime)
        {
        }
        public void Dispose()
        {
            _timer?.Stop();
            _timer?.Dispose();
        }
        public void Start()
        {
            _timer?.Start();
        }
        private Timer _timer;
    }
}
