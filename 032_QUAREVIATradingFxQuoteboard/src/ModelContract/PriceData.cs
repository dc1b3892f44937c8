/*
 * Immutable snapshot of one price for a grid row. It holds nullable raw prices, ready-formatted
 * price and volume text, and two flags. It does not override Equals, so two instances are equal
 * only when they are the same object.
 */
namespace QUAREVIA.Trading.FxQuoteboard.ModelContract
{
    /// <remarks>
    /// Encapsulates data which affects Buy, Sell and Order Size columns of QUAREVIA FxQuoteboard grid.
    /// </remarks>
    internal sealed class PriceData
    {
        #region Construction

        public PriceData(double? price, double? marketPrice, double? lastTradePrice, string formattedPrice, string formattedVolume,
            bool isPriceCustom, bool isBidOrAskAvailable)
        {
            Price = price;
            MarketPrice = marketPrice;
            LastTradePrice = lastTradePrice;
            FormattedPrice = formattedPrice;
            FormattedVolume = formattedVolume;

            IsPriceCustom = isPriceCustom;
            IsBidOrAskAvailable = isBidOrAskAvailable;
        }

        #endregion

        #region Static Methods / Properties

        /// <summary>
        /// Shared instance with every price null, both strings empty and both flags false.
        /// </summary>
        public static readonly PriceData Empty = new PriceData(null, null, null, string.Empty, string.Empty, false,
            false);

        #endregion

        #region Accessors

        /// <summary>
        /// Null means no value; Empty leaves all three prices null.
        /// </summary>
        public double? Price { get; private set; }
        public double? MarketPrice { get; private set; }
        public double? LastTradePrice { get; private set; }

        public string FormattedPrice { get; private set; }
        public string FormattedVolume { get; private set; }

        public bool IsPriceCustom { get; private set; }
        public bool IsBidOrAskAvailable { get; private set; }
        
        #endregion
    }
}
