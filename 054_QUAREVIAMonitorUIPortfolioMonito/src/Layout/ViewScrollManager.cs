/*
 * Scrolls the portfolio monitor grid horizontally so a set of changed columns comes into view. It
 * walks the visible bound columns in display order to find a matching column at or after the first
 * column that is on screen. It then extends through the contiguous run of matching columns that
 * follows. The last column of that run is scrolled to the right edge. For visible A..E with A on
 * screen and the set {C, D}, it stops at C, extends to D and right-aligns D.
 */
namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Layout
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Windows.Forms;

    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
    using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid;

    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.BandedGrid;

    #endregion

    /// <summary>
    /// Manages grid view scrolling.
    /// </summary>
    internal sealed class ViewScrollManager : GridControlExtension
    {
        #region Constructors

        /// <summary>
        /// Creates instance of the <see cref="ViewScrollManager"/> class.
        /// </summary>
        /// 
        /// <param name="gridControl">
        /// The portfolio monitor grid. Must not be null.
        /// </param>
        public ViewScrollManager(GridControl gridControl)
            : base(gridControl) {
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Scrolls the portfolio monitor view to column.
        /// </summary>
        /// 
        /// <param name="columns">
        /// Portfolio monitor columns to scroll to. Must not be null.
        /// </param>
        public void ScrollToColumn(ICollection<IPortfolioMonitorColumn> columns) {
            // An empty set means nothing to scroll to.
            if (columns.Count == 0) {
                return;
            }

            GridColumn lastVisibleColumn = null;
            bool firstChangedColumnHasBeenVisible = false;

            // The flag stays true once any column, including the current one, has been on screen.
            // Until then, each match only updates the candidate.
            foreach (BandedGridColumn column in GridControl.GetVisibleBoundColumns()) {
                firstChangedColumnHasBeenVisible |= GridView.IsColumnVisibleOnScreen(column, false);
                // Matching is by the grid column's FieldName against the columns' unique names.
                if (LayoutUtility.FindColumnByUniqueName(columns, column.FieldName) != null) {
                    lastVisibleColumn = column;

                    // Stops at the first match found once an on-screen column has been seen; with
                    // no on-screen column, the last match overall remains the candidate.
                    if (firstChangedColumnHasBeenVisible) {
                        break;
                    }
                }
            }

            // No visible grid column belongs to the set, so the view is left as is.
            if (lastVisibleColumn == null) {
                return;
            }

            // Walks forward while the next visible column also belongs to the set, ending on the
            // last column of the contiguous run.
            GridColumn nextColumn = getNextColumn(lastVisibleColumn, columns);
            while (nextColumn != null) {
                lastVisibleColumn = nextColumn;
                nextColumn = getNextColumn(lastVisibleColumn, columns);
            }

            GridView.MakeColumnVisibleOnScreen(lastVisibleColumn, false, HorizontalAlignment.Right);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the column right after the given one in visible order, or null if it is the last
        /// visible column or the next one is not in the set.
        /// </summary>
        private GridColumn getNextColumn(GridColumn column, IEnumerable<IPortfolioMonitorColumn> columns) {
            int nextColumnVisibleIndex = column.VisibleIndex + 1;

            if (nextColumnVisibleIndex < GridView.VisibleColumns.Count) {
                GridColumn nextColumn = GridView.VisibleColumns[nextColumnVisibleIndex];
                return LayoutUtility.FindColumnByUniqueName(columns, nextColumn.FieldName) != null
                       ? nextColumn
                       : null;
            }

            return null;
        }

        #endregion
    }
}
