using System;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.Time;

namespace QUAREVIA.Framework.Test.Mocks.Time
{
    /// <summary>
    /// Clock that either runs like the base provider or stays frozen at a chosen UTC time.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TimeProviderControllableImpl : TimeProviderImpl
    {
        private bool _stopped;
        private DateTime _fixedUtcTime;

        /// <summary>
        /// Running time until stopped.
        /// </summary>
        public TimeProviderControllableImpl()
        {
        }

        /// <summary>
        /// Time stopped at a fixed UTC time.
        /// </summary>
        /// <param name="fixedUtcTime">fixed UTC time</param>
        public TimeProviderControllableImpl(DateTime fixedUtcTime)
        {
            TimeStop(fixedUtcTime);
        }

        /// <summary>
        /// Provider UTC time.
        /// </summary>
        /// <returns>UTC time</returns>
        public override DateTime GetUTCTime()
        {
            // While stopped, the same fixed value is returned on every call.
            return _stopped ? _fixedUtcTime : base.GetUTCTime();
        }

        /// <summary>
        /// Start time from the last stop point.
        /// </summary>
        public void TimeStart()
        {
            // The base clock is set to the frozen instant before unfreezing, so time resumes from
            // the stop point instead of jumping ahead.
            SetServerUtcTime(_fixedUtcTime);
            _stopped = false;
        }

        /// <summary>
        /// Stop at exact fixed time.
        /// </summary>
        /// <param name="fixedUtcTime">fixed UTC time</param>
        public void TimeStop(DateTime fixedUtcTime)
        {
            _fixedUtcTime = fixedUtcTime;
            _stopped = true;
        }

        public void TimeStop()
        {
            // Must read the clock before stopping; GetUTCTime returns the frozen value if already
            // stopped, so a repeat stop keeps the same time.
            TimeStop(GetUTCTime());
        }
    }
}
