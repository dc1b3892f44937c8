/*
 * Keeps the portfolio monitor grid's layout (band grouping, column widths and row sorting) in step
 * with what the user does, and persists it. It listens to the grid's drag, resize and
 * sorting-shape events and hands each change to a ColumnGroupManager or a SortingTypeManager. Any
 * user-visible change is reported through LayoutModified. Saving writes a version byte, then the
 * column-group data, then the sorting data. Loading picks an old or a versioned format from a
 * peeked first byte, then resynchronizes the columns.
 */
namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Layout
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.DataContract;
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    using QUAREVIA.Framework.UI.Controls.MessageBox;
    using QUAREVIA.Framework.UI.Controls.Table.Grid;
    using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
    using QUAREVIA.Monitor.Domain.Data.Identifiers;
    using QUAREVIA.Monitor.Service.MonitorControllerContract;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
    using QUAREVIA.Monitor.Service.Resources;
    using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid;
    using GridControl = QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.GridControl;

    using DevExpress.Data;
    using DevExpress.Utils;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Dragging;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.BandedGrid;
    using DevExpress.XtraGrid.Views.Grid;

    /// <summary>
    /// Manages layout of the portfolio monitor.
    /// </summary>
    internal sealed class LayoutManager : GridControlExtension, IDisposable, IArchiveSerializable
    {
        #region Constants and Fields

        /// <summary>
        /// Threshold for the format switch in Deserialize: a first byte up to 4 is left in the
        /// stream and goes to the old-format column group reader, and anything above it is read as
        /// a version byte.
        /// </summary>
        private const byte COLUMN_GROUP_MANAGER_INTRODUCED_SERIALIZATION_VERSION = 4;

        /// <summary>
        /// Version byte written by Serialize; deserializeVersioned accepts only 5, so changing this
        /// constant also requires a matching branch there.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 5;

        private readonly ColumnGroupManager _columnGroupManager;

        private readonly CustomSortingShapeBuilder _customSortingShapeBuilder;

        private readonly SortingTypeManager _sortingTypeManager;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates instance of the <see cref="LayoutManager"/> class.
        /// </summary>
        /// 
        /// <param name="gridControl">
        /// The portfolio monitor grid. Must not be null.
        /// </param>
        public LayoutManager(GridControl gridControl)
            : base(gridControl) {

            // Band drag handlers: DragObjectOver vetoes invalid band drop targets, and
            // DragObjectDrop applies the accepted move.
            GridView.DragObjectOver += onGridViewDragObjectOver;
            GridView.DragObjectDrop += onGridViewDragObjectDrop;

            // Both width events share one handler, so any band or column resize raises
            // LayoutModified.
            GridView.BandWidthChanged += onGridViewBandOrColumnWidthChanged;
            GridView.ColumnWidthChanged += onGridViewBandOrColumnWidthChanged;

            // Row drag handlers: the start handler may cancel the drag, and the completion handler
            // reports the drop and switches sorting.
            GridView.DragDropRowsStarting += onGridViewDragDropRowsStarting;
            GridView.DragDropRowsCompleted += onGridViewDragDropRowsCompleted;
            GridView.CustomSortingShapeRequest += onGridViewCustomSortingShapeRequest;

            // The sorting manager is created before the column group manager; Refresh and
            // Deserialize pass it to the column group manager.
            _sortingTypeManager = new SortingTypeManager(GridControl);
            _columnGroupManager = new ColumnGroupManager(GridControl);
            _customSortingShapeBuilder = new CustomSortingShapeBuilder();

            // Forwards the column group manager's own modifications as this class's
            // LayoutModified; unsubscribed in Dispose.
            _columnGroupManager.LayoutModified += onColumnGroupManagerLayoutModified;
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when a user modified the portfolio monitor layout.
        /// </summary>
        public event EventHandler<EventArgs> LayoutModified;

        /// <summary>
        /// Occurs when the sorting type changed.
        /// </summary>
        public event EventHandler<DataEventArgs<IEnumerable<IPortfolioMonitorRow>>> SortingTypeChanged {
            // Subscribers attach straight to the sorting manager's event, so the sender they
            // receive is the SortingTypeManager, not this LayoutManager.
            add {
                _sortingTypeManager.SortingTypeChanged += value;
            }

            remove {
                _sortingTypeManager.SortingTypeChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when a user dragged rows and dropped them.
        /// </summary>
        public event EventHandler<DragDropPortfolioMonitorRowsEventArgs> DragDropRowsCompleted;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets current column group style.
        /// </summary>
        public ColumnGroupStyle GroupStyle {
            get {
                return _columnGroupManager.GroupStyle;
            }

            // Raises LayoutModified only when the style actually changes, so setting the current
            // style again is silent.
            private set {
                if (_columnGroupManager.GroupStyle != value) {
                    _columnGroupManager.GroupStyle = value;
                    raiseLayoutModifiedEvent();
                }
            }
        }

        /// <summary>
        /// Gets current sorting data.
        /// </summary>
        public SortingData SortingData {
            get {
                return _sortingTypeManager.SortingData;
            }
        }

        /// <summary>
        /// Gets list of chart order in the portfolio monitor view.
        /// </summary>
        public IList<ChartId> ChartBandsOrder {
            get {
                return _columnGroupManager.ChartBandsOrder;
            }
        }

        /// <summary>
        /// Gets list of study outputs order in the portfolio monitor view.
        /// </summary>
        public IList<StudyIndicatorKey> OutputBandsOrder {
            get {
                return _columnGroupManager.OutputBandsOrder;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Initializes instance.
        /// </summary>
        public override void Initialize() {
            // Starts in last-used row order without a requested row list: grid sorting is cleared,
            // the symbol column is set ascending, and SortingTypeChanged fires with null rows.
            base.Initialize();
            _sortingTypeManager.SwitchToLastUsedRowsOrder(null);
            _columnGroupManager.UpdateLayout();

            _columnGroupManager.SetupGridOptions();
            _columnGroupManager.SetupColumns();
        }

        /// <summary>
        /// Refreshes columns state.
        /// </summary>
        public bool Refresh() {
            // Returns the column group manager's synchronization result unchanged.
            return _columnGroupManager.SynchronizeColumns(_sortingTypeManager);
        }

        /// <summary>
        /// Restores the default rows order.
        /// </summary>
        public void RestoreDefaultRowsOrder() {
            // The Default type also turns off the grid's sorting-shape drawing; RefreshData then
            // reapplies the row order before listeners are told.
            _sortingTypeManager.SwitchToDefaultRowsOrder();
            GridView.RefreshData();
            raiseLayoutModifiedEvent();
        }

        /// <summary>
        /// Sizes columns to fit.
        /// </summary>
        /// 
        /// <param name="gridColumn">
        /// Grid column, which is used to determine column group. Can be null.
        /// </param>
        /// <param name="sizeColumnGroup">
        /// True to size column group; otherwise only column is sized.
        /// </param>
        public void SizeColumnsToFit(BandedGridColumn gridColumn, bool sizeColumnGroup) {
            // A null column makes the call do nothing.
            if (gridColumn != null) {
                // The group is the band two levels up (the column's owner band's parent); a column
                // whose band has no parent falls back to sizing only the column itself.
                var columnGroup = gridColumn.OwnerBand != null ? gridColumn.OwnerBand.ParentBand : null;
                if (sizeColumnGroup && columnGroup != null) {
                    GridView.BestFitBand(columnGroup);
                    GridControl.AdjustBandWidth(columnGroup);
                }
                else {
                    gridColumn.BestFit();
                }

                return;
            }
        }

        /// <summary>
        /// Sorts column.
        /// </summary>
        /// 
        /// <param name="column">
        /// Portfolio monitor column to sort. Must not be null.
        /// </param>
        /// <param name="sortOrder">
        /// Sort order. Must not be ColumnSortOrder.None.
        /// </param>
        public void SortColumn(IPortfolioMonitorColumn column, ColumnSortOrder sortOrder) {
            // None is logged and ignored rather than clearing the sort, so no sorting state or
            // event changes in that case.
            if (sortOrder == ColumnSortOrder.None) {
                Log.Error("[LayoutManager.SortColumn] ColumnSortOrder.None value is not supported.");
                return;
            }

            // The sorting type is switched to Dynamic first, which raises SortingTypeChanged, and
            // only then is the grid column actually sorted.
            _sortingTypeManager.SwitchToDynamicSortingType(sortOrder);
            BandedGridColumn gridColumn = GridControl.GetGridColumn(column);
            GridView.SortColumn(gridColumn, sortOrder);
            raiseLayoutModifiedEvent();
        }

        public void SetColumnsOrder(IEnumerable<IPortfolioMonitorColumn> columns)
        {
            _columnGroupManager.SetColumnsOrder(columns);
        }

        /// <summary>
        /// Sorts column manually.
        /// </summary>
        /// 
        /// <param name="column">
        /// Portfolio monitor column to sort manually. Must not be null.
        /// </param>
        public void SortColumnManually(IPortfolioMonitorColumn column) {
            var gridColumn = GridControl.GetGridColumn(column);
            // Any other column is logged and ignored; for the symbol column the grid's sorting is
            // cleared and the symbol column is set ascending as last-used order.
            if (!GridControl.IsSymbolColumn(gridColumn)) {
                Log.Error("[LayoutManager.SortColumnManually] Manual sorting is supported only by symbol column.");
                return;
            }

            _sortingTypeManager.SwitchToLastUsedRowsOrder(null);
            raiseLayoutModifiedEvent();
        }

        /// <summary>
        /// Sizes all columns to fit.
        /// </summary>
        public void SizeAllColumnsToFit() {
            GridView.BestFitColumns();
            // Only bands with at least one visible child band get their width adjusted after the
            // column best-fit.
            foreach (GridBand band in GridView.Bands) {
                if (band.Children.VisibleBandCount > 0) {
                    GridControl.AdjustBandWidth(band);
                }
            }

            raiseLayoutModifiedEvent();
        }

        /// <summary>
        /// Switches column group style.
        /// </summary>
        public void Pivot() {
            Log.Info("[LayoutManager.Pivot] Started.");

            // Toggles the style: OneRow becomes TwoRows, and any other value becomes OneRow. The
            // setter raises LayoutModified.
            GroupStyle = GroupStyle == ColumnGroupStyle.OneRow ? ColumnGroupStyle.TwoRows : ColumnGroupStyle.OneRow;

            Log.Info("[LayoutManager.Pivot] Completed.");
        }

        /// <summary>
        /// Updates columns state.
        /// </summary>
        /// 
        /// <param name="initSymbolColumnWidth">
        /// True to initialize symbol column width; otherwise false.
        /// </param>
        public void UpdateColumnsState(bool initSymbolColumnWidth) {
            _columnGroupManager.UpdateColumnsState(initSymbolColumnWidth);
        }

        /// <summary>
        /// Serializes portfolio monitor layout.
        /// </summary>
        /// 
        /// <param name="archive">
        /// Archive to write to. Must not be null.
        /// </param>
        public void Serialize(IBitWriter archive) {
            Log.Debug("[LayoutManager.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            // Resulting layout: this version byte, the column group data, then the sorting
            // manager's own version byte (0) and its sorting type as an Int32.
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);

            Log.Debug("[LayoutManager.Serialize] Finished.");
        }

        /// <summary>
        /// Deserializes portfolio monitor layout.
        /// </summary>
        /// 
        /// <param name="archive">
        /// Archive to read from. Can not be null.
        /// </param>
        public void Deserialize(IBitReader archive) {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            // Peeked, not read: in the old-format branch the byte stays in the stream for
            // DeserializeOldVersion. For example, 5 is consumed by deserializeVersioned, while 3
            // is left in place.
            byte version = archive.PeekByte();
            Log.Debug("[LayoutManager.Deserialize] Started. Version: {0}.", version);

            if (version > COLUMN_GROUP_MANAGER_INTRODUCED_SERIALIZATION_VERSION)
            {
                deserializeVersioned(archive);
            }
            else
            {
                deserializeUnversioned(archive);
            }

            // These steps run after both formats, so columns are resynchronized with the restored
            // sorting and their editable state and visibility are refreshed, without
            // reinitializing the symbol column width.
            _columnGroupManager.SynchronizeColumns(_sortingTypeManager);
            _columnGroupManager.SetupColumnsEditableState();
            _columnGroupManager.UpdateColumnsState(false);

            Log.Debug("[LayoutManager.Deserialize] Finished.");
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting 
        /// unmanaged resources.
        /// </summary>
        public void Dispose() {
            // Removes exactly the handlers added in the constructor, then disposes the shape
            // builder.
            GridView.DragObjectOver -= onGridViewDragObjectOver;
            GridView.DragObjectDrop -= onGridViewDragObjectDrop;

            GridView.BandWidthChanged -= onGridViewBandOrColumnWidthChanged;
            GridView.ColumnWidthChanged -= onGridViewBandOrColumnWidthChanged;

            GridView.DragDropRowsStarting -= onGridViewDragDropRowsStarting;
            GridView.DragDropRowsCompleted -= onGridViewDragDropRowsCompleted;
            GridView.CustomSortingShapeRequest -= onGridViewCustomSortingShapeRequest;

            _columnGroupManager.LayoutModified -= onColumnGroupManagerLayoutModified;
            _customSortingShapeBuilder.Dispose();
        }

        #endregion

        #region Event Handling

        private void onGridViewCustomSortingShapeRequest(object sender, CustomSortingShapeRequestEventArgs e) {
            // Only last-used ordering gets a custom sorting glyph, built for the requested color;
            // other types leave Handled unset so the grid draws its own shape.
            if (_sortingTypeManager.SortingData.SortingType == SortingType.LastUsed) {
                e.SortingShapeImage = _customSortingShapeBuilder.GetOrCreateLastUsedRowsOrderImage(e.SortingShapeColor);
                e.Handled = true;
            }
        }

        private void onGridViewBandOrColumnWidthChanged(object sender, EventArgs e) {
            raiseLayoutModifiedEvent();
        }

        private void onGridViewDragDropRowsStarting(object sender, CancelEventArgs e) {
            // A drag under dynamic sorting is always cancelled, even when the user confirms.
            // Confirming only switches to last-used order, seeded with the rows as currently
            // displayed so that order is kept, and the user then drags again.
            if (_sortingTypeManager.SortingData.SortingType == SortingType.Dynamic) {
                e.Cancel = true;

                if (MessageBox.Show(
                    GridControl,
                    PortfolioMonitor.DragRowsRemoveSortingWarning,
                    Resource.WarningMessageBoxCaption,
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Warning) == DialogResult.OK) {

                    IEnumerable<IPortfolioMonitorRow> requestedInstrumentsOrder = GridControl.GetVisibleRows();
                    _sortingTypeManager.SwitchToLastUsedRowsOrder(requestedInstrumentsOrder);
                }
            }
        }

        private void onGridViewDragDropRowsCompleted(object sender, DragDropRowsEventArgs e) {
            var selectedRows = new List<IPortfolioMonitorRow>();
            // Only top-level rows (no ParentRow) are collected as dragged, so child rows selected
            // together with their parent are not passed on.
            foreach (int rowHandle in e.SelectedRowHandles) {
                IPortfolioMonitorRow selectedRow = GridControl.GetDataSourceRow(rowHandle);
                if (selectedRow.ParentRow == null) {
                    selectedRows.Add(selectedRow);
                }
            }

            IPortfolioMonitorRow row = GridControl.GetDataSourceRow(e.RowHandle);
            // A drop onto a child row is ignored: no event, no sorting change. A null target row
            // is still passed to listeners.
            if (row != null && row.ParentRow != null) {
                 return;
            }

            raiseDragDropRowsCompletedEvent(row, selectedRows);

            // After a reorder, the order becomes last-used, which clears column sorting and sets
            // the symbol column ascending.
            _sortingTypeManager.SwitchToLastUsedRowsOrder(null);
            raiseLayoutModifiedEvent();
        }

        private void onGridViewDragObjectOver(object sender, DragObjectOverEventArgs e) {
            // A negative drop index is rejected for every kind of dragged object.
            if (e.DropInfo.Index < 0) {
                e.DropInfo.Valid = false;
                return;
            }

            var band = e.DragObject as GridBand;
            // Only band drags are checked further; other drag objects keep the grid's own
            // validity.
            if (band != null) {
                IPortfolioMonitorColumn firstColumn =
                    GridControl.GetDataSourceColumn(ThemedBandedGridView.GetFirstChildVisibleColumn(band));
                var dropInfo = e.DropInfo as BandPositionInfo;
                // A band may be dropped only into the top-level band collection (no owning band).
                // The column group manager then decides, from the band's first visible column,
                // whether the index is allowed.
                bool validDropLocation = dropInfo != null && dropInfo.DestinationCollection != null &&
                                         dropInfo.DestinationCollection.OwnerBand == null;
                e.DropInfo.Valid = validDropLocation && _columnGroupManager.IsDropPositionValid(firstColumn, e.DropInfo.Index);
            }
        }

        private void onGridViewDragObjectDrop(object sender, DragObjectDropEventArgs e) {
            var band = e.DragObject as GridBand;
            // Only completed drops of top-level bands are applied; nested bands and cancelled
            // drops are ignored.
            if (band == null || band.ParentBand != null || e.Canceled) {
                return;
            }

            bool invokeLayoutModifiedEvent;

            // The position update runs inside a ScopedGridViewUpdater. LayoutModified is raised
            // only after that scope is disposed, and only when UpdateBandPosition reports a
            // change.
            using (new ScopedGridViewUpdater(GridView)) {
                invokeLayoutModifiedEvent = _columnGroupManager.UpdateBandPosition(band, e.DropInfo.Index);
            }

            if (invokeLayoutModifiedEvent) {
                raiseLayoutModifiedEvent();
            }
        }

        private void onColumnGroupManagerLayoutModified(object sender, EventArgs e) {
            raiseLayoutModifiedEvent();
        }

        #endregion

        #region Methods

        private void raiseLayoutModifiedEvent() {
            EventsHelper.InvokeEventHandler(LayoutModified, this, EventArgs.Empty);
        }

        private void raiseDragDropRowsCompletedEvent(IPortfolioMonitorRow row, IEnumerable<IPortfolioMonitorRow> draggedRows) {
            EventsHelper.InvokeEventHandler(DragDropRowsCompleted, this, new DragDropPortfolioMonitorRowsEventArgs(row, draggedRows));
        }

        /// <summary>
        /// Write order must mirror deserializeVersion5: column group data first, then sorting data.
        /// </summary>
        private void serializeRecentVersion(IBitWriter archive) {
            _columnGroupManager.Serialize(archive);
            _sortingTypeManager.Serialize(archive);
        }

        private void deserializeVersioned(IBitReader archive) {
            byte version = archive.ReadByte();
            // Only version 5 is read; any other value above 4 (for example 6) is reported through
            // Verify instead.
            if (version == 5)
            {
                deserializeVersion5(archive);
            }
            else
            {
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
            }
        }

        private void deserializeVersion5(IBitReader archive)
        {
            // The sorting manager's read takes its sort order from the grid's current SortInfo
            // rather than from the archive. It therefore sees whatever sorting the grid has after
            // the column group read just before it.
            _columnGroupManager.Deserialize(archive);
            _sortingTypeManager.Deserialize(archive);

            resetSortingOfWorkingOrderColumnsAfterDeserilize();
        }

        private void deserializeUnversioned(IBitReader archive)
        {
            // The sorting manager is passed along so the old format's sorting state can be
            // restored by the column group reader.
            _columnGroupManager.DeserializeOldVersion(archive, _sortingTypeManager);
        }

        private void resetSortingOfWorkingOrderColumnsAfterDeserilize()
        {
            // If any bound working-orders column is sorted, the order switches to last-used. That
            // clears the grid's sorting and sorts the symbol column ascending, so the
            // working-order sort is dropped.
            foreach (var boundGridColumn in GridControl.GetBoundColumns())
            {
                var column = GridControl.GetDataSourceColumn(boundGridColumn);
                if (column != null && column.Match(ColumnTypeFilter.WorkingOrdersColumnFilter) &&
                    boundGridColumn.SortOrder != ColumnSortOrder.None)
                {
                    _sortingTypeManager.SwitchToLastUsedRowsOrder(null);
                }
            }
        }

        #endregion
    }
}
