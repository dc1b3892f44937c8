/*
 * Handles the grid's command, selection, formatting, sizing and teardown work: shortcut commands
 * and typed keys are routed to editing or clipboard helpers, visual-parameter contexts are mapped
 * to and from grid selections, and sibling child bands are grouped and widened to fit their
 * headers. Selection follows one order of precedence both ways: a single column, then rows, then
 * cells. Sort-driven refreshes repaint the rows area only when the visible order of the updated
 * rows actually changed. Detailed DOM button bitmaps are cached per color in
 * _detailedDomButtonImageMap, which owns them until Dispose frees them after detaching every event
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.UI.Controls.Table;
using QUAREVIA.Framework.UI.Controls.Table.CellEditors;
using QUAREVIA.Framework.UI.Controls.Table.Grid;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.DirectX;
using QUAREVIA.Framework.UI.SymbolEntryIC;
using QUAREVIA.Framework.UI.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.UI.Accessories;
using QUAREVIA.Market.UI.AccessoriesContract;
using QUAREVIA.Market.UI.Utility;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.Resources;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Commands;
using QUAREVIA.Monitor.UI.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Menu;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Popups.StackedOrders;
using QUAREVIA.Monitor.UI.PortfolioMonitor.TableEditors;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility;
using QUAREVIA.Monitor.UI.PortfolioMonitor.ViewAreaHandlers;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.Helpers;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Microsoft.Win32;
using EventArgs = System.EventArgs;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
    internal sealed partial class GridControl : GridTable, IGridControl, IArchiveSerializable
    {
        internal Color GetDomCompressionModeButtonBackColor(object cellValue)
        {
            // A value that is not a monitor cell becomes null here and is still passed to the data
            // source for its compression mode.
            var monitorCell = cellValue as IPortfolioMonitorCell;
            var mode = _dataSource.GetDomCompressionMode(monitorCell);
            // Detailed mode maps to _compressedDomCompressionBackColor; every other mode maps to
            // _normalDomCompressionBackColor.
            return mode == DomCompressionMode.Detailed ? _compressedDomCompressionBackColor : _normalDomCompressionBackColor;
        }

        internal bool IsDomCompressionModeButton(EditorButton editorButton)
        {
            const int expectedTag = DOM_COMPRESSION_MODE_BUTTON_TAG;
            // A button counts only if its Tag is a boxed int equal to the constant, so a null
            // button, a null tag or a tag of any other type yields false.
            return editorButton != null && editorButton.Tag != null && editorButton.Tag is int && (int)editorButton.Tag == expectedTag;
        }

        /// <summary>
        /// Builds one 16x16 bitmap per color and caches it, so repeated requests for the same color
        /// return the same Image instance. The map owns these images and Dispose frees them, so
        /// callers must not dispose what they get back.
        /// </summary>
        internal Image GetOrCreateDetailedDomButtonImage(Color color)
        {
            Image image;
            if (_detailedDomButtonImageMap.TryGetValue(color, out image))
                return image;
            image = new Bitmap(16, 16);
            // Centers the bars horizontally; integer division truncates, so if the constant were
            // 10 the bars would start at x = (16 - 10) / 2 = 3, and an odd leftover pixel goes to
            // the right side.
            int xPosition = (image.Width - WORKING_ORDERS_ICON_MIN_WIDTH) / 2;
            using (var gr = Graphics.FromImage(image))
            {
                using (Brush brush = new SolidBrush(color))
                {
                    // Draws four full-width bars: one 4 pixels high at y = 1, then three 2 pixels
                    // high at y = 6, 9 and 12, each separated by a one-pixel gap.
                    gr.FillRectangle(brush, xPosition, 1, WORKING_ORDERS_ICON_MIN_WIDTH, 4);
                    gr.FillRectangle(brush, xPosition, 6, WORKING_ORDERS_ICON_MIN_WIDTH, 2);
                    gr.FillRectangle(brush, xPosition, 9, WORKING_ORDERS_ICON_MIN_WIDTH, 2);
                    gr.FillRectangle(brush, xPosition, 12, WORKING_ORDERS_ICON_MIN_WIDTH, 2);
                }
            }
            _detailedDomButtonImageMap.Add(color, image);
            return image;
        }

        /// <summary>
        /// Re-sorts the grid after values in sorted columns changed and repaints the rows only if
        /// the updated rows moved. With no updated rows it returns at once and skips the refresh.
        /// </summary>
        private void updateRowsOrder(ICollection<int> indexListOfRowsUpdatedInSortedColumns)
        {
            if (CollectionsUtil.IsEmpty(indexListOfRowsUpdatedInSortedColumns))
                return;

            // Capturing the visible positions before the refresh is what makes it possible to
            // detect a move afterwards.
            var visibleIndexListBeforeRefreshData = getVisibleIndexList(indexListOfRowsUpdatedInSortedColumns);
            using (lockInvalidate())
            {
                // RefreshData runs inside the lockInvalidate scope, so invalidation is held back
                // while the rows are re-sorted.
                _gridView.RefreshData();
            }

            var visibleIndexListAfterRefreshData = getVisibleIndexList(indexListOfRowsUpdatedInSortedColumns);
            // When the rows kept their positions, the rows-order flag and the repaint are both
            // skipped.
            if (!ArrayUtil.ListEquals(visibleIndexListBeforeRefreshData, visibleIndexListAfterRefreshData))
            {
                ViewInfo.MarkRowsOrderAsChanged();
                _gridView.InvalidateRect(ViewInfo.GetRowsRectangle());
            }
        }

        private void updateColumnHeaderCaptions(bool allowUpdateCaptions)
        {
            bool needInvalidation;
            using (lockInvalidate())
            {
                // The title manager reports whether any visible caption changed; the band header
                // is invalidated only in that case, after the lock scope has closed.
                needInvalidation = _titleManager.UpdateVisibleCaptions(allowUpdateCaptions);
            }
            if (needInvalidation)
                _gridView.InvalidateBandHeader(null);
        }

        /// <summary>
        /// Runs a shortcut-key command and returns true when this grid handled it. Unrecognized
        /// commands return false so the caller can route them elsewhere. Copy, the remove commands
        /// and RemoveValue pass through the helper's own result; the other handled commands always
        /// return true.
        /// </summary>
        internal bool TryProcessCommandCalledByShortcutKeys(MonitorCommand command)
        {
            if (command == MonitorCommand.CopyStackedOrders)
                return copySelectedContext();

            if (command == MonitorCommand.CutStackedOrders)
            {
                cutSelectedRows();
                return true;
            }

            if (command == MonitorCommand.PasteStackedOrders)
            {
                pasteOrInsertSymbols(MonitorCommand.PasteStackedOrders);
                return true;
            }

            // All six remove commands share one helper, which works from the current selection
            // rather than from the specific command.
            if (command == MonitorCommand.RemoveColumn
                || command == MonitorCommand.RemoveRow
                || command == MonitorCommand.RemoveCell
                || command == MonitorCommand.RemoveChange
                || command == MonitorCommand.RemoveStackedOrders
                || command == MonitorCommand.RemoveBand)
            {
                return removeSelectedItem();
            }

            if (command == MonitorCommand.RemoveValue)
                return removeUserValue();

            if (command == MonitorCommand.CopyParameters)
            {
                copyVisualParameters();
                return true;
            }

            if (command == MonitorCommand.PasteParameters)
            {
                pasteVisualParameters();
                return true;
            }

            if (command == MonitorCommand.DomRowInsert || command == MonitorCommand.DomRowRemove)
            {
                processAddOrRemoveDomRowsCommand(command);
                return true;
            }

            if (command == MonitorCommand.ExpandRow || command == MonitorCommand.CollapseRow)
            {
                processExpandOrCollapseRowCommand(command);
                return true;
            }

            if (command == MonitorCommand.ToogleHorizontalDomDraw)
            {
                // Flips the custom renderer between its two drawing modes for DOM cells.
                _customRendererManager.SwitchCurrentDrawMode();
                return true;
            }

            if (command == MonitorCommand.RenameColumn)
            {
                _bandRenameHelper.StartEditing();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Widens the columns of each group of sibling child bands when the header caption needs
        /// more room than the group's best width. For example, a header best width of 120 over a
        /// group best width of 100 gives delta 20, so each column is scaled by 1.2; a column with
        /// best width 45 becomes ceil(54.0) = 54.
        /// </summary>
        internal void AdjustBandWidth(GridBand gridBand)
        {
            foreach (var columnBand in DivideToChildBandGroups(gridBand, null))
            {
                // The first band of the group supplies the caption whose best width is measured.
                int headerBestWidth = getColumnCaptionBestWidth(columnBand[0]);
                int groupBestWidth = getGroupBestWidth(columnBand);
                // delta is a double, so delta / groupBestWidth below is floating-point division
                // rather than integer division.
                double delta = headerBestWidth - groupBestWidth;
                // Groups whose content is already at least as wide as their header are left
                // untouched.
                if (delta > 0)
                {
                    foreach (var band in columnBand)
                    {
                        var bandColumn = band.Columns[0];
                        // Math.Ceiling rounds each scaled width up, so the group ends up at least
                        // as wide as its header.
                        bandColumn.Width = (int)Math.Ceiling(bandColumn.GetBestWidth() * (1 + delta/groupBestWidth));
                    }
                }
            }
        }

        /// <summary>
        /// Splits a band's visible children, in visible order, into runs of consecutive bands whose
        /// data-source columns match under the current GroupStyle. Equal columns that are not
        /// adjacent end up in separate groups. Every group returned is non-empty, and a band with
        /// no visible children yields an empty list.
        /// </summary>
        internal IList<IList<GridBand>> DivideToChildBandGroups(GridBand parentBand, GridBandInfoCollection bandInfo)
        {
            var result = new List<IList<GridBand>>();
            List<GridBand> curChildGroup = null;
            IPortfolioMonitorColumn curColumn = null;
            for (int i = 0; i < parentBand.Children.VisibleBandCount; i++)
            {
                var childBand = parentBand.Children.GetVisibleBand(i);
                var dataSourceColumn = GetDataSourceColumn(childBand.Columns[0]);
                // When bandInfo is given, children that have no entry in it are skipped and do not
                // break the current run.
                if (bandInfo != null && bandInfo[childBand] == null)
                    continue;
                if (curChildGroup == null)
                {
                    curChildGroup = new List<GridBand> { childBand };
                    curColumn = dataSourceColumn;
                    continue;
                }

                bool areColumnsEqual;
                // Each candidate is compared with the column that opened the current group, not
                // with the band just before it.
                if (GroupStyle == ColumnGroupStyle.ByIndicatorNames)
                    areColumnsEqual = areColumnsEqualByIndicatorCaption(dataSourceColumn, curColumn);
                else
                    areColumnsEqual = areColumnsEqualByChartCaption(dataSourceColumn, curColumn);
                if (!areColumnsEqual)
                {
                    result.Add(curChildGroup);
                    curChildGroup = new List<GridBand> { childBand };
                    curColumn = dataSourceColumn;
                }
                else
                {
                    curChildGroup.Add(childBand);
                }
            }
            // Closes the last open run, which the loop never adds on its own.
            if (curChildGroup != null)
                result.Add(curChildGroup);
            return result;
        }

        /// <summary>
        /// Applies basic visual-parameter formatting to the grid column matching a monitor column's
        /// UniqueName. A null argument or any other provider type is rejected by the verification
        /// helpers before the cast.
        /// </summary>
        internal void ApplyBasicFormattingToColumn(IVisualParametersContextProvider column)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(column, "column");
            QUAREVIAUtils.VerifyArgument(column is IPortfolioMonitorColumn, "Provided column is not IPortfolioMonitorColumn.");

            var portfolioMonitorColumn = (IPortfolioMonitorColumn)column;
            var bandedColumn = _gridView.Columns[portfolioMonitorColumn.UniqueName];
            var colAlignment = GridPainterMonitorBase.GetDefaultAlignment(portfolioMonitorColumn);
            VisualParametersUtils.ApplyBasicFormattingToColumnAppearance(
                bandedColumn.AppearanceCell,
                column.Context,
                GridStyle.PriceFontSizingStyle,
                colAlignment);

            // Row height is recomputed because the applied font sizing can change how tall the
            // rows must be.
            refreshRowHeight();
        }

        internal void RefreshAppearance()
        {
            if (_gridView.IsActiveEditorFocused)
                return; // Grid will crash if you apply VP while active editor is selected. (task#115547)

            _gridView.RefreshAppearance();
            // Row height is recomputed after the refresh for the same reason as for a single
            // column: appearance changes can alter the font size.
            refreshRowHeight();
        }

        /// <summary>
        /// Selects the grid area matching the given contexts and returns whether a selection was
        /// made. Contexts are split by type, and contexts that are not a column, row or cell are
        /// ignored. A single column wins over rows, and rows win over cells. More than one column,
        /// or an empty input, returns false.
        /// </summary>
        internal bool SelectContexts(IEnumerable<IVisualParametersContextProvider> contexts)
        {
            if (CollectionsUtil.IsEmpty(contexts))
                return false;
            var selectedColumns = new List<IPortfolioMonitorColumn>();
            var selectedRows = new List<IPortfolioMonitorRow>();
            var selectedCells = new List<IPortfolioMonitorCell>();
            foreach (var context in contexts)
            {
                var column = context as IPortfolioMonitorColumn;
                if (column != null)
                    selectedColumns.Add(column);
                else
                {
                    var row = context as IPortfolioMonitorRow;
                    if (row != null)
                        selectedRows.Add(row);
                    else
                    {
                        var cell = context as IPortfolioMonitorCell;
                        if (cell != null)
                            selectedCells.Add(cell);
                    }
                }
            }
            if (selectedColumns.Count > 1)
                return false;
            if (selectedColumns.Count > 0)
                return selectColumn(selectedColumns[0]);
            if (selectedRows.Count > 0)
                return selectRows(selectedRows);
            return selectedCells.Count > 0 && selectCells(selectedCells);
        }

        /// <summary>
        /// Finds the grid cell holding a given monitor cell by comparing references across every
        /// data-table position, so the cost grows with columns times rows. This relies on DataTable
        /// rows and columns lining up index for index with _dataSource.Rows and Columns. The first
        /// match decides the result: null if its row is filtered out or its column has no grid
        /// column.
        /// </summary>
        private GridCell findGridCell(IPortfolioMonitorCell cell)
        {
            for (int columnIndex = 0; columnIndex < _dataSource.Columns.Count; columnIndex++)
            {
                for (int rowIndex = 0; rowIndex < _dataSource.Rows.Count; rowIndex++)
                {
                    var dataObject = _dataSource.DataTable.Rows[rowIndex][columnIndex];
                    if (dataObject == cell)
                    {
                        int row = _gridView.GetRowHandle(rowIndex);
                        if (row != DevExpress.XtraGrid.GridControl.InvalidRowHandle)
                        {
                            var column = GetGridColumn(_dataSource.Columns[columnIndex]);
                            if (column == null)
                                return null;
                            return new GridCell(row, column);
                        }
                        return null; // cell dataSource row is filtered out.
                    }
                }
            }
            return null; // cell not found
        }

        /// <summary>
        /// Reports the current selection using the same precedence as SelectContexts: the selected
        /// column's context, otherwise the row contexts, otherwise the symbol-cell contexts. When
        /// nothing is selected it returns null rather than an empty sequence.
        /// </summary>
        internal IEnumerable<IVisualParametersContext> GetSelectedContexts()
        {
            var selectedColumn = getSelectedColumn();
            if (selectedColumn != null)
                return CollectionsUtil.AsEnumerable<IVisualParametersContext>(selectedColumn.Context);

            var selectedRows = getSelectedRowContexts();
            if (!CollectionsUtil.IsEmpty(selectedRows))
                return selectedRows;

            var selectedSymbolCells = getSelectedSymbolCellContexts();
            return CollectionsUtil.IsEmpty(selectedSymbolCells) ? null : selectedSymbolCells;
        }

        /// <summary>
        /// When the view area has no selected context for the tag, a single entry carrying only the
        /// tag is returned, so command handlers always receive at least one item.
        /// </summary>
        internal IEnumerable<MonitorContextInfo> GetAffectedContexts(object tag)
        {
            var contextInfo = ViewAreaInfoProvider.GetSelectedContextInfo(tag);
            if (CollectionsUtil.IsEmpty(contextInfo))
            {
                return new List<MonitorContextInfo>
                    {
                        new MonitorContextInfo { Tag = tag }
                    };
            }
            return contextInfo;
        }

        /// <summary>
        /// Does not rename anything itself. It packs the column's index in
        /// MonitorDataSource.Columns, the monitor context of its top-level band's header area and
        /// the new name (in Tag) into one request, then raises it as a RenameColumn command.
        /// </summary>
        internal void ApplyColumnNewName(IPortfolioMonitorColumn column, string newName)
        {
            var modelColumn = GetGridColumn(column);
            var topLevelBand = getTopLevelParentBand(modelColumn);
            var dataSourceColumnNumber = MonitorDataSource.Columns.IndexOf(column);
            var monitorContext = ViewAreaInfoProvider.GetMonitorContext(ViewAreaInfoProvider.GetAreaTypeForHeader(topLevelBand, modelColumn));
            var monitorContextInfo = new MonitorContextInfo
            {
                ColumnId = dataSourceColumnNumber,
                Context = monitorContext,
                Tag = newName
            };
            raiseCommandExecutionRequested(MonitorCommand.RenameColumn, new List<MonitorContextInfo> { monitorContextInfo });
        }

        internal Size GetFitSize()
        {
            //  We add one row related to parent band height to be able to fit header row.
            return _gridView.GetFitSize(_filteredRows.Count + 1);
        }

        /// <summary>
        /// Supplies the grid-specific view info registrator that the themed base view uses.
        /// </summary>
        protected override ThemedBandedGridViewInfoRegistrator CreateViewInfoRegistrator()
        {
            return new GridViewInfoRegistrator();
        }

        /// <summary>
        /// Detaches every handler this control subscribed on the view, editors, managers and
        /// SystemEvents, then disposes the helpers it owns. Detaching from the static
        /// SystemEvents.DisplaySettingsChanged is what keeps the static event from holding this
        /// control alive. Style handlers are detached only when a control style was assigned.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_controlStyle != null)
                {
                    GridFontSizingStyle.Changed -= onGridFontSizingStyleChanged;
                    PriceFontSizingStyle.Changed -= onPriceFontSizingStyleChanged;
                    _controlStyle.Changed -= onStyleChanged;
                }
                _bandRenameHelper.NewNameCommitted -= onBandRenameHelperNewNameCommitted;
                _bandRenameHelper.Dispose();
                _gridView.FocusedCellChanged -= onGridViewFocusedCellChanged;
                _gridView.SelectedBandChanged -= onGridViewSelectedBandChanged;
                _gridView.ValidatingEditor -= onGridViewValidatingEditor;
                _gridView.CustomRowFilter -= onGridViewCustomRowFilter;
                _gridView.HiddenEditor -= onGridViewHiddenEditor;
                _gridView.KeyDown -= onGridViewKeyDown;
                _gridView.KeyUp -= onGridViewKeyUp;
                _gridView.CustomColumnSort -= onGridViewCustomColumnSort;
                _gridView.TopRowChanged -= onCellVisibilityChanged;
                _gridView.LeftCoordChanged -= onCellVisibilityChanged;
                _gridView.RowCellStyle -= onGridViewRowCellStyle;
                _gridView.RowStyle -= onGridViewRowStyle;
                _menuManager.MenuCommandSelected -= onMenuManagerMenuCommandSelected;
                _layoutManager.LayoutModified -= onLayoutManagerLayoutModified;
                _gridView.RowHeaderCustomButtonClicked -= onRowHeaderCustomButtonClicked;
                _gridView.RowHeaderCustomButtonRequest -= onRowHeaderCustomButtonRequest;
                _gridView.CustomDrawnCellRequest -= onCustomDrawnCellRequest;
                _gridView.StartingMouseSelection -= onGridViewStartingMouseSelection;
                _gridView.BestFitBandRequested -= onGridViewBestFitBandRequested;

                //  Stop tracking characters, bitmaps cache.
                _gridView.Layout -= clearButtonImagesCache;
                SystemEvents.DisplaySettingsChanged -= clearButtonImagesCache;

                _gridView.ShowingEditor -= onGridViewShowingEditorForCellEditor;
                _gridView.UpdatingEditorProperties-= onGridViewUpdatingEditorProperties;
                _gridView.ShownEditor -= onGridViewShownEditorForCellEditor;
                _gridView.CustomRowCellEdit -= onGridViewCustomRowCellEditForCellEditor;
                _gridView.CustomRowCellEditForEditing -= onGridViewCustomRowCellEditForEditing;
                clearEditorButtonsCache();
                // Both DOM button repositories hold their own text editors, and each editor's
                // mouse handlers must be detached separately.
                foreach (TextEdit editor in _domButtonsEditor.TextEditors)
                {
                    editor.MouseDown -= onDomButtonsEditMouseDown;
                    editor.Click -= onDomButtonsEditClick;
                    editor.DoubleClick -= onDomButtonsEditDoubleClick;
                }
                _domButtonsEditor.CustomDrawButton -= onDomButtonsCustomDraw;
                _domButtonsEditor.RequestRightClickSupported -= onDomButtonsRequestRightClickSupported;

                foreach (TextEdit editor in _domButtonsEditorWithDetailedDom.TextEditors)
                {
                    editor.MouseDown -= onDomButtonsEditMouseDown;
                    editor.Click -= onDomButtonsEditClick;
                    editor.DoubleClick -= onDomButtonsEditDoubleClick;
                }
                _domButtonsEditorWithDetailedDom.CustomDrawButton -= onDomButtonsCustomDraw;
                _domButtonsEditorWithDetailedDom.RequestRightClickSupported -= onDomButtonsRequestRightClickSupported;

                _spinCellEditor.KeyDown -= onSpinKeyDown;
                _spinCellEditor.Validating -= onSpinCellEditorValidating;
                _spinCellEditor.Spin -= onSpinCellEditorSpin;
                _priceCellEditor.KeyDown -= onCustomPriceCellEditKeyDown;
                _priceCellEditor.Validating -= onCustomPriceCellEditorValidating;
                _priceCellEditor.Spin -= onCustomPriceCellEditorSpin;
                _priceCellEditor.EditValueChanged -= onCustomPriceEditValueChanged;
                _textCellEditor.CustomCalcBestFitSize -= onTextCellEditorCustomCalcBestFitSize;
                _symbolCellEditor.Closed -= onSymbolEditorClosed;
                _menuManager.Dispose();
                _layoutManager.Dispose();
                _toolTipManager.Dispose();
                _buttonImageCache.Dispose();
                _customRendererManager.Dispose();
                _gridCellDragDrop.Dispose();
                _stackedOrdersPopup.Dispose();
                // The timer is stopped before its Tick handler is removed, so no tick can fire
                // into a control that is half torn down.
                _centerPricesInAllMonitorsTimer.Stop();
                _centerPricesInAllMonitorsTimer.Tick -= centerPricesInAllMonitorsTimerTick;
                _centerPricesInAllMonitorsTimer.Dispose();

                // The cached bitmaps were created by GetOrCreateDetailedDomButtonImage and are
                // owned only by this map, so they are freed here.
                foreach (var image in _detailedDomButtonImageMap.Values)
                {
                    image.Dispose();
                }
                _detailedDomButtonImageMap.Clear();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Tries ways to start editing from a typed character in a fixed order, and the first one
        /// that accepts the key marks the event handled: the orders popup, order size on digits,
        /// price via the price mask, user value, and finally symbol entry. The finally block makes
        /// sure base.OnKeyPress runs on every early return as well as on exceptions.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Unexpected exceptions from event handler will crash the application.")]
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            try
            {
                if (e.Handled)
                    return; // Can be handled by IC control on the main form.

                char keyChar = e.KeyChar;
                if (tryEditWithOrdersPopup(keyChar))
                {
                    e.Handled = true;
                    return; // Started editing with orders popup
                }

                // The ref flag records which editing mode was started, so later key and validation
                // handling knows the cell being edited.
                if (onKeyPress(keyChar, "\\d", ColumnTypeFilter.TradingSpinColumnFilter, ref _isOrderSizeBeingEdited))
                {
                    e.Handled = true;
                    return; // Started editing of the Order Size
                }

                if (onKeyPress(keyChar, CUSTOM_PRICE_CELL_MASK_EDITOR, ColumnTypeFilter.PriceColumnFilter, ref _isPriceBeingEdited))
                {
                    e.Handled = true;
                    return; // Started editing of the Price Cell
                }

                // ModifierKeys is compared for equality, so only exactly Ctrl or exactly Alt
                // blocks user-value editing; combinations such as Ctrl+Shift still reach this
                // check.
                if (Control.ModifierKeys != Keys.Control && Control.ModifierKeys != Keys.Alt
                    && onKeyPress(keyChar, ".", ColumnTypeFilter.UserValueColumnFilter, ref _isUserValueBeingEdited))
                {
                    e.Handled = true;
                    return; // Started editing of the User Value
                }

                // Symbol editing is the fallback for any character that none of the editors above
                // accepted.
                tryStartSymbolEditing(e);
            }
            finally
            {
                base.OnKeyPress(e);
            }
        }
    }
}
