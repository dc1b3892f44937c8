using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    #region SymbolPriceInfo structure

    /// <summary>
    /// Price information for price cell.
    /// </summary>
    public struct SymbolPriceInfo
    {
        public readonly string Symbol;
        public readonly string LaunchSymbol;

        /// <summary>
        /// <b>True</b> if symbol could be resolved as instrument (synthetic, built-in, user,
        /// default, etc.). <b>False</b> if symbol could be resolved only as some string and not
        /// exists.
        /// </summary>
        public readonly bool IsSymbolResolved;

        public readonly bool IsSyntheticStrategy;
        public readonly double Price;
        public readonly bool IsBidPrice;
        public readonly OrderSide OrderSide;
        public readonly WorkingOrdersState WorkingOrdersState;

        /// <summary>
        /// Short form for a cell without a quote: the price is PRICE_INVALID_VALUE, IsBidPrice is
        /// false, the side is Buy and the working orders state is Unknown.
        /// </summary>
        public SymbolPriceInfo(
            string symbol,
            string launchSymbol,
            bool isSymbolResoved,
            bool isSyntheticStrategy)
            : this(
                symbol,
                launchSymbol,
                isSymbolResoved,
                isSyntheticStrategy,
                price: PriceVolumePair.PRICE_INVALID_VALUE,
                isBidPrice: false,
                orderSide: OrderSide.Buy,
                workingOrdersState: WorkingOrdersState.Unknown)
        {
        }

        /// <summary>
        /// All fields are readonly, so an instance never changes after construction. Chaining to
        /// this() zero-fills the struct before the fields are assigned.
        /// </summary>
        public SymbolPriceInfo(
            string symbol,
            string launchSymbol,
            bool isSymbolResolved,
            bool isSyntheticStrategy,
            double price,
            bool isBidPrice,
            OrderSide orderSide,
            WorkingOrdersState workingOrdersState)
            : this()
        {
            Symbol = symbol;
            LaunchSymbol = launchSymbol;
            IsSymbolResolved = isSymbolResolved;
            IsSyntheticStrategy = isSyntheticStrategy;
            Price = price;
            IsBidPrice = isBidPrice;
            OrderSide = orderSide;
            WorkingOrdersState = workingOrdersState;
        }

        /// <summary>
        /// Empty symbol instrument info is used for not resolved symbols.
        /// </summary>
        public static SymbolPriceInfo Empty = new SymbolPriceInfo(string.Empty, string.Empty, false, false);
    }

    #endregion
}
