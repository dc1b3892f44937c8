/*
 * Mutable value type holding price display state; assignment copies it, so setting a property on a
 * copy leaves the original unchanged.
 */
using QUAREVIA.Monitor.Domain.Data;

namespace QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider
{
    public struct PriceDisplayHint
    {
        /// <summary>
        /// Never assigned, so it holds default values: nullable members null, IsFastMarket false,
        /// enums at zero.
        /// </summary>
        public static readonly PriceDisplayHint Empty;

        public NetChangeType NetChangeType { get; set; }

        public TradeChangeType TradeChangeType { get; set; }

        public TickRange? TickRange { get; set; }

        public bool IsFastMarket { get; set; }

        public double? High { get; set; }

        public double? Low { get; set; }

        public TradeSide AggressiveTradeSide { get; set; }
    }
}
