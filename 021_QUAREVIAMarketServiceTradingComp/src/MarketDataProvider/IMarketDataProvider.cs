/*
 * Declares a market data subscription for one full symbol, returned as an observer.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider
{
    public interface IMarketDataProvider
    {
        IObserver<MarketData> Subscribe(string fullSymbol);
    }
}
