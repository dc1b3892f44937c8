namespace QUAREVIA.Framework.Domain.Data.TimeSeries
{
    /// <summary>
    /// Recalculation when a bar ends and after every period of seconds.
    /// </summary>
    public sealed class EndOfBarAndPeriodRecalculationMode : RecalculationMode
    {
        private readonly uint _seconds;

        /// <summary>
        /// Creates the mode.
        /// </summary>
        /// <param name="seconds">Length of the period in seconds.</param>
        public EndOfBarAndPeriodRecalculationMode(uint seconds)
            : base(RecalculationModeCode.EndOfBarAndPeriod)
        {
            _seconds = seconds;
        }

        /// <summary>
        /// Gets the length of the period in seconds.
        /// </summary>
        public uint Seconds
        {
            get { return _seconds; }
        }

        /// <summary>
        /// Modes are equal when their periods are.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as EndOfBarAndPeriodRecalculationMode;
            return other != null && other._seconds == _seconds;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return base.GetHashCode() ^ (int)_seconds;
        }

        /// <summary>
        /// Returns the kind and the period, as the data queries write it.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1}", base.ToString(), _seconds);
        }
    }
}
