/*
 * Decides which portfolio monitor columns and rows meet requested cell-group state flags for the
 * cell sleeping controller. The single-argument FilterColumns first narrows the columns to
 * candidates, while FilterRows takes every row index. Both then pass the indices to the
 * two-argument overloads, which hand them to the base FilterItems with doesColumnMatchFilter or
 * doesRowMatchFilter as the per-index test. Those tests read the following at call time: on-screen
 * visibility and sorting from the control's grid, filter state from the filters manager, and each
 * column's visual parameters.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.CellSleeping
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Drawing2D;
    using System.Linq;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    using QUAREVIA.Market.Service.VisualParametersContract;
    using QUAREVIA.Monitor.Service.MonitorController.CellSleeping;
    using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.Filters;
    using QUAREVIA.Monitor.Service.MonitorControllerContract;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;

    /// <summary>
    /// Provides PortfolioMonitor cell sleeping model.
    /// </summary>
    internal sealed class PortfolioMonitorCellSleepingModel : CellSleepingModelBase<IPortfolioMonitorControl>
    {
        /// <summary>
        /// Source of the column and row lists; every index handled by this class is a position in
        /// its Columns or Rows list, which is why the candidate indices collected below keep their
        /// full-list positions.
        /// </summary>
        private readonly IPortfolioMonitorDataSource _dataSource;
        private readonly FiltersManager _filtersManager;

        #region Constructor

        /// <summary>
        /// Initializes new instance of <see cref="PortfolioMonitorCellSleepingModel"/> class.
        /// </summary>
        /// <param name="dataSource">The instance of <see cref="IPortfolioMonitorDataSource"/>.</param>
        /// <param name="filtersManager">An instance of <see cref="FiltersManager"/>.</param>
        /// <param name="control">The portfolio monitor control.</param>
        public PortfolioMonitorCellSleepingModel(IPortfolioMonitorDataSource dataSource, FiltersManager filtersManager, IPortfolioMonitorControl control) : base(control)
        {
            _dataSource = dataSource.EnsureArgumentNotNull("dataSourceManager");
            _filtersManager = filtersManager.EnsureArgumentNotNull("filtersManager");
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This method is scans all columns for a given state flags.
        /// </summary>
        /// <param name="stateFlags">The cell group state flags.</param>
        /// <returns>The result of cell state filtering.</returns>
        public override CellStateFilterResult FilterColumns(CellGroupStateFlags stateFlags)
        {
            IList<IPortfolioMonitorColumn> allColumns = _dataSource.Columns;
            var indices = new List<int>(allColumns.Count);
            for (int index = 0; index < allColumns.Count; index++)
            {
                IPortfolioMonitorColumn column = allColumns[index];

                // A column is a candidate only if it is an indicator column visible in the data
                // source, or a label or trading column. Any other column, such as a hidden
                // indicator column, is never passed to the flag test. The cast is reached only
                // after the indicator match succeeds, because && short-circuits.
                if ((column.Match(ColumnTypeFilter.IndicatorColumnFilter) && ((IPortfolioMonitorIndicatorColumn)column).IsVisibleInDataSource) ||
                    column.Match(ColumnTypeFilter.LabelColumnFilter) ||
                    column.Match(ColumnTypeFilter.TradingColumnFilter))
                {
                    indices.Add(index);
                }
            }

            return FilterColumns(stateFlags, indices);
        }
        /// <summary>
        /// This method is scans all rows for a given state flags.
        /// </summary>
        /// <param name="stateFlags">The cell group state flags.</param>
        /// <returns>The result of cell state filtering.</returns>
        public override CellStateFilterResult FilterRows(CellGroupStateFlags stateFlags)
        {
            // Rows are not narrowed: every index from 0 to Rows.Count - 1 is passed on, so an
            // empty data source gives an empty index list.
            int totalRowsCount = _dataSource.Rows.Count;
            var indices = new List<int>(totalRowsCount);
            for (int index = 0; index < totalRowsCount; index++)
            {
                indices.Add(index);
            }

            return FilterRows(stateFlags, indices);
        }

        /// <summary>
        /// Applies cell sleeping filter to the columns collection.
        /// </summary>
        /// <param name="stateFlags">The state flags.</param>
        /// <param name="columns">The columns to be processed.</param>
        /// <returns>The result of cell state filtering.</returns>
        public override CellStateFilterResult FilterColumns(CellGroupStateFlags stateFlags, IEnumerable<int> columns)
        {
            FilterItemMatchDelegate matchDelegate = doesColumnMatchFilter;
            return FilterItems(matchDelegate, columns, stateFlags);
        }
        /// <summary>
        /// Applies cell sleeping filter to the rows collection.
        /// </summary>
        /// <param name="stateFlags">The state flags.</param>
        /// <param name="rows">The rows to be processed.</param>
        /// <returns>The result of cell state filtering.</returns>
        public override CellStateFilterResult FilterRows(CellGroupStateFlags stateFlags, IEnumerable<int> rows)
        {
            FilterItemMatchDelegate matchDelegate = doesRowMatchFilter;
            return FilterItems(matchDelegate, rows, stateFlags);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns true if the column meets any one of the requested flags, not all of them,
        /// because each check tests a single flag with ContainsAll. For example, the controller's
        /// request of UsedToDrawHeader | UsedInTooltipOfHeader | AffectedBySorting |
        /// AffectedByActiveFilter matches a condition column through the header check alone, with
        /// no sorting or filter active.
        /// </summary>
        private bool doesColumnMatchFilter(CellGroupStateFlags stateFlags, int columnIndex)
        {
            IPortfolioMonitorColumn column = _dataSource.Columns[columnIndex];

            // Read once because three of the checks below depend on whether the column is on
            // screen.
            bool hasColumnVisibleOnScreen = Control.GridControl.IsColumnVisibleOnScreen(column.UniqueName);
            bool isIndicatorColumn = column.Match(ColumnTypeFilter.IndicatorColumnFilter);

            // When the flags include every bit of All, the column matches unconditionally and none
            // of the checks run.
            if (stateFlags.ContainsAll(CellGroupStateFlags.All) == false)
            {
                // Columns drawing a histogram or heatmap count as used for calculations.
                if (stateFlags.ContainsAll(CellGroupStateFlags.IsUsedForCalculations) && isHeatmapOrHistogramApplied(column))
                {
                    return true;
                }

                if (stateFlags.ContainsAll(CellGroupStateFlags.Visible) && hasColumnVisibleOnScreen)
                {
                    return true;
                }

                if (stateFlags.ContainsAll(CellGroupStateFlags.UsedToDrawHeader) && column.Match(ColumnTypeFilter.ConditionColumnFilter))
                {
                    return true;
                }

                // Only indicator columns with at least one condition title match.
                if (stateFlags.ContainsAll(CellGroupStateFlags.UsedInTooltipOfHeader) && isIndicatorColumn && ((IPortfolioMonitorIndicatorColumn)column).ConditionTitles.Length > 0)
                {
                    return true;
                }

                // SourceForSorting matches the sorted column itself, whereas AffectedBySorting
                // matches any visible column whenever a column other than the first is sorted.
                if (stateFlags.ContainsAll(CellGroupStateFlags.SourceForSorting) && Control.GridControl.IsColumnSorted(column.UniqueName))
                {
                    return true;
                }

                if (stateFlags.ContainsAll(CellGroupStateFlags.AffectedBySorting) && isSortingApplied() && hasColumnVisibleOnScreen)
                {
                    return true;
                }

                // An active filter anywhere affects every visible column, while SourceForFiltering
                // matches only the column that has a filter applied.
                if (stateFlags.ContainsAll(CellGroupStateFlags.AffectedByActiveFilter) && _filtersManager.HasActiveFilters && hasColumnVisibleOnScreen)
                {
                    return true;
                }

                if (stateFlags.ContainsAll(CellGroupStateFlags.SourceForFiltering) && _filtersManager.IsFilterApplied(column))
                {
                    return true;
                }
                return false;
            }
            return true;
        }
        private bool doesRowMatchFilter(CellGroupStateFlags stateFlags, int rowIndex)
        {
            // Because && binds tighter than ||, this reads as All, or Visible together with the
            // row being on screen; a request with neither All nor Visible never matches a row.
            if (stateFlags.ContainsAll(CellGroupStateFlags.All) || 
                stateFlags.ContainsAll(CellGroupStateFlags.Visible) && Control.GridControl.IsRowVisibleOnScreen(rowIndex))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The column list is copied so that removing index 0 leaves the data source untouched, and
        /// sorting by the first column alone is not counted.
        /// </summary>
        private bool isSortingApplied()
        {
            List<IPortfolioMonitorColumn> columns = new List<IPortfolioMonitorColumn>(_dataSource.Columns);
            columns.RemoveAt(0);
            foreach (IPortfolioMonitorColumn column in columns)
            {
                if (Control.GridControl.IsColumnSorted(column.UniqueName))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool isHeatmapOrHistogramApplied(IVisualParametersContextProvider column)
        {
            // A column without a visual parameters context has neither a heatmap nor a histogram.
            if (column.Context == null)
            {
                return false;
            }
            return VisualParameters.IsGroupApplied(column.Context.Parameters.Histogram) ||
                   VisualParameters.IsGroupApplied(column.Context.Parameters.Heatmap);
        }
        #endregion
    }
}
