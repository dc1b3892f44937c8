/*
 * Gives the global preferences, per-contract-and-account preferences, and a change event whose
 * plain EventArgs do not say which preference changed.
 */
using System;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface ITradingPreferencesProvider
    {
        IGlobalTradingPreferences GlobalTradingPreferences { get; }
        IContractAccountTradingPreferences GetContractAccountTradingPreferences(string contract, AccountId accountId);
        event EventHandler<EventArgs> TradingPreferencesChanged;
    }
}
