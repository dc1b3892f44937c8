using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.UI.Controls.Autosuggest;
using QUAREVIA.Framework.UI.Controls.Table.Grid;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.DirectX;
using QUAREVIA.Framework.UI.Utility;
using QUAREVIA.Market.Service.TradingComponentsContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Enum;
using QUAREVIA.Market.UI.Accessories;
using QUAREVIA.Market.UI.Utility;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.Components;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.PortfolioMonitor.ConfigurationDialog;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility;

using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Controls;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.Drawing;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
	/// <summary>
	/// Represents a <see cref="Control"/> that represents an instance of the portfolio monitor. This portfolio monitor control
	/// displays data from the portfolio monitor <see cref="Domain.Data.DataSource"/>.
	/// </summary>
	internal sealed partial class GridControl : GridTable, IGridControl, IArchiveSerializable
	{
		#region Private Methods

		/// <summary>
		/// Refreshes all cells of the portfolio monitor.
		/// </summary>
		/// <returns>Collection of the updated rows handles.</returns>
		/// <remarks>
		/// As portfolio monitor doesn't use Values feature we call RefreshRowCell for button cells 
		/// to redraw them.
		/// </remarks>
		private ICollection<int> updateCells()
		{
			// Rows whose cells were repainted, keyed by data source index; only filled when
			// sorting follows the selected row, so the caller can re-sort around those rows and
			// otherwise gets an empty set.
			HashSet<int> updatedRowsHandles = new HashSet<int>();
			GridViewInfo gridViewInfo = _gridView.GetViewInfo() as GridViewInfo;
			GridRowInfoCollection visibleRowsInfo = gridViewInfo.RowsInfo;
			GridColumnsInfo visibleColumnsInfo = gridViewInfo.ColumnsInfo;

			// The active button editor is hidden before repainting so that the cell it covers is
			// drawn by the grid itself rather than left behind the floating editor.
			hideActiveButtonEditor();
			try
			{
				// All invalidations below are batched between BeginInvalidate and EndInvalidate;
				// the finally block guarantees the batch is closed even if a cell lookup throws,
				// otherwise the view would stay suspended.
				_gridView.BeginInvalidate();
				// The focused cell rectangle is always invalidated, even when no cell is dirty, so
				// the focus frame is redrawn together with the batch.
				_gridView.InvalidateRect(ViewInfo.FocusedCellRect);
				IEnumerable<RowData> rowsData = GetRowData(visibleRowsInfo);
				foreach (GridColumnInfoArgs column in visibleColumnsInfo)
				{
					// Columns that exist only in the grid and not in the data source have no cells
					// and are skipped, otherwise GetCell would be asked for an out-of-range column
					// handle.
					if (isValidColumn(column.Column))
					{
						foreach (RowData rowInfo in rowsData)
						{
							IPortfolioMonitorCell cell = _dataSource.GetCell(rowInfo.Index, column.Column.ColumnHandle);
							if (cell != null && cell.IsDirty)
							{
								// The dirty flag is cleared before redrawing so that each change
								// is painted once; a cell marked dirty again while painting will
								// be handled on the next pass.
								cell.IsDirty = false;
								// PMON-3678: Outer rows in the grid switch to a single empty height if a mouse hovers over custom controls
								// We do not have the problem with RefreshRowCell as it performs full redrow cell instead of partial (like InvalidatePainter):
								// https://supportcenter.devexpress.com/ticket/details/t158322/bandedgridview-an-issue-with-custom-editor-for-subordinate-rows,
								// but complete row redraw is more expensive, so we check the cells which might require it.
								if (cell is IButtonCell || rowInfo.Row.ParentRow == null && cell is IWorkingOrderTradingCell)
								{
									_gridView.RefreshRowCell(rowInfo.GridHandle, column.Column);
								}
								else
								{
									_gridView.InvalidateRowCell(rowInfo.GridHandle, column.Column);
								}

								// Only rows that really changed are reported, and only in
								// select-row sorting mode, because no other sorting mode uses this
								// result.
								if (_layoutManager.SortingData.SortingType == SortingType.SortBySelectedRow)
								{
									updatedRowsHandles.Add(rowInfo.Index);
								}
							}
						}
					}
				}
			}
			finally
			{
				_gridView.EndInvalidate();
			}

			// A price editor sits on top of the cell and is not repainted by the invalidation
			// above, so its colour is refreshed separately after the batch ends.
			if (isPriceEditorActive())
			{
				updateCustomPriceColor(_gridView.ActiveEditor as BaseSpinEdit);
			}

			return updatedRowsHandles;
		}

		/// <summary>
		/// For cells to draw in grid control columns should be added to top level design data source column and the same handle 
		/// for the column in the arrays should be preserved.
		/// This function returns true for the columns added to data source and to the grid control and false for these added 
		/// only to the grid control.
		/// </summary>
		/// <param name="column">Column to check.</param>
		/// <returns>If false, don't handle the column in draw operations.</returns>
		private bool isValidColumn(GridColumn column)
		{
			// ColumnHandle is -1 for a column not attached to the view. A handle equal to or above
			// the data source column count belongs to a grid-only column. Example: with 5 data
			// source columns, handles 0 to 4 are valid and 5 is not.
			return column is not null
				&& column.ColumnHandle != -1
				&& column.ColumnHandle < _dataSource.Columns.Count;
		}

		/// <summary>
		/// Refreshes all rows of the portfolio monitor.
		/// </summary>
		private void updateRows()
		{
			// Only rows that currently have view info, which are the visible rows, are checked, so
			// dirty rows scrolled out of view keep their flag until they are shown.
			foreach (GridRowInfo rowInfo in ((GridViewInfo)_gridView.GetViewInfo()).RowsInfo)
			{
				IPortfolioMonitorRow row = GetDataSourceRow(rowInfo.RowHandle);
				if (row != null && row.IsDirty)
				{
					row.IsDirty = false;
					_gridView.InvalidateRow(rowInfo.RowHandle);
				}
			}
		}

		/// <summary>
		/// Sets grid control options: band panel row count, row position update and editor show mode.
		/// </summary>
		private void setGridOptions()
		{
			_gridView.MinBandPanelRowCount = 1;
			// Row position is not updated immediately after an edit, so a row being edited does
			// not jump away under the sorting while the user types.
			_gridView.OptionsBehavior.ImmediateUpdateRowPosition = false;
			_gridView.OptionsBehavior.EditorShowMode = EditorShowMode.MouseDown;
		}

		/// <summary>
		/// Changes grid control style to that one which was selected in style dialog.
		/// </summary>
		private void assignStyleToGridView()
		{
			GridTableStyle tableStyle = _gridView.TableStyle;
			MonitorGridStyle gridStyle = GridStyle;
			tableStyle.EvenRowBackColor = gridStyle.EvenRowBackColor;
			tableStyle.HeaderBackColor = gridStyle.HeaderBackColor;
			tableStyle.HeaderTextColor = gridStyle.ActualHeaderTextColor;
			tableStyle.HeaderSplitterLeftColor = gridStyle.HeaderDividerColor;
			tableStyle.HeaderSplitterRightColor = gridStyle.HeaderDividerShadowColor;
			tableStyle.OddRowBackColor = gridStyle.OddRowBackColor;
			tableStyle.RowColumnDividerColor = gridStyle.RowColumnDividerColor;
			tableStyle.SelectionBackColor = gridStyle.SelectionBackColor;
			tableStyle.SelectionForeColor = gridStyle.SelectionForeColor;
			tableStyle.TableBorderColor = gridStyle.TableBorderColor;
			tableStyle.EvenRowTextColor = gridStyle.TextColor;
			tableStyle.OddRowTextColor = gridStyle.TextColor;

			// The options are changed inside BeginUpdate and EndUpdate so the layout is
			// recalculated once instead of after every single option change.
			_gridView.OptionsView.BeginUpdate();
			_gridView.OptionsView.RowAutoHeight = true;
			_gridView.OptionsView.SlimRowAutoHeight = gridStyle.UseSlimRowAutoHeight;
			BandedGridColumn rowHeadersColumn = GetRowHeadersColumn();

			// The selection is cleared before the row headers column is shown or hidden, because
			// row handles that were selected may no longer match once the first column changes its
			// role.
			foreach (int selectedRow in _gridView.SelectedRows)
			{
				_gridView.UnselectRow(selectedRow);
			}

			if (rowHeadersColumn != null)
			{
				rowHeadersColumn.OwnerBand.Visible = gridStyle.ShowRowHeadersColumn;
				rowHeadersColumn.Visible = gridStyle.ShowRowHeadersColumn;
			}

			_gridView.FirstColumnAsRowHeaders = gridStyle.ShowRowHeadersColumn;
			_gridView.OptionsView.EndUpdate();
		}

		/// <summary>
		/// If possible, opens orders popup for editing and transfers typed <paramref name="key"/> there.
		/// </summary>
		/// <param name="key">Typed key.</param>
		/// <returns>Return true if no need for further processing.</returns>
		private bool tryEditWithOrdersPopup(char key)
		{
			var filter = ColumnTypeFilter.WorkingOrdersColumnFilter;

			// Only digits typed on a working orders column open the orders popup; any other key
			// falls through to the normal key handling.
			if (char.IsDigit(key) == false || getColumnOfType(_gridView.FocusedColumn, filter) is null)
			{
				return false;
			}

			ViewAreaInfo areaInfo = _viewAreaInfoProvider.GetFocusedCellAreaInfo();

			// Once the focused column is a working orders column the key is consumed even if the
			// cell may not be acted on, so the digit is never typed into the cell.
			if (areaInfo is null || mayPerformCellAction(areaInfo) == false)
			{
				return true;
			}

			if (areaInfo.Cell is IWorkingOrderTradingCell)
			{
				// The typed digit is passed in the context, so the popup can start with the
				// quantity that the user has begun to type.
				raiseCommandExecutionRequested(MonitorCommand.InsertWorkingOrder,
					ViewAreaInfoProvider.ConvertToMonitorContextInfo(areaInfo, _dataSource, key));
			}

			return true;
		}

		/// <summary>
		/// Starts symbol editing if typed key is alphanumeric or minus.
		/// </summary>
		/// <param name="key">Key typed.</param>
		/// <param name="isBeingEdited">Output param - true if editing mode is active, false otherwise.</param>
		/// <returns>Retuns true if symbol editing has started.</returns>
		private bool onKeyPress(char key, string rexegPattern, ColumnTypeFilter filter, ref bool isBeingEdited)
		{
			// PMON-224: Pressing ENTER for text editor should start editing
			bool editCell = key == '\r';
			string symbolString = key.ToString();

			if (editCell)
			{
				ViewAreaInfo viewAreaInfo = _viewAreaInfoProvider.GetFocusedCellAreaInfo();
				// When Enter is pressed the editor opens with the current cell text selected; if
				// there is no focused cell the text stays as "\r".
				symbolString = viewAreaInfo is not null && viewAreaInfo.Cell is not null ? viewAreaInfo.Cell.Text : symbolString;
			}

			// Enter always starts editing. Any other key must match both the given pattern and the
			// symbol-entry key rule.
			if (editCell || Regex.IsMatch(symbolString, rexegPattern) && SymbolEntryUtils.IsSymbolEntryKeyChar(key))
			{
				if (getColumnOfType(_gridView.FocusedColumn, filter) is not null)
				{
					startEditing(symbolString, editCell, ref isBeingEdited);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Starts inplace editing of the specified grid cell.
		/// </summary>
		/// <param name="initialText">The text that should be set the specified <paramref name="textEdit"/></param>
		/// <param name="selectText">True if <paramref name="initialText"/> should be fully selected, false if 
		/// caret should be positioned after <paramref name="initialText"/></param>
		/// <param name="isEditorActive">Editing is active.</param>
		private void startEditing(string initialText, bool selectText, ref bool isEditorActive)
		{
			isEditorActive = true;
			_gridView.ShowEditor();
			// If ShowEditor did not produce a text editor, the editing flag is rolled back so that
			// callers do not treat the cell as being edited.
			if (!(_gridView.ActiveEditor is TextEdit textEdit))
			{
				isEditorActive = false;
				return;
			}
			textEdit.Properties.Appearance.Font = _gridView.Appearance.RowHeader.Font;
			textEdit.Text = initialText;
			// Typed text is capped at USER_VALUE_LENGTH_LIMIT characters.
			textEdit.Properties.MaxLength = USER_VALUE_LENGTH_LIMIT;
			selectTextInEditor(textEdit, initialText, selectText);
			textEdit.Focus();
		}
		
		/// <summary>
		/// Selects text in editor or changes caret to the end
		/// </summary>
		/// <param name="textEdit">The text edit</param>
		/// <param name="initialText">The initial text</param>
		/// <param name="selectText">If true - selects text, if false - sets caret to the end</param>
		private static void selectTextInEditor(TextEdit textEdit, string initialText, bool selectText)
		{
			if (selectText)
			{
				textEdit.SelectAll();
			}
			else
			{
				textEdit.SelectionStart = initialText.Length; // moves caret to the end
			}
		}

		/// <summary>
		/// Starts symbol editing.
		/// </summary>
		/// <param name="initialText">The text that should be set the new created or current symbol <see cref="TextEdit"/></param>
		/// <param name="selectExistingForEdit">True if <paramref name="initialText"/> should be fully selected, false if 
		/// caret should be positioned after <paramref name="initialText"/></param>
		private void startSymbolEditing(string initialText, bool selectExistingForEdit)
		{
			_editingRow = GetDataSourceRow(_gridView.FocusedRowHandle);
			// Symbols are edited on the parent portfolio row, so focus moves from a child row to
			// its parent. If the parent has no handle in the view, editing is abandoned without
			// changing any state.
			if (_editingRow != null && _editingRow.ParentRow != null)
			{
				IPortfolioMonitorRow parentRow = _editingRow.ParentRow;
				int? portfolioRowHandle = GetRowHandle(parentRow);

				if (portfolioRowHandle is null)
				{
					return;
				}

				_gridView.FocusedRowHandle = (int) portfolioRowHandle;
				_editingRow = parentRow;
			}

			_isSymbolBeingEdited = true;
			string symbolText = _editingRow != null ? _editingRow.SymbolSpecification.ProposedSymbol : string.Empty;
			_isEditingCompletedByEnterKey = false;
			_gridView.FocusedColumn = GetSymbolColumn();
			_gridView.ClearSelection();
			_gridView.InvalidateSelectedRows();
			
			_gridView.ShowEditor();
			// A null initialText means the row's proposed symbol is reused, or an empty string
			// when there is no focused row.
			initialText = initialText ?? symbolText;
			setupEditor(initialText, selectExistingForEdit);
		}

		/// <summary>
		/// Opens editor for currently selected grid cell if it's a symbol one.
		/// </summary>
		private void startCurrentSymbolEditing()
		{
			startSymbolEditing(null, selectExistingForEdit: true);
		}

		/// <summary>
		/// Moves focus to last row and opens editor if it's a symbol one.
		/// </summary>
		private void startLastSymbolEditing()
		{
			_gridView.MoveLast();
			startSymbolEditing(null, false);
		}

		/// <summary>
		/// Creates new symbol row and opens editor for it.
		/// </summary>
		private void startNewSymbolEntering()
		{
			// On the last row nothing is inserted; the symbol of that row is edited in place.
			if (_gridView.IsLastRow)
			{
				startSymbolEditing(null, false);
				return;
			}
			
			IPortfolioMonitorRow row = GetDataSourceRow(_gridView.FocusedRowHandle);
			if (row != null && row.ParentRow != null)
			{
				IPortfolioMonitorRow parentRow = row.ParentRow;
				int? portfolioRowHandle = GetRowHandle(parentRow);
				if (portfolioRowHandle is null)
				{
					return;
				}
				_gridView.FocusedRowHandle = (int) portfolioRowHandle;
			}

			// The current index-to-handle order is saved before RefreshData, so the rows keep
			// their places while a new empty row is put in after the anchor row.
			saveCurrentRowsOrder(_gridView.FocusedRowHandle);

			_anchorRowForNewSymbol = GetDataSourceRow(_gridView.FocusedRowHandle);
			if (_anchorRowForNewSymbol == null)
			{
				return;
			}
			_isNewEmptyRowEdited = true;

			ViewInfo.MarkRowsOrderAsChanged();
			_gridView.RefreshData();
			// The saved mapping and pivot are cleared once the refresh has used them, so later
			// refreshes follow the normal sorting again.
			_listSourceIndexToRowHandleMap.Clear();
			_pivotRowHandle = -1;
			// Focus is moved back one visible row, expected to land on the inserted empty row,
			// before the symbol editor is opened.
			moveFocusToPreviousVisibleRow(_gridView.FocusedRowHandle);
			startSymbolEditing(null, false);
		}

		/// <summary>
		/// Updates mapping between grid data source indexes and row handles.
		/// </summary>
		/// <param name="focusedRowHandle">Newly created and focused row handle.</param>
		private void saveCurrentRowsOrder(int focusedRowHandle)
		{
			_listSourceIndexToRowHandleMap.Clear();
			_pivotRowHandle = focusedRowHandle;

			foreach (int handle in GetRowHandles())
			{
				if (!_gridView.IsValidRowHandle(handle))
				{
					continue;
				}
				
				int sourceIndex = _gridView.GetDataSourceRowIndex(handle);
				// A source index equal to the row count belongs to the extra new-row line, which
				// has no data source row and is left out of the map.
				if (sourceIndex == _dataSource.Rows.Count)
				{
					continue;
				}
				_listSourceIndexToRowHandleMap.Add(sourceIndex, handle);
			}
		}

		/// <summary>
		/// Setup inplace editor of the specified grid cell.
		/// </summary>
		/// <param name="initialText">The text that should be set the specified <paramref name="textEdit"/></param>
		/// <param name="selectText">True if <paramref name="initialText"/> should be fully selected, false if 
		/// caret should be positioned after <paramref name="initialText"/></param>
		private void setupEditor(string initialText, bool selectText)
		{
			if (!(_gridView.ActiveEditor is TextEdit textEdit))
			{
				// When no text editor opens, the temporary empty-row order is undone and both
				// editing flags are reset, so the grid does not stay in symbol entry mode.
				if (_isNewEmptyRowEdited)
				{
					updateRowsOrderAfterSymbolEnter();
					_isNewEmptyRowEdited = false;
				}

				_isSymbolBeingEdited = false;
				return;
			}

			textEdit.Properties.Appearance.Font = _gridView.Appearance.RowHeader.Font;

			if (selectText)
			{
				textEdit.Text = initialText;
			}
			else if (Control.ModifierKeys == Keys.Shift)
			{
				textEdit.Text = initialText.ToLower();
			}
			else
			{
				textEdit.Text = initialText.ToUpper();
			}

			// The suggestion popup opens only for new typing that already has at least one
			// character, not when an existing symbol is being re-selected.
			if (selectText == false && string.IsNullOrEmpty(initialText) == false)
			{
				if (textEdit is AutosuggestTextEdit at)
				{
					at.ShowPopup(); 
				}
			}

			textEdit.Focus();
			selectTextInEditor(textEdit, initialText, selectText);
		}

		/// <summary>
		/// Retrieves data source rows: calculates rows for update and checks if there are outstanding new rows beyond the grid control limits.
		/// </summary>
		/// <param name="rowsCountWasChanged">Output parameter which is true if data source rows count has changed, false otherwise</param>
		/// <returns>True if grid rows should be updated, false otherwise</returns>
		private bool isRowsUpdateNeeded(out bool rowsCountWasChanged)
		{
			IList<IPortfolioMonitorRow> previousFilteredRows = _filteredRows;
			IList<IPortfolioMonitorRow> previousUnfilteredRows = _unfilteredRows;
			_filteredRows = new List<IPortfolioMonitorRow>(_dataSource.FilteredRows);
			_unfilteredRows = new List<IPortfolioMonitorRow>(_dataSource.UnfilteredRows);
			// The count check is done apart from the content check so that callers can tell an
			// added or removed row from a change in order only. Example: previously 3+2 rows and
			// now 4+2 rows gives true.
			rowsCountWasChanged = previousFilteredRows.Count + previousUnfilteredRows.Count != _filteredRows.Count + _unfilteredRows.Count;
			return rowsCountWasChanged
			       || !_filteredRows.ListEquals(previousFilteredRows)
			       || !_unfilteredRows.ListEquals(previousUnfilteredRows);
		}

		/// <summary>
		/// Determines whether column specified by <paramref name="viewAreaInfo"/> is a group header column.
		/// </summary>
		/// <param name="viewAreaInfo">Column to check.</param>
		/// <returns>True if column is a group header column, otherwise false.</returns>
		private bool isGroupHeader(ViewAreaType viewAreaType)
		{
			return (viewAreaType == ViewAreaType.ChartHeader && _layoutManager.GroupStyle == ColumnGroupStyle.ByChart)
				   || (viewAreaType == ViewAreaType.IndicatorHeader && _layoutManager.GroupStyle == ColumnGroupStyle.ByType);
		}

		/// <summary>
		/// Gets DataSource equivalent of an grid column for passing it to context menu handler
		/// </summary>
		/// <param name="viewAreaInfo">Info of selected region on grid to get column from</param>
		/// <returns>DataSource equivalent of an grid column</returns>
		private IPortfolioMonitorColumn getColumnForMenuCommand(ViewAreaInfo viewAreaInfo)
		{
			// The symbol column is used for the new-row empty cell, and when no column is known,
			// so the menu commands still have a column to act on.
			if (viewAreaInfo.Column is null
			    || viewAreaInfo.ViewAreaType == ViewAreaType.NewRowEmptyCell)
			{
				return GetSymbolDataSourceColumn();
			}

			return viewAreaInfo.Column;
		}

		/// <summary>
		/// Inserts or pastes symbols into the portfolio monitor.
		/// </summary>
		/// <param name="command">One of:
		/// <see cref="MonitorCommand.PasteRow"/>
		/// <see cref="MonitorCommand.InsertRow"/>
		/// </param>
		private void pasteOrInsertSymbols(MonitorCommand command)
		{
			QUAREVIAUtils.Verify(command == MonitorCommand.InsertRow
					|| command == MonitorCommand.PasteRow
				, "Not supported command type for paste symbols: {0}", command);

			IList<string> symbols = ClipboardUtility.GetSymbolsInClipboard();
			if (symbols.Count == 0)
			{
				return;
			}

			var rows = GetDataSourceRows(GetSelectedContextRowHandles(false));
			var contexts = new List<MonitorContextInfo>(
				ViewAreaInfoProvider.ConvertToMonitorContextInfo(
					new ViewAreaInfo(null, rows, null, null, _layoutManager.GroupStyle, ViewAreaType.SymbolCell),
					_dataSource));
			var monitorContexts = new List<MonitorContextInfo>();

			// Each clipboard symbol is paired with a selected row by position. Symbols beyond the
			// number of selected rows get an empty context. Example: 3 symbols and 1 selected row
			// give 1 row context and 2 empty contexts.
			for (int i = 0; i < symbols.Count; i++)
			{
				MonitorContextInfo context = i < contexts.Count ? contexts[i] : new MonitorContextInfo();
				context.Tag = symbols[i];
				monitorContexts.Add(context);
			}

			raiseCommandExecutionRequested(command, monitorContexts);
		}

		/// <summary>
		/// Copies selected portfolio monitor rows to the clipboard and removes the selected item.
		/// </summary>
		private void cutSelectedRows()
		{
			// The rows are copied before the remove request, because removal is handed to the
			// controller and the rows may be gone once it runs.
			var selectedRows = GetSelectedContextRowHandles(IsRowHeadersOrSymbolColumn(_gridView.FocusedColumn)).ToList();
			if (!selectedRows.Any())
			{
				return;
			}
			_clipboardUtility.CopySelectedRows(selectedRows);

			removeSelectedItem();
		}

		/// <summary>
		/// Raises command execution request for selected portfolio monitor row/chart/indicator/user value/trading column/chart header/indicator header/trading
		/// header.
		/// </summary>
		private bool removeSelectedItem()
		{
			ViewAreaInfo viewAreaInfo = createSelectedColumnContextViewAreaInfo();
			// A selected band header takes priority: it removes the whole column group, and a
			// header type not listed below removes nothing at all, rather than falling back to
			// removing rows.
			if (viewAreaInfo is not null)
			{
				switch (viewAreaInfo.ViewAreaType)
				{
				case ViewAreaType.ChartHeader:
					raiseCommandExecutionRequested(MonitorCommand.RemoveChart, ViewAreaInfoProvider.ConvertToMonitorContextInfo(viewAreaInfo, _dataSource));
					break;
				// PMON-6274: Remove option was added for indicator header.
				case ViewAreaType.IndicatorHeader:
				    raiseCommandExecutionRequested(MonitorCommand.RemoveIndicatorForOneChart, ViewAreaInfoProvider.ConvertToMonitorContextInfo(viewAreaInfo, _dataSource));
				    break;
				case ViewAreaType.LabelHeader:
					raiseCommandExecutionRequested(MonitorCommand.RemoveLabel, ViewAreaInfoProvider.ConvertToMonitorContextInfo(viewAreaInfo, _dataSource));
					break;
				case ViewAreaType.TradingHeader:
					raiseCommandExecutionRequested(MonitorCommand.RemoveTradingData, ViewAreaInfoProvider.ConvertToMonitorContextInfo(viewAreaInfo, _dataSource));
					break;
				case ViewAreaType.UserValueHeader:
					raiseCommandExecutionRequested(MonitorCommand.RemoveUserValue, ViewAreaInfoProvider.ConvertToMonitorContextInfo(viewAreaInfo, _dataSource));
					break;
				default:
					return false;
				}

				return true;
			}

			IList<int> selectedRowsHandles = GetSelectedContextRowHandles(IsRowHeadersOrSymbolColumn(_gridView.FocusedColumn));
			if (selectedRowsHandles.Count > 0)
			{
				IPortfolioMonitorRow focusedRow = GetDataSourceRow(_gridView.FocusedRowHandle);
				IPortfolioMonitorRow[] selectedRows = GetDataSourceRows(selectedRowsHandles);

				// The DeleteItem command is raised when there is a focused row or at least one
				// selected row; with neither, nothing is raised and false is returned.
				if (focusedRow is not null || selectedRows.Length > 0)
				{
					var selectedRowsViewAreaInfo = new ViewAreaInfo(focusedRow, selectedRows, null, null, _layoutManager.GroupStyle, ViewAreaType.SymbolCell);
					raiseCommandExecutionRequested(MonitorCommand.DeleteItem, ViewAreaInfoProvider.ConvertToMonitorContextInfo(selectedRowsViewAreaInfo, _dataSource));
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Raises command execution request for selected portfolio monitor user value.
		/// </summary>
		private bool removeUserValue()
		{
			ViewAreaInfo viewAreaInfo = ViewAreaInfoProvider.GetFocusedCellAreaInfo();
			if (viewAreaInfo is null)
			{
				return false;
			}
			MonitorCommand commandType;
			if (viewAreaInfo.ViewAreaType == ViewAreaType.UserValueCell)
			{
			  commandType =  MonitorCommand.RemoveUserValueTextCell;
			}
			else
		    {
                return false;
		    }

		    raiseCommandExecutionRequested(commandType, ViewAreaInfoProvider.ConvertToMonitorContextInfo(viewAreaInfo, _dataSource));
			return true;
		}

		/// <summary>
		/// Creates view of area for column and setups values for row, chart or user value column and chart or user value
		/// header if column selected
		/// </summary>
		/// <returns>View of column or null if no band selected</returns>
		private ViewAreaInfo createSelectedColumnContextViewAreaInfo()
		{
			if (_gridView.SelectedBand is null)
			{
				return null;
			}

			GridColumn selectedBandFirstColumn = ThemedBandedGridView.GetFirstChildVisibleColumn(_gridView.SelectedBand);
			ViewAreaType areaType = ViewAreaInfoProvider.GetAreaTypeForHeader(_gridView.SelectedBand, selectedBandFirstColumn);
			IPortfolioMonitorColumn column = GetDataSourceColumn(selectedBandFirstColumn);

			return new ViewAreaInfo(null, null, column, null, _layoutManager.GroupStyle, areaType);
		}

		/// <summary>
		/// Calculates best width for group.
		/// </summary>
		/// <param name="groupBands">Grid bands group to calculate best width for.</param>
		/// <returns>Best width in pixels for given group.</returns>
		private static int getGroupBestWidth(IEnumerable<GridBand> bandGroup)
		{
			int bestWidth = 0;

			foreach (var band in bandGroup)
			{
				// Only the first column of each band counts, so each band is expected to hold at
				// least one column.
				bestWidth += band.Columns[0].GetBestWidth();
			}

			return bestWidth;
		}

		/// <summary>
		/// Calculates column caption best width based on non-shifting caption.
		/// </summary>
		/// <param name="gridBand">Grid band group column belongs to.</param>
		/// <returns>Best width in pixels for given column.</returns>
		private int getColumnCaptionBestWidth(GridBand gridBand)
		{
			GridColumn column = gridBand.Columns[0];
			var portfolioColumn = GetDataSourceColumn(column);

			// The caption and sort order are changed only for the width measurement and are
			// restored afterwards, so the visible header does not change.
			string oldCaption = column.Caption;
			if (portfolioColumn.Match(ColumnTypeFilter.IndicatorColumnFilter))
			{
				var indicatorColumn = (IPortfolioMonitorIndicatorColumn)portfolioColumn;
				column.Caption = GroupStyle == ColumnGroupStyle.ByChart
									 ? indicatorColumn.GetCaption(true)
									 : indicatorColumn.GetIndicatorCaption(true);
			}
			else
			{
				column.Caption = portfolioColumn.GetCaption(true);
			}
			// We should remove sorting glyphs area space as if there is no sorting glyph 
			// otherwise we will get caption too long in case if column with sorting glyphs
			var oldSortOrder = column.SortOrder;
			column.SortOrder = ColumnSortOrder.None;
			int width = column.GetBestWidth();
			column.SortOrder = oldSortOrder;
			column.Caption = oldCaption;

			return width;
		}

		/// <summary>
		/// Raises command execution request for copying selected portfolio monitor rows.
		/// </summary>
		private bool copySelectedRows()
		{
			IList<int> selectedRowsHandles = GetSelectedContextRowHandles(false);
			if (selectedRowsHandles.Count == 0)
			{
				return false;
			}
			_clipboardUtility.CopySelectedRows(selectedRowsHandles);

			return true;
		}

		/// <summary>
		/// Copy selected portfolio monitor stuff with context.
		/// </summary>
		private bool copySelectedContext()
		{
			// Copying whole rows comes first; a single cell is copied only when no rows are
			// selected and no band is selected.
			if (copySelectedRows())
			{
				return true;
			}

			FocusedCellData focusedCellData = FocusedCellData;

			if (MainView.SelectedBand is null && focusedCellData.FocusedColumn is not null && focusedCellData.FocusedRow is not null)
			{
				IPortfolioMonitorCell focusedCell = _dataSource.GetCell(focusedCellData.FocusedColumn, focusedCellData.FocusedRow);
				if (focusedCell is not null)
				{
					_clipboardUtility.CopySelectedCell(focusedCell, focusedCellData.FocusedColumn);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Transfers message for monitor controller about executed command.
		/// </summary>
		/// <param name="monitorCommand">Command type.</param>
		/// <param name="monitorContexts">Command context.</param>
		private void raiseCommandExecutionRequested(MonitorCommand monitorCommand, IEnumerable<MonitorContextInfo> monitorContexts)
		{
			CommandExecutionRequested.InvokeEventHandler(this, new MonitorCommandEventArgs(monitorCommand, monitorContexts));
		}

		/// <summary>
		/// Notifies components listeners about "designer" layout changes.
		/// </summary>
		private void raiseLayoutModified()
		{
			LayoutModified.InvokeEventHandler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Transfers message for monitor controller about executed command.
		/// </summary>
		/// <param name="monitorCommand">Command type.</param>
		/// <param name="monitorContexts">Command context.</param>
		private void beginRaiseCommandExecutionRequested(MonitorCommand monitorCommand,
			IEnumerable<MonitorContextInfo> monitorContexts)
		{
			MethodUtil.Func asynchCommand = () => { raiseCommandExecutionRequested(monitorCommand, monitorContexts); };
			beginExecutionRequested(asynchCommand);
		}

		/// <summary>
		/// Executes provided asynchronous command.
		/// </summary>
		/// <param name="asynchCommand">Asynchronous command.</param>
		private void beginExecutionRequested(MethodUtil.Func asynchCommand)
		{
			// BeginInvoke queues the command on the UI thread's message loop, so it runs after the
			// current event handler has finished rather than inside it.
			BeginInvoke(asynchCommand);
		}

		/// <summary>
		/// Proceeds cell visibility changed event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e"><see cref="EventArgs"/> instance containing the event data.</param>
		private void onCellVisibilityChanged(object sender, EventArgs e)
		{
			onCellsVisibilityChanged();
		}

		/// <summary>
		/// Proceeds cell visibility changed event.
		/// </summary>
		private void onCellsVisibilityChanged()
		{
			CellsVisibilityChanged.InvokeEventHandler(this, EventArgs.Empty);
		}

		#endregion
    }
}
