namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    /// <summary>
    /// Represents information about changing of the quote and its increment/decrement steps.
    /// </summary>
    public sealed class PriceChangeInfo
    {
        /// <summary>
        /// Price is display text, not a parsed number. The step delta is stored unchecked and may
        /// be zero or negative as passed.
        /// </summary>
        public PriceChangeInfo(string price, int priceDeltaInDistanceSteps)
        {
            Price = price;
            PriceDeltaInDistanceSteps = priceDeltaInDistanceSteps;
        }

        /// <summary>
        /// The quote text.
        /// </summary>
        public string Price { get; private set; }

        /// <summary>
        /// The price delta in distance steps.
        /// </summary>
        public int PriceDeltaInDistanceSteps { get; private set; }
    }
}
