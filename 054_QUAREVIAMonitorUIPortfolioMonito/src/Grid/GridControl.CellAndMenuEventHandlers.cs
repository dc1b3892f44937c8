/*
 * Mouse, spin, validation, menu and style events from the portfolio grid become monitor commands
 * or local layout changes. Most handlers build a MonitorContextInfo that points at a cell by its
 * index in the data source's Rows and Columns collections and pass it to
 * raiseCommandExecutionRequested. Several spin and validation handlers then read the context's Tag
 * back after the call, so they rely on the command handler writing its result into that same
 * context object. Menu commands that only touch layout, clipboard or editing are handled here, and
 * every other menu command is forwarded with the clicked area's context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls.Table;
using QUAREVIA.Framework.UI.Controls.Table.CellEditors;
using QUAREVIA.Framework.UI.Controls.Table.Grid;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Layout;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Menu;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid {
internal sealed partial class GridControl : GridTable, IGridControl, IArchiveSerializable {
    #region Event Handlers

    private void onCellSpinEditMouseDown(MouseEventArgs eventArgs, ViewAreaInfo viewAreaInfo) {
      // Acts only when the click lands on the area that already holds focus, so the first click on
      // a spin cell just focuses it and only a later click on the same cell asks for an order size
      // increment.
      if (!ViewAreaInfoProvider.SelectionEquals(_lastFocusedViewAreaInfo, viewAreaInfo)) {
        return;
      }

      var buttonInfo = new MouseButtonInfo(Control.ModifierKeys, eventArgs.Button);
      var context = ViewAreaInfoProvider.ConvertToMonitorContextInfo(viewAreaInfo, _dataSource, buttonInfo);
      raiseCommandExecutionRequested(MonitorCommand.IncrementOrderSize, context);
    }

    /// <summary>
    /// Right-clicking a working-order cell asks for its orders to be cancelled, but only when the
    /// cell is an IWorkingOrderTradingCell and it allows cancelling; any other button or cell type
    /// is ignored.
    /// </summary>
    private void onCellWorkingOrderMouseDown(MouseEventArgs eventArgs, ViewAreaInfo viewAreaInfo) {
      if (eventArgs.Button != MouseButtons.Right) {
        return;
      }

      var cell = viewAreaInfo.Cell as IWorkingOrderTradingCell;
      if (cell == null) {
        return;
      }

      if (cell.IsAllowedToCancelOrdersInCell) {
        var context = ViewAreaInfoProvider.ConvertToMonitorContextInfo(viewAreaInfo, _dataSource);
        raiseCommandExecutionRequested(MonitorCommand.RequestCancelOrdersInCell, context);
      }
    }

    private void onCellVolumeMouseDown(MouseEventArgs eventArgs, ViewAreaInfo viewAreaInfo) {
      // Ctrl plus right click is excluded here, so that combination is left to other handling, and
      // only a plain right click triggers the trade template command.
      bool isControlPressed = (Control.ModifierKeys & Keys.Control) == Keys.Control;
      if (eventArgs.Button != MouseButtons.Right || isControlPressed) {
        return;
      }

      var buttonInfo = new MouseButtonInfo(Control.ModifierKeys, eventArgs.Button);
      var context = ViewAreaInfoProvider.ConvertToMonitorContextInfo(viewAreaInfo, _dataSource, buttonInfo);
      // Uses the begin variant of the raise call, unlike the other cell handlers, which call
      // raiseCommandExecutionRequested directly.
      beginRaiseCommandExecutionRequested(MonitorCommand.TradingClickGuiTradeTemplateButton, context);
    }

    /// <summary>
    /// Maps the integer Tag of a DOM editor button to a row command for the focused row; buttons
    /// without an int Tag are ignored.
    /// </summary>
    private void sendDomButtonsCommand(EditorButton editorButton, MouseButtons mouseButtons) {
      switch (mouseButtons) {
        case MouseButtons.Left:
        case MouseButtons.Right:
          if (!(editorButton.Tag is System.Int32)) {
            return;
          }

          var value = (int) editorButton.Tag;
          // The left button fires any tag, while the right button fires only tag 3. For example, a
          // right click on tag 0 returns here, and a right click on tag 3 passes on.
          if (mouseButtons != MouseButtons.Left && value != 3) {
            return;
          }

          MonitorCommand command;
          var row = GetDataSourceRow(_gridView.FocusedRowHandle);
          switch (value) {
            case 0:
              command = MonitorCommand.RowBuyMarket;
              break;
            case 1:
              command = MonitorCommand.RowCancel;
              break;
            case 2:
              command = MonitorCommand.RowReverse;
              break;
            // Tag 3 passes whether the left button was used as the context Tag, so a left click
            // sends true and a right click sends false, and it raises the command itself instead
            // of falling through to the shared call below.
            case 3:
              command = MonitorCommand.RowCancelWorkingOrders;
              var cancelWorkingOrdersContext = getCellContext(row, mouseButtons == MouseButtons.Left);
              raiseCommandExecutionRequested(command, cancelWorkingOrdersContext);
              return;
            default:
              Log.Error("[GridControl.sendDomButtonsCommand] Invalid button tag: {0}", value);
              return;
          }
          // Tags 0 to 2 share this call with a null Tag; an unknown tag has already been logged
          // and returned.
          raiseCommandExecutionRequested(command, getCellContext(row, null));
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Right clicks that miss every editor button open the grid's context menu; a click on a button
    /// is left to the mouse-down handler.
    /// </summary>
    private void onDomButtonsEditClick(object sender, EventArgs eventArgs) {
      var mouseArgs = eventArgs as MouseEventArgs;
      if (mouseArgs == null || mouseArgs.Button != MouseButtons.Right) {
        return;
      }

      var control = sender as Control;
      if (control == null) {
        return;
      }

      // The sender reports the point in its own coordinates, so it goes through screen coordinates
      // into this control's client space, which the view area provider works in.
      var screenPoint = control.PointToScreen(mouseArgs.Location);
      var ownPoint = PointToClient(screenPoint);
      var viewAreaInfo = _viewAreaInfoProvider.GetViewAreaInfo(ownPoint);
      if (viewAreaInfo.Button == null) {
        showContextMenu(this, viewAreaInfo, ownPoint);
      }
    }

    /// <summary>
    /// A left double click away from the editor buttons starts editing the current symbol, the same
    /// action as the EditCurrent menu command.
    /// </summary>
    private void onDomButtonsEditDoubleClick(object sender, EventArgs eventArgs) {
      var mouseEventArgs = eventArgs as MouseEventArgs;
      if (mouseEventArgs == null || mouseEventArgs.Button != MouseButtons.Left) {
        return;
      }

      var control = sender as Control;
      if (control == null) {
        return;
      }
      var screenPoint = control.PointToScreen(mouseEventArgs.Location);
      var ownPoint = PointToClient(screenPoint);
      var viewAreaInfo = _viewAreaInfoProvider.GetViewAreaInfo(ownPoint);
      if (viewAreaInfo.Button == null) {
        startCurrentSymbolEditing();
      }
    }

    /// <summary>
    /// Only presses on an actual editor button go on; the command is passed to
    /// beginExecutionRequested as a delegate that captures the hit button and the mouse button.
    /// </summary>
    private void onDomButtonsEditMouseDown(object sender, MouseEventArgs e) {
      var control = sender as Control;
      if(control == null) {
        return;
      }
      var screenPoint = control.PointToScreen(e.Location);
      var ownPoint = PointToClient(screenPoint);
      var viewAreaInfo = _viewAreaInfoProvider.GetViewAreaInfo(ownPoint);
      if (viewAreaInfo.Button == null) {
        return;
      }

      beginExecutionRequested(() => sendDomButtonsCommand(viewAreaInfo.Button, e.Button));
    }

    /// <summary>
    /// RowId and ColumnId are positions in the data source's Rows and Columns collections, found
    /// from the focused row handle and focused grid column, not the grid's own handles.
    /// </summary>
    private MonitorContextInfo getFocusedCellContextInfo(object tag = null) {
      var context = new MonitorContextInfo {Context = MonitorContext.Cell, Tag = tag};
      var row = GetDataSourceRow(_gridView.FocusedRowHandle);
      context.RowId = _dataSource.Rows.IndexOf(row);

      var column = GetDataSourceColumn(_gridView.FocusedColumn);
      context.ColumnId = _dataSource.Columns.IndexOf(column);
      return context;
    }

    /// <summary>
    /// Same as the focused-cell context except that the row is given by the caller; the column is
    /// still the focused one, and the result is a one-element sequence as the raise call expects.
    /// </summary>
    private IEnumerable<MonitorContextInfo> getCellContext(IPortfolioMonitorRow row, object tag) {
      var context = new MonitorContextInfo { Context = MonitorContext.Cell, Tag = tag };
      context.RowId = _dataSource.Rows.IndexOf(row);

      var column = GetDataSourceColumn(_gridView.FocusedColumn);
      context.ColumnId = _dataSource.Columns.IndexOf(column);
      return new[] { context };
    }

    private IEnumerable<MonitorContextInfo> getFocusedCellContext(object tag = null) {
      var context = getFocusedCellContextInfo(tag);
      return new[]{context};
    }

    private void onSpinCellEditorSpin(object sender, SpinEventArgs e) {
      // The Shift key picks the larger step and a spin down negates it; for example, Shift with a
      // down spin sends -SHIFT_SPIN_STEP. The command handler is expected to put the new text into
      // the context Tag, which is then written back to the editor.
      var control = (Control)(BaseSpinEdit)sender;
      int step = (Control.ModifierKeys & Keys.Shift) == Keys.Shift ? SHIFT_SPIN_STEP : DEFAULT_SPIN_STEP;
      if (!e.IsSpinUp) {
        step = -step;
      }

      var data = new OrderSizeChangeInfo(control.Text, step);
      var context = getFocusedCellContext(data);
      raiseCommandExecutionRequested(MonitorCommand.VolumeMove, context);
      var resultInfo = CollectionsUtil.GetElement(context, 0);
      control.Text = resultInfo.Tag.ToString();
      // Marking the event handled keeps the editor from applying its own increment on top of the
      // value set above.
      e.Handled = true;
    }

    private void onCustomPriceCellEditorSpin(object sender, SpinEventArgs e)
    {
      // Custom price spins get their new text from getCustomPriceData; when no data or an empty
      // price comes back, the text stays as it was but the event is still marked handled.
      var spinEdit = (BaseSpinEdit)sender;
      int step = (Control.ModifierKeys & Keys.Shift) == Keys.Shift ? SHIFT_SPIN_STEP : DEFAULT_SPIN_STEP;
      if (!e.IsSpinUp) {
        step = -step;
      }

      var customPriceData = getCustomPriceData(spinEdit, step);
      if (customPriceData != null && !string.IsNullOrEmpty(customPriceData.PlainTextPrice)) {
        spinEdit.Text = customPriceData.PlainTextPrice;
        applyColorToSpinEditor(spinEdit, customPriceData);
      }

      e.Handled = true;
    }

    /// <summary>
    /// The typed text goes out as the Tag, and the handler is expected to replace it with a bool;
    /// false cancels validation and keeps the editor open.
    /// </summary>
    private void onSpinCellEditorValidating(object sender, CancelEventArgs e) {
      var spinEdit = (BaseSpinEdit)sender;
      var context = getFocusedCellContext(spinEdit.Text);
      raiseCommandExecutionRequested(MonitorCommand.VolumeSetTypedValue, context);
      e.Cancel = !(bool) context.ElementAt(0).Tag;
    }

    /// <summary>
    /// Same pattern as volume validation but for a custom price: the Tag comes back as a bool
    /// saying whether the typed price was accepted.
    /// </summary>
    private void onCustomPriceCellEditorValidating(object sender, CancelEventArgs e)
    {
      var spinEdit = (BaseSpinEdit)sender;
      var context = getFocusedCellContext(spinEdit.Text);
      raiseCommandExecutionRequested(MonitorCommand.RequestCustomPriceSet, context);
      e.Cancel = !(bool) context.ElementAt(0).Tag;
    }

    /// <summary>
    /// Each value change first invalidates the custom price cell with the current text, then
    /// recolours the editor with a zero-step price request.
    /// </summary>
    private void onCustomPriceEditValueChanged(object sender, EventArgs e)
    {
      var spinEdit = sender as BaseSpinEdit;
      if (spinEdit == null) {
        return;
      }

      var customPriceData = getFocusedCellContext(spinEdit.Text);
      raiseCommandExecutionRequested(MonitorCommand.InvalidateCustomPriceCell, customPriceData);

      updateCustomPriceColor(spinEdit);
    }

    /// <summary>
    /// A step of 0 asks for price data for the current text without moving it, so only the colour
    /// is refreshed.
    /// </summary>
    private void updateCustomPriceColor(BaseSpinEdit spinEdit) {
      if (spinEdit == null) {
        return;
      }

      var customPriceData = getCustomPriceData(spinEdit, 0);
      applyColorToSpinEditor(spinEdit, customPriceData);
    }

    /// <summary>
    /// An active button editor is hidden only when it does not hold keyboard focus and the focused
    /// cell is marked dirty; a focused editor is left alone.
    /// </summary>
    private void hideActiveButtonEditor() {
      var button = _gridView.ActiveEditor as InTableButtonEdit;
      if (button == null || _gridView.IsActiveEditorFocused) {
        return;
      }

      var cell = _gridView.GetRowCellValue(_gridView.FocusedRowHandle, _gridView.FocusedColumn) as IPortfolioMonitorCell;
      if (cell != null && cell.IsDirty) {
        button.Hide();
      }
    }

    /// <summary>
    /// The IncrementOrderCustomPrice handler is expected to swap the PriceChangeInfo Tag for a
    /// CustomPriceData; anything else makes this return null.
    /// </summary>
    private CustomPriceData getCustomPriceData(BaseSpinEdit spinEdit, int step)
    {
      var data = new PriceChangeInfo(spinEdit.Text, step);
      var context = getFocusedCellContextInfo(data);
      raiseCommandExecutionRequested(MonitorCommand.IncrementOrderCustomPrice, new[] {context});
      return context.Tag as CustomPriceData;
    }

    /// <summary>
    /// The colour comes from the last focused area's cell and row, not from the editor itself, and
    /// nothing changes unless that cell is an IPriceCell and data was returned.
    /// </summary>
    private void applyColorToSpinEditor(BaseSpinEdit spinEdit, CustomPriceData customPriceData) {
      var priceCell = _lastFocusedViewAreaInfo.Cell as IPriceCell;
      if (customPriceData == null || priceCell == null) {
        return;
      }

      Color customPriceColor = GridPainterMonitorBase.GetCustomPriceColorByDistance(GridStyle, customPriceData.Distance, 
        _lastFocusedViewAreaInfo.PointedRow, customPriceData.PriceType, priceCell.IsAskPrice);
      spinEdit.BackColor = customPriceColor;
      // Text colour is chosen as black or white against the new back colour.
      spinEdit.ForeColor = ColorUtilities.GetBlackWhiteActiveTextColor(customPriceColor);
    }


    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Class is partial")]
    private void onRowHeaderCustomButtonClicked(object sender, RowEventArgs e) {
      var row = GetDataSourceRow(e.RowHandle);
      if (row == null) {
        return;
      }

      TableButton buttonState = _gridView.GetRowHeaderCustomButton(e.RowHandle);
      if (buttonState == TableButton.Plus || buttonState == TableButton.Minus) {
        onRowStateButtonClicked(row);
      }
    }

    /// <summary>
    /// Only top-level rows get an expand button, Plus when collapsed and Minus when expanded; child
    /// rows return without setting one, and top-level rows that cannot have children get None.
    /// </summary>
    private void onRowHeaderCustomButtonRequest(object sender, RowHeaderCustomButtonRequestEventArgs e) {
      var row = GetDataSourceRow(e.RowHandle);
      if (row == null || row.ParentRow != null) {
        return;
      }

      if (canRowHaveChildRows(row)) {
        e.Button = row.IsCollapsed ? TableButton.Plus : TableButton.Minus;
      } else {
        e.Button = TableButton.None;
      }
    }

    private void onGridViewRowStyle(object sender, RowStyleEventArgs e) {
      initializeRowCellsAppearance(e.RowHandle, e.Appearance);
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It is time of release and it is not the worst method of this class.")]
    private void onMenuManagerMenuCommandSelected(object sender, MenuCommandEventArgs e) {
      switch (e.MenuCommand) {
        case MonitorCommand.Pivot:
          _layoutManager.Pivot();
          break;
        case MonitorCommand.SortAscending:
          _layoutManager.SortColumn(getColumnForMenuCommand(e.ClickedAreaInfo), ColumnSortOrder.Ascending);
          break;
        case MonitorCommand.SortDescending:
          _layoutManager.SortColumn(getColumnForMenuCommand(e.ClickedAreaInfo), ColumnSortOrder.Descending);
          break;
        case MonitorCommand.SortManual:
          _layoutManager.SortColumnManually(getColumnForMenuCommand(e.ClickedAreaInfo));
          break;
        // Whether the click was on a group header is passed along, so sizing can cover a header
        // group as well as a single column.
        case MonitorCommand.SizeColumnToFit: {
            var column = getColumnForMenuCommand(e.ClickedAreaInfo);
            var gridColumn = GetGridColumn(column);
            _layoutManager.SizeColumnsToFit(gridColumn, isGroupHeader(e.ClickedAreaInfo.ViewAreaType));
        } break;
        case MonitorCommand.SizeAllColumnsToFit:
          _layoutManager.SizeAllColumnsToFit();
          break;
        case MonitorCommand.CopyAll:
          _clipboardUtility.CopyAll();
          break;
        case MonitorCommand.CopySelectedRows:
          _clipboardUtility.CopySelectedRows(GetSelectedContextRowHandles(false));
          break;
        case MonitorCommand.CutSelectedRows:
          cutSelectedRows();
          break;
        case MonitorCommand.PasteInsertedSymbols:
          pasteOrInsertSymbols(MonitorCommand.PasteInsertedSymbols);
          break;
        case MonitorCommand.PasteAddedSymbols:
          pasteOrInsertSymbols(MonitorCommand.PasteAddedSymbols);
          break;
        case MonitorCommand.EditCurrent:
          startCurrentSymbolEditing();
          break;
        case MonitorCommand.EnterSymbol:
          startNewSymbolEntering();
          break;
        case MonitorCommand.RestoreDefaultRowsOrder:
          _layoutManager.RestoreDefaultRowsOrder();
          break;
        case MonitorCommand.CopyVisualParameters:
          copyVisualParameters();
          break;
        case MonitorCommand.PasteVisualParameters:
          pasteVisualParameters();
          break;
        case MonitorCommand.RenameColumn:
          _bandRenameHelper.StartEditing();
          break;
        default:
          processUnhandledMenuCommand(e);
          break;
      }
    }

    /// <summary>
    /// Copy and paste of visual parameters send an empty context, because they do not depend on any
    /// cell.
    /// </summary>
    private void copyVisualParameters() {
      var context = new MonitorContextInfo();
      raiseCommandExecutionRequested(MonitorCommand.CopyVisualParameters, new[] { context });
    }

    private void pasteVisualParameters() {
      var context = new MonitorContextInfo();
      raiseCommandExecutionRequested(MonitorCommand.PasteVisualParameters, new[] { context });
    }

    /// <summary>
    /// The menu item's tag travels with the context, so the command handler can tell apart items
    /// that share one command.
    /// </summary>
    private void processUnhandledMenuCommand(MenuCommandEventArgs e) {
      var context = ViewAreaInfoProvider.ConvertToMonitorContextInfo(e.ClickedAreaInfo, _dataSource, e.ItemTag);
      raiseCommandExecutionRequested(e.MenuCommand, context);
    }

    /// <summary>
    /// Menus that need data first raise PrepareMenuData with the first context, so listeners can
    /// fill it before the menu opens; an Undefined menu type shows nothing, though preparation may
    /// still have run.
    /// </summary>
    private void showContextMenu(Control control, ViewAreaInfo viewAreaInfo, Point location) {
      var menuType = ViewAreaInfoProvider.ConvertToMenuType(viewAreaInfo);
      if (PortfolioMonitorMenu.IsDataPreparationNeeded(menuType)) {
        var context = ViewAreaInfoProvider.ConvertToMonitorContextInfo(viewAreaInfo, _dataSource);
        EventsHelper.InvokeEventHandler(PrepareMenuData, this, new DataEventArgs<MonitorContextInfo>(context.FirstOrDefault()));
      }

      if (menuType != PortfolioMonitorMenuType.Undefined) {
        _menuManager.ShowContextMenu(control, menuType, viewAreaInfo, location);
      }
    }

    /// <summary>
    /// Mapped rows are visible exactly when they are in _filteredRows. Rows with no data source row
    /// leave Handled unset, so the grid's own filtering decides for them.
    /// </summary>
    private void onGridViewCustomRowFilter(object sender, RowFilterEventArgs e) {
      var row = GetDataSourceRow(e.ListSourceRow);
      if (row != null) {
        e.Visible = _filteredRows.Contains(row);
        e.Handled = true;
      }
    }

    /// <summary>
    /// Captions are refreshed before layout listeners are told, so they see the updated captions.
    /// </summary>
    private void onLayoutManagerLayoutModified(object sender, EventArgs e) {
      _titleManager.UpdateVisibleCaptions(true);
      raiseLayoutModified();
    }

    /// <summary>
    /// The new style is applied to the view, buttons and column state, and the view is repainted
    /// before GridStyleChanged and the layout notification go out.
    /// </summary>
    private void onStyleChanged(object sender, EventArgs e) {
      assignStyleToGridView();
      applyButtonStyle();
      _layoutManager.UpdateColumnsState(false);
      _gridView.Invalidate();
      EventsHelper.InvokeEventHandler(GridStyleChanged, this, EventArgs.Empty);
      raiseLayoutModified();
    }

    private void onGridFontSizingStyleChanged(object sender, EventArgs e) {
      assignGridFontSizingStyleToGridView();
      raiseLayoutModified();
    }

    private void onPriceFontSizingStyleChanged(object sender, EventArgs e) {
      assignPriceFontSizingStyleToGridView();
      raiseLayoutModified();
    }

    /// <summary>
    /// Price font changes touch only even and odd row fonts. Row height is recalculated inside the
    /// same update batch, so the view redraws once with the new font and height.
    /// </summary>
    private void assignPriceFontSizingStyleToGridView() {
      _gridView.Appearance.BeginUpdate();
      _gridView.Appearance.EvenRow.Font = PriceFontSizingStyle.Font;
      _gridView.Appearance.OddRow.Font = PriceFontSizingStyle.Font;
      refreshRowHeight();
      _gridView.Appearance.EndUpdate();
    }

    /// <summary>
    /// The grid font covers band, column and row headers, including their selected states, and row
    /// height is refreshed within the same batch.
    /// </summary>
    private void assignGridFontSizingStyleToGridView() {
      _gridView.Appearance.BeginUpdate();
      _gridView.Appearance.BandPanel.Font = GridFontSizingStyle.Font;
      _gridView.Appearance.HeaderPanelSelected.Font = GridFontSizingStyle.Font;
      _gridView.Appearance.HeaderPanel.Font = GridFontSizingStyle.Font;
      _gridView.Appearance.RowHeader.Font = GridFontSizingStyle.Font;
      _gridView.Appearance.RowHeaderSelected.Font = GridFontSizingStyle.Font;
      refreshRowHeight();
      _gridView.Appearance.EndUpdate();
    }

    /// <summary>
    /// Focus moves by plain handle arithmetic, one above or below the given handle; the grid view's
    /// FocusedRowHandle setter decides what happens past the first or last row.
    /// </summary>
    private void moveFocusToNextVisibleRow(int rowHandle) {
      _gridView.FocusedRowHandle = rowHandle + 1;
    }

    private void moveFocusToPreviousVisibleRow(int rowHandle) {
      _gridView.FocusedRowHandle = rowHandle - 1;
    }

    /// <summary>
    /// The newly entered symbol is taken to be the last row, at RowCount - 1 (with 10 rows, handle
    /// 9), and it is reordered together with the focused row.
    /// </summary>
    private void updateRowsOrderAfterSymbolEnter() {
      int addedRowHandle = _gridView.RowCount - 1;
      updateRowsOrder(new List<int> { addedRowHandle, _gridView.FocusedRowHandle });
    }
    #endregion
  }
}
