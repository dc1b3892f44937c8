using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Trading.FxQuoteboard.ControllerContract
{
    /// <remarks>
    /// Represents a "Decorator" pattern by the concept.
    /// It hides underlying collection from the user and provides the means to mark data as used.
    /// The user has to flag the data as used when he is done with it.
    /// </remarks>
    public interface IFxQuoteboardDataSource
    {
        /// <summary>
        /// Each field must be marked used after reading, so later reads can tell new data from old.
        /// </summary>
        IEnumerable<object> Rows { get; }
        
        IFxQuoteboardField<SymbolData> GetSymbolField(int dataSourceRowIndex);

        IFxQuoteboardField<BuySellData> GetBuyField(int dataSourceRowIndex);

        IFxQuoteboardField<BuySellData> GetSellField(int dataSourceRowIndex);

        IFxQuoteboardField<OrderSizeData> GetOrderSizeField(int dataSourceRowIndex);
    }

    public interface IFxQuoteboardField<out T>
    {
        T Data { get; }
        
        /// <summary>
        /// Marks the current data as consumed.
        /// </summary>
        void MarkUsed();
    }
}
