using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Domain.Data.TimeSeries
{
    /// <summary>
    /// How a time series is built: bar interval, continuation, recalculation, sessions, tick
    /// filters, sales condition, daily close price mode and price scale. A new specification holds
    /// one-minute bars without continuation, recalculated on every tick, of the standard sessions.
    /// </summary>
    public sealed class TimeSeriesSpecification
    {
        /// <summary>
        /// Creates the default specification.
        /// </summary>
        public TimeSeriesSpecification()
        {
            TimeInterval = TimeInterval.Minutely(1);
            Continuation = Continuation.NoContinuation();
            RecalculationMode = RecalculationMode.EveryTick();
            SessionSpecification = new SessionSpecification();
            TickFilters = TickFilters.None;
            SalesCondition = SalesCondition.All;
            ClosePriceMode = string.Empty;
            PriceScale = PriceScale.Default;
        }

        /// <summary>
        /// Gets or sets the length of the bars.
        /// </summary>
        public TimeInterval TimeInterval { get; set; }

        /// <summary>
        /// Gets or sets the continuation into preceding contracts.
        /// </summary>
        public Continuation Continuation { get; set; }

        /// <summary>
        /// Gets or sets when the values are recalculated.
        /// </summary>
        public RecalculationMode RecalculationMode { get; set; }

        /// <summary>
        /// Gets or sets the sessions.
        /// </summary>
        public SessionSpecification SessionSpecification { get; set; }

        /// <summary>
        /// Gets or sets the tick filters.
        /// </summary>
        public TickFilters TickFilters { get; set; }

        /// <summary>
        /// Gets or sets the sales condition.
        /// </summary>
        public SalesCondition SalesCondition { get; set; }

        /// <summary>
        /// Gets or sets the daily close price mode of the host; empty for the default.
        /// </summary>
        public string ClosePriceMode { get; set; }

        /// <summary>
        /// Gets or sets the price scale.
        /// </summary>
        public PriceScale PriceScale { get; set; }

        /// <summary>
        /// Specifications are equal when all their settings are.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as TimeSeriesSpecification;
            return other != null
                   && Equals(other.TimeInterval, TimeInterval)
                   && Equals(other.Continuation, Continuation)
                   && Equals(other.RecalculationMode, RecalculationMode)
                   && Equals(other.SessionSpecification, SessionSpecification)
                   && other.TickFilters == TickFilters
                   && other.SalesCondition == SalesCondition
                   && other.ClosePriceMode == ClosePriceMode
                   && other.PriceScale == PriceScale;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            int hash = HashCodeUtility.hash(HashCodeUtility.SEED, TimeInterval);
            hash = HashCodeUtility.hash(hash, Continuation);
            hash = HashCodeUtility.hash(hash, RecalculationMode);
            hash = HashCodeUtility.hash(hash, SessionSpecification);
            hash = HashCodeUtility.hash(hash, TickFilters);
            hash = HashCodeUtility.hash(hash, SalesCondition);
            hash = HashCodeUtility.hash(hash, ClosePriceMode);
            return HashCodeUtility.hash(hash, PriceScale);
        }
    }
}
