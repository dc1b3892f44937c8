namespace QUAREVIA.Framework.Domain.Data.TimeSeries
{
    /// <summary>
    /// Length of the bars of a time series, in minutes.
    /// </summary>
    public sealed class TimeInterval
    {
        private readonly int _minutes;

        private TimeInterval(int minutes)
        {
            _minutes = minutes;
        }

        /// <summary>
        /// Bars of the given number of minutes.
        /// </summary>
        public static TimeInterval Minutely(int minutes)
        {
            return new TimeInterval(minutes);
        }

        /// <summary>
        /// Gets the length of the bars in minutes.
        /// </summary>
        public int Minutes
        {
            get { return _minutes; }
        }

        /// <summary>
        /// Returns the interval as the data queries write it, e.g. "5 Minutes".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} Minutes", _minutes);
        }

        /// <summary>
        /// Returns the interval with the continuation, as the data queries write it, e.g.
        /// "5 Minutes Continuation 1".
        /// </summary>
        public string ToString(Continuation continuation)
        {
            return continuation == null || continuation.Code == Continuation.NoContinuation().Code
                ? ToString()
                : string.Format("{0} Continuation {1}{2}", ToString(), continuation.Code, continuation.UsesFuturesSpread ? " Spread" : string.Empty);
        }

        /// <summary>
        /// Intervals are equal when their lengths are.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as TimeInterval;
            return other != null && other._minutes == _minutes;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return _minutes;
        }
    }
}
