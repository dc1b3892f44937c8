/*
 * Extends the shared trading-manager contract with archive serialization, disposal, per-symbol
 * output count synchronization and a working-orders-for-all-accounts switch.
 */
using System;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager
{
    internal interface IOrderNotificationManager : ITradingManager, IArchiveSerializable, IDisposable
    {
        void SynchronizeOutputsCount(SymbolId symbolId);

        bool WorkingOrdersForAllAccountsMode { get; set; }
    }
}
