using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View
{
    /// <summary>
    /// Enumeration of sorting order of the portfolio monitor columns.
    /// </summary>
    public enum SortOrder
    {
        /// <summary>
        /// No sorting.
        /// </summary>
        None,

        /// <summary>
        /// Ascending order of the column.
        /// </summary>
        Ascending,

        /// <summary>
        /// Descending order of the column.
        /// </summary>
        Descending
    }


    /// <summary>
    /// Enumeration of types of rows sorting in the portfolio monitor.
    /// </summary>
    public enum SortingType
    {
        /// <summary>
        /// Dynamic sorting according to the sorting column.
        /// </summary>
        Dynamic,

        /// <summary>
        /// As last time.
        /// </summary>
        LastUsed,

        /// <summary>
        /// As it is in monitor.
        /// </summary>
        Default,
        /// <summary>Used by 143's DataSourceRowManager.</summary>
        SortOnNever = 4,
        /// <summary>Used by 143's DataSourceRowManager.</summary>
        SortOnAll = 5,
        /// <summary>Used by 143's DataSourceRowManager.</summary>
        SortOnDemand = 6,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        TableSetting = 7,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        ManualSort = 8,
        /// <summary>Used by 054's ColumnGroupManager for a layout stored as sorted by a column.</summary>
        ByColumn = Dynamic,
        /// <summary>Used by 054's ColumnGroupManager for a layout stored as kept in the monitor's row order.</summary>
        ByRowHeader = Default,
        /// <summary>Used by 054's GridControl, which reports changed rows for the sorting that follows the data.</summary>
        SortBySelectedRow = Dynamic,
        /// <summary>Used by 054's PortfolioMonitorMenuManager, which then disables the default sorting commands.</summary>
        DoublePass = 9
    }
}
