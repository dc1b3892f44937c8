/*
 * Exposes a contract's market data and price-changed event, maps row distances to prices and
 * prices to distances, rounds prices, and reports observer state so it can join composite state
 * aggregation.
 */
using System;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PriceCalculatorManager
{
    public interface IContractPriceCalculator : IObserverStateProvider, IReleasable
    {
        #region Properties

        event EventHandler<EventArgs> PriceChanged;
        
        MarketData MarketData { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Nullable returns here and below let a lookup report no result.
        /// </summary>
        double? GetLastPrice(int distance);

        int? GetDistance(double price);

        double? RoundToNearest(double price);

        #endregion
    }
}
