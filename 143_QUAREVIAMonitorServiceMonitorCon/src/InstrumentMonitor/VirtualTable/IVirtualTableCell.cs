/*
 * Declares one cell of the instrument monitor's virtual table. The cell is subscribable, exposes a
 * UI-facing view, and carries indicator data and a custom-modified flag. It takes calls to refresh
 * its data, to update its active child condition, and to invalidate.
 */
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;

namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.VirtualTable
{
    internal interface IVirtualTableCell : ISubscribable
    {
        IVirtualTableCellUI CellAsUI { get; }

        IndicatorData Indicator { get; set; }
        bool IsCustomModified { get; set; }

        void UpdateCellData();
        /// <summary>
        /// The first active child condition may be null; the flag tells whether any collapsed
        /// condition was custom-modified.
        /// </summary>
        void UpdateActiveChildCondition(ICondition? firstActiveChildCondition, bool isAnyCollapsedConditionCustomModified);
        void Invalidate();
    }
}
