/*
 * Placeholder cell with no data that draws no text, shape or marker and has no tooltip. Its only
 * behavior is a status derived from the column and row, which through CellBase also makes its
 * clipboard text empty once it is Available.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells
{
    #region Using Directives

    using Market.Domain.Data;

    using QUAREVIA.Monitor.Domain.Data;
    using QUAREVIA.Monitor.Service.MonitorControllerContract;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip;

    #endregion

    /// <summary>
    /// Makes the debugger step over every member of the class.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal sealed class EmptyCell : CellBase, IPortfolioMonitorCell
    {
        #region Overrides of CellBase

        public EmptyCell(ICellComparisonManager cellComparisonManager) : base(cellComparisonManager)
        {
        }

        public EmptyCell(IPortfolioMonitorColumn column, IPortfolioMonitorRow row, ICellComparisonManager cellComparisonManager)
            : base(column, row, cellComparisonManager)
        {
        }

        public EmptyCell(IPortfolioMonitorColumn column, IPortfolioMonitorRow row, IndicatorData indicatorData, ICellComparisonManager cellComparisonManager)
            : base(column, row, indicatorData, cellComparisonManager)
        {
        }

        #endregion

        #region IPortfolioMonitorCell interface

        public override bool IsEmpty
        {
            get
            {
                // The only cell type in these files that reports itself as empty.
                return true;
            }
        }

        public bool ToDrawText
        {
            get
            {
                return false;
            }
        }

        public bool ToDrawShape
        {
            get { return false; }
        }

        public bool ToDrawModificationMarker
        {
            get { return false; }
        }

        public ToolTipData GetToolTipData()
        {
            return null;
        }

        #endregion

        #region Implementation of IComparable

        public override int CompareTo(object other)
        {
            // Delegates ordering to the shared comparison manager; the argument must be a
            // CellBase.
            return this.CellComparisonManager.CompareCells(this, (CellBase)other);
        }
        #endregion

        protected override bool UpdateCellData()
        {
            // There is no data to refresh, so only status changes make Update mark this cell
            // dirty.
            return false;
        }

        protected override MonitorCellStatus GetMonitorCellStatus()
        {
            // Reached only after CellBase finds a row whose symbol resolution does not decide the
            // status.
            if (Row == null || Column == null)
            {
                return MonitorCellStatus.DataNotRequested;
            }

            // Assumes the column derives from PortfolioMonitorColumnBase. A disabled column yields
            // NotEnabled before the row is examined.
            if (!((PortfolioMonitorColumnBase)Column).IsEnabled)
            {
                return MonitorCellStatus.NotEnabled;
            }

            var isBlankRow = Row.ParentRow == null;

            var isSymbolDisabled = Column.Match(ColumnTypeFilter.TradingColumnFilter) 
                                   && !Row.SymbolSpecification.IsSymbolEnabledForTrading();

            // A row without a parent row, or a trading column on a symbol not enabled for trading,
            // yields DataNotRequested; all others yield Available.
            return (isBlankRow || isSymbolDisabled)
                       ? MonitorCellStatus.DataNotRequested
                       : MonitorCellStatus.Available;
        }
    }
}
