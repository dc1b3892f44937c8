/*
 * Grid model of an instrument monitor. It holds rows and columns, lets callers add, find, remove
 * and reparent them, and refreshes metadata, thermometer quotes and strategy colours. Because it
 * extends ICellSleepingSource and also exposes an ICellSleepingStateSetter, the same table
 * supplies the cells that the sleeping logic subscribes or unsubscribes, and gives access to that
 * logic.
 */
using System.Collections.Generic;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorController.CellSleeping;
using QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.VirtualTable;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Thermometer;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Framework.Service.EnablementsContract;

namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.VirtualTable
{
    internal interface IVirtualTable : ICellSleepingSource
    {
        ICellSleepingStateSetter CellSleepingStateSetter { get; }
        int RowsCount { get; }
        int ColumnsCount { get; }
        bool CanStudiesBeModified { get; set; }
        AlertEnablements AlertEnablements { get; set; }
        SymbolSpecification SymbolSpecification { get; set; }
        /// <summary>
        /// Counts the top-level rows that GetRootRows returns, as opposed to RowsCount.
        /// </summary>
        int RootRowsCount { get; }
        bool AreIndicatorParametersShown { get; set; }

        IList<IVirtualTableRow> GetRootRows();
        void Refresh();
        void UpdateColumnsMetadata();
        void UpdateRowsMetadata();
        void UpdateThermometerQuote(IThermometerOutput thermometerOutput);
        IVirtualTableColumn AddColumn(IChartSpecification chartSpec, ChartId chartId);
        void RemoveColumn(int columnIndex);
        IVirtualTableColumn FindColumnById(ChartId chartId);
        /// <summary>
        /// Adds a row for the indicator data under the row at parentRowIndex, at position
        /// childRowNodeIndex among that row's children, optionally collapsed.
        /// </summary>
        IVirtualTableRow AddRow(IndicatorData indicatorData, bool isCollapsed, int parentRowIndex, int childRowNodeIndex);
        /// <summary>
        /// Moves the rows at oldRowIndices under newParentRowIndex, starting at child position
        /// newFirstNodeIndex.
        /// </summary>
        void ChangeParentRow(IEnumerable<int> oldRowIndices, int newParentRowIndex, int newFirstNodeIndex);
        void RemoveRow(int rowIndex);
        IVirtualTableColumn GetColumn(int columnIndex);
        IVirtualTableRow GetRow(int rowIndex);
        /// <summary>
        /// notifyListeners controls whether listeners are told about the change of collapsed state.
        /// </summary>
        void ChangeRowCollapsedState(int rowIndex, bool notifyListeners);
        void SetRowVisibleState(int rowIndex, bool isVisible);
        void RiseMakingColumnVisible(int columnIndex);
        void BeginUpdateStructure();
        void EndUpdateStructure();
        void UpdateSyntheticStrategyColor();
    }
}
