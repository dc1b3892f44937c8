using System;
using System.Diagnostics;

namespace QUAREVIA.Framework.Core.Chrono
{
    /// <summary>
    /// Precise timestamps. The static setup reads the system clock once and afterwards adds the
    /// time measured by a high-resolution <see cref="Stopwatch"/>, so timestamps have sub-millisecond
    /// resolution and never go backwards when the system clock is adjusted.
    /// </summary>
    public static class TimeUtility
    {
        private static readonly DateTime _startTimestamp;
        private static readonly Stopwatch _stopwatch;

        static TimeUtility()
        {
            _startTimestamp = DateTime.UtcNow;
            _stopwatch = Stopwatch.StartNew();
        }

        /// <summary>The current time (UTC).</summary>
        public static DateTime GetCurrentTimestamp()
        {
            return _startTimestamp.AddTicks(_stopwatch.Elapsed.Ticks);
        }
    }
}
