/*
 * Declares a contract that takes quote, high-low and aggressive-trade-side settings through
 * setters, and hands out per-symbol PriceDisplayHint observers through Subscribe.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Monitor.Domain.Data;

namespace QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider
{
    public interface IPriceDisplayHintProvider
    {
        void SetQuoteMode(QuoteMode quoteMode);

        void SetHighLowMode(HighLowMode highLowMode);

        void SetAggressiveTradeSideRequired(bool isAggressiveTradeSideRequired);

        /// <summary>
        /// Returns an observer typed to PriceDisplayHint for one symbol specification.
        /// </summary>
        IObserver<PriceDisplayHint> Subscribe(SymbolSpecification symbolSpecification);
    }
}
