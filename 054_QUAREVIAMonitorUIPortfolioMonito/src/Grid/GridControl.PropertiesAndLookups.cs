/*
 * Maps between the grid view's row handles, columns and bands and the portfolio monitor data
 * source's rows, columns and cells, and exposes the control's settings, drawing and serialization
 * members on top of that mapping. A row handle becomes a data source index through the view's
 * GetDataSourceRowIndex, and an index equal to Rows.Count stands for the grid's new row rather
 * than a data row. Columns are matched one way by ColumnHandle and the other way by UniqueName
 * used as the field name. Initialize stores the data source, styles and managers that most other
 * members read, so it runs before UpdateData or the lookups. The button-visibility setters and
 * Deserialize re-apply column state or grid options after changing stored values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.Events;
using QUAREVIA.Framework.Core.Layout;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.PendingActions;
using QUAREVIA.Framework.Core.Utility.UserExperience;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.UI.Controls.Date;
using QUAREVIA.Framework.UI.Controls.Drawing.Erm;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Controls.Table.Grid;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.Controls.Table.ViewInfo;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.DirectX;
using QUAREVIA.Framework.UI.Layout;
using QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.UI.AccessoriesContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Hints;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Checking;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CellEditors;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.Drawing;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Layout;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Layout;
using GridColumn = DevExpress.XtraGrid.Columns.GridColumn;
using Timer = System.Windows.Forms.Timer;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
    internal sealed partial class GridControl : GridTable, IGridControl, IArchiveSerializable
    {
        /// <summary>
        /// Returns the cell's rectangle in screen coordinates, or Rectangle.Empty when the row has
        /// no handle in the view or the column has no grid column. A null col resolves through
        /// GetGridColumn to the row headers column, so it yields the row header cell.
        /// </summary>
        public System.Drawing.Rectangle GetCellBounds(IPortfolioMonitorRow row, IPortfolioMonitorColumn col)
        {
            int? rowHandle = GetRowHandle(row);
            if (rowHandle == null)
                return System.Drawing.Rectangle.Empty;

            var column = GetGridColumn(col);
            if (column == null)
                return System.Drawing.Rectangle.Empty;

            var viewInfo = View.GetViewInfo() as GridViewInfo;
            // Bounds come from the view info in client coordinates of this control and are
            // converted afterwards, so callers can place popups or tooltips directly on screen.
            var rectangle = viewInfo.GetGridCellInfo(rowHandle.Value, column).Bounds;
            rectangle = RectangleToScreen(rectangle);

            return rectangle;
        }

        public void ScrollToLeft()

        {
            _gridView.LeftCoord = 0;
        }

        public IStackedOrdersView StackedOrdersView
        {
            [DebuggerStepThrough]
            get
            {
                return _stackedOrdersPopup;
            }
        }

        public bool AreTradeButtonsVisible
        {
            [DebuggerStepThrough]
            get
            {
                return _areTradingButtonsVisible;
            }
            set
            {
                // Setting the same value is a no-op, so the layout is not refreshed and
                // LayoutModified is not raised.
                if (_areTradingButtonsVisible == value)
                {
                    return;
                }

                _areTradingButtonsVisible = value;
                if (!_areTradingButtonsVisible)
                {
                    // Cached editor buttons are dropped only when hiding. Turning the buttons back
                    // on leaves the cache to be rebuilt by the code that fills it.
                    clearEditorButtonsCache();
                }

                // Column state is recomputed with false, as opposed to the true passed during
                // Initialize, then the view repaints and listeners learn that the layout changed.
                _layoutManager.UpdateColumnsState(false);
                _gridView.Invalidate();
                raiseLayoutModified();
            }
        }

        public bool AreRfqButtonsVisible
        {
            get
            {
                return _areRfqButtonsVisible;
            }
            set
            {
                // Mirrors AreTradeButtonsVisible: unchanged values return early, and hiding clears
                // the editor button cache before the columns are updated and LayoutModified is
                // raised.
                if (_areRfqButtonsVisible == value)
                {
                    return;
                }

                _areRfqButtonsVisible = value;
                if (!_areRfqButtonsVisible)
                {
                    clearEditorButtonsCache();
                }

                _layoutManager.UpdateColumnsState(false);
                _gridView.Invalidate();
                raiseLayoutModified();
            }
        }

        public bool IsCustomPriceCellEditingAllowed { get; set; }

        public void SetChildRowsVisibility(bool areVisible)
        {
            // Nothing happens when the row header buttons already match the requested state.
            if (_gridView.OptionsView.ShowRowHeaderCustomButtons != areVisible)
            {
                if (!areVisible)
                {
                    // Rows are collapsed before the expand buttons are hidden, so no child rows
                    // stay expanded with no button left to collapse them.
                    collapseAllRows();
                }
                _gridView.OptionsView.ShowRowHeaderCustomButtons = areVisible;
            }
        }

        public void SetColumnsOrder(IEnumerable<IPortfolioMonitorColumn> columns)
        {
            _layoutManager.SetColumnsOrder(columns);
        }

        public void SetVisualParametersGroupKnown(bool isKnown)
        {
            _menuManager.SetVisualParametersGroupKnown(isKnown);
        }

        public void SetCopiedVisualParametersExist(bool exist)
        {
            _menuManager.SetCopiedVisualParametersExist(exist);
        }

        public void SuspendDrawing()
        {
            // Calls nest: each SuspendDrawing needs a matching ResumeDrawing. For example, two
            // suspends followed by one resume still leave the count at 1.
            ++_drawingSuspendCount;
        }

        public void ResumeDrawing()
        {
            // An extra resume with the count already at zero is logged and ignored, so the counter
            // never goes negative.
            if (_drawingSuspendCount == 0)
            {
                Log.Error("[GridControl.ResumeDrawing] Suspend\\Resume drawing call mismatch.");
                return;
            }

            --_drawingSuspendCount;
            // A redraw is issued only once the last suspension ends, and only if
            // _isDrawingAfterResumeRequired was set while drawing was suspended. The flag is
            // cleared first, so the pending redraw happens exactly once.
            if (_isDrawingAfterResumeRequired && _drawingSuspendCount <= 0)
            {
                _isDrawingAfterResumeRequired = false;
                Invalidate();
            }
        }

        public void PersistFocusData()
        {
            // Both focus methods do nothing until Initialize has created the focus holder.
            if (_gridFocusHolder != null)
            {
                _gridFocusHolder.PersistFocusData();
            }
        }

        public void RestoreFocusData()
        {
            if (_gridFocusHolder != null)
            {
                _gridFocusHolder.RestoreFocusData();
            }
        }

        public void SetDetailedDomViewButtonVisibility(bool isVisible)
        {
            // there are only one detailed dom button in if collection
            foreach (EditorButton editorButton in _domButtonsEditorWithDetailedDom.Buttons)
            {
                // Buttons are recognised by their tag through IsDetailedDomButton rather than by
                // position in the collection.
                if (IsDetailedDomButton(editorButton))
                {
                    _domButtonsEditorWithDetailedDom.Buttons[0].Visible = isVisible;
                }
            }
        }

        public System.Drawing.Color GetPriceCellTextColor(IPortfolioMonitorRow row, IPortfolioMonitorColumn column)
        {
            // Text and back colors come from one computed pair, Item1 for text and Item2 for back,
            // and each getter computes the pair again.
            var colors = getPriceCellColors(row, column);
            return colors.Item1;
        }

        public System.Drawing.Color GetPriceCellBackColor(IPortfolioMonitorRow row, IPortfolioMonitorColumn column)
        {
            var colors = getPriceCellColors(row, column);
            return colors.Item2;
        }

        public void Serialize(IBitWriter archive)
        {
            // The version byte is written before the layout data, and Deserialize reads it first
            // to choose the matching reader.
            const byte version = SERIALIZATION_VERSION;
            archive.WriteByte(version);
            _layoutManager.Serialize(archive);
        }

        public void Deserialize(IBitReader archive)
        {
            byte version = archive.ReadByte();
            // Only version 0 has a reader. Any other byte is reported through Verify, and
            // setGridOptions still runs afterwards in both cases.
            switch (version)
            {
                case 0:
                    deserializeVersion0(archive);
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(GridControl));
                    break;
            }
            setGridOptions();
        }

        internal event EventHandler<MonitorCommandEventArgs> CommandExecutionRequested;

        internal event EventHandler<EventArgs> LayoutModified;
        internal event EventHandler<EventArgs> CellsVisibilityChanged;

        /// <summary>
        /// Lets other parts of the control check whether a band caption is being edited in place.
        /// </summary>
        internal bool IsBandBeingRenamed
        {
            get
            {
                return _bandRenameHelper.IsBandBeingRenamed;
            }
        }

        internal ViewAreaInfoProvider ViewAreaInfoProvider
        {
            [DebuggerStepThrough]
            get
            {
                return _viewAreaInfoProvider;
            }
        }

        internal ThemedBandedGridView View
        {
            [DebuggerStepThrough]
            get
            {
                return _gridView;
            }
        }

        internal IPortfolioMonitorDataSource MonitorDataSource
        {
            [DebuggerStepThrough]
            get
            {
                return _dataSource;
            }
        }

        internal IVisualTradingNotificationsManager VisualTradingNotificationsManager
        {
            [DebuggerStepThrough]
            get
            {
                return _visualTradingNotificationsManager;
            }
        }

        internal IVisualColumnNotificationsManager VisualColumnNotificationsManager
        {
            [DebuggerStepThrough]
            get
            {
                return _columnNotificationsManager;
            }
        }

        internal MonitorGridStyle GridStyle
        {
            [DebuggerStepThrough]
            get
            {
                return _controlStyle.GridStyle;
            }
        }

        internal FontSizingStyle GridFontSizingStyle
        {
            [DebuggerStepThrough]
            get
            {
                return GridStyle.FontSizingStyle;
            }
        }

        internal FontSizingStyle PriceFontSizingStyle
        {
            [DebuggerStepThrough]
            get
            {
                return GridStyle.PriceFontSizingStyle;
            }
        }

        internal MonitorToolTipStyle TooltipStyle
        {
            [DebuggerStepThrough]
            get
            {
                return _controlStyle.ToolTipStyle;
            }
        }

        internal ShortcutKeysCache<MonitorCommand> ShortcutKeysCache
        {
            [DebuggerStepThrough]
            get
            {
                return _shortcutKeysCache;
            }
        }

        internal Font DomButtonsEditorFont { get; private set; }

        internal ButtonImageCache ButtonImages
        {
            [DebuggerStepThrough]
            get
            {
                return _buttonImageCache;
            }
        }

        internal ITradingDragDropInfo ActiveTradingDragDropInfo
        {
            get
            {
                // Place-order drag info wins. When it is empty, modify-order info is used, and
                // when both are empty the result is null so callers test a single value.
                ITradingDragDropInfo dragDropInfo = _dataSource.PlaceOrderDragDropInfo;
                dragDropInfo = dragDropInfo.IsEmpty ? _dataSource.ModifyOrderDragDropInfo : dragDropInfo;
                dragDropInfo = dragDropInfo.IsEmpty ? null : dragDropInfo;
                return dragDropInfo;
            }
        }

        internal ITradingDragDropInfo ModifyOrderDragDropInfo
        {
            get
            {
                return _dataSource.ModifyOrderDragDropInfo;
            }
        }

        internal bool ShallHaveRowHeadersColumn
        {
            get
            {
                // Always true, so callers can rely on the row headers column being present.
                return true;
            }
        }

        internal IDictionary<IPortfolioMonitorColumn, string> ColumnToParentBandNameMap { get; private set; }

        /// <summary>
        /// A cell is the drop target only while a drag is active and its Identity equals the
        /// target's. Identities are compared, not references, so an equivalent cell object also
        /// matches.
        /// </summary>
        internal bool IsDropTargetCell(IPortfolioMonitorCell cell)
        {
            ITradingDragDropInfo dragDropInfo = ActiveTradingDragDropInfo;
            return
                cell != null
                && dragDropInfo != null
                && dragDropInfo.TargetCell != null
                && dragDropInfo.TargetCell.Identity == cell.Identity;
        }

        /// <summary>
        /// Same test as IsDropTargetCell, applied to the drag's source cell.
        /// </summary>
        internal bool IsDragSourceCell(IPortfolioMonitorCell cell)
        {
            ITradingDragDropInfo dragDropInfo = ActiveTradingDragDropInfo;
            return
                cell != null
                && dragDropInfo != null
                && dragDropInfo.SourceCell != null
                && dragDropInfo.SourceCell.Identity == cell.Identity;
        }

        /// <summary>
        /// True when the band's level agrees with the group style. In hierarchical style only
        /// level-0 bands qualify, while in any other style only bands with a nonzero level qualify.
        /// </summary>
        internal bool IsChartHeader(GridBand band)
        {
            return (band.BandLevel == 0)
                == (GroupStyle == ColumnGroupStyle.Hierarchical);
        }

        internal bool IsNewRow(int rowHandle)
        {
            // Invalid handles are never reported as the new row.
            if (!View.IsValidRowHandle(rowHandle))
            {
                return false;
            }

            int index = View.GetDataSourceRowIndex(rowHandle);
            // With 5 data rows the data indices are 0 to 4, so an index of 5 marks the new row.
            return index == _dataSource.Rows.Count;  // new row
        }

        internal bool IsColumnAllowEdit(IPortfolioMonitorColumn column)
        {
            // A null column is never editable. Otherwise a column is editable when its button is
            // visible or it matches any one of the listed column type filters.
            return column != null
                   && (isButtonVisible(column)
                       || column.Match(ColumnTypeFilter.TradingSpinColumnFilter)
                       || column.Match(ColumnTypeFilter.OrderSpeculationButtonColumnFilter)
                       || column.Match(ColumnTypeFilter.OrderFillEffectColumnFilter)
                       || column.Match(ColumnTypeFilter.SymbolColumnFilter)
                       || column.Match(ColumnTypeFilter.PriceColumnFilter)
                       || column.Match(ColumnTypeFilter.WorkingOrdersColumnFilter)
                       || column.Match(ColumnTypeFilter.UserValueColumnFilter));
        }

        internal IPortfolioMonitorRow GetDataSourceRow(int? rowHandle)
        {
            // Null or invalid handles give null. The index < Count check also returns null for the
            // new row, whose index equals Rows.Count.
            if (rowHandle != null && View.IsValidRowHandle(rowHandle.Value))
            {
                int index = View.GetDataSourceRowIndex(rowHandle.Value);
                if (index < _dataSource.Rows.Count)
                {
                    return _dataSource.Rows[index];
                }
            }

            return null;
        }

        internal IPortfolioMonitorCell GetDataSourceCell(GridColumn gridColumn, int? rowHandle)
        {
            IPortfolioMonitorColumn column = GetDataSourceColumn(gridColumn);
            IPortfolioMonitorRow row = GetDataSourceRow(rowHandle);

            if (column != null && row != null)
            {
                // A cell is looked up only when both the column and the row resolve.
                return _dataSource.GetCell(column, row);
            }

            return null;
        }

        internal int? GetRowHandle(IPortfolioMonitorRow portfolioMonitorRow)
        {
            if (portfolioMonitorRow == null)
            {
                return null;
            }

            // IndexOf returns -1 for a row that is not in the data source. The result is null
            // whenever the view reports InvalidRowHandle.
            int rowIndex = _dataSource.Rows.IndexOf(portfolioMonitorRow);
            int rowHandle = View.GetRowHandle(rowIndex);

            return (rowHandle != DevExpress.XtraGrid.GridControl.InvalidRowHandle) ? rowHandle : (int?)null;
        }

        internal IPortfolioMonitorRow[] GetDataSourceRows(IEnumerable<int> rowHandles)
        {
            var rowsList = new List<IPortfolioMonitorRow>();
            // Handles that do not resolve to a data row are skipped, so the array can be shorter
            // than the input.
            foreach (int rowHandle in rowHandles)
            {
                IPortfolioMonitorRow row = GetDataSourceRow(rowHandle);
                if (row != null)
                {
                    rowsList.Add(row);
                }
            }

            return rowsList.ToArray();
        }

        /// <summary>
        /// The loop is lazy: it yields one view handle per data source index and reads Rows.Count
        /// as enumeration proceeds.
        /// </summary>
        internal IEnumerable<int> GetRowHandles()
        {
            for (int rowIndex = 0; rowIndex < _dataSource.Rows.Count; ++rowIndex)
            {
                yield return View.GetRowHandle(rowIndex);
            }
        }

        internal IPortfolioMonitorColumn GetDataSourceColumn(GridColumn column)
        {
            // Columns that fail isValidColumn, such as those with no data source counterpart, give
            // null. Valid ones are indexed by ColumnHandle into the data source's Columns.
            if (!isValidColumn(column))
            {
                return null;
            }

            return _dataSource.Columns[column.ColumnHandle];
        }

        internal IEnumerable<RowData> GetRowData(GridRowInfoCollection rowInfoCollection)
        {
            List<RowData> dataList = new List<RowData>(rowInfoCollection.Count);
            // Rows that do not map to a data row, for example the new row, are left out. Each kept
            // entry carries the data row, its data source index and its view handle.
            foreach (var rowInfo in rowInfoCollection)
            {
                IPortfolioMonitorRow row = GetDataSourceRow(rowInfo.RowHandle);
                if (row == null)
                {
                    continue;
                }

                int rowIndex = View.GetDataSourceRowIndex(rowInfo.RowHandle);
                dataList.Add(new RowData(row, rowIndex, rowInfo.RowHandle));
            }

            return dataList;
        }

        internal GridPositionInfo<IPortfolioMonitorColumn, IPortfolioMonitorRow> GetDataSourcePositonInfo(GridColumn gridColumn, int rowHandle)
        {
            IPortfolioMonitorColumn column = GetDataSourceColumn(gridColumn);
            IPortfolioMonitorRow row = GetDataSourceRow(rowHandle);
            // The position is reported against the parent row when one exists, otherwise against
            // the row itself, while rowIndex comes from GetDistance on the row itself. An
            // unresolved row gives a null row and a null index.
            IPortfolioMonitorRow parentRow = (row == null || row.ParentRow == null) ? row : row.ParentRow;
            int? rowIndex = (row != null) ? (int?)row.GetDistance() : null;

            return new GridPositionInfo<IPortfolioMonitorColumn, IPortfolioMonitorRow>(column, parentRow, rowIndex, null);
        }

        internal IPortfolioMonitorColumn GetDataSourceColumn(GridBand band)
        {
            // A band maps to the data source column of its first visible child column.
            GridColumn column = ThemedBandedGridView.GetFirstChildVisibleColumn(band);
            return GetDataSourceColumn(column);
        }

        internal BandedGridColumn GetGridColumn(IPortfolioMonitorColumn column)
        {
            // A null data source column stands for the row headers column.
            if (column == null)
            {
                return GetFirstColumn(IsRowHeadersColumn);
            }

            // Grid columns are found by field name, which is the data source column's UniqueName.
            return _gridView.Columns.ColumnByFieldName(column.UniqueName);
        }

        internal bool IsSymbolColumn(GridColumn column)
        {
            IPortfolioMonitorColumn dsColumn = GetDataSourceColumn(column);
            return IsSymbolColumn(dsColumn);
        }

        internal static bool IsRowHeadersColumn(GridColumn column)
        {
            return ColumnGroupManager.IsRowHeadersColumn(column);
        }

        internal bool IsRowHeadersOrSymbolColumn(GridColumn column)
        {
            return IsSymbolColumn(column) || IsRowHeadersColumn(column);
        }

        internal bool IsBoundColumn(GridColumn column)
        {
            return column != null
                   && column.UnboundType == UnboundColumnType.Bound;
        }

        internal bool IsSymbolColumn(IPortfolioMonitorColumn column)
        {
            return column != null
                   && column.Match(ColumnTypeFilter.SymbolColumnFilter);
        }

        internal IEnumerable<BandedGridColumn> GetBoundColumns()
        {
            return GetColumns(IsBoundColumn);
        }

        internal IEnumerable<BandedGridColumn> GetVisibleBoundColumns()
        {
            return GetVisibleColumns(IsBoundColumn);
        }

        /// <summary>
        /// Because this is an iterator, the null check on predicate runs only when enumeration
        /// starts, not at the call.
        /// </summary>
        internal IEnumerable<BandedGridColumn> GetVisibleColumns(Predicate<BandedGridColumn> predicate)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(predicate, "predicate");

            foreach (BandedGridColumn column in _gridView.VisibleColumns)
            {
                if (predicate(column))
                {
                    yield return column;
                }
            }
        }

        /// <summary>
        /// Walks all columns of the view, hidden ones included, unlike GetVisibleColumns. The null
        /// check is likewise deferred until enumeration.
        /// </summary>
        internal IEnumerable<BandedGridColumn> GetColumns(Predicate<BandedGridColumn> predicate)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(predicate, "predicate");

            foreach (BandedGridColumn column in _gridView.Columns)
            {
                if (predicate(column))
                {
                    yield return column;
                }
            }
        }

        internal BandedGridColumn GetFirstColumn(Predicate<BandedGridColumn> predicate)
        {
            return CollectionsUtil.GetTheFirstComeAcrossElement(GetColumns(predicate));
        }

        internal BandedGridColumn GetSymbolColumn()
        {
            var result = GetFirstColumn(IsSymbolColumn);
            // A grid with no symbol column fails verification here instead of returning null.
            QUAREVIAUtils.VerifyNotNull(result, "Portfolio Monitor Data Source should always have symbol column.");
            return result;
        }

        internal BandedGridColumn GetRowHeadersColumn()
        {
            return GetFirstColumn(IsRowHeadersColumn);
        }

        internal IPortfolioMonitorColumn GetSymbolDataSourceColumn()
        {
            return CollectionsUtil.GetTheFirstComeAcrossElement(_dataSource.GetColumns(ColumnTypeFilter.SymbolColumnFilter));
        }

        internal void Initialize(IPortfolioMonitorDataSource dataSource, MonitorControlStyle style,
            ShortcutKeysCache<MonitorCommand> shortcutKeysCache, IMetadataProvider metadataProvider,
            IOrderTooltipManager orderTooltipManager, IVisualTradingNotificationsManager visualTradingNotificationsManager,
            IVisualColumnNotificationsManager columnNotificationsManager, IDataflowTracker dataflowTracker,
            IDirectXEngineManager directXEngineManager, ISymbolAutosuggestProvider symbolAutosuggestProvider, IOrderGraphics orderGraphics)
        {
            // The order of these steps matters. The data source and style are stored before the
            // grid is bound to the data table and styled, column state is updated with true before
            // the price font style is applied, and style change handlers are subscribed only after
            // the first styling pass.
            _dataSource = dataSource;
            _shortcutKeysCache = shortcutKeysCache;

            _visualTradingNotificationsManager = visualTradingNotificationsManager;
            _columnNotificationsManager = columnNotificationsManager;

            _controlStyle = style;
            applyButtonStyle();

            DataSource = dataSource.DataTable;

            _dataflowTracker = dataflowTracker;
            _customRendererManager.Initialize(dataflowTracker, directXEngineManager);

            assignStyleToGridView();
            assignGridFontSizingStyleToGridView();

            _layoutManager.UpdateColumnsState(true);

            assignPriceFontSizingStyleToGridView();

            _controlStyle.Changed += onStyleChanged;
            GridFontSizingStyle.Changed += onGridFontSizingStyleChanged;
            PriceFontSizingStyle.Changed += onPriceFontSizingStyleChanged;

            // Extensions are initialized after the data source and styles are in place, so they
            // can read both.
            _gridControlExtensions.ForEach(extension => extension.Initialize());

            _toolTipManager.SetMetadataProvider(metadataProvider);
            _toolTipManager.SetOrderTooltipManager(orderTooltipManager);
            _titleManager.UpdateVisibleCaptions(true);
            _menuManager.SetOrderGraphics(orderGraphics);

            // The autosuggest provider is optional. Without it the symbol editor keeps its default
            // manager and command items.
            if (symbolAutosuggestProvider != null)
            {
                _symbolCellEditor.AutosuggestManager = symbolAutosuggestProvider.GetAutosuggestManager();
                _symbolCellEditor.CommandItems.AddRange(symbolAutosuggestProvider.CreateCommandItems());
            }

            // The focus holder is created last, from the stored data source, and until then
            // PersistFocusData and RestoreFocusData do nothing.
            _gridFocusHolder = new GridFocusHolder(this, _dataSource);
        }

        internal void SizeAllColumnsToFit()
        {
            _layoutManager.SizeAllColumnsToFit();
        }

        internal void UpdateData()
        {
            // The layout is refreshed before cells and rows are updated, and its result says
            // whether any cell visibility changed. That change is reported through
            // onCellsVisibilityChanged at the end.
            bool cellsVisibilityChanged = _layoutManager.Refresh();

            ICollection<int> unchangedSortRowHandles = updateCells();
            updateRows();

            bool isFocusedCellUpdated;
            bool rowsUpdateNeeded = isRowsUpdateNeeded(out isFocusedCellUpdated);
            // Because && binds tighter than ||, reordering is allowed when the focused cell was
            // updated, or when no editor is focused, no grid object is being dragged and no band
            // is pressed.
            bool isFocuInUse = isFocusedCellUpdated
                               || !View.IsActiveEditorFocused && !View.IsDraggingGridObject
                               && View.State != BandedGridState.BandDown;

            updateColumnHeaderCaptions(isFocuInUse);

            // While an editor, a drag or a band press is active, neither a full refresh nor a
            // reorder is applied, so rows do not move under that interaction.
            if (isFocuInUse)
            {
                if (rowsUpdateNeeded)
                {
                    // A full refresh marks row order and top row index as dirty before RefreshData
                    // and then re-applies the focused cell's data. Otherwise only the order is
                    // updated, using the row handles whose sort data did not change.
                    ViewInfo.MarkRowsOrderAsChanged();
                    View.MarkTopRowIndexAsDirty();

                    View.RefreshData();
                    updateFocusedCellData(new GridCell(View.FocusedRowHandle, View.FocusedColumn));
                }
                else
                {
                    updateRowsOrder(unchangedSortRowHandles);
                }
            }

            if (cellsVisibilityChanged)
            {
                onCellsVisibilityChanged();
            }

            // The drag-and-drop helper is told about every update, whatever branch was taken
            // above.
            _gridCellDragDrop.NotifyDataUpdated();
        }

        internal bool IsFirstChildRow(int rowHandle)
        {
            return isFirstChildRow(GetDataSourceRow(rowHandle));
        }

        internal IEnumerable<IPortfolioMonitorRow> GetSelectedParentRows()
        {
            // Selected handles are turned into data rows, which are then reduced to their parent
            // rows.
            IList<int> selectedRowHandles = GetSelectedContextRowHandles(true);
            return getParentRows(GetDataSourceRows(selectedRowHandles));
        }

        internal bool IsDetailedDomButtonPressed(EditorButton editorButton, object cellValue)
        {
            if (!IsDetailedDomButton(editorButton))
            {
                return false;
            }

            // A cell value that is not a monitor cell is passed on as null, so the data source
            // decides the state for that case.
            IPortfolioMonitorCell monitorCell = cellValue as IPortfolioMonitorCell;
            return _dataSource.GetDetailedDomButtonState(monitorCell);
        }

        internal bool IsDetailedDomButton(EditorButton editorButton)
        {
            // The button's Tag must hold a boxed int equal to the ViewDetailedDom value. Tags of
            // any other type never match.
            return (editorButton.Tag != null)
                   && (editorButton.Tag is int)
                   && ((int)editorButton.Tag == (int)EditorButtonsList.ViewDetailedDom);
        }
    }
}
