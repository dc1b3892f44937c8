using System;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View
{
    /// <summary>
    /// Stores data about the changed selected column or group.
    /// </summary>
    [DebuggerStepThrough]
    public sealed class SelectedColumnChangedEventArgs : EventArgs
    {
        /// <summary>
        /// A selected column.
        /// </summary>
        public readonly IPortfolioMonitorColumn SelectedColumn;

        /// <summary>
        /// A style of expanding selected column.
        /// </summary>
        public ColumnGroupStyle GroupStyle;

        /// <summary>
        /// Determines is group header selected.
        /// </summary>
        public bool IsParentSelected;

        /// <summary>
        /// Only SelectedColumn is read-only. GroupStyle and IsParentSelected are public fields that
        /// handlers can overwrite, and the column is not checked for null.
        /// </summary>
        public SelectedColumnChangedEventArgs(IPortfolioMonitorColumn selectedColumn, ColumnGroupStyle groupStyle, bool isParentSelected)
        {
            SelectedColumn = selectedColumn;
            GroupStyle = groupStyle;
            IsParentSelected = isParentSelected;
        }
    }
}
