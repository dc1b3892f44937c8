namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Layout
{
    #region Using Directives

    using System.Collections.Generic;

    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

    using DevExpress.XtraGrid.Views.BandedGrid;

    #endregion

    /// <summary>
    /// Difference between a structure implied by the specified columns collection and the actual portfolio monitor structure.
    /// </summary>
    internal sealed class StructureDifference
    {
        #region Constants and Fields

        /// <summary>
        /// Columns that need their visibility changed in the portfolio monitor grid.
        /// </summary>
        public readonly List<IPortfolioMonitorColumn> ColumnsToChangeVisibility =
            new List<IPortfolioMonitorColumn>();

        /// <summary>
        /// Columns that need to be added to the portfolio monitor grid.
        /// </summary>
        public readonly List<IPortfolioMonitorColumn> ColumnsToAdd = new List<IPortfolioMonitorColumn>();

        /// <summary>
        /// Portfolio monitor grid columns that need to be removed.
        /// </summary>
        public readonly List<BandedGridColumn> ColumnsToRemove = new List<BandedGridColumn>();
        #endregion
    }
}
