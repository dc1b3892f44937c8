/*
 * Declares the Dom manager: the shared trading-manager operations plus archive serialization,
 * disposal, per-symbol output count synchronization, and switches for implied volume and trade
 * status requests.
 */
using System;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Domain.Data.CellsData;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.DomManager
{
    internal interface IDomManager : ITradingManager, IArchiveSerializable, IDisposable
    {
        void SynchronizeOutputsCount(SymbolId symbolId);

        void SetToRequestImpliedVolume(bool toRequestImpliedVolume);
 
        void SetToRequestTradeStatus(bool requestTradeStatus);
    }
}
