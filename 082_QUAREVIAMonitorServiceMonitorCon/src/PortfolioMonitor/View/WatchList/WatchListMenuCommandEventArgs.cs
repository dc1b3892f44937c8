using System;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.WatchList
{
    /// <summary>
    /// Occurs when WatchLists menu item is selected by user.
    /// </summary>
    public sealed class WatchListMenuCommandEventArgs : EventArgs
    {
        /// <summary>
        /// Menu item selected.
        /// </summary>
        public readonly WatchListCommand MenuCommand;

        /// <summary>
        /// The filters IDs affected by menu command.
        /// </summary>
        public readonly IList<Guid> AffectedFilters;

        public WatchListMenuCommandEventArgs(WatchListCommand menuCommand, IEnumerable<Guid> affectedFilters)
        {
            MenuCommand = menuCommand;
            // Copied so later changes to the source do not alter the event. Null becomes an empty
            // list, so handlers never see null.
            AffectedFilters =
                affectedFilters != null ? new List<Guid>(affectedFilters) : new List<Guid>();
        }
    }
}
