/*
 * Answers, per TradingInterface and account, whether trading through it is enabled, with a
 * completeness flag and an update event that carries no data.
 */
using System;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface IAstiEnablementsProvider
    {
        bool IsTradingInterfaceEnabled(TradingInterface tradingInterface, AccountId accountId);
        bool IsDataComplete { get; }

        event EventHandler EnablementsUpdated;
    }
}
