namespace QUAREVIA.Framework.Core.Time
{
    using System;

    using QUAREVIA.Framework.Core.TimeContract;

    /// <summary>
    /// Server time kept as an offset to this machine's clock: <see cref="SetServerUtcTime"/>
    /// records the server time, and <see cref="GetUTCTime"/> runs on from it.
    /// </summary>
    public class TimeProviderImpl : ITimeProvider
    {
        private readonly object _syncRoot = new object();
        private TimeSpan _serverOffset = TimeSpan.Zero;

        /// <inheritdoc />
        public event TimeChanged ServerUtcTimeChanged;

        /// <summary>
        /// The current server UTC time.
        /// </summary>
        public virtual DateTime GetUTCTime()
        {
            lock (_syncRoot)
            {
                return TimeUtilities.LocalSystemUtcTime + _serverOffset;
            }
        }

        /// <summary>
        /// Records the current server time and raises <see cref="ServerUtcTimeChanged"/>.
        /// </summary>
        public void SetServerUtcTime(DateTime serverUtcTime)
        {
            lock (_syncRoot)
            {
                _serverOffset = serverUtcTime - TimeUtilities.LocalSystemUtcTime;
            }

            TimeChanged handler = ServerUtcTimeChanged;
            if (handler != null)
            {
                handler(this, serverUtcTime);
            }
        }
    }
}
