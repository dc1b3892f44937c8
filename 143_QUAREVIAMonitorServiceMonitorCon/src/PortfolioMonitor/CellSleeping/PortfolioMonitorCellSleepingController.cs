namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.CellSleeping
{
    using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Monitor.Service.MonitorController.CellSleeping;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;

    /// <summary>
    /// Cell Sleeping Controller for PortfolioMonitor.
    /// </summary>
    internal sealed class PortfolioMonitorCellSleepingController : CellSleepingControllerBase
    {
        /// <summary>
        /// Separate from the cell state setter because whole rows are awakened after the per-cell
        /// states are set.
        /// </summary>
        private readonly IRowSleepingStateSetter _rowSleepingStateSetter;
        #region Constructor

        /// <summary>
        /// Initializes new instance of <see cref="PortfolioMonitorCellSleepingController"/> class.
        /// </summary>
        /// <param name="cellSleepingModel">The cell sleeping model.</param>
        /// <param name="cellSleepingStateSetter">The cell sleeping state setter.</param>
        /// <param name="rowSleepingStateSetter">The sleeping state setter for rows.</param>
        /// <param name="invisibilitySleepingSeconds">Number of seconds before column/row becomes invisible.</param>
        /// <param name="dataflowTracker">The DataflowTracker instance.</param>
        public PortfolioMonitorCellSleepingController(ICellSleepingModel cellSleepingModel, ICellSleepingStateSetter cellSleepingStateSetter, IRowSleepingStateSetter rowSleepingStateSetter, int invisibilitySleepingSeconds, IDataflowTracker dataflowTracker)
            : base(cellSleepingModel, cellSleepingStateSetter, invisibilitySleepingSeconds, dataflowTracker)
        {
            _rowSleepingStateSetter = rowSleepingStateSetter;
        }

        /// <summary>
        /// Initializes new instance of <see cref="PortfolioMonitorCellSleepingController"/> class.
        /// </summary>
        /// <param name="cellSleepingModel">The cell sleeping model.</param>
        /// <param name="cellSleepingStateSetter">The cell sleeping state setter.</param>
        /// <param name="rowSleepingStateSetter">The sleeping state setter for rows.</param>
        /// <param name="invisibilitySleepingSeconds">Number of seconds before column/row becomes invisible.</param>
        /// <param name="updateCellSleepingStateTimeout">Constant which specifies time delay which is needed to do cell sleeping model update/awake after start or after window was moved/resized.</param>
        /// <param name="dataflowTracker">The DataflowTracker instance.</param>
        internal PortfolioMonitorCellSleepingController(ICellSleepingModel cellSleepingModel, ICellSleepingStateSetter cellSleepingStateSetter, IRowSleepingStateSetter rowSleepingStateSetter, int invisibilitySleepingSeconds, int updateCellSleepingStateTimeout, IDataflowTracker dataflowTracker)
            : base(cellSleepingModel, cellSleepingStateSetter, invisibilitySleepingSeconds, updateCellSleepingStateTimeout, dataflowTracker)
        {
            _rowSleepingStateSetter = rowSleepingStateSetter;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The main method for controller which is provides scanning whole cell collection 
        /// for applying active cell state flag.
        /// </summary>
        protected override void RefreshCellSleepingModel()
        {
            // The order of the passes matters: dynamic columns are woken first, then the remaining
            // columns are split by visibility, so no column is put to sleep by one pass and woken
            // by a later one within the same refresh.
            Log.Info("[PortfolioMonitorCellSleepingController.RefreshCellSleepingModel] Started.");

            // First of all, lets find out all sleeping capabale columns. 
            // This columns involved in dynamic flows, like displaying heatmap or labels or working directly with trading facades.
            CellStateFilterResult oldSleepingCapabaleColumnsResult = CellSleepingModel.FilterColumns(CellGroupStateFlags.SourceForDynamicActivities);

            // Set awake state for all dynamic manageable columns.
            CellSleepingStateSetter.SetSleepingStateInColumns(oldSleepingCapabaleColumnsResult.MatchedIndices, false);

            // Find out all visible columns from the columns not involved in dynamic flows.
            CellStateFilterResult oldVisibleSleepingCapabaleColumnsResult = CellSleepingModel.FilterColumns(CellGroupStateFlags.Visible, oldSleepingCapabaleColumnsResult.UnmatchedIndices);
            
            // Find out all visible rows.
            CellStateFilterResult oldVisibleRowsResult = CellSleepingModel.FilterRows(CellGroupStateFlags.Visible);

            // Update cell states in visible rows at visible columns which is no dynamic management applied.
            CellSleepingStateSetter.SetSleepingStateInCells(oldVisibleRowsResult.MatchedIndices, oldVisibleSleepingCapabaleColumnsResult.MatchedIndices, false);

            // Set sleeping state for all not visible columns from the columns not involved in dynamic flows.
            CellSleepingStateSetter.SetSleepingStateInColumns(oldVisibleSleepingCapabaleColumnsResult.UnmatchedIndices, true);

            // Find out columns which are not dynamic managable and going to be processed using cell sleeping
            // somehow, like used for drawing header, used in tooltip, are affected by sorting or filtering.
            CellStateFilterResult columnsResult = CellSleepingModel.FilterColumns(CellGroupStateFlags.UsedToDrawHeader | CellGroupStateFlags.UsedInTooltipOfHeader | CellGroupStateFlags.AffectedBySorting | CellGroupStateFlags.AffectedByActiveFilter, oldVisibleSleepingCapabaleColumnsResult.MatchedIndices);

            // Update cells state in invisible rows which are not dynamic managable.
            CellSleepingStateSetter.SetSleepingStateInCells(oldVisibleRowsResult.UnmatchedIndices, columnsResult.MatchedIndices, false);

            // Update cells state in incisible rows for the same columns set.
            CellSleepingStateSetter.SetSleepingStateInCells(oldVisibleRowsResult.UnmatchedIndices, columnsResult.UnmatchedIndices, true);

            // Visible rows are always woken. Off-screen rows are woken too whenever any dynamic
            // column or any header, tooltip, sorting or filtering column matched, because those
            // columns keep cells in off-screen rows updating.
            _rowSleepingStateSetter.AwakeRows(oldVisibleRowsResult.MatchedIndices);
            if (oldSleepingCapabaleColumnsResult.MatchedIndices.Count > 0 || columnsResult.MatchedIndices.Count > 0)
            {
                _rowSleepingStateSetter.AwakeRows(oldVisibleRowsResult.UnmatchedIndices);
            }

            // The base refresh runs last so it sees the states set above.
            base.RefreshCellSleepingModel();
            Log.Info("[PortfolioMonitorCellSleepingController.RefreshCellSleepingModel] Finished.");
        }
        #endregion
    }
}
