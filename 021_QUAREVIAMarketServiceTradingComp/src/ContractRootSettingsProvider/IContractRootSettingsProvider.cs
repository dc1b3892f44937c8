/*
 * Exposes order and position-tracking settings as queries keyed by root symbol, plus an event
 * raised when those settings change so callers can query again.
 */
using System;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider
{
    public interface IContractRootSettingsProvider
    {
        event EventHandler<EventArgs> ContractRootSettingsChanged;
        bool IsOrderSpeculationTypeRequired(string rootSymbol);
        bool IsOrderShortSalesTaggingAllowed(string rootSymbol);
        bool IsOrderLocateIdAllowed(string rootSymbol);
        PositionTrackingType GetPositionTrackingType(string rootSymbol);
        OpenCloseType GetOpenCloseType(string rootSymbol);
    }
}
