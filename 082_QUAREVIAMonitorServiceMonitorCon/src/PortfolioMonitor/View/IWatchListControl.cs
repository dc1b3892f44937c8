using System;

using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.WatchList;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View
{
    /// <summary>
    /// Watch list panel: filter selection and watch list menu commands.
    /// </summary>
    public interface IWatchListControl
    {
        /// <summary>
        /// This event is raised when it is necessary to show watch list dialog (click on the corresponding toolbar button).
        /// </summary>
        event EventHandler<EventArgs> WatchListDialogRequested;

        /// <summary>
        /// This event is raised when watch list menu item has been clicked.
        /// </summary>
        event EventHandler<WatchListMenuCommandEventArgs> MenuCommandSelected;

        /// <summary>
        /// This event is raised when selected filter has been changed in filters list.
        /// </summary>
        event EventHandler<EventArgs> SelectedFilterChanged;

        /// <summary>
        /// Returns id of selected filter or null if no filter is selected.
        /// </summary>
        Guid? GetSelectedFilterId();

        /// <summary>
        /// Selects filter with the specified id.
        /// Returns true if the filter was found and selected; false otherwise.
        /// </summary>
        bool SelectFilterWithFilterId(Guid filterId);

        /// <summary>
        /// Shows confirm dialog.
        /// Returns true if dialog result is "Yes"; false otherwise.
        /// </summary>
        bool Confirm(string message, string caption);
    }
}
