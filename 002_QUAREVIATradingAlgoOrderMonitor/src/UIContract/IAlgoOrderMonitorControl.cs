using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data.ObjectData;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Trading.AlgoOrderMonitor.ControllerContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;

namespace QUAREVIA.Trading.AlgoOrderMonitor.UIContract
{
    /// <summary>
    /// Grid view contract for algo order monitoring; it can be archived through
    /// IArchiveSerializable and raises requests that the owner handles.
    /// </summary>
    public interface IAlgoOrderMonitorControl : IArchiveSerializable
    {
        void AttachDataSource(IAlgoOrderMonitorDataSource dataSource);
        void Synchronize();
        /// <summary>
        /// Paired with EndDataUpdate around bulk changes to the attached data source; keep each
        /// begin matched by one end.
        /// </summary>
        void BeginDataUpdate();
        void EndDataUpdate();

        void Refresh();

        bool IsLastRowVisible { get; }

        /// <summary>
        /// Returns count of rows which are actually displayed.
        /// Returns 0 if grid has no area to display rows or it does not have any rows.
        /// </summary>
        int GetVisibleRowsCount();

        /// <summary>
        /// Returns the data for columns sorting, specified in control
        /// </summary>
        ColumnSortingData GetColumnSortingData();

        OrderFilterData GetFilterData();

        /// <summary>
        /// Null means no row has focus, so check for a value before using it as an index.
        /// </summary>
        int? GetFocusedRowIndex();
       
        void SetFilterData(OrderFilterData orderFilterData);

        void SetSymbols(IEnumerable<string> symbols);
       
        void EnableOrderFilter(bool enable);

        #region Events

        event EventHandler<EventArgs> AddColumnDialogOpeningRequested;

        event EventHandler<ChartOpeningForTcaColumnRequestedEventArgs> ChartOpeningForTcaColumnRequested;

        event EventHandler<ChartOpeningForAllTcaColumnsRequestedEventArgs> ChartOpeningForAllTcaColumnsRequested;

        event EventHandler<ClientOrderIdToClipboardCopyingRequestedEventArgs> ClientOrderIdToClipboardCopyingRequested;

        event EventHandler<GatewayAccountIdToClipboardCopyingRequestedEventArgs> GatewayAccountIdToClipboardCopyingRequested;

        /// <summary>
        /// The int payload identifies the column whose removal is requested; the control does not
        /// remove it itself.
        /// </summary>
        event EventHandler<DataEventArgs<int>> ColumnRemovalRequested;

        /// <summary>
        /// Raised when the set of displayed rows changes, for example after scrolling or resizing,
        /// so GetVisibleRowsCount can be read again.
        /// </summary>
        event EventHandler<EventArgs> VisibleRowsChanged;

        event EventHandler<EventArgs> FocusedRowChanged;

        event EventHandler<EventArgs> ColumnSortingDataChanged;

        event EventHandler<EventArgs> FilterDataChanged;

        event EventHandler<RowDraggingStartedEventArgs> RowDraggingStarted;

        /// <summary>
        /// Only when we are sure the layout (rows data) is changed.
        /// </summary>
        event EventHandler<EventArgs> LayoutChanged;

        /// <summary>
        /// Carries the row whose expanded or collapsed state changed.
        /// </summary>
        event EventHandler<DataEventArgs<IAlgoOrderMonitorRow>> ExpandCollapseRowStateChanged;

        #endregion
    }
}
