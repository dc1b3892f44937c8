/*
 * Adds archive serialization, per-symbol output count synchronization, and enablement and trading
 * preference notifications to the shared trading-manager contract.
 */
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderPlaceInQueue
{
    internal interface IOrderPlaceInQueueManager : ITradingManager, IArchiveSerializable
    {
        void SynchronizeOutputsCount(SymbolId symbolId);

        void OnEnablementChanged();

        void OnTradingPreferencesChanged();
    }
}
