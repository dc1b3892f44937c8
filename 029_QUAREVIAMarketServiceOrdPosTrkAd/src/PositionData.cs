/*
 * Snapshot of one position's figures, each set once; Empty is a shared instance with every value
 * at its default.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public sealed class PositionData
    {
        /// <summary>
        /// Built by the private constructor, so Quantity is 0, every nullable value is null and
        /// every flag is false.
        /// </summary>
        public static readonly PositionData Empty = new PositionData();

        private PositionData()
        {
        }

        public PositionData(decimal quantity, double? ote, double? averagePrice, double? profitLost,
            int? currencyDecimalPlaces, bool isOption, bool isFit, bool isOTECalculatedAsRequested,
            bool isCombinedPosition, bool wereManualFillsInvolved, bool isSpreadPosition)
        {
            Quantity = quantity;
            Ote = ote;
            AveragePrice = averagePrice;
            ProfitLost = profitLost;
            // Lifted nullable addition: an ote of 120.5 and a profitLost of -20.5 give 100, but if
            // either one is null the sum is null, as with an ote of null and a profitLost of 50.
            OteProfitLost = ote + profitLost;
            CurrencyDecimalPlaces = currencyDecimalPlaces;
            IsOption = isOption;
            IsFit = isFit;
            IsOTECalculatedAsRequested = isOTECalculatedAsRequested;
            IsCombinedPosition = isCombinedPosition;
            WereManualFillsInvolved = wereManualFillsInvolved;
            IsSpreadPosition = isSpreadPosition;
        }

        public decimal Quantity { get; }
        public double? Ote { get; }
        public double? AveragePrice { get; }
        public double? ProfitLost { get; }
        public double? OteProfitLost { get; }
        /// <summary>
        /// Nullable like the money values, so a missing count of decimal places is kept apart from
        /// zero.
        /// </summary>
        public int? CurrencyDecimalPlaces { get; }
        public bool IsOption { get; }
        public bool IsFit { get; }
        public bool IsOTECalculatedAsRequested { get; }
        public bool IsCombinedPosition { get; }
        public bool WereManualFillsInvolved { get; }
        public bool IsSpreadPosition { get; }
    }
}
