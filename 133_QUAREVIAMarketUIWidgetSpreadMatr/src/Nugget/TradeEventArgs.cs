namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
    using System;

    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    /// Provides data for a trade operation requested from a spread nugget.
    /// </summary>
    public sealed class TradeEventArgs : EventArgs
    {
        #region Private members

        /// <summary>
        /// Stays null when built without a price; reading Price then throws.
        /// </summary>
        private double? _price;

        #endregion

        #region Public fields

        /// <summary>
        /// The requested trade operation.
        /// </summary>
        public readonly TradeOperation TradeOperation;

        /// <summary>
        /// The instrument symbol.
        /// </summary>
        public readonly string Symbol;

        /// <summary>
        /// The number of legs.
        /// </summary>
        public readonly int LegsCount;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the order price.
        /// </summary>
        /// <exception cref="InvalidOperationException">The price is not set, as for market orders.</exception>
        public double Price
        {
            get
            {
                if (!_price.HasValue)
                {
                    throw new InvalidOperationException("Price property cannot be used for market orders.");
                }

                return _price.Value;
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="TradeEventArgs"/> class without a price.
        /// </summary>
        /// <param name="tradeOperation">The trade operation.</param>
        /// <param name="symbol">The instrument symbol.</param>
        /// <param name="legsCount">The number of legs.</param>
        public TradeEventArgs(TradeOperation tradeOperation, string symbol, int legsCount)
        {
            // An empty or null symbol is rejected; LegsCount is not checked.
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(symbol, "symbol");

            TradeOperation = tradeOperation;
            Symbol = symbol;
            LegsCount = legsCount;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TradeEventArgs"/> class with a price.
        /// </summary>
        /// <param name="tradeOperation">The trade operation.</param>
        /// <param name="symbol">The instrument symbol.</param>
        /// <param name="price">The order price.</param>
        /// <param name="legsCount">The number of legs.</param>
        public TradeEventArgs(TradeOperation tradeOperation, string symbol, double price, int legsCount)
            : this(tradeOperation, symbol, legsCount)
        {
            _price = price;
        }

        #endregion
    }
} // namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
