/*
 * Instrument monitor controller whose refresh splits the grid by visibility and by row role, then
 * wakes or queues cells region by region. Visible columns and visible rows are computed once.
 * Visible rows are split by UsedByHeader, hidden rows by UsedByCollapsedCellGroup, and those
 * matches by UsedInTooltipOfHeaderOfCollapsedCellGroup. Waking removes a cell from the pending
 * queue or subscribes it, while sleeping only queues it. The base refresh then starts the sleeping
 * timer if anything was queued.
 */
#region

using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorController.CellSleeping;

#endregion

namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.CellSleeping{
    internal sealed class InstrumentMonitorCellSleepingController : CellSleepingControllerBase{
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentMonitorCellSleepingController" /> class.
        /// </summary>
        /// <param name="cellSleepingModel">The cell sleeping model.</param>
        /// <param name="cellSleepingStateSetter">The cell sleeping state setter.</param>
        /// <param name="invisibilitySleepingSeconds">The invisibility sleeping seconds.</param>
        /// <param name="dataflowTracker">Dataflow tracker.</param>
        public InstrumentMonitorCellSleepingController(
            ICellSleepingModel cellSleepingModel, 
            ICellSleepingStateSetter cellSleepingStateSetter, 
            int invisibilitySleepingSeconds, 
            IDataflowTracker dataflowTracker)
            : base(cellSleepingModel, cellSleepingStateSetter, invisibilitySleepingSeconds, dataflowTracker){
        }


        /// <summary>
        /// Exposes the base constructor that takes a custom sleeping timer interval.
        /// </summary>
        internal InstrumentMonitorCellSleepingController(
            ICellSleepingModel cellSleepingModel,
            ICellSleepingStateSetter cellSleepingStateSetter, 
            int invisibilitySleepingSeconds, 
            int updateCellSleepingStateTimeout, 
            IDataflowTracker dataflowTracker)
            : base(cellSleepingModel, cellSleepingStateSetter, invisibilitySleepingSeconds, updateCellSleepingStateTimeout, dataflowTracker){
        }

        #endregion

        #region CellSleepingControllerBase Members

        /// <summary>
        /// Each subset is filtered from the previous split, so every row of the model lands in
        /// exactly one branch: visible, hidden and not matching, hidden matching with a tooltip
        /// match, or hidden matching without one.
        /// </summary>
        protected override void RefreshCellSleepingModel(){
            Log.Info("[InstrumentMonitorCellSleepingController.RefreshCellSleepingModel] Started.");

            CellStateFilterResult matchedVisibileColumns = CellSleepingModel.FilterColumns(CellGroupStateFlags.Visible);
            CellStateFilterResult matchedVisibleRows = CellSleepingModel.FilterRows(CellGroupStateFlags.Visible);

            // Cells that are both in a visible row and a visible column are woken.
            CellSleepingStateSetter.SetSleepingStateInCells(matchedVisibleRows.MatchedIndices,
                matchedVisibileColumns.MatchedIndices, false);

            CellStateFilterResult matchedHeaderRows = CellSleepingModel.FilterRows(CellGroupStateFlags.UsedByHeader,
                matchedVisibleRows.MatchedIndices);

            // In hidden columns, visible rows matching UsedByHeader stay awake and the other
            // visible rows are queued to sleep.
            CellSleepingStateSetter.SetSleepingStateInCells(matchedHeaderRows.MatchedIndices,
                matchedVisibileColumns.UnmatchedIndices, false);
            CellSleepingStateSetter.SetSleepingStateInCells(matchedHeaderRows.UnmatchedIndices,
                matchedVisibileColumns.UnmatchedIndices, true);

            // Only hidden rows are tested here; despite the variable name, its matched list holds
            // rows that meet UsedByCollapsedCellGroup.
            CellStateFilterResult rowsUnusedByHeader = CellSleepingModel.FilterRows(
                CellGroupStateFlags.UsedByCollapsedCellGroup, matchedVisibleRows.UnmatchedIndices);

            // Hidden rows that fail that filter are queued to sleep in every column the source
            // reports.
            CellSleepingStateSetter.SetSleepingStateInRows(
                rowsUnusedByHeader.UnmatchedIndices, true);

            CellStateFilterResult rows = CellSleepingModel.FilterRows(
                CellGroupStateFlags.UsedInTooltipOfHeaderOfCollapsedCellGroup, rowsUnusedByHeader.MatchedIndices);

            // Rows meeting the tooltip filter are woken in every column the source reports.
            CellSleepingStateSetter.SetSleepingStateInRows(
                rows.MatchedIndices, false);

            // Remaining hidden rows sleep in hidden columns but stay awake in visible ones.
            CellSleepingStateSetter.SetSleepingStateInCells(
                rows.UnmatchedIndices, matchedVisibileColumns.UnmatchedIndices, true);
            CellSleepingStateSetter.SetSleepingStateInCells(
                rows.UnmatchedIndices, matchedVisibileColumns.MatchedIndices, false);

            // Called last so the pending check sees the cells queued above.
            base.RefreshCellSleepingModel();

            Log.Info("[InstrumentMonitorCellSleepingController.RefreshCellSleepingModel] Finished.");
        }

        #endregion
    }
}
