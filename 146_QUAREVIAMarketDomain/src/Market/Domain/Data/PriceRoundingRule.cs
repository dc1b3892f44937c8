namespace QUAREVIA.Market.Domain.Data
{
    /// <summary>
    /// How a price is rounded to a tick.
    /// </summary>
    public enum PriceRoundingRule
    {
        /// <summary>To the nearest tick; a price halfway between two ticks goes away from zero.</summary>
        Nearest = 0,
    }
}
