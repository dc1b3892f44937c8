/*
 * Shows the order monitor's data source in a banded grid where every data-source column gets its
 * own band holding exactly one grid column, keeps those columns in step with the data source, and
 * repaints only cells the source marks as new. Grid mouse, keyboard, drag, focus and layout events
 * are turned into this control's own events, and context-menu requests go through a menu manager
 * that some public events subscribe to directly. AttachDataSource must run before Synchronize or
 * Refresh, because both read the stored data source. BeginDataUpdate and EndDataUpdate bracket
 * bulk updates so focus-change notifications wait until the data is consistent. Grid layout is
 * saved to and restored from a versioned archive, and custom drawing uses the source's
 * parent/child rows to paint white dividers between row groups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls.Table;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Trading.AlgoOrderMonitor.ControllerContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;
using QUAREVIA.Trading.AlgoOrderMonitor.UIContract;
using QUAREVIA.Framework.UI.Controls.Table.Grid;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Trading.AlgoOrderMonitor.UI
{
    /// <summary>
    /// Wraps one grid table and its single banded view; the view is the main view and the only
    /// entry in the table's view collection, both set in InitializeComponent.
    /// </summary>
    public sealed class OrderGridControl : UserControl, IArchiveSerializable
    {
        /// <summary>
        /// Written as the first byte of every archive; Deserialize accepts only this value (0) and
        /// throws for any other.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;
        /// <summary>
        /// Height in pixels of the custom divider lines, also added to the minimum row height when
        /// estimating how many rows fit on screen.
        /// </summary>
        private const int DIVIDER_WIDTH = 1;
        /// <summary>
        /// One shared static font instance used for rows, headers and every added column, so all
        /// text uses the same pixel size whatever the system DPI.
        /// </summary>
        private static readonly Font DEFAULT_FONT = new Font("Arial", 12.0f, FontStyle.Regular, GraphicsUnit.Pixel);
        /// <summary>
        /// Created in the constructor, after InitializeComponent; several public events only pass
        /// subscriptions through to it.
        /// </summary>
        private readonly ContextMenuManager _contextMenuManager;
        /// <summary>
        /// Null until AttachDataSource runs; column sync, cell refresh, custom drawing and hit
        /// handling all read it.
        /// </summary>
        private IAlgoOrderMonitorDataSource _dataSource;
        /// <summary>
        /// True between BeginDataUpdate and EndDataUpdate; while set, focus changes are only
        /// recorded, not reported.
        /// </summary>
        private bool _dataUpdateInProgress;
        /// <summary>
        /// Set when the focused row changed during a data update, so EndDataUpdate re-reads the
        /// focus once at the end.
        /// </summary>
        private bool _needToUpdateFocusedRowData;
        /// <summary>
        /// The DataRow last reported through FocusedRowChanged; comparing against it suppresses the
        /// event when only the row handle moved but the underlying row is the same.
        /// </summary>
        private DataRow _focusedDataRow;
        private IContainer components;
        private GridTable _gridTable;
        private ThemedBandedGridView _gridView;
        #region Events

        /// <summary>
        /// Subscriptions go straight to the menu manager, so the menu manager, not this control, is
        /// the sender handlers see.
        /// </summary>
        public event EventHandler<EventArgs> AddColumnDialogOpeningRequested
        {
            add { _contextMenuManager.AddColumnDialogOpeningRequested += value; }
            remove { _contextMenuManager.AddColumnDialogOpeningRequested -= value; }
        }

        /// <summary>
        /// Bound to the same view event that onSortedBandChanged handles, so a sort change raises
        /// both this event and LayoutChanged.
        /// </summary>
        public event EventHandler<EventArgs> SortedColumnDataChanged
        {
            add { _gridView.SortedBandChanged += value; }
            remove { _gridView.SortedBandChanged -= value; }
        }

        /// <summary>
        /// Raised from two paths: a left double-click on a chart-capable cell, and relayed from the
        /// menu manager's own request.
        /// </summary>
        public event EventHandler<ChartOpeningForTcaColumnRequestedEventArgs> ChartOpeningForTcaColumnRequested;

        /// <summary>
        /// Passed through to the menu manager like the other context-menu events.
        /// </summary>
        public event EventHandler<ChartOpeningForAllTcaColumnsRequestedEventArgs> ChartOpeningForAllTcaColumnsRequested
        {
            add { _contextMenuManager.ChartOpeningForAllTcaColumnsRequested += value; }
            remove { _contextMenuManager.ChartOpeningForAllTcaColumnsRequested -= value; }
        }

        public event EventHandler<ClientOrderIdToClipboardCopyingRequestedEventArgs> ClientOrderIdToClipboardCopyingRequested
        {
            add { _contextMenuManager.ClientOrderIdToClipboardCopyingRequested += value; }
            remove { _contextMenuManager.ClientOrderIdToClipboardCopyingRequested -= value; }
        }

        public event EventHandler<GatewayAccountIdToClipboardCopyingRequestedEventArgs> GatewayAccountIdToClipboardCopyingRequested
        {
            add { _contextMenuManager.GatewayAccountIdToClipboardCopyingRequested += value; }
            remove { _contextMenuManager.GatewayAccountIdToClipboardCopyingRequested -= value; }
        }

        /// <summary>
        /// Carries the column handle of the band selected when Delete is pressed; this control
        /// removes nothing itself, the column disappears only after the data source drops it and
        /// Synchronize runs.
        /// </summary>
        public event EventHandler<DataEventArgs<int>> ColumnRemovalRequested;

        /// <summary>
        /// Raised only when the focused underlying DataRow changes, including when it becomes null
        /// because no valid row is focused.
        /// </summary>
        public event EventHandler<EventArgs> FocusedRowChanged;
        public event EventHandler<RowDraggingStartedEventArgs> RowDraggingStarted;
        public event EventHandler<DataEventArgs<IAlgoOrderMonitorRow>> ExpandCollapseRowStateChanged;
        public event EventHandler<EventArgs> VisibleRowsChanged;
        public event EventHandler<EventArgs> LayoutChanged;

        #endregion

        /// <summary>
        /// Order matters: InitializeComponent creates the view that every following line
        /// configures, and the menu manager is created last, after the view settings.
        /// </summary>
        public OrderGridControl()
        {
            InitializeComponent();
            // Layout storage options make a saved layout keep columns, their appearance and their
            // positions, and stop a restore from dropping columns it does not know.
            _gridView.OptionsLayout.StoreAllOptions = true;
            _gridView.OptionsLayout.Columns.RemoveOldColumns = false;
            _gridView.OptionsLayout.Columns.StoreAllOptions = true;    // this option is useful in case of adding many columns.
            _gridView.OptionsLayout.Columns.StoreAppearance = true;
            _gridView.OptionsLayout.Columns.StoreLayout = true;

            // Band headers act as column headers here, so header selection, ellipsis trimming and
            // sorting are all enabled at the band level.
            _gridView.OptionsView.AllowHtmlDrawHeaders = true;
            _gridView.AllowSelectHeadersOnClick = true;
            _gridView.OptionsView.ShowColumnHeaders = false; // We use bands instead of columns.
            _gridView.OptionsView.ShowRowHeaderCustomButtons = true;
            _gridView.OptionsFind.AllowFindPanel = false;
            _gridView.OptionsBehavior.EditorShowMode = EditorShowMode.MouseDown;
            _gridView.FocusRectStyle = DrawFocusRectStyle.None; // hide focus rect that is not in the focused cell because we have custom color highlighting for the focused cell.
            // We need to have shortened header instead of  having the common horizontal scrollbar. So, adding ellipsis for these headers. - bcgruop-52.
            _gridView.Appearance.BandPanel.TextOptions.Trimming = Trimming.EllipsisCharacter;
            _gridView.Appearance.HeaderPanel.TextOptions.Trimming = Trimming.EllipsisCharacter;
            _gridView.Appearance.HeaderPanelSelected.TextOptions.Trimming = Trimming.EllipsisCharacter;
            // Row dragging is enabled only so that onDragDropRowsStarting fires; that handler
            // cancels the built-in drag and raises RowDraggingStarted.
            _gridView.AllowDragRows = true;
            _gridView.DrawFocusedCellSelection = true;
            _gridView.OptionsCustomization.AllowQuickHideColumns = false;
            _gridView.AllowSortUsingBands = true;
            _gridView.DrawSortingShape = true;
            // Focus and selection are kept across data changes so that updateFocusedDataRow can
            // compare the focused row before and after a refresh.
            _gridView.AllowAutoResetFocusedRow = false;
            _gridView.AllowResetSelectionOnFocusedRowChange = false;
            _gridView.FirstColumnAsRowHeaders = true;
            _gridView.SupressDefaultHeaderBottomLineDrawing = true;
            // The view's own setting for when it moves a changed row to its new position; Refresh
            // compares visible positions before and after RefreshData to decide on a full repaint.
            _gridView.OptionsBehavior.ImmediateUpdateRowPosition = false;
            // Colors are applied before fonts; both read only static settings, so they do not need
            // a data source.
            assignStyleToGridView();
            assignFontToGridView();
            _contextMenuManager = new ContextMenuManager();
            _contextMenuManager.ChartOpeningForTcaColumnRequested += onChartOpeningForTcaColumnRequested;
            _contextMenuManager.CopyAllToClipboardRequested += onCopyAllToClipboardRequested;
        }

        #region IArchiveSerializable members
        /// <summary>
        /// Archive layout is one version byte followed by one counted byte array produced by
        /// serializeRecentVersion.
        /// </summary>
        public void Serialize(IBitWriter archive)
        {
            Log.Debug("[OrderGridControl.Serialize] Start. Version: {0}.", SERIALIZATION_VERSION);
            // Deserialize reads this byte first to choose the matching reader.
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);
            Log.Debug("[OrderGridControl.Serialize] Finish.");
        }

        /// <summary>
        /// Rejects a null archive before reading; an unknown version throws after the byte has
        /// already been consumed.
        /// </summary>
        public void Deserialize(IBitReader archive)
        {
            ExceptionUtility.EnsureArgumentNotNull(archive, "archive");
            byte version = archive.ReadByte();
            Log.Debug("[OrderGridControl.Deserialize] Start. Version: {0}.", version);
            if (version == 0)
            {
                deserializeVersion0(archive);
            }
            else
            {
                throw ExceptionUtility.Create("Not supported serialization version {0}.", version);
            }

            Log.Debug("[OrderGridControl.Deserialize] Finish.");
        }
        #endregion

        #region UI Logic

        /// <summary>
        /// Order matters: the table is bound to the source DataTable before Synchronize adds grid
        /// columns whose FieldName values are the source column keys.
        /// </summary>
        public void AttachDataSource(IAlgoOrderMonitorDataSource dataSource)
        {
            _dataSource = dataSource;
            _gridTable.DataSource = dataSource.DataTable;
            // The menu manager gets this control and the data source so it can build menus from
            // the hit context passed in openContextMenu.
            _contextMenuManager.Attach(this, dataSource);
            Synchronize();
        }

        /// <summary>
        /// Adds and removes columns to match the data source, forces the view to recompute its
        /// layout, then repaints changed cells through this class's Refresh.
        /// </summary>
        public void Synchronize()
        {
            synchronizeColumns();
            _gridView.LayoutChanged();
            Refresh();
        }

        /// <summary>
        /// Calls must be paired with EndDataUpdate; while the flag is set, onFocusedRowChanged only
        /// records that focus moved.
        /// </summary>
        public void BeginDataUpdate()
        {
            _dataUpdateInProgress = true;
        }

        /// <summary>
        /// Applies a focus change deferred during the update by re-reading the current focused
        /// handle rather than the handle seen at the time.
        /// </summary>
        public void EndDataUpdate()
        {
            _dataUpdateInProgress = false;
            if (_needToUpdateFocusedRowData)
            {
                updateFocusedDataRow(_gridView.FocusedRowHandle);
                _needToUpdateFocusedRowData = false;
            }
        }

        /// <summary>
        /// Hides Control.Refresh, so only calls made through this type run this logic. Cells with
        /// new data are invalidated one by one; if reloading the view also moves those rows, the
        /// whole view rect is invalidated instead.
        /// </summary>
        public new void Refresh()
        {
            // Collects the row positions that had at least one cell with new data, with each
            // position appearing once.
            var rowsWithNewData = refreshCells();
            // Visible positions before the reload; together with the list taken after it, this
            // shows whether sorting moved any changed row.
            var beforeRefreshVisibleIndices = getVisibleIndicesList(rowsWithNewData);
            _gridView.RefreshData();
            // The same handle may point at a different DataRow after the reload, so the focused
            // row is re-checked and the event raised if it changed.
            updateFocusedDataRow(_gridView.FocusedRowHandle);
            var afterRefreshVisibleIndices = getVisibleIndicesList(rowsWithNewData);

            // For example, with sorting on, a changed row moving from visible index 3 to 0 makes
            // the lists differ, and the full view is repainted because per-cell invalidation does
            // not cover rows that moved.
            if (!ArrayUtil.ListEquals(beforeRefreshVisibleIndices, afterRefreshVisibleIndices))
            {
                _gridView.InvalidateRect(_gridView.ViewRect);
            }
        }

        /// <summary>
        /// Resolves the handle to its DataRow, using null for an invalid handle, and raises
        /// FocusedRowChanged only when that row differs from the one stored.
        /// </summary>
        private void updateFocusedDataRow(int focusedRowHandle)
        {
            DataRow focusedDataRow = _gridView.IsValidRowHandle(focusedRowHandle) ? _gridView.GetDataRow(focusedRowHandle) : null;
            if(_focusedDataRow == focusedDataRow) return;  //do not raise event if focused row is the same
            _focusedDataRow = focusedDataRow;
            EventsHelper.InvokeEventHandler(FocusedRowChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns the index in the data source, not the visible position, so it stays correct
        /// under sorting; null when no valid row is focused.
        /// </summary>
        public int? GetFocusedRowIndex()
        {
            int focusedRowHandle = _gridView.FocusedRowHandle;
            if (!_gridView.IsValidRowHandle(focusedRowHandle))
            {
                return default(int?);
            }

            return _gridView.GetDataSourceRowIndex(focusedRowHandle);
        }

        /// <summary>
        /// Returns 0 when the view info or its rectangles do not exist yet, and computes the
        /// rectangles first if the view info is not ready.
        /// </summary>
        public int GetVisibleRowsCount()
        {
            var viewInfo = _gridView.GetViewInfo() as BandedGridViewInfo;
            if (viewInfo == null || viewInfo.ViewRects == null)
            {
                return 0;
            }
            if (!viewInfo.IsReady)
            {
                viewInfo.CalcRects(_gridView.ViewRect, false);
            }

            // Rounds up so a partly shown row counts: a row area 230 px high with a 22 px minimum
            // row height gives 230 / 23 = 10, and 231 px gives 11.
            return (int)Math.Ceiling((double)viewInfo.ViewRects.Rows.Height / (viewInfo.MinRowHeight + DIVIDER_WIDTH));
        }

        /// <summary>
        /// Returns null when nothing is sorted; with more than one sorted column it logs an error
        /// and still reports only the first.
        /// </summary>
        public ColumnSortingData GetColumnSortingData()
        {
            int sortedColumnsCount = _gridView.SortedColumns.Count;
            if (sortedColumnsCount == 0)
            {
                return null;
            }

            if (sortedColumnsCount > 1)
            {
                Log.Error("[OrderGridControl.GetColumnSortingData] Unexpected count of sorted columns {0}.", sortedColumnsCount);
            }
            // The column handle is returned as the identifier, matching the handles used for data
            // source cells.
            var sortedColumn = _gridView.SortedColumns[0];
            var sortOrder = sortedColumn.SortOrder;
            return new ColumnSortingData(sortedColumn.ColumnHandle, convertSortOrderToSortingDirection(sortOrder));
        }

        /// <summary>
        /// False when the view has no row info yet or has no rows, because then the last handle is
        /// -1 and not valid.
        /// </summary>
        public bool IsLastRowVisible
        {
            get
            {
                var viewInfo = _gridView.GetViewInfo() as GridViewInfo;
                if (viewInfo == null || viewInfo.RowsInfo == null || viewInfo.RowsInfo.Count == 0)
                {
                    return false;
                }
                // Rows that are only partly visible count as visible, because only the Hidden
                // state is excluded.
                var lastRowHandle = _gridView.RowCount - 1;
                // validity check
                return _gridView.IsValidRowHandle(lastRowHandle) && _gridView.IsRowVisible(lastRowHandle) != RowVisibleState.Hidden;
            }
        }

        /// <summary>
        /// Unsubscribes every handler that InitializeComponent and the constructor attached; any
        /// handler added there needs a matching removal here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _gridTable.MouseDoubleClick -= onMouseDoubleClick;
                _gridTable.MouseDown -= onMouseDown;
                _gridView.CustomDrawCell -= onCustomDrawCell;
                _gridView.DragDropRowsStarting -= onDragDropRowsStarting;
                _gridView.FocusedRowChanged -= onFocusedRowChanged;
                _gridView.KeyDown -= onKeyDown;
                _gridView.TopRowChanged -= onTopRowChanged;
                _gridView.SortedBandChanged -= onSortedBandChanged;
                _gridView.DragObjectDrop -= onDragObjectDrop;
                _gridView.BandWidthChanged -= onBandWidthChanged;
                _gridView.RowHeaderCustomButtonClicked -= onRowHeaderCustomButtonClicked;
                _gridView.RowHeaderCustomButtonRequest -= onRowHeaderCustomButtonRequest;
                _gridView.CustomDrawRow -= onCustomDrawRow;
                _gridView.CustomDrawBandPanel -= onCustomDrawBandPanel;
                _contextMenuManager.ChartOpeningForTcaColumnRequested -= onChartOpeningForTcaColumnRequested;
                _contextMenuManager.CopyAllToClipboardRequested -= onCopyAllToClipboardRequested;
                // The menu manager is owned by this control and disposed together with it.
                _contextMenuManager.Dispose();
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each text color is taken either as configured or, in high-contrast mode, computed
        /// against the background it is drawn on.
        /// </summary>
        private void assignStyleToGridView()
        {
            var gridStyle = new GridStyle();

            _gridView.TableStyle.HeaderBackColor = gridStyle.HeaderBackColor;
            _gridView.TableStyle.HeaderSplitterLeftColor = gridStyle.HeaderDividerColor;
            _gridView.TableStyle.HeaderSplitterRightColor = gridStyle.HeaderDividerShadowColor;
            _gridView.TableStyle.HeaderTextColor = calculateForeColor(gridStyle.HeaderTextColor, gridStyle.HeaderBackColor, gridStyle.UseHighContrast);

            _gridView.TableStyle.EvenRowBackColor = gridStyle.EvenRowBackColor;
            _gridView.TableStyle.OddRowBackColor = gridStyle.OddRowBackColor;
            _gridView.TableStyle.RowColumnDividerColor = gridStyle.RowColumnDividerColor;
            _gridView.TableStyle.EvenRowTextColor = calculateForeColor(gridStyle.TextColor, gridStyle.EvenRowBackColor, gridStyle.UseHighContrast);
            _gridView.TableStyle.OddRowTextColor = calculateForeColor(gridStyle.TextColor, gridStyle.OddRowBackColor, gridStyle.UseHighContrast);

            _gridView.TableStyle.SelectionBackColor = gridStyle.SelectionBackColor;
            _gridView.TableStyle.SelectionForeColor = calculateForeColor(gridStyle.SelectionForeColor, gridStyle.SelectionBackColor, gridStyle.UseHighContrast);
        }

        /// <summary>
        /// With high contrast off, the configured fore color is returned unchanged and the back
        /// color is not used.
        /// </summary>
        private static Color calculateForeColor(Color foreColor, Color backColor, bool useHighContrast)
        {
            if (!useHighContrast)
                return foreColor;
            return ColorUtilities.CalculateAutoContrastTextColor(foreColor, backColor);
        }

        /// <summary>
        /// BeginUpdate and EndUpdate batch the font changes into one appearance update instead of
        /// one per property.
        /// </summary>
        private void assignFontToGridView()
        {
            _gridView.Appearance.BeginUpdate();

            _gridView.Appearance.EvenRow.Font = DEFAULT_FONT;
            _gridView.Appearance.OddRow.Font = DEFAULT_FONT;
            _gridView.Appearance.BandPanel.Font = DEFAULT_FONT;
            _gridView.Appearance.HeaderPanelSelected.Font = DEFAULT_FONT;
            _gridView.Appearance.HeaderPanel.Font = DEFAULT_FONT;

            _gridView.Appearance.RowHeader.Font = DEFAULT_FONT;
            _gridView.Appearance.RowHeaderSelected.Font = DEFAULT_FONT;

            _gridView.Appearance.EndUpdate();
        }

        /// <summary>
        /// Adding runs before removing; removeColumns then restores the horizontal scroll position
        /// that was saved before the removals.
        /// </summary>
        private void synchronizeColumns()
        {
            addColumns();
            removeColumns();
        }

        /// <summary>
        /// Adds a band with exactly one column for each data-source key missing from the grid,
        /// matched by FieldName. A key repeated in the source gets only one column, because the
        /// first one added is found on the second pass.
        /// </summary>
        private void addColumns()
        {
            GridColumn lastAddedColumn = null;
            foreach (var dataSourceColumn in _dataSource.Columns)
            {
                if (_gridView.Columns.ColumnByFieldName(dataSourceColumn.Key) == null)
                {
                    // Band and column share the key as Name; onKeyDown depends on each band
                    // holding exactly one column.
                    var newBand = _gridView.Bands.Add();
                    newBand.Name = dataSourceColumn.Key;
                    newBand.Caption = dataSourceColumn.ShortCaption;

                    var column = _gridView.Columns.Add();
                    column.Name = dataSourceColumn.Key;
                    column.FieldName = dataSourceColumn.Key;
                    column.Caption = dataSourceColumn.ShortCaption;
                    column.Visible = true;
                    column.OptionsColumn.AllowEdit = false;
                    // Cells are read-only and right-aligned; sorting is allowed only for columns
                    // the data source marks as sortable.
                    column.OptionsColumn.AllowSort = dataSourceColumn.IsSortable ? DefaultBoolean.True : DefaultBoolean.False;

                    column.AppearanceCell.Font = DEFAULT_FONT;
                    column.AppearanceCell.Options.UseTextOptions = true;
                    column.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;

                    // The column is placed in its band before the collapse/expand check, so the
                    // fixed-left and no-move settings apply to that band.
                    column.OwnerBand = newBand;
                    // The collapse/expand column is pinned left, cannot be moved or resized, comes
                    // first and is 15 px wide, leaving room for the row-header plus/minus buttons.
                    if (_dataSource.IsCollapseExpandColumn(column.ColumnHandle))
                    {
                        newBand.Fixed = FixedStyle.Left;
                        newBand.OptionsBand.AllowMove = false;
                        newBand.OptionsBand.AllowSize = false;
                        column.VisibleIndex = 0;
                        column.Width = 15;
                    }

                    lastAddedColumn = column;
                }
            }

            // Only the last new column is scrolled into view, so when several are added at once
            // the view ends at the rightmost addition.
            if (lastAddedColumn != null)
            {
                // Process situation when new column has bigger width than view window.
                _gridView.MakeColumnVisible(lastAddedColumn);
            }
        }

        /// <summary>
        /// Removes each grid column whose FieldName no longer matches any data-source key, together
        /// with its band.
        /// </summary>
        private void removeColumns()
        {
            // Saved so that removing bands does not make the horizontal scroll position jump.
            int oldLeftCoordinate = _gridView.LeftCoord;
            List<BandedGridColumn> removingColumnList = new List<BandedGridColumn>();
            // Columns to remove are collected first, because removing them while enumerating the
            // view's Columns collection would change the collection being enumerated.
            foreach (BandedGridColumn column in _gridView.Columns)
            {
                if (findColumnByUniqueName(column.FieldName) == null)
                {
                    removingColumnList.Add(column);
                }
            }

            foreach (var removingColumn in removingColumnList)
            {
                var band = removingColumn.OwnerBand;
                _gridView.Columns.Remove(removingColumn);
                _gridView.Bands.Remove(band);
            }

            _gridView.LeftCoord = oldLeftCoordinate;
        }

        /// <summary>
        /// Refreshes cells and returns set of rows with refreshed cells.
        /// </summary>
        /// <returns>Set of data rows with cell refresh.</returns>
        private ICollection<int> refreshCells()
        {
            // A set, so a row with several changed cells is reported once.
            var refreshedCells = new HashSet<int>();
            try
            {
                // BeginInvalidate and EndInvalidate group all cell invalidations; the finally
                // block ends the group even if reading a cell throws.
                _gridView.BeginInvalidate();

                // Iterates over row positions, resolving each to a handle and then to a
                // data-source index, because the source's cells are addressed by source index and
                // column handle.
                for (int dataRow = 0; dataRow < _gridView.DataRowCount; ++dataRow)
                {
                    int rowHandle = _gridView.GetRowHandle(dataRow);
                    int dataIndex = _gridView.GetDataSourceRowIndex(rowHandle);
                    foreach (BandedGridColumn column in _gridView.Columns)
                    {
                        int columnHandle = column.ColumnHandle;
                        // Only cells the source marks as having new data are invalidated, so
                        // unchanged cells are not repainted.
                        if (_dataSource.GetCell(dataIndex, columnHandle).HasNewData)
                        {
                            _gridView.InvalidateRowCell(rowHandle, column);
                            // Adds the loop position, not the data-source index.
                            refreshedCells.Add(dataRow);
                        }
                    }
                }
            }
            finally
            {
                _gridView.EndInvalidate();
            }

            return refreshedCells;
        }

        /// <summary>
        /// Linear search over the source columns by key; returns null when no column has that key.
        /// </summary>
        private IAlgoOrderMonitorColumn findColumnByUniqueName(string uniqueName)
        {
            return _dataSource.Columns.FirstOrDefault(column => column.Key == uniqueName);
        }

        /// <summary>
        /// Maps each position to a handle and then to a visible index; the returned list follows
        /// the set's enumeration order, so Refresh compares two lists built from the same
        /// collection.
        /// </summary>
        private IList<int> getVisibleIndicesList(ICollection<int> dataSourceRowIndexList)
        {
            var visibleRowIndexList = new List<int>(dataSourceRowIndexList.Count);
            foreach (int dataSourceRowIndex in dataSourceRowIndexList)
            {
                int rowHandle = _gridView.GetRowHandle(dataSourceRowIndex);
                var visibleRowIndex = _gridView.GetVisibleIndex(rowHandle);
                visibleRowIndexList.Add(visibleRowIndex);
            }

            return visibleRowIndexList;
        }

        /// <summary>
        /// Menu content is decided by the menu manager from the area, row and column found under
        /// the click.
        /// </summary>
        private void openContextMenu(Point hitLocation)
        {
            var context = createHitActionContext(hitLocation);
            _contextMenuManager.OpenMenu(context);
        }

        /// <summary>
        /// Row and column stay null when the click is not on a valid row or column, for example on
        /// empty space or a band header.
        /// </summary>
        private AlgoOrderMonitorActionContext createHitActionContext(Point hitLocation)
        {
            var hitInfo = _gridView.CalcHitInfo(hitLocation);
            AlgoOrderMonitorAreaType hitArea = convertHitArea(hitInfo);

            int? rowIndex = null;
            if (_gridView.IsValidRowHandle(hitInfo.RowHandle))
            {
                rowIndex = _gridView.GetDataSourceRowIndex(hitInfo.RowHandle);
            }

            int? columnId = null;
            if (hitInfo.Column != null)
            {
                columnId = hitInfo.Column.ColumnHandle;
            }

            return new AlgoOrderMonitorActionContext(hitArea, rowIndex, columnId, hitLocation);
        }

        private static AlgoOrderMonitorAreaType convertHitArea(BandedGridHitInfo hitInfo)
        {
            // Only the cell area is distinguished.
            if (hitInfo.HitTest == BandedGridHitTest.RowCell)
            {
                return AlgoOrderMonitorAreaType.Cell;
            }

            // Better handle all other types as empty space.
            return AlgoOrderMonitorAreaType.Empty;
        }

        /// <summary>
        /// Turns the grid's sort order into the contract's direction; any value other than
        /// ascending or descending, such as None, throws.
        /// </summary>
        private SortingDirection convertSortOrderToSortingDirection(ColumnSortOrder columnSortOrder)
        {
            switch (columnSortOrder)
            {
                case ColumnSortOrder.Ascending:
                    return SortingDirection.Ascending;
                case ColumnSortOrder.Descending:
                    return SortingDirection.Descending;
                default:
                    throw ExceptionUtility.Create("Unknown ColumnSortOrder {0}.", columnSortOrder);
            }
        }
        #endregion

        #region Control Event Handlers

        /// <summary>
        /// A left double-click on a valid row and a chart-capable column raises
        /// ChartOpeningForTcaColumnRequested with the data-source row index and column handle; any
        /// other double-click does nothing.
        /// </summary>
        private void onMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            BandedGridHitInfo hitInfo = _gridView.CalcHitInfo(e.Location);
            if (!_gridView.IsValidRowHandle(hitInfo.RowHandle) || hitInfo.Column == null)
            {
                return;
            }
            var columnHandle = hitInfo.Column.ColumnHandle;
            if (!_dataSource.IsTcaColumnConvertableToChart(columnHandle))
            {
                return;
            }
            var eventArgs = new ChartOpeningForTcaColumnRequestedEventArgs(_gridView.GetDataSourceRowIndex(hitInfo.RowHandle), columnHandle);
            EventsHelper.InvokeEventHandler(ChartOpeningForTcaColumnRequested, this, eventArgs);

        }

        /// <summary>
        /// Scrolling and resizing both change which rows are on screen, so both lead to
        /// VisibleRowsChanged.
        /// </summary>
        private void onTopRowChanged(object sender, EventArgs e)
        {
            onVisibleRowsChanged();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            onVisibleRowsChanged();
        }

        private void onVisibleRowsChanged()
        {
            EventsHelper.InvokeEventHandler(VisibleRowsChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Cell values are cell objects whose Text becomes the displayed text; any other value is
        /// logged with a stack trace and the default text is drawn.
        /// </summary>
        private void onCustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            var cell = e.CellValue as IAlgoOrderMonitorCell;
            if (cell == null)
            {
                Log.Error("[OrderGridControl.onCustomDrawCell] Cell shouldn't be null. Data source is in incomplete state. Row handle {0}, column id: {1}, column caption {2}.\n {3}",
                    e.RowHandle, e.Column.FieldName, e.Column.Caption, Environment.StackTrace);
                return;
            }
            e.DisplayText = cell.Text;
        }

        /// <summary>
        /// Only the focused row is reported as the dragged row.
        /// </summary>
        private void onDragDropRowsStarting(object sender, CancelEventArgs e)
        {
            // We don't use the provided row-dragging support. Instead, all work must be done inside our controller,
            // so we just cancel the event here.
            e.Cancel = true;
            if (!_gridView.IsValidRowHandle(_gridView.FocusedRowHandle))
            {
                Log.Error("[OrderGridControl.onDragDropRowsStarting] Invalid row handle.");
                return;
            }
            int dataSourceRowIndex = _gridView.GetFocusedDataSourceRowIndex();
            EventsHelper.InvokeEventHandler(RowDraggingStarted, this, new RowDraggingStartedEventArgs(dataSourceRowIndex));
        }

        /// <summary>
        /// Ignores repeated handles and invalid handles, so moving focus to no row does not clear
        /// the stored focused row here.
        /// </summary>
        private void onFocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            if (e.FocusedRowHandle == e.PrevFocusedRowHandle)
            {
                return;
            }

            if (!_gridView.IsValidRowHandle(e.FocusedRowHandle))
            {
                return;
            }

            // During a data update the row under the handle may still change, so reporting is
            // postponed to EndDataUpdate.
            if (_dataUpdateInProgress)
            {
                _needToUpdateFocusedRowData = true;
                return;
            }

            updateFocusedDataRow(e.FocusedRowHandle);
        }

        /// <summary>
        /// Delete with a selected band asks for that band's column to be removed; any other key is
        /// ignored.
        /// </summary>
        private void onKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && _gridView.SelectedBand != null)
            {
                // Each band must have exactly one column.
                if (_gridView.SelectedBand.Columns.Count != 1)
                {
                    Log.Error("[OrderGridControl.onKeyDown] Invalid number of columns in band {0}: {1}.", _gridView.SelectedBand.Name, _gridView.SelectedBand.Columns.Count);
                    return;
                }
                // The band's single column is created together with the band in addColumns.
                int columnId = _gridView.SelectedBand.Columns[0].ColumnHandle;
                EventsHelper.InvokeEventHandler(ColumnRemovalRequested, this, new DataEventArgs<int>(columnId));
            }
        }

        /// <summary>
        /// Only a right mouse button opens the context menu; left clicks are left to the grid.
        /// </summary>
        private void onMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                openContextMenu(e.Location);
            }
        }

        /// <summary>
        /// Relays the menu manager's request as this control's own event, so subscribers receive
        /// this control as sender.
        /// </summary>
        private void onChartOpeningForTcaColumnRequested(object sender, ChartOpeningForTcaColumnRequestedEventArgs e)
        {
            EventsHelper.InvokeEventHandler(ChartOpeningForTcaColumnRequested, this, e);
        }

        /// <summary>
        /// Copies the grid's contents using the shared clipboard helper.
        /// </summary>
        private void onCopyAllToClipboardRequested(object sender, EventArgs e)
        {
            ClipboardUtility.CopyAll(_gridView);
        }

        // layout is changed when external columns are dropped onto the grid

        private void onSortedBandChanged(object sender, EventArgs e)
        {
            EventsHelper.InvokeEventHandler(LayoutChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Cancelled drops leave the layout untouched, so LayoutChanged is not raised for them.
        /// </summary>
        private void onDragObjectDrop(object sender, DragObjectDropEventArgs e)
        {
            if (e.Canceled)
            {
                return;
            }
            EventsHelper.InvokeEventHandler(LayoutChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Band width changes count as layout changes so that they get saved as well.
        /// </summary>
        private void onBandWidthChanged(object sender, BandEventArgs e)
        {
            EventsHelper.InvokeEventHandler(LayoutChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Only top-level rows get a button: plus when collapsed, minus when expanded, none when
        /// the row cannot have children. For child rows e.Button is left as it is.
        /// </summary>
        private void onRowHeaderCustomButtonRequest(object sender, RowHeaderCustomButtonRequestEventArgs e)
        {
            var row = getDataSourceRow(e.RowHandle);
            if (row == null || row.ParentRow != null)
            {
                return;
            }

            if (row.CanHaveChildRows)
            {
                e.Button = row.IsCollapsed ? TableButton.Plus : TableButton.Minus;
            }
            else
            {
                e.Button = TableButton.None;
            }
        }

        /// <summary>
        /// Reports the clicked row and does not change its collapsed state; toggling and refreshing
        /// are left to subscribers.
        /// </summary>
        private void onRowHeaderCustomButtonClicked(object sender, RowEventArgs e)
        {
            var row = getDataSourceRow(e.RowHandle);
            if (row == null)
            {
                return;
            }
            EventsHelper.InvokeEventHandler(ExpandCollapseRowStateChanged, this, new DataEventArgs<IAlgoOrderMonitorRow>(row));
        }

        /// <summary>
        /// Draws a white 1 px line along the bottom edge of a row that ends a group, judged from
        /// this row's parent and the next visible row.
        /// </summary>
        private void onCustomDrawRow(object sender, CustomDrawRowEventArgs e)
        {
            var rowInHandle = getDataSourceRow(e.GridRowInfo.RowHandle);
            if (rowInHandle == null)
            {
                return;
            }

            // The next row is looked up by visible handle; past the last row the handle is
            // invalid, so the next row is null.
            Boolean drawBottomLine;
            var upHigherRow = rowInHandle.ParentRow;
            var nextVisibleRowHandle = _gridView.GetNextVisibleRow(e.GridRowInfo.RowHandle);
            var downHigherRow = getDataSourceRow(nextVisibleRowHandle);
            // A child row gets a line only when its parent is expanded and the next row is missing
            // or top-level, that is, when it is the last child shown.
            if (upHigherRow != null)
            {
                // row is a child of some another row.
                drawBottomLine = !upHigherRow.IsCollapsed && (downHigherRow == null || downHigherRow.ParentRow == null);
            }
            else
            {
                // row has no parent.
                var isNextOurGroupsNameRow = downHigherRow != null && downHigherRow.ParentRow == null;
                // For a top-level row: expanded A followed by top-level B gives a line; collapsed
                // A followed by expanded top-level B gives a line above B's group; collapsed A
                // followed by collapsed B gives none; A followed by its own child gives none.
                drawBottomLine = ((isNextOurGroupsNameRow || downHigherRow == null) && !rowInHandle.IsCollapsed) ||
                    (isNextOurGroupsNameRow && !downHigherRow.IsCollapsed);
            }

            if (!drawBottomLine)
            {
                return;
            }

            // The line is drawn over the row's full bounds, including any row-header area.
            var areaBottomHorizontalLineRectangle = calcAreaBottomHorizontalLine(e.GridRowInfo.TotalBounds);
            e.GridViewDrawArgs.Graphics.FillRectangle(Brushes.White, areaBottomHorizontalLineRectangle);
        }

        /// <summary>
        /// Paints the band panel itself, then, when the top visible row is an expanded top-level
        /// row, a white line at the panel's bottom like the one onCustomDrawRow draws.
        /// </summary>
        private void onCustomDrawBandPanel(object sender, ThemedBandedGridViewCustomDrawArgs<BandedGridViewDrawArgs> e)
        {
            // To have column header text in output image we need to call default draw.

            e.DefaultDraw();

            // Draw bottom horizontal area under axes with band panel if band panel hides some data cells of some
            // collapsing/expanding rows.
            var topRowHandle = _gridView.GetVisibleRowHandle(_gridView.TopRowIndex);
            // Null when there are no rows or the data source is mid-update, in which case only the
            // default panel is drawn.
            var topVisibleRow = getDataSourceRow(topRowHandle);
            if (topVisibleRow == null)
            {
                return;
            }
            // Draw area only if top visible row has no higher row and this higher rows group is expanded.
            if (topVisibleRow.ParentRow == null && !topVisibleRow.IsCollapsed)
            {
                var areaBottomHorizontalLineRectangle = calcAreaBottomHorizontalLine(e.Data.ViewInfo.ViewRects.BandPanel);
                e.Data.Graphics.FillRectangle(Brushes.White, areaBottomHorizontalLineRectangle);
            }
        }

        /// <summary>
        /// Rectangle is a value type, so changing the parameter leaves the caller's bounds
        /// unchanged.
        /// </summary>
        private Rectangle calcAreaBottomHorizontalLine(Rectangle bounds)
        {
            // For bounds at Y 100 with height 23, Bottom is 123, so the result is at Y 122 with
            // height 1.
            bounds.Y = bounds.Bottom - DIVIDER_WIDTH;
            bounds.Height = DIVIDER_WIDTH;
            return bounds;
        }

        /// <summary>
        /// Returns null for a null or invalid handle, or when the source index is beyond the
        /// current row count.
        /// </summary>
        private IAlgoOrderMonitorRow getDataSourceRow(int? rowHandle)
        {
            if (rowHandle != null && _gridView.IsValidRowHandle(rowHandle.Value))
            {
                // The source's rows are walked with ElementAt, so each lookup costs time in
                // proportion to the index.
                var rowIndex = _gridView.GetDataSourceRowIndex(rowHandle.Value);

                // we can't get a row by the rowIndex if the data source is updating
                if (rowIndex < _dataSource.Rows.Count())
                    return _dataSource.Rows.ElementAt(rowIndex);
            }
            return null;
        }

        #endregion

        #region Different version serialization/deserialization
        /// <summary>
        /// The layout bytes are wrapped twice: first written as a counted array into a separate
        /// writer, then that writer's bytes written as one counted array to the archive.
        /// </summary>
        private void serializeRecentVersion(IBitWriter archive)
        {
            // A separate writer keeps this section one self-contained block inside the archive.
            IBitWriter stats = new BitWriter();
            // serialize grid view layout
            using (var stream = new MemoryStream())
            {
                _gridView.SaveLayoutToStream(stream);
                // ToArray still returns the contents after a MemoryStream is closed.
                stream.Close();
                stats.WriteCountedByteArray(stream.ToArray());
            }
            // deserializeVersion0 reads this outer array and then the inner layout array, in the
            // reverse order of writing.
            archive.WriteCountedByteArray(stats.Bytes);
        }

        /// <summary>
        /// Unwraps the two counted arrays written by serializeRecentVersion and restores the view
        /// layout from the inner one.
        /// </summary>
        private void deserializeVersion0(IBitReader archive)
        {
            // The outer array is read from the archive, a new reader is made over it, and the
            // inner array from that reader becomes the layout stream.
            using (var layoutStream = new MemoryStream((new BitReader(archive.ReadCountedByteArray())).ReadCountedByteArray()))
            {
                _gridView.RestoreLayoutFromStream(layoutStream);
            }

            // assigne needed property values that are excluded from layout customizatiion.
            _gridView.OptionsView.ShowRowHeaderCustomButtons = true;
            // These are set after the restore so that the row-header buttons and the first-column
            // row headers are on whatever the stored layout contained.
            _gridView.FirstColumnAsRowHeaders = true;
        }
        #endregion

        /// <summary>
        /// Builds the grid table and its banded view, links them both ways and attaches all view
        /// and table handlers; Dispose must detach the same set.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            _gridTable = new GridTable();
            _gridView = new ThemedBandedGridView((DevExpress.XtraGrid.GridControl)null);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.SuspendLayout();
            _gridTable.Dock = DockStyle.Fill;
            _gridTable.Location = new Point(0, 0);
            _gridTable.Name = "_gridTable";
            _gridTable.Size = new Size(420, 235);
            _gridTable.TabIndex = 0;
            _gridTable.MainView = _gridView;
            _gridTable.ViewCollection.Add(_gridView);
            _gridTable.MouseDoubleClick += onMouseDoubleClick;
            _gridTable.MouseDown += onMouseDown;
            _gridView.GridControl = _gridTable;
            _gridView.CustomDrawCell += onCustomDrawCell;
            _gridView.DragDropRowsStarting += onDragDropRowsStarting;
            _gridView.FocusedRowChanged += onFocusedRowChanged;
            _gridView.KeyDown += onKeyDown;
            _gridView.TopRowChanged += onTopRowChanged;
            _gridView.SortedBandChanged += onSortedBandChanged;
            _gridView.DragObjectDrop += onDragObjectDrop;
            _gridView.BandWidthChanged += onBandWidthChanged;
            _gridView.RowHeaderCustomButtonClicked += onRowHeaderCustomButtonClicked;
            _gridView.RowHeaderCustomButtonRequest += onRowHeaderCustomButtonRequest;
            _gridView.CustomDrawRow += onCustomDrawRow;
            _gridView.CustomDrawBandPanel += onCustomDrawBandPanel;
            this.Controls.Add(_gridTable);
            this.ResumeLayout(false);
        }
    }
}
