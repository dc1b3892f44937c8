using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.UI.Controls.Table;
using QUAREVIA.Framework.UI.Controls.Table.Grid;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Table.CellEditors;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Service.ComponentsContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using DevExpress.Data;
using DevExpress.XtraGrid.Views.Grid;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
   internal sealed partial class GridControl : GridTable, IGridControl, IArchiveSerializable
   {
      #region Functions (private)...

      private void correctScrollBarsVisibility()
      {
         ScrollVisibility oldVertScrollVisibility = View.VertScrollVisibility;
         ScrollVisibility oldHorzScrollVisibility = View.HorzScrollVisibility;
         int oldLeftCoord = View.LeftCoord;
         int oldTopRowIndex = View.TopRowIndex;
         bool areScrollBarsVisible = oldVertScrollVisibility == ScrollVisibility.Auto ||
            oldHorzScrollVisibility == ScrollVisibility.Auto;
         bool shouldRestoreContent = oldLeftCoord != 0 || oldTopRowIndex != 0;
         // Nothing needs restoring when no scrollbar is on Auto or the view is already at the
         // top-left origin, so the layout is left untouched.
         if (!areScrollBarsVisible || !shouldRestoreContent)
         {
            return;
         }

         // Both scroll offsets are first zeroed and both scrollbars hidden, then the previous
         // visibility and offsets are restored in that order. Restoring the offsets before the
         // bars reappear could clamp them against a layout with no scroll range.
         SuspendLayout();
         View.LeftCoord = 0;
         View.TopRowIndex = 0;
         View.VertScrollVisibility = ScrollVisibility.Never;
         View.HorzScrollVisibility = ScrollVisibility.Never;
         View.VertScrollVisibility = oldVertScrollVisibility;
         View.HorzScrollVisibility = oldHorzScrollVisibility;
         View.LeftCoord = oldLeftCoord;
         View.TopRowIndex = oldTopRowIndex;
         // ResumeLayout(false) suspends no further work but skips an immediate relayout, so the
         // restored offsets are not recalculated at once.
         ResumeLayout(false);
      }

      /// <summary>
      /// The caller owns the returned lock. Invalidation stays blocked until the lock's release
      /// action runs, so it must be disposed even on failure paths.
      /// </summary>
      private LockObject lockInvalidate()
      {
         _gridView.IsInvalidateLocked = true;
         return new LockObject(() => _gridView.IsInvalidateLocked = false);
      }

      private IList<int> getVisibleIndexList(ICollection<int> dataSourceRowIndexList)
      {
         // The output has the same count and order as the input. Each entry is the visible index
         // of the matching data-source row, or the grid's value for a row that is not visible.
         var result = new List<int>(dataSourceRowIndexList.Count);
         foreach (int index in dataSourceRowIndexList)
         {
            int rowHandle = _gridView.GetRowHandle(index);
            int visibleIndex = _gridView.GetVisibleIndex(rowHandle);
            result.Add(visibleIndex);
         }
         return result;
      }

      /// <remarks>No need to insert millions of guards preventing the situation when
      /// rowBeingSortedIndex1 == rowBeingSortedIndex2, because it does not
      /// make sense, i.e. this situation permits DevEx not to call the event handler at all.
      /// </remarks>
      private void onGridViewCustomColumnSort(object sender, CustomColumnSortEventArgs e)
      {
         // The list-source index equal to Rows.Count points one past the data rows, which is the
         // new-row entry. Only comparisons involving that index are handled here; all others fall
         // through to the default sort.
         if (e.ListSourceRowIndex1 == _dataSource.Rows.Count) // the last row is being processed
         {
            e.Result = compareWithLastRow(e.ListSourceRowIndex2, e.SortOrder);
            e.Handled = true;
         }
         else if (e.ListSourceRowIndex2 == _dataSource.Rows.Count) // the last row is being processed
         {
            // The sides are swapped, so the comparison result is negated to keep the ordering
            // antisymmetric.
            e.Result = -compareWithLastRow(e.ListSourceRowIndex1, e.SortOrder);
            e.Handled = true;
         }
      }

      private int compareWithLastRow(int rowIndex, ColumnSortOrder sortOrder)
      {
         int sortSign = sortOrder == ColumnSortOrder.Ascending ? 1 : -1;
         if (_listSourceIndexToRowHandleMap.Count > 0)
         {
            // Rows are compared by their grid row handle against the pivot handle, and the result
            // is flipped with the sort direction. If the other row's handle is below the pivot,
            // the entry row sorts after it in ascending order and also after it in descending
            // order, because the caller negates or multiplies consistently.
            int result = (_pivotRowHandle > _listSourceIndexToRowHandleMap[rowIndex] ? 1 : -1) * sortSign;
            return result;
         }

         // With no handle map yet, the entry row is reported as greater in ascending order and
         // smaller in descending order.
         return sortSign;
      }

      private void onGridViewKeyUp(object sender, KeyEventArgs e)
      {
         if (e.KeyCode == Keys.Home)
         {
            // Releasing Home stops the timer. The centre-all command is sent only if Home was held
            // for one full timer interval, and the tick stops the timer so it fires once per hold.
            _centerPricesInAllMonitorsTimer.Stop();
         }
      }

      private void onGridViewKeyDown(object sender, KeyEventArgs e)
      {
         switch (e.KeyCode)
         {
            case Keys.Left:
            case Keys.Right:
               // While an editor is focused, Left and Right deselect its text and the key is
               // consumed, so the caret moves without the grid changing cells.
               if (_gridView.IsActiveEditorFocused) // check is to deal with DevEx' bad work of selecting editor text
               {
                  _gridView.ActiveEditor.DeselectAll();
                  e.Handled = true;
               }

               break;

            case Keys.Escape:
               tryResetCustomContractPrice();
               break;

            case Keys.Home:
               tryResetCustomContractPrice();

               // Key repeat while Home is held must not restart the timer and delay the tick.
               if (!_centerPricesInAllMonitorsTimer.Enabled)
               {
                  _centerPricesInAllMonitorsTimer.Start();
               }

               break;
         }
      }

      private void centerPricesInAllMonitorsTimerTick(object sender, EventArgs e)
      {
         raiseCommandExecutionRequested(MonitorCommand.CenterPricesInAll, new MonitorContextInfo[] { new MonitorContextInfo() });

         _centerPricesInAllMonitorsTimer.Stop();
      }

      private void tryResetCustomContractPrice()
      {
         ViewAreaInfo fcai = _viewAreaInfoProvider.GetFocusedCellAreaInfo();
         // The reset applies only to the focused price cell, and only when no editor is focused.
         // Otherwise Escape or Home is left to the editor.
         if (fcai == null || fcai.Column == null || !fcai.Column.Match(ColumnTypeFilter.PriceColumnFilter) ||
            !mayPerformCellAction(fcai) || _gridView.IsActiveEditorFocused)
         {
            return;
         }

         raiseCommandExecutionRequested(MonitorCommand.ResetContractPrice, getFocusedCellContext(null));
      }

      /// <summary>
      /// This is mighty kluge of DevEx. The problem is that sometimes DevEx continues editing and
      /// raising this event in case where we return false here. Unfortunately DevEx does not provide
      /// any trigger for this case. So here is how we deal with this mess:
      /// In spin cells user may press up/down button, but these buttons may really work and underlying
      /// data may be really changed. This happens always when it is possible to post a buy or sell
      /// order at these prices (cell acts like price cell in fact regarding this feature). Note that
      /// in this case user could possibly click that button and we will receive OnHiddenEditor event. In
      /// some cases if UserValue cell is edited and user press Enter then this edit box will be hidden 
      /// and OnValidatingEditor event will be raised several times. And to hide editor we can call non-standard
      /// method HideEditor and after that DevEx will not break. So after this first method call we have
      /// editor with new value and our monitor data source also has this new value. But after this
      /// the OnValidatingEditor event is raised one more time. And we can make sure here not to break
      /// monitor data and prevent losing new values.
      /// 
      /// There are a lot of possible ways to emulate expected DevEx behavior, and this one looks most elegant for us...
      /// </summary>
      private void onGridViewValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
      {
         // The focused handle is captured before HideEditor, because hiding the editor and raising
         // events can move focus. Later row moves are based on this original row.
         int focusedRowHandle = _gridView.FocusedRowHandle;
         if (getSpinColumn(_gridView.FocusedColumn) != null)
         {
            // Spin cells are always closed here, whatever the validation result, so repeated
            // validation events for the same edit find no open editor.
            _gridView.HideEditor();
         }
         else if (getPriceColumn(_gridView.FocusedColumn) != null)
         {
            if (e.Valid)
            {
               _gridView.HideEditor();
            }
         }
         else if (getColumnOfType(_gridView.FocusedColumn, ColumnTypeFilter.UserValueColumnFilter) != null)
         {
            if (e.Valid)
            {
               _gridView.HideEditor();
               // The editor is hidden before the command is raised, so a second validation event
               // for the same edit does not raise it again. The value is passed only if it is a
               // string.
               raiseCommandExecutionRequested(
                  MonitorCommand.ChangeUserValue, getFocusedCellContext(e.Value as String));
               // Focus does not advance onto the new-row entry after a user value edit.
               if (_isEditingCompletedByEnterKey && !IsNewRow(focusedRowHandle + 1))
               {
                  moveFocusToNextVisibleRow(focusedRowHandle);
               }
            }
         }
         else if (IsSymbolColumn(_gridView.FocusedColumn))
         {
            IPortfolioMonitorRow focusedRow = GetDataSourceRow(focusedRowHandle);
            // Only the new-row entry and parent rows take a typed symbol. A child row, or a handle
            // with no data row, leaves the edit without raising SymbolEntered.
            if (!IsNewRow(focusedRowHandle) && (focusedRow == null || focusedRow.ParentRow != null))
            {
               // raise symbol changed event only for a new row (it may be not empty if
               // we are editing after drag and drop and replacing symbol) or for
               // a parent row (by standard monitor behaviour)
               return;
            }

            string symbol = e.Value as string;
            if (symbol != null)
            {
               symbol = symbol.Trim();
            }

            // These two fields are copied before HideEditor, because hiding raises the
            // hidden-editor handler, which may clear them for the new empty row.
            bool isNewEmptyRowEdited = _isNewEmptyRowEdited;
            IPortfolioMonitorRow anchorRowForNewSymbol = _anchorRowForNewSymbol;

            _gridView.HideEditor();

            SymbolEnteredExpandType expandType = SymbolEnteredExpandType.NoExpanding;
            if (_isEditingCompletedByEnterKey)
            {
               // ModifierKeys is compared for an exact match. Ctrl alone gives short expanding and
               // Ctrl+Shift+Alt gives full expanding; any other combination, or leaving the editor
               // without Enter, gives no expanding.
               if (ModifierKeys == Keys.Control)
               {
                  expandType = SymbolEnteredExpandType.ShortExpanding;
               }
               else if (ModifierKeys == (Keys.Shift | Keys.Control | Keys.Alt))
               {
                  expandType = SymbolEnteredExpandType.FullExpanding;
               }
            }

            // fix 32059: Search symbol is specified any characters except '-' and '(';
            // '(' and '-' characters are permitted as the beginning characters

            symbol = string.IsNullOrEmpty(symbol) ? SymbolSpecification.UNRESOLVABLE_SYMBOL_PREFIXES[0] : symbol;

            // A null, empty or all-blank symbol is replaced with the first unresolvable prefix, so
            // subscribers always get a non-empty symbol.
            EventsHelper.InvokeEventHandler(SymbolEntered, this, new SymbolEnteredEventArgs(_editingRow, symbol, expandType, anchorRowForNewSymbol));

            // The copied flag is used here because the field itself may already have been reset
            // while the editor was hiding.
            if (_isEditingCompletedByEnterKey &&
               !isNewEmptyRowEdited) // let user edit new empty row continuously in the most edited column
            {
               moveFocusToNextVisibleRow(focusedRowHandle);
            }
         }
      }

      /// <remarks>This event is raised also when the user validated the value successfully.</remarks>
      private void onGridViewHiddenEditor(object sender, EventArgs e)
      {
         // The flags are checked in priority order and only the first set flag is cleared. The DOM
         // buttons editor reference is dropped only when no editing flag was set.
         if (_isOrderSizeBeingEdited)
         {
            _isOrderSizeBeingEdited = false; // reset the flag to be able to edit continuously
         }
         else if (_isUserValueBeingEdited)
         {
            _isUserValueBeingEdited = false; // reset the flag to be able to edit continuously
            // do not jump to the next row here. This is a conscious decision not to shatter
            // DevEx in complicated situations: e.g. if user started editing and pressed Enter key quickly, then
            // MonitorData raises its InputModeChanged event (the flag _isUserValueBeingEdited is still TRUE because
            // the hide editor event has not been raised yet). We jump to the next row in this case and the fun starts
            // because LayoutChanged event is raised, we reinitialize our cached columns/rows, events are blocked, so
            // DevEx does not raise the hide editor event. When we restored InputMode to the initial one after some
            // period of time DevEx raised this hide editor event (flag _isUserValueBeingEdited is true!) and we jump
            // to the next row one more time.
         }
         else if (_isPriceBeingEdited)
         {
            _isPriceBeingEdited = false; // reset the flag to be able to edit continuously
         }
         else if (_isSymbolBeingEdited)
         {
            _isSymbolBeingEdited = false; // reset the flag to be able to edit continuously
            if (_isNewEmptyRowEdited)
            {
               // Focus is moved before the rows are reordered, and both happen before the new-row
               // flags are cleared, since the reordering may rely on them.
               moveFocusToNextVisibleRow(_gridView.FocusedRowHandle);
               updateRowsOrderAfterSymbolEnter();
               _isNewEmptyRowEdited = false;
               _anchorRowForNewSymbol = null;
            }
         }
         else
         {
            _activeDomButtonsEditor = null;
         }
      }

      private void onGridViewFocusedCellChanged(object sender, DataChangedEventArgs<GridCell> e)
      {
         updateFocusedCellData(e.NewValue);
      }

      private void updateFocusedCellData(GridCell cell)
      {
         var newFocusedCellData = new FocusedCellData(GetDataSourceRow(cell.RowHandle), GetDataSourceColumn(cell.Column));
         // extremely important check. If this is not true DevEx breaks itself. In monitor we can reach this point
         // from OnHiddenEditor which is called by DevEx itself. So DevEx window is blocked and does not know the
         // content of what is currently showed if we Invalidate and method _gridView.FocusColumnWithoutSelectionReset
         // jumps the DevEx state (we do not show the new editor yet) ...so it will suddenly break.
         if (_focusedCellData.Equals(newFocusedCellData))
         {
            return;
         }
         _focusedCellData = newFocusedCellData;

         // When focus lands on the new-row entry, it is redirected to the symbol column. If that
         // redirect succeeds, the rest of the update is skipped, because the redirect raises this
         // handler again for the symbol cell.
         if (IsNewRow(_gridView.FocusedRowHandle) &&
            _gridView.FocusColumnWithoutSelectionReset(GetSymbolColumn()))
         {
            return;
         }

         _lastFocusedViewAreaInfo = _viewAreaInfoProvider.GetViewAreaInfo(cell);
         // The clicked-area info is replaced only when focus moved somewhere other than the
         // mouse-down selection. This keeps a click from being overwritten by its own focus
         // change.
         if (!ViewAreaInfoProvider.SelectionEquals(_mouseDownViewAreaInfo, _lastFocusedViewAreaInfo))
         {
            _lastMouseClickViewAreaInfo = _lastFocusedViewAreaInfo;
         }

         EventsHelper.InvokeEventHandler(FocusedCellDataChanged, this, EventArgs.Empty);
      }

      private void onGridViewSelectedBandChanged(object sender, DataChangedEventArgs<GridBand> e)
      {
         GridBand gridBand = e.NewValue;
         IPortfolioMonitorColumn column = null;
         bool isColumnHeaderCell = false;
         if (gridBand != null)
         {
            column = GetDataSourceColumn(ThemedBandedGridView.GetFirstChildVisibleColumn(gridBand));
            // Band level 0 is treated as a column header cell. A null band reports no column and a
            // non-header selection.
            isColumnHeaderCell = gridBand.BandLevel == 0;
         }

         EventsHelper.InvokeEventHandler(SelectedColumnChanged, this,
            new SelectedColumnChangedEventArgs(column, GroupStyle, isColumnHeaderCell));
      }

      /// <remarks>The event is raised for non-header cells but for cells in column "#".</remarks>
      private void onGridViewRowCellStyle(object sender, RowCellStyleEventArgs e)
      {
         // The symbol column is styled like the row headers, not like data cells.
         if (IsRowHeadersColumn(e.Column) || IsSymbolColumn(e.Column))
         {
            initializeRowHeaderAppearance(e.RowHandle, e.Appearance);
         }
         else
         {
            initializeDataCellAppearance(e.RowHandle, e.Column, e.Appearance);
         }
      }

      private void onCustomDrawnCellRequest(object sender, CustomDrawnCellRequestEventArgs e)
      {
         IPortfolioMonitorColumn dataSourceColumn = GetDataSourceColumn(e.Cell.Column);
         if (dataSourceColumn != null)
         {
            // Custom drawing is off for the symbol column, trading-control columns, working-order
            // columns, user-value columns, and the price cells of parent rows. Those cells are
            // drawn by their own editors or by the default painter.
            e.IsCustomDrawn = !IsSymbolColumn(e.Cell.Column) &&
               !dataSourceColumn.Match(ColumnTypeFilter.TradingControlColumnFilter) &&
               !isParentCellInColumnOfType(dataSourceColumn, ColumnTypeFilter.PriceColumnFilter, e.Cell.RowHandle) &&
               !dataSourceColumn.Match(ColumnTypeFilter.WorkingOrdersColumnFilter) &&
               !dataSourceColumn.Match(ColumnTypeFilter.UserValueColumnFilter);
         }
      }

      private bool isParentCellInColumnOfType(IPortfolioMonitorColumn column, ColumnTypeFilter filter,
         int? rowHandle)
      {
         IPortfolioMonitorRow row = GetDataSourceRow(rowHandle);
         return isParentCellInColumnOfType(column, filter, row);
      }

      private static bool isParentCellInColumnOfType(IPortfolioMonitorColumn column, ColumnTypeFilter filter,
         IPortfolioMonitorRow row)
      {
         // A cell counts as a parent cell only when a data row exists and that row has no parent.
         // A null row always gives false.
         return
            column.Match(filter) &&
            row != null && row.ParentRow == null;
      }

      private void clearButtonImagesCache(object sender, EventArgs e)
      {
         _buttonImageCache.Clear();
      }

      private IPortfolioMonitorColumn getButtonColumn(GridColumn column)
      {
         return getColumnOfType(column, ColumnTypeFilter.TradingButtonColumnFilter);
      }

      private IPortfolioMonitorColumn getSpinColumn(GridColumn column)
      {
         return getColumnOfType(column, ColumnTypeFilter.TradingSpinColumnFilter);
      }

      private IPortfolioMonitorColumn getPriceColumn(GridColumn column)
      {
         return getColumnOfType(column, ColumnTypeFilter.PriceColumnFilter);
      }

      private IPortfolioMonitorColumn getColumnOfType(GridColumn column, ColumnTypeFilter filter)
      {
         IPortfolioMonitorColumn dataSourceColumn = GetDataSourceColumn(column);
         if (dataSourceColumn != null && dataSourceColumn.Match(filter))
         {
            return dataSourceColumn;
         }
         return null;
      }

      private void onGridViewShowingEditorForCellEditor(object sender, CancelEventArgs e)
      {
         IPortfolioMonitorRow row = GetDataSourceRow(_gridView.FocusedRowHandle);
         if (IsSymbolColumn(_gridView.FocusedColumn))
         {
            // On parent rows, and on handles with no data row, the symbol editor opens only while
            // a symbol edit has been started. On child rows it opens only for the first child.
            if (row == null || row.ParentRow == null)
            {
               e.Cancel = !_isSymbolBeingEdited;
            }
            else
            {
               e.Cancel = !isFirstChildRow(row);
            }
         }
         else
         {
            IPortfolioMonitorColumn dataSourceColumn = GetDataSourceColumn(_gridView.FocusedColumn);
            if (row == null || dataSourceColumn == null)
            {
               e.Cancel = true;
            }
            else if (dataSourceColumn.Match(ColumnTypeFilter.UserValueColumnFilter))
            {
               // User-value and order-size cells open only when the matching edit flag was set
               // beforehand, so plain focus or a click alone does not start editing.
               e.Cancel = !_isUserValueBeingEdited;
            }
            else
            {
               IPortfolioMonitorCell dataSourceCell = _dataSource.GetCell(dataSourceColumn, row);
               // An absent or empty cell never gets an editor.
               if (dataSourceCell == null || dataSourceCell.IsEmpty)
               {
                  e.Cancel = true;
               }
               else
               {
                  if (dataSourceColumn.Match(ColumnTypeFilter.TradingSpinColumnFilter))
                  {
                     e.Cancel = !_isOrderSizeBeingEdited;
                  }
                  else if (dataSourceCell is IWorkingOrderTradingCell)
                  {
                     e.Cancel = true; // spin only through the but to show the comfirmation dialog
                  }
                  else if (dataSourceColumn.Match(ColumnTypeFilter.PriceColumnFilter))
                  {
                     // Custom price editing is allowed only on parent rows, only while a price
                     // edit is under way, and only when the IsCustomPriceCellEditingAllowed
                     // property permits it.
                     e.Cancel = row.ParentRow != null || !_isPriceBeingEdited || !IsCustomPriceCellEditingAllowed;
                  }
                  else
                  {
                     var buttonCell = dataSourceCell as IButtonCell;
                     if (buttonCell != null) // fix 24300
                     {
                        e.Cancel = !buttonCell.IsEnabledForTrading;
                     }
                  }
               }
            }
         }
      }

      private void onGridViewUpdatingEditorProperties(object sender, CellEditorEventArgs e)
      {
         // Properties are set before bounds, because the font assigned here can affect the
         // editor's layout.
         updatePropertiesOfActivatingEditor(e);
         updateBoundsOfActivatingEditor(e.Editor);
      }

      private void updatePropertiesOfActivatingEditor(CellEditorEventArgs e)
      {
         e.Editor.Properties.Appearance.Font = _gridView.Appearance.RowHeader.Font;
         IPortfolioMonitorColumn spinColumn = getSpinColumn(e.Column);
         if (spinColumn != null)
         {
            IPortfolioMonitorRow portfolioMonitorRow = GetDataSourceRow(e.RowHandle);
            IPortfolioMonitorCell portfolioMonitorCell = portfolioMonitorRow != null
               ? _dataSource.GetCell(spinColumn, portfolioMonitorRow)
               : null;
            if (portfolioMonitorCell != null)
            {
               // The spin editor starts from the cell's formatted text, not from the raw bound
               // value.
               e.Editor.Text = portfolioMonitorCell.Text;
            }
         }
         else if (isPriceCell(e.RowHandle, e.Column))
         {
            updateCustomPriceColor(e.Editor as BaseSpinEdit);
         }
         else // fix (3427): backgrounds should be properly initialized on buttons when user clicks the popup button
         {
            ButtonEdit slaveButtonEdit = e.Editor as ButtonEdit;
            if (IsSymbolColumn(e.Column))
            {
               var row = GetDataSourceRow(e.RowHandle);
               // Only the first child row's symbol cell gets a button editor styled like its
               // painted cell. Other rows keep the default appearance.
               if (!isFirstChildRow(row) || slaveButtonEdit == null)
               {
                  return;
               }
               bool isSymbolSelected = SelectedSymbolCellRowHandles.Contains(e.RowHandle);
               var symbolColumn = GetDataSourceColumn(e.Column);
               var visualParametersContextProvider = _dataSource.GetCell(symbolColumn, row) as IVisualParametersContextProvider;
               BasicFormattingGroup activeBasicFormattingGroup = GridPainterMonitorBase.GetCellBasicFormattingGroup(
                  symbolColumn, row, visualParametersContextProvider);
               var colors = GridPainterMonitorBase.CalculateSymbolCellColors(visualParametersContextProvider,
                  row.SymbolSpecification, row.PriceDisplayHint,
                  activeBasicFormattingGroup, GridStyle, isSymbolSelected);
               slaveButtonEdit.Properties.Appearance.BackColor = colors.BackColor;
               slaveButtonEdit.Properties.Appearance.ForeColor = colors.ForeColor;
               slaveButtonEdit.Properties.Appearance.Font = DomButtonsEditorFont;
            }
            else
            {
               var buttonsColumn = getButtonColumn(e.Column);
               if (slaveButtonEdit != null && buttonsColumn != null)
               {
                  var row = GetDataSourceRow(e.RowHandle);
                  var cell = row != null ? _dataSource.GetCell(buttonsColumn, row) : null;
                  if (cell == null)
                  {
                     return;
                  }

                  var background = GridPainterMonitorBase.CalculateDataCellCustomBackground(buttonsColumn, cell, row,
                     null, GridStyle, false);
                  // When there is no custom background, the odd or even row colour is used, so the
                  // editor matches the striped row under it.
                  if (background.IsEmpty)
                  {
                     background = isOddRow(e.RowHandle) ? GridStyle.OddRowBackColor : GridStyle.EvenRowBackColor;
                  }

                  BasicFormattingGroup activeBasicFormattingGroup = GridPainterMonitorBase.MergeAndGetActiveGroup(
                     buttonsColumn, row);
                  slaveButtonEdit.Properties.Appearance.Font = VisualParametersUtils.GetFont(
                     activeBasicFormattingGroup, GridStyle.FontSizingStyle);
                  slaveButtonEdit.Properties.Appearance.BackColor = background;
                  var foreground = GridPainterMonitorBase.CalculateDataCellTextColor(
                     buttonsColumn, row, cell, null, GridStyle, background);
                  slaveButtonEdit.Properties.Appearance.ForeColor = foreground;
               }
            }
         }
      }

      private void onGridViewShownEditorForCellEditor(object sender, EventArgs e)
      {
         var buttonEdit = _gridView.ActiveEditor as ButtonEdit;
         if (buttonEdit != null && IsSymbolColumn(_gridView.FocusedColumn))
         {
            // Only the first child row's symbol editor is tracked as the DOM buttons editor. It is
            // released again in the hidden-editor handler.
            if (!isFirstChildRow(GetDataSourceRow(_gridView.FocusedRowHandle)))
            {
               return;
            }
            _activeDomButtonsEditor = buttonEdit;
         }
         else
         {
            var column = GetDataSourceColumn(_gridView.FocusedColumn);
            if (column != null && column.Match(ColumnTypeFilter.TradingSpinColumnFilter))
            {
               var spinEdit = _gridView.ActiveEditor as InTableSpinEdit;
               if (spinEdit == null)
               {
                  return;
               }

               IEnumerable<MonitorContextInfo> handleInfo = getFocusedCellContext(null);
               // The OrderSize command is expected to store the maximum fractional length as an
               // int in the Tag of the first context element. A missing or non-int Tag throws
               // here.
               raiseCommandExecutionRequested(MonitorCommand.OrderSize, handleInfo);

               int fractionalPartMaxLength = (int) handleInfo.GetElement(0).Tag;
               // The mask is rebuilt on every editor show, because the fractional length depends
               // on the focused cell.
               spinEdit.Properties.Mask.EditMask = createMaskForOrderSizeEditor(fractionalPartMaxLength); // speed optimization for fast order size typing
            }
         }
      }

      // possible values: XXXXX, XXXXk, XXXXB, XXXXM, XXXXX.XXXXXXXX, XXXXX.XXXXXXXXk, XXXXX.XXXXXXXXB, XXXXX.XXXXXXXXM
      // if fractionalPartMaxLength == 0 then XXXX.XXk, XXX.XXk, XX.XXk and X.XXk are permitted in addition
      private string createMaskForOrderSizeEditor(int fractionalPartMaxLength)
      {
         var editMask = new StringBuilder();

         // The alternatives are joined with '|' into a single regular-expression mask, and the
         // separator is always the invariant '.', whatever the user's culture. With
         // fractionalPartMaxLength = 2 the mask is
         // \d{1,5}|\d{1,4}[KBM]{1}|\d{1,5}\.|\d{1,5}\.\d{1,2}[KBM]?, so for example 12345, 1234K,
         // 123. and 12.34M are accepted.
         editMask.Append(@"\d{1,5}");
         editMask.Append(@"|\d{1,4}[KBM]{1}");
         if (fractionalPartMaxLength == 0)
         {
            // With zero fractional digits, short decimals followed by an optional suffix are still
            // allowed, for example 1.25K or 12.5M.
            editMask.Append(@"|\d{1,2}\").Append(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
            editMask.Append(@"|\d\").Append(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator).Append(@"\d{1,2}[KBM]?");
            editMask.Append(@"|\d{2}\").Append(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator).Append(@"\d[KBM]?");
         }
         else
         {
            editMask.Append(@"|\d{1,5}\").Append(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
            editMask.Append(@"|\d{1,5}\").Append(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator).Append(@"\d{1,").Append(fractionalPartMaxLength).Append(@"}[KBM]?");
         }

         return editMask.ToString();
      }
      #endregion
   }
}
