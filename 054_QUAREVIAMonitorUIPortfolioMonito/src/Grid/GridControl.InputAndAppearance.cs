/*
 * Handles mouse and keyboard input for the portfolio monitor grid and computes row, header and
 * data-cell appearances and fonts. Hit-tested areas are turned into monitor commands,
 * cell-specific handlers, editor startup or a context menu. Mouse down stores the hit-tested area
 * in _mouseDownViewAreaInfo, and the click handler compares against it before opening the context
 * menu. Each click also copies _lastFocusedViewAreaInfo into _lastMouseClickViewAreaInfo, so a
 * second left click on the same selection starts price editing. The window procedure swallows
 * painting while _drawingSuspendCount is positive and otherwise wraps painting in dataflow and
 * performance reports. Row height follows the tallest font found across view, column and per-row
 * appearances.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.UI.Controls.Table.Grid;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Layout;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Log = QUAREVIA.Framework.Core.Utility.Log;
using Cursor = System.Windows.Forms.Cursor;
using Point = System.Drawing.Point;
using FontStyle = System.Drawing.FontStyle;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
    internal sealed partial class GridControl : GridTable, IGridControl, IArchiveSerializable
    {
        #region Event Handlers

        /// <summary>
        /// Hit-tests the press point once and keeps the result for the click handler. The press
        /// then goes to a DOM-compression button editor or to a column-specific trading cell
        /// handler. Nothing happens when mayPerformCellAction rejects the area or an editor is
        /// already open.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Kept in a field because OnMouseClick compares it with the release point; the context
            // menu opens only when press and release hit the same selection.
            _mouseDownViewAreaInfo = _viewAreaInfoProvider.GetViewAreaInfo(e.Location);
            if (!mayPerformCellAction(_mouseDownViewAreaInfo))
            {
                return;
            }

            /*
                * Post-processing of FB 24650.
                * Prevent the focusing of the top-left corner cell and the editor closing. 
                */
            if (_gridView.ActiveEditor != null)
            {
                return;
            }

            if (e.Button == MouseButtons.Right
                && IsDomCompressionModeButton(_mouseDownViewAreaInfo.Button))
            {
                // For a right press on a DOM compression button, the editor is opened first so the
                // press can be forwarded to it. ShowEditor may still leave ActiveEditor null,
                // which the next check covers.
                _gridView.ShowEditor();

                /* FB 52272
                 * Pressing button of the active DOM row
                 * causes the appearance of the buttons editor.
                 * Mouse events MUST NOT be specifically send
                 * to the buttons editor on the activeRow change
                 * triggered by the activeEditor appearance.
                 */
                if (_gridView.ActiveEditor != null)
                {
                    // The press is in grid client coordinates. Going through screen coordinates
                    // gives the same physical point in the editor's client space, so the forwarded
                    // event lands on the button under the cursor.
                    Point mouseScreenPoint = PointToScreen(e.Location);
                    Point mouseEditorPoint = _gridView.ActiveEditor.PointToClient(mouseScreenPoint);

                    // Create a new MouseEventArgs with editor's coordinates to mandatory use of the editor targeting.
                    MouseEventArgs clonedMouseEventArgs = new MouseEventArgs(
                        e.Button,
                        e.Clicks,
                        mouseEditorPoint.X,
                        mouseEditorPoint.Y,
                        e.Delta);
                    _gridView.ActiveEditor.SendMouse(clonedMouseEventArgs);
                }
            }
            else if (_mouseDownViewAreaInfo.ViewAreaType == ViewAreaType.TradingCell)
            {
                // The filters are tested in order and the first match wins, so a column matching
                // several filters is handled only by the earliest branch.
                if (_mouseDownViewAreaInfo.Column.Match(ColumnTypeFilter.TradingButtonColumnFilter))
                {
                    onCellButtonEditMouseDown(e, _mouseDownViewAreaInfo);
                }
                else if (_mouseDownViewAreaInfo.Column.Match(ColumnTypeFilter.WorkingOrdersColumnFilter))
                {
                    onCellWorkingOrderMouseDown(e, _mouseDownViewAreaInfo);
                }
                else if (_mouseDownViewAreaInfo.Column.Match(ColumnTypeFilter.VolumeColumnFilter))
                {
                    onCellVolumeMouseDown(e, _mouseDownViewAreaInfo);

                }
                else if (
                    _mouseDownViewAreaInfo.Column.Match(ColumnTypeFilter.TradingSpinColumnFilter)
                    && _mouseDownViewAreaInfo.PointedRow.ParentRow == null)
                {
                    // Reached only for top-level rows, since the condition above excludes any row
                    // with a ParentRow.
                    onCellSpinEditMouseDown(e, _mouseDownViewAreaInfo);
                }
            }
        }

        /// <summary>
        /// Only while no button is held, the cursor becomes a horizontal-resize shape over band
        /// edges; during drags the cursor is left as the base class set it.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.None)
            {
                tweakResizeCursor(e);
            }
        }

        /// <summary>
        /// Left clicks start price editing when the same custom price cell is clicked again. Right
        /// clicks either request price order editing or open the context menu. The hit-test is
        /// repeated at the click point instead of reusing the press result.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            ViewAreaInfo pointedViewAreaInfo = _viewAreaInfoProvider.GetViewAreaInfo(e.Location);
            switch (e.Button)
            {
                case MouseButtons.Left:
                    // All four must hold: custom price editing is allowed, the hit selection
                    // equals the one recorded after the previous click, the cell is not a drop
                    // target, and no drag is running. A first click therefore only selects, and
                    // the next click on it opens the editor.
                    if (isCustomPriceCellEditingAllowed(pointedViewAreaInfo)
                        && ViewAreaInfoProvider.SelectionEquals(pointedViewAreaInfo, _lastMouseClickViewAreaInfo)
                        && !IsDropTargetCell(pointedViewAreaInfo.Cell)
                        && !_gridView.IsDraggingGridObject)
                    {
                        /* FB5493 fix by 25436 */
                        /* Imitate grid's standard onCellPriceMouseUp behavior */
                        IEnumerable<MonitorContextInfo> activationContext =
                            ViewAreaInfoProvider.ConvertToMonitorContextInfo(pointedViewAreaInfo, _dataSource);

                        // Activate _priceCell first
                        raiseCommandExecutionRequested(MonitorCommand.ActivateContext, activationContext);

                        // Activation should be synchronized with editor startup
                        string priceCellText = activationContext.ElementAt(0).Tag as string;
                        if (string.IsNullOrEmpty(priceCellText)) priceCellText = pointedViewAreaInfo.Cell.Text;
                        // Passes false and the _isPriceBeingEdited flag by reference; the
                        // user-value path in the double-click handler passes true and its own
                        // flag.
                        startEditing(priceCellText, false, ref _isPriceBeingEdited);
                    }

                    break;
                case MouseButtons.Right:
                    // An editable custom price trading cell takes precedence over the context
                    // menu, so a right click there asks for price order editing instead.
                    if (pointedViewAreaInfo.ViewAreaType == ViewAreaType.TradingCell
                        && isCustomPriceCellEditingAllowed(pointedViewAreaInfo))
                    {
                        raiseCommandExecutionRequested(MonitorCommand.TradingEditPriceOrder, ViewAreaInfoProvider.ConvertToMonitorContextInfo(pointedViewAreaInfo, _dataSource));
                    }
                    else if (ViewAreaInfoProvider.SelectionEquals(_mouseDownViewAreaInfo, pointedViewAreaInfo)
                            && (pointedViewAreaInfo.Column == null || !(pointedViewAreaInfo.ViewAreaType == ViewAreaType.TradingCell 
                                                                        && (pointedViewAreaInfo.Column.Match(ColumnTypeFilter.OrderSpeculationButtonColumnFilter) 
                                                                        || pointedViewAreaInfo.Column.Match(ColumnTypeFilter.OrderFillEffectColumnFilter)))))
                    {
                        // Reached when press and release hit the same selection and the area is
                        // not an order speculation button or order fill effect trading cell. Areas
                        // with no column, such as empty space, pass the column part of the test.
                        showContextMenu(this, pointedViewAreaInfo, e.Location);
                    }
                    break;
            }
            // Records the focused area, not the pointed one, so the next left click compares
            // against whatever the grid focused after this click was handled.
            _lastMouseClickViewAreaInfo = _lastFocusedViewAreaInfo;
        }

        /// <summary>
        /// Left double-clicks pick an action by area type. Headers and band panels do nothing, and
        /// symbol and row areas start symbol editing. User value cells start editing, while label,
        /// indicator and trading cells open stacked orders or the default view. A right
        /// double-click on a button sends it as a DOM buttons command.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            ViewAreaInfo pointedViewAreaInfo = _viewAreaInfoProvider.GetViewAreaInfo(e.Location);
            if (e.Button == MouseButtons.Left)
            {
                switch (pointedViewAreaInfo.ViewAreaType)
                {
                    case ViewAreaType.BandPanel:
                    case ViewAreaType.SymbolHeader:
                    case ViewAreaType.LabelHeader:
                    case ViewAreaType.IndicatorHeader:
                    case ViewAreaType.ChartHeader:
                    case ViewAreaType.TradingHeader:
                    case ViewAreaType.UserValueHeader:
                        break;

                    case ViewAreaType.SymbolCell:
                        // Without a hit button the symbol cell starts editing the current symbol;
                        // with a button the double-click is sent as a DOM button command instead.
                        if (pointedViewAreaInfo.Button == null)
                        {
                            startCurrentSymbolEditing();
                            break;
                        }
                        sendDomButtonsCommand(pointedViewAreaInfo.Button, e.Button);
                        break;

                    case ViewAreaType.UserValueCell:

                        if (pointedViewAreaInfo.Cell == null)
                        {
                            break;
                        }

                        // Editing starts from the cell's current text; a missing Cell leaves the
                        // double-click without effect.
                        startEditing(pointedViewAreaInfo.Cell.Text, true, ref _isUserValueBeingEdited);
                        break;

                    case ViewAreaType.EmptyRowsArea:
                    case ViewAreaType.NewRowHeaderOrSymbolCell:
                    case ViewAreaType.NewRowEmptyCell:
                    case ViewAreaType.RowHeaderCell:
                        startCurrentSymbolEditing();
                        break;

                    case ViewAreaType.EmptyArea:
                        // EmptyArea uses startLastSymbolEditing, unlike the row areas above, which
                        // use startCurrentSymbolEditing.
                        startLastSymbolEditing();
                        break;

                    case ViewAreaType.LabelCell:
                    case ViewAreaType.IndicatorCell:
                    case ViewAreaType.TradingCell:

                        if (shouldShowStackedOrders(pointedViewAreaInfo))
                        {
                            // True only when a button was hit and its Index equals 2; the flag is
                            // forwarded into the context conversion.
                            bool isTradingButtonStacked = pointedViewAreaInfo.Button != null
                                && pointedViewAreaInfo.Button.Index == 2;

                            raiseCommandExecutionRequested(
                                    MonitorCommand.StackedTradingOrders,
                                    ViewAreaInfoProvider.ConvertToMonitorContextInfo(
                                        pointedViewAreaInfo,
                                        _dataSource,
                                        isTradingButtonStacked));
                        }
                        else if (shouldOpenDefaultDoubleClickView(pointedViewAreaInfo))
                        {
                            // Stacked orders take priority; the default double-click view opens
                            // only when shouldShowStackedOrders rejects the cell.
                            raiseCommandExecutionRequested(
                                MonitorCommand.OpenDefaultDoubleClickView,
                                ViewAreaInfoProvider.ConvertToMonitorContextInfo(
                                    pointedViewAreaInfo,
                                    _dataSource));
                        }
                        break;
                }
            }
            else if (e.Button == MouseButtons.Right
                && pointedViewAreaInfo.Button != null)
            {
                sendDomButtonsCommand(pointedViewAreaInfo.Button, e.Button);
            }
        }

        /// <summary>
        /// Enter with Alt while the editor is focused closes it, and Enter while the grid itself
        /// has focus starts symbol editing and skips the base handling. Ctrl while the grid has
        /// focus closes the editor. Otherwise, with a DOM buttons editor open, the key is also
        /// routed through OnKeyDown. The first matching branch wins.
        /// </summary>
        protected override void RaiseEditorKeyDown(KeyEventArgs e)
        {
            // Rewritten on every key down, so the flag reflects only the most recent key.
            _isEditingCompletedByEnterKey = e.KeyCode == Keys.Return;
            bool closePartialEditor = _isEditingCompletedByEnterKey && e.Alt && _gridView.IsActiveEditorFocused;
            if (closePartialEditor)
            {
                _gridView.CloseEditor();
            }
            else if (_isEditingCompletedByEnterKey && !_gridView.IsActiveEditorFocused)
            {
                // Returning here keeps the Enter key from reaching base.RaiseEditorKeyDown.
                startSymbolEditing(null, true);
                return;
            }
            else if (e.Control && !_gridView.IsActiveEditorFocused)
            {
                _gridView.CloseEditor();
            }
            else if (_activeDomButtonsEditor != null)
            {
                OnKeyDown(e);
            }

            base.RaiseEditorKeyDown(e);
        }

        /// <summary>
        /// A key typed while the editor is not focused and not yet handled may start symbol
        /// editing; the key still goes to the base handler afterwards.
        /// </summary>
        protected override void RaiseEditorKeyPress(KeyPressEventArgs e)
        {
            if (!_gridView.IsActiveEditorFocused && !e.Handled)
            {
                tryStartSymbolEditing(e);
            }
            base.RaiseEditorKeyPress(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Runs after the base class has applied the new size, since scroll bar visibility
            // depends on the client size.
            correctScrollBarsVisibility();
        }

        /// <summary>
        /// WndProc redefinition allows to check custom data flows before the Windows system messages processing.
        /// </summary>
        /// <param name="m">Message.</param>
        protected override void WndProc(ref Message m)
        {
            // While drawing is suspended WM_PAINT is swallowed. The first such message logs a
            // warning with a stack trace and sets _isDrawingAfterResumeRequired to record the
            // missed paint. Every such message validates the client area so Windows stops
            // resending it.
            if (_drawingSuspendCount > 0
                && m.Msg == Win32.WM_PAINT)
            {
                if (!_isDrawingAfterResumeRequired)
                {
                    _isDrawingAfterResumeRequired = true;
                    Log.Warn("[GridControl.WndProc] There was an attempt to draw while suspended:" + Environment.NewLine + Environment.StackTrace);
                }
                validateClientArea();
            }
            else
            {
                // When PerformDirectXDraw reports the message handled, the base window procedure
                // is skipped entirely.
                if (_customRendererManager.PerformDirectXDraw(m))
                {
                    return;
                }

                if (m.Msg == Win32.WM_PAINT)
                {
                    // Painting is bracketed by the dataflow reporter and the renderer performance
                    // reporter, begun and ended in mirrored order, with lockInvalidate held only
                    // during the base paint.
                    DataflowReporter reporter = new DataflowReporter(
                        _dataflowTracker,
                        DataflowCheckpoint.PortfolioMonitorPainterStarted,
                        DataflowCheckpoint.PortfolioMonitorPainterFinished);

                    reporter.BeginReport();
                    CustomRendererManager.GetPerformanceMetricReporter(false).BeginReport();

                    using (lockInvalidate())
                    {
                        base.WndProc(ref m);
                    }

                    CustomRendererManager.GetPerformanceMetricReporter(false).EndReport();
                    reporter.EndReport();
                    // Called after both reports are closed, so its own drawing is excluded from
                    // both measurements.
                    _customRendererManager.DrawCurrentRendererInfo(false);
                }
                else
                {
                    base.WndProc(ref m);
                }
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            /* Alt+Right and Alt+Left are not treated as input keys by the grid. */
            if (keyData == (Keys.Right | Keys.Alt)
                || keyData == (Keys.Left | Keys.Alt))
            {
                // Returning false lets these two combinations go through normal dialog-key
                // processing instead of the grid's input handling.
                return false;
            }

            return base.IsInputKey(keyData);
        }

        #endregion Event Handlers

        /// <summary>
        /// Finds the displayed row info for a data row and returns its computed cell colors. When
        /// the row has no grid handle or no row info, a pair of Color.Empty values is returned.
        /// </summary>
        private Tuple<Color, Color> getPriceCellColors(
            IPortfolioMonitorRow row,
            IPortfolioMonitorColumn column)
        {
            int? rowDatasourceIndex = GetRowHandle(row);
            if (!rowDatasourceIndex.HasValue)
            {
                return new Tuple<Color, Color>(Color.Empty, Color.Empty);
            }

            GridRowInfo rowInfo = ViewInfo.GetGridRowInfo(rowDatasourceIndex.Value);
            if (rowInfo == null)
            {
                return new Tuple<Color, Color>(Color.Empty, Color.Empty);
            }
            // Brings the row appearance up to date so the back color handed to
            // CalculateDataCellColors matches what painting would use.
            ViewInfo.UpdateBeforePaint(rowInfo);
            return GridPainterMonitorBase.CalculateDataCellColors(row, column, GridStyle, rowInfo.Appearance.BackColor);
        }

        private GridViewInfoMonitor ViewInfo
        {
            get
            {
                // Uses as, so the property is null whenever the view info is not a
                // GridViewInfoMonitor.
                return _gridView.GetViewInfo() as GridViewInfoMonitor;
            }
        }

        private void validateClientArea()
        {
            // The PAINTSTRUCT filled by BeginPaint is handed back unchanged to EndPaint.
            Win32.PAINTSTRUCT ps = new Win32.PAINTSTRUCT();
            try
            {
                /* We must call BeginPaint and EndPaint (in finally) otherwise the WM_PAINT message is never cleared
                     * the reason for it is that BeginPaint processes the invalid area and signifies the WM_PAINT message
                     * is processed and the system's default processing is disabled.
                     * See MSDN for WM_PAINT. */
                Win32.BeginPaint(Handle, ref ps);
            }
            finally
            {
                Win32.EndPaint(Handle, ref ps);
            }
        }

        /// <summary>
        /// Both casts throw InvalidCastException unless both columns implement
        /// IPortfolioMonitorIndicatorColumn. The columns are equal when the indicator captions
        /// match by object.Equals, which treats two nulls as equal, and the indicator keys are
        /// equal.
        /// </summary>
        private bool areColumnsEqualByIndicatorCaption(
            IPortfolioMonitorColumn firstColumn, IPortfolioMonitorColumn secondColumn)
        {
            IPortfolioMonitorIndicatorColumn first = (IPortfolioMonitorIndicatorColumn)firstColumn;
            IPortfolioMonitorIndicatorColumn second = (IPortfolioMonitorIndicatorColumn)secondColumn;
            return object.Equals(first.GetIndicatorCaption(false), second.GetIndicatorCaption(false)) &&
                first.IndicatorKey == second.IndicatorKey;
        }

        /// <summary>
        /// Same cast requirement as the indicator comparison, but compares GetCaption(false) and
        /// ChartId. Two columns both captioned "X" with different ChartId values compare unequal.
        /// </summary>
        private bool areColumnsEqualByChartCaption(
            IPortfolioMonitorColumn firstColumn, IPortfolioMonitorColumn secondColumn)
        {
            IPortfolioMonitorIndicatorColumn first = (IPortfolioMonitorIndicatorColumn)firstColumn;
            IPortfolioMonitorIndicatorColumn second = (IPortfolioMonitorIndicatorColumn)secondColumn;

            return object.Equals(
                first.GetCaption(false),
                second.GetCaption(false)) &&
                        first.ChartId == second.ChartId;
        }

        #region Support Functions
        /// <summary>
        /// Only the cursor changes: a BandEdge hit gets SizeWE and anything else leaves it alone.
        /// The cast throws if the view info is not a BandedGridViewInfo.
        /// </summary>
        private void tweakResizeCursor(MouseEventArgs e)
        {
            Point clientMousePoint = new Point(e.X, e.Y);
            BandedGridHitInfo hitInfo = ((BandedGridViewInfo)View.GetViewInfo()).CalcHitInfo(clientMousePoint) as BandedGridHitInfo;
            if (hitInfo != null && hitInfo.HitTest == BandedGridHitTest.BandEdge)
            {
                Cursor.Current = Cursors.SizeWE;
            }
        }

        /// <summary>
        /// Returns false without touching the view when the column has no grid column; otherwise
        /// returns the result of focusing and selecting its owner band.
        /// </summary>
        private bool selectColumn(IPortfolioMonitorColumn column)
        {
            BandedGridColumn gridColumn = GetGridColumn(column);
            return gridColumn != null && _gridView.FocusAndSelectOwnerBand(gridColumn);
        }

        /// <summary>
        /// Maps each row to its index in _dataSource.Rows; a row that is not found yields -1 from
        /// IndexOf, which is passed on as is.
        /// </summary>
        private bool selectRows(IEnumerable<IPortfolioMonitorRow> rows)
        {

            List<int> dataSourceRowIndexList = new List<int>();
            rows.ForEach(row =>
                {
                    dataSourceRowIndexList.Add(_dataSource.Rows.IndexOf(row));
                });

            return _gridView.SelectMultipleRowsByDataSourceIndex(dataSourceRowIndexList.ToArray());
        }

        /// <summary>
        /// Builds one grid cell per input cell in input order, whatever findGridCell returns for
        /// each.
        /// </summary>
        private bool selectCells(IEnumerable<IPortfolioMonitorCell> cells)
        {

            List<GridCell> gridCellList = new List<GridCell>();
            cells.ForEach(cell =>
            {
                gridCellList.Add(findGridCell(cell));
            });

            return _gridView.SelectMultipleCells(gridCellList.ToArray());
        }

        private void deserializeVersion0(IBitReader archive)
        {
            _layoutManager.Deserialize(archive);
            assignStyleToGridView();

#pragma warning disable 612,618
            _gridView.RefreshData();
#pragma warning restore 612,618
        }

        /// <summary>
        /// Sets the row font to the tallest font found so rows fit every cell. The working order
        /// column width follows that font's height, and the top row index is marked dirty before
        /// the refresh.
        /// </summary>
        private void refreshRowHeight()
        {
            Font maxHeightFont = getMaxHeightRowFont();
            _gridView.Appearance.Row.Font = maxHeightFont;
            applyWorkingOrderColumnWidth(maxHeightFont.Height);
            _gridView.MarkTopRowIndexAsDirty();
#pragma warning disable 612,618
            _gridView.RefreshData();
#pragma warning restore 612,618
        }

        /// <summary>
        /// Without a control style, target is left untouched. Otherwise it is set from the
        /// alternating-row paint appearance, then the row's basic formatting is applied using the
        /// price font sizing style.
        /// </summary>
        private void initializeRowCellsAppearance(int rowHandle, AppearanceObject target)
        {
            if (_controlStyle == null)
            {
                return;
            }

            AppearanceObject evenOrOddRowAppearance = isOddRow(rowHandle)
                ? base.MainView.PaintAppearance.OddRow
                : base.MainView.PaintAppearance.EvenRow;

            target.Assign(evenOrOddRowAppearance);

            BasicFormattingGroup formattingGroup = GridPainterMonitorBase.GetRowBasicFormattingGroup(GetDataSourceRow(rowHandle));
            VisualParametersUtils.ApplyBasicFormattingToRowAppearance(target, formattingGroup, GridStyle.PriceFontSizingStyle);
        }

        private void applyButtonStyle()
        {
            // Requires _controlStyle to be set, since its ButtonStyle is read directly.
            _buttonImageCache.AppearanceStyle = _controlStyle.ButtonStyle;
        }

        private static bool isOddRow(int rowHandle)
        {
            return rowHandle % 2 == 0;
        }

        /// <summary>
        /// Checks if full grid editor is focused and its current cell editor is Price.
        /// </summary>
        /// <returns>true when grid editor is active and cell editor is price, false otherwise.</returns>
        private bool isPriceEditorActive()
        {
            // True only when the editor has focus and the focused cell's value implements
            // IPriceCell.
            return _gridView.IsActiveEditorFocused &&
                isPriceCell(_gridView.FocusedRowHandle, _gridView.FocusedColumn);
        }

        /// <summary>
        /// Checks if cell containts Price
        /// </summary>
        /// <param name="rowHandle">Grid row index.</param>
        /// <param name="column">Grid column.</param>
        private bool isPriceCell(int rowHandle, GridColumn column)
        {
            return _gridView.GetRowCellValue(rowHandle, column) is IPriceCell;
        }

        /// <summary>
        /// Starts from the view's row header appearance. For rows with a data-source row, only the
        /// font is replaced, using the formatting of the first symbol column's cell. With no symbol
        /// column, a null column and null context go to the formatting lookup.
        /// </summary>
        private void initializeRowHeaderAppearance(int rowHandle, AppearanceObject target)
        {
            target.Assign(_gridView.Appearance.RowHeader);

            IPortfolioMonitorRow dataSourceRow = GetDataSourceRow(rowHandle);
            if (dataSourceRow == null)
            {
                return;
            }

            IPortfolioMonitorColumn symbolColumn =
                _dataSource.GetColumns(ColumnTypeFilter.SymbolColumnFilter).GetTheFirstComeAcrossElement();

            IVisualParametersContextProvider cellVisualParametersContext =
                null == symbolColumn ? null : _dataSource.GetCell(symbolColumn, dataSourceRow) as IVisualParametersContextProvider;

            BasicFormattingGroup formattingGroup =
                GridPainterMonitorBase.GetCellBasicFormattingGroup(symbolColumn, dataSourceRow, cellVisualParametersContext);

            target.Font = VisualParametersUtils.GetFont(formattingGroup, GridFontSizingStyle);
        }

        /// <summary>
        /// Layers the appearance in order: row info first, then the column's text options and font
        /// where the column enables them, then the font rules tied to the data-source column.
        /// Trimming left at Default becomes EllipsisCharacter.
        /// </summary>
        private void initializeDataCellAppearance(int rowHandle, GridColumn column, AppearanceObject target)
        {
            _gridView.AssignRowInfoApperance(rowHandle, target);

            AppearanceObjectEx targetCell = column.AppearanceCell;

            if (targetCell.Options.UseTextOptions)
            {
                target.TextOptions.Assign(targetCell.TextOptions);
            }
            if (targetCell.Options.UseFont)
            {
                target.Font = targetCell.Font;
            }

            initializeDataCellAppearanceFont(rowHandle, column, target);
            if (target.TextOptions.Trimming == Trimming.Default)
            {
                target.TextOptions.Trimming = Trimming.EllipsisCharacter;
            }
        }

        /// <summary>
        /// Trading button columns take their font from the merged active formatting group and stop
        /// there. Otherwise a font style already applied through column or row context is kept.
        /// Failing that, top-level rows of columns whose parameters set MarketDepthColoring turn
        /// bold.
        /// </summary>
        private void initializeDataCellAppearanceFont(
            int rowHandle, GridColumn column, AppearanceObject target)
        {

            if (target == null)
            {
                return;
            }

            IPortfolioMonitorColumn pointedColumn = GetDataSourceColumn(column);
            IPortfolioMonitorRow row = GetDataSourceRow(rowHandle);

            if (row == null || pointedColumn == null)
            {
                return;
            }

            if (pointedColumn.Match(ColumnTypeFilter.TradingButtonColumnFilter))
            {
                BasicFormattingGroup activeFormattingGroup =
                    GridPainterMonitorBase.MergeAndGetActiveGroup(pointedColumn, row);

                target.Font =
                    VisualParametersUtils.GetFont(
                        activeFormattingGroup,
                        GridStyle.FontSizingStyle);

                return;
            }

            IMonitorVisualParametersContext parametersContext =
                pointedColumn.Context;

            if (VisualParametersUtils.IsFontStyleApplied(
                parametersContext,
                row.Context))
            {
                return;
            }

            if (null != parametersContext
                && null != parametersContext.Parameters.MarketDepthColoring
                && null == row.ParentRow)
            {
                target.Font = getFont(target, FontStyle.Bold);
            }
        }

        /// <summary>
        /// Returns the appearance font itself when its style already equals fontStyle; otherwise
        /// builds a new one. The comparison is exact, so a Bold|Italic font asked for Bold yields a
        /// plain Bold font.
        /// </summary>
        private static Font getFont(AppearanceObject appearance, FontStyle fontStyle)
        {
            Font font = appearance.GetFont();
            if (font.Style != fontStyle)
            {
                return new Font(font, fontStyle);
            }
            return font;
        }

        /// <summary>
        /// Appearances without UseFont are ignored. The first usable font seeds maxHeightFont, and
        /// later ones replace it only when strictly taller, so a tie keeps the earlier font.
        /// </summary>
        private static void updateMaxHeightFont(ref Font maxHeightFont, AppearanceObject appearance)
        {
            if (appearance == null || !appearance.Options.UseFont)
            {
                return;
            }

            if (maxHeightFont == null
                || ThemedBandedGridViewInfo.GetFontHeight(appearance.Font)
                    > ThemedBandedGridViewInfo.GetFontHeight(maxHeightFont))
            {
                maxHeightFont = appearance.Font;
            }
        }

        /// <summary>
        /// Scans the view-level appearances, each column's cell appearance, and for every row the
        /// computed cell and header appearances. Falls back to PriceFontSizingStyle.Font when none
        /// of them enables a font.
        /// </summary>
        private Font getMaxHeightRowFont()
        {
            Font maxHeightFont = null;

            updateMaxHeightFont(ref maxHeightFont, _gridView.Appearance.EvenRow);
            updateMaxHeightFont(ref maxHeightFont, _gridView.Appearance.OddRow);
            updateMaxHeightFont(ref maxHeightFont, _gridView.Appearance.RowHeader);
            updateMaxHeightFont(ref maxHeightFont, _gridView.Appearance.RowHeaderSelected);

            foreach (BandedGridColumn gridColumn in _gridView.Columns)
            {
                updateMaxHeightFont(ref maxHeightFont, gridColumn.AppearanceCell);
            }

            // One object is reused for all rows; each initialize call begins by assigning a base
            // appearance into it, except when initializeRowCellsAppearance returns early for a
            // missing control style.
            AppearanceObject accumulator = new AppearanceObject();

            foreach (int rowHandle in GetRowHandles())
            {
                initializeRowCellsAppearance(rowHandle, accumulator);
                updateMaxHeightFont(ref maxHeightFont, accumulator);

                initializeRowHeaderAppearance(rowHandle, accumulator);
                updateMaxHeightFont(ref maxHeightFont, accumulator);
            }

            return maxHeightFont ?? PriceFontSizingStyle.Font;
        }
        #endregion Support Functions
    }
}
