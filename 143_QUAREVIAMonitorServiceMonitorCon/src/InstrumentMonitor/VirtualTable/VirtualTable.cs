/*
 * Keeps a grid in which each row carries an indicator and each column a chart specification, and
 * serves it to a view through interface members while raising events when rows, columns, cells or
 * header state change. Rows live in two structures at once: a flat list in insertion order, which
 * every index-based lookup goes through, and a tree of root rows with child lists, which the add,
 * move and remove methods keep in step with the flat list. Adding a column gives every existing
 * row a cell, and removing a row or column first drops its cells from the sleeping-state manager.
 * Tree moves run between structure-update start and finish events, and alert queries check the
 * table's alert enablements before scanning any cell.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorController.CellSleeping;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Thermometer;

namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.VirtualTable
{
	/// <summary>
	/// VirtualTable is a table each cell of which is not real cell, but an item of external data source.
	/// Returns appropriate metadata (name, color, etc.) of cell when it is requested and notifying.
	/// Collection of rows, their metadata and cells is stored until data source removes the row or cell.
	/// Collection of columns and their metadata is stored until data source removes the column.
	/// </summary>
	internal sealed class VirtualTable : IVirtualTable, ICellSleepingSource, IVirtualTableUI, IVirtualTableCellOwner
	{
		/// <summary>
		/// Starts as an unresolved placeholder specification so the getter and the constructor's
		/// header-colour update never see null.
		/// </summary>
		private SymbolSpecification _symbolSpecification = SymbolSpecification.CreateInState(string.Empty, ResolveState.Unresolved, null, new Guid[0], 0, false);

		/// <summary>
		/// Every row in insertion order, whatever its depth; lookups such as
		/// _flatRowsList[row.Index] rely on a row's Index matching its position here.
		/// </summary>
		private readonly List<VirtualTableRow> _flatRowsList;
		/// <summary>
		/// Passed to each new column's constructor along with the flat row list;
		/// UpdateColumnsMetadata casts every entry to VirtualTableColumn.
		/// </summary>
		private readonly IList<IVirtualTableColumnUI> _columns;

		/// <summary>
		/// Replaced only by UpdateThermometerQuote, and only when the incoming value differs.
		/// </summary>
		private ThermometerQuote _thermometerQuote;

		private readonly IConditionImageProvider _conditionImageProvider;
		private readonly IOrderGraphics _orderGraphics;
		/// <summary>
		/// Defaults to shown; a change through IVirtualTable refreshes every row's metadata, and
		/// cells read the flag through IVirtualTableCellOwner.
		/// </summary>
		private bool _areIndicatorParametersShown = true;

		/// <summary>
		/// True if studies can be added or modified.
		/// </summary>
		private bool _canStudiesBeModified;
		/// <summary>
		/// Table root rows. They are collapsed by default.
		/// </summary>
		private readonly List<IVirtualTableRowUI> _rootRows;

		/// <summary>
		/// Set without raising any event; the alert queries return false early when the flag they
		/// need is absent.
		/// </summary>
		private AlertEnablements _alertEnablements;
		/// <summary>
		/// Built with this table as its source, so it reaches rows and cells through
		/// GetRowsIndices, GetColumnsIndices and GetCell.
		/// </summary>
		private readonly CellSleepingStateManager _cellSleepingStateManager;


		public VirtualTable(IConditionImageProvider conditionImageProvider, IOrderGraphics orderGraphics)
		{
			_flatRowsList = new List<VirtualTableRow>();
			_columns = new List<IVirtualTableColumnUI>();
			_conditionImageProvider = conditionImageProvider;
			_orderGraphics = orderGraphics;
			_rootRows = new List<IVirtualTableRowUI>();
			_cellSleepingStateManager = new CellSleepingStateManager(this);

			// Runs after _orderGraphics is assigned because a synthetic-strategy specification
			// needs it to pick the header colour.
			UpdateSyntheticStrategyColor();
		}
		#region IVirtualTable Implementation

		public event EventHandler<EventArgs> StructureUpdateStarted;
		public event EventHandler<EventArgs> StructureUpdateFinished;
		public event EventHandler<DataEventArgs<KeyValuePair<IVirtualTableRowUI, int>>> RowAdded;
		public event EventHandler<DataEventArgs<KeyValuePair<IVirtualTableRowUI, int>>> RowMoved;
		public event EventHandler<DataEventArgs<IVirtualTableRowUI>> RowRemoved;
		public event EventHandler<DataEventArgs<IVirtualTableColumnUI>> ColumnAdded;
		public event EventHandler<DataEventArgs<IVirtualTableColumnUI>> ColumnRemoved;
		public event EventHandler<EventArgs> ColumnsMetadataChanged;
		public event EventHandler<EventArgs> RowsMetadataChanged;
		public event EventHandler<EventArgs> CellsChanged;
		public event EventHandler<DataEventArgs<IVirtualTableRowUI>> RowCollapsedStateChanged;
		public event EventHandler<DataEventArgs<IVirtualTableRowUI>> RowVisibleStateChanged;
		public event EventHandler<DataEventArgs<IVirtualTableColumnUI>> MakingColumnVisible;
		public event EventHandler<EventArgs> ThermometerQuoteChanged;
		public event EventHandler<EventArgs> SymbolSpecificationChanged;
		public event EventHandler<EventArgs> HeaderColorChanged;

		/// <summary>
		/// Returns an array snapshot, so a caller can keep enumerating while rows are added or
		/// removed; Columns, by contrast, exposes the live list.
		/// </summary>
		IEnumerable<IVirtualTableRowUI> IVirtualTableUI.FlatRowsList => _flatRowsList.ToArray();
		IEnumerable<IVirtualTableColumnUI> IVirtualTableUI.Columns => _columns;

		public SymbolSpecification SymbolSpecification
		{
			[DebuggerStepThrough]
			get => _symbolSpecification;
			set
			{
				// An equal value changes nothing and raises no event, so cells are not
				// resubscribed needlessly.
				QUAREVIAUtils.VerifyArgumentNotNull(value, nameof(value));

				if (!_symbolSpecification.Equals(value))
				{
					_symbolSpecification = value;
					// Cells refresh their subscriptions and invalidate first, then the header
					// colour is recomputed, and only then do listeners hear of the new
					// specification.
					invalidateAllCells();

					UpdateSyntheticStrategyColor();

					SymbolSpecificationChanged.InvokeEventHandler(this, EventArgs.Empty);
				}
			}
		}
		bool IVirtualTableUI.HasPriceAlertEnablements => _alertEnablements.Contains(AlertEnablements.PriceAlerts);

		public Color HeaderColor { get; private set; }

		/// <summary>
		/// Scans the cell in this column for every row; toCheckOutputs picks study alerts when true
		/// and condition alerts when false, and a missing enablement skips the scan entirely.
		/// </summary>
		bool IVirtualTableUI.ContainsIndicatorForAlert(IVirtualTableColumnUI column, bool toCheckOutputs)
		{
			if (!hasEnablementsForStudyOrConditionAlerts(toCheckOutputs))
				return false;

			int columnIndex = column.Index;

			foreach (VirtualTableRow row in _flatRowsList)
			{
				if (VirtualTableUtils.IsCellEnabledForAlerts(row, columnIndex, toCheckOutputs))
					return true;
			}

			return false;
		}
		/// <summary>
		/// Same test along a row: each column's cell in that row is checked until one qualifies.
		/// </summary>
		bool IVirtualTableUI.ContainsIndicatorForAlert(IVirtualTableRowUI rowUI, bool toCheckOutputs)
		{
			if (!hasEnablementsForStudyOrConditionAlerts(toCheckOutputs))
				return false;

			IVirtualTableRow row = _flatRowsList[rowUI.Index];

			foreach (IVirtualTableColumnUI xColumn in _columns)
			{
				if (VirtualTableUtils.IsCellEnabledForAlerts(row, xColumn.Index, toCheckOutputs))
					return true;
			}

			return false;
		}
		bool IVirtualTableUI.ContainsIndicatorForAlert(IVirtualTableCellUI cell, bool toCheckOutputs)
		{
			if (!hasEnablementsForStudyOrConditionAlerts(toCheckOutputs))
				return false;

			return VirtualTableUtils.IsCellEnabledForAlerts(_flatRowsList[cell.Row.Index], cell.Column.Index, toCheckOutputs);
		}

		/// <summary>
		/// Takes the column index first, whereas the ICellSleepingSource GetCell takes the row
		/// index first.
		/// </summary>
		IVirtualTableCellUI IVirtualTableUI.GetCell(int columnIndex, int rowIndex)
		{
			return _flatRowsList[rowIndex][columnIndex];
		}
		IVirtualTableCellUI IVirtualTableUI.GetCell(IVirtualTableColumnUI col, IVirtualTableRowUI row)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(col, nameof(col));
			QUAREVIAUtils.VerifyArgumentNotNull(row, nameof(row));

			return _flatRowsList[row.Index][col.Index];
		}
		bool IVirtualTableUI.CanConditionBeAdded(IVirtualTableRowUI row)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(row, nameof(row));

			return _flatRowsList[row.Index].CanConditionBeAdded;
		}
		bool IVirtualTableUI.IsCustomObject(IVirtualTableRowUI row)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(row, nameof(row));

			return _flatRowsList[row.Index].IsCustomObject;
		}
		/// <summary>
		/// An empty indicator in the cell has no curve to attach a condition to, so false is
		/// returned.
		/// </summary>
		bool IVirtualTableUI.CanConditionBeAdded(IVirtualTableCellUI cell)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(cell, nameof(cell));

			IndicatorData indicatorData = _flatRowsList[cell.Row.Index][cell.Column.Index].Indicator;

			if (indicatorData.IsEmpty)
				return false;

			return indicatorData.Curve.CanAddCondition;
		}
		bool IVirtualTableUI.CanStudyBeAdded(IVirtualTableRowUI row)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(row, nameof(row));

			return _flatRowsList[row.Index].CanStudyBeAdded;
		}


		ThermometerQuote IVirtualTableUI.ThermometerQuote
		{
			[DebuggerStepThrough]
			get => _thermometerQuote;
		}

		bool IVirtualTableUI.CanStudiesBeModified
		{
			[DebuggerStepThrough]
			get => _canStudiesBeModified;
		}

		/// <summary>
		/// A move with no new parent goes to the root and is always allowed. Otherwise the target
		/// must not be one of the moved rows and must itself be a root row, so moves never create a
		/// third level. The position may equal ChildRowsCount to append: with 3 children, indices 0
		/// to 3 pass and 4 fails.
		/// </summary>
		bool IVirtualTableUI.CanRowsBeMoved(RowsDragDropInfo dragInfo)
		{
			if (dragInfo == null)
				return false;

			IEnumerable<IVirtualTableRowUI> rows = dragInfo.Rows;
			IVirtualTableRowUI newParentRowUI = dragInfo.NewParentRow;
			int newFirstGroupIndex = dragInfo.NewFirstNodeIndex;

			if (newParentRowUI == null)
				return true;

			foreach (IVirtualTableRowUI row in rows)
			{
				// And this row could not be parent to itself.
				if (row == newParentRowUI)
					return false;
			}

			// A row could be attached to root.
			if (newParentRowUI.ParentRow == null)
				return newFirstGroupIndex >= 0 && newFirstGroupIndex <= newParentRowUI.ChildRowsCount;
			// The above doesn't work if we try to add a child to a child.
			else
				return false;
		}

		bool IVirtualTableUI.CheckCellStudyCompatibility(IVirtualTableCellUI cell)
		{
			return VirtualTableUtils.CheckCellStudyCompatibility(cell);
		}

		ICellSleepingStateSetter IVirtualTable.CellSleepingStateSetter
		{
			[DebuggerStepThrough]
			get => _cellSleepingStateManager;
		}

		int IVirtualTable.RootRowsCount
		{
			[DebuggerStepThrough]
			get => _rootRows.Count;
		}

		AlertEnablements IVirtualTable.AlertEnablements
		{
			[DebuggerStepThrough]
			get => _alertEnablements;
			[DebuggerStepThrough]
			set => _alertEnablements = value;
		}

		bool IVirtualTable.AreIndicatorParametersShown
		{
			[DebuggerStepThrough]
			get => _areIndicatorParametersShown;
			set
			{
				if (_areIndicatorParametersShown != value)
				{
					_areIndicatorParametersShown = value;
					UpdateRowsMetadata();
				}
			}
		}

		/// <summary>
		/// Copies into a new list, so callers may change the result without touching the tree.
		/// </summary>
		IList<IVirtualTableRow> IVirtualTable.GetRootRows()
		{
			var rootRows = new List<IVirtualTableRow>(_rootRows.Count);
			foreach (IVirtualTableRow rootRow in _rootRows)
				rootRows.Add(rootRow);

			return rootRows;
		}

		bool IVirtualTable.CanStudiesBeModified
		{
			[DebuggerStepThrough]
			get => _canStudiesBeModified;
			[DebuggerStepThrough]
			set => _canStudiesBeModified = value;
		}

		/// <summary>
		/// Linear search using static Equals, which tolerates a null ID; returns null when no
		/// column matches.
		/// </summary>
		IVirtualTableColumn IVirtualTable.FindColumnById(ChartId chartId)
		{
			foreach (IVirtualTableColumn column in _columns)
			{
				if (Equals(chartId, column.ChartId))
					return column;
			}

			// Chart ID not found. 
			return null;
		}

		/// <summary>
		/// Collapsed rows run UpdateActiveChildConditions before UpdateActiveConditionsInfo. The |=
		/// keeps a true from any row, so one changed condition image is enough to raise
		/// RowsMetadataChanged, while CellsChanged is raised on every refresh.
		/// </summary>
		void IVirtualTable.Refresh()
		{
			bool conditionImageChanged = false;

			foreach (VirtualTableRow row in _flatRowsList)
			{
				if (row.IsCollapsed)
				{
					row.UpdateActiveChildConditions();
				}

				conditionImageChanged |= row.UpdateActiveConditionsInfo();
			}

			// Notify the view of visual changes in cells.
			CellsChanged.InvokeEventHandler(this, EventArgs.Empty);

			// Notify the view of visual changes in rows.
			if (conditionImageChanged)
				RowsMetadataChanged.InvokeEventHandler(this, EventArgs.Empty);
		}

		/// <summary>
		/// The cast assumes every column was created by AddColumn as a VirtualTableColumn.
		/// </summary>
		void IVirtualTable.UpdateColumnsMetadata()
		{
			foreach (IVirtualTableColumnUI column in _columns)
				((VirtualTableColumn)column).UpdateMetadata();

			ColumnsMetadataChanged.InvokeEventHandler(this, EventArgs.Empty);
		}

		public void UpdateRowsMetadata()
		{
			foreach (VirtualTableRow row in _flatRowsList)
				row.UpdateMetadata();

			RowsMetadataChanged.InvokeEventHandler(this, EventArgs.Empty);
		}

		void IVirtualTable.UpdateThermometerQuote(IThermometerOutput thermometerOutput)
		{
			// A null output or an equal quote is ignored, so ThermometerQuoteChanged fires only on
			// a real change.
			if (thermometerOutput == null || _thermometerQuote.Equals(thermometerOutput.Value))
				return;

			_thermometerQuote = thermometerOutput.Value;

			ThermometerQuoteChanged.InvokeEventHandler(this, EventArgs.Empty);
		}

		IVirtualTableColumn IVirtualTable.AddColumn(IChartSpecification chartSpec, ChartId chartId)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(chartSpec, nameof(chartSpec));

			// addColumn appends the column and gives every existing row a cell for it before
			// ColumnAdded is raised.
			VirtualTableColumn newColumn = new(chartSpec, chartId, _columns, _flatRowsList);

			addColumn(newColumn);

			Log.Info("[VirtualTable.AddColumn] Column for definition '{0}' was added to the table.", chartSpec.GetShortCaption(true));

			raiseEvent(ColumnAdded, newColumn);

			return newColumn;
		}
		void IVirtualTable.RemoveColumn(int columnIndex)
		{
			IVirtualTableColumnUI column = _columns[columnIndex];
			// Each cell is dropped from the sleeping-state manager before the row removes it;
			// afterwards row[columnIndex] would name the next column's cell.
			foreach (VirtualTableRow row in _flatRowsList)
			{
				_cellSleepingStateManager.Remove(row[columnIndex]);
				row.RemoveCell(columnIndex);
			}

			// The column leaves the list only after every row has lost its cell, so row cell
			// counts and the column count stay equal.
			_columns.RemoveAt(columnIndex);

			raiseEvent(ColumnRemoved, column);
		}
		
		/// <summary>
		/// parentRowIndex -1 adds a root row; any other value must index an existing row in the
		/// flat list. The new row always goes to the end of the flat list, whatever its tree
		/// position.
		/// </summary>
		IVirtualTableRow IVirtualTable.AddRow(IndicatorData indicatorData, bool isCollapsed, int parentRowIndex, int childRowNodeIndex)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(indicatorData, "IndicatorData");
			QUAREVIAUtils.Verify(childRowNodeIndex >= 0, "nodeIndex");
			QUAREVIAUtils.Verify(parentRowIndex >= -1 && parentRowIndex < _flatRowsList.Count, "parentRowIndex");

			var row = VirtualTableRow.Create(indicatorData, isCollapsed, _columns, _flatRowsList, this);
			VirtualTableRow parentRow = parentRowIndex > -1 ? _flatRowsList[parentRowIndex] : null;
			row.ParentRow = parentRow;

			IList<IVirtualTableRowUI> chilren = parentRow == null ? _rootRows : parentRow.ChildRows;
			// An index past the end appends: with two siblings and childRowNodeIndex 5 the row
			// lands at position 2, though RowAdded still reports 5.
			if (childRowNodeIndex >= chilren.Count)
				chilren.Add(row);
			else
				chilren.Insert(childRowNodeIndex, row);

			_flatRowsList.Add(row);

			Log.Info("[VirtualTable.AddRow] Child row for IndicatorData '{0}' and parent row with index '{1}' was added to the table.", 
				indicatorData.IndicatorTitle ?? "Empty indicator", parentRowIndex);

			raiseEvent(RowAdded, new KeyValuePair<IVirtualTableRowUI, int>(row, childRowNodeIndex));

			return row;
		}

		/// <summary>
		/// Rows are looked up by flat index, the move is checked with CanRowsBeMoved, and rows
		/// whose parent is also being moved are dropped, since they travel with that parent.
		/// </summary>
		void IVirtualTable.ChangeParentRow(IEnumerable<int> oldRowIndices, int newParentRowIndex, int newFirstNodeIndex)
		{
			VirtualTableRow newParentRow = newParentRowIndex == -1 ? null : _flatRowsList[newParentRowIndex];
			IVirtualTableUI virtualTableUI = this;

			var rowsUI = new List<IVirtualTableRowUI>();
			foreach (int oldRowIndex in oldRowIndices)
			{
				VirtualTableRow row = _flatRowsList[oldRowIndex];
				rowsUI.Add(row);
			}

			var info = new RowsDragDropInfo(rowsUI, newParentRow, newFirstNodeIndex);
			// An invalid move is rejected here, before any collection is changed.
			QUAREVIAUtils.Verify(virtualTableUI.CanRowsBeMoved(info), "Specified rows can not be moved to specified position.");

			removeChildRowsFromCollection(rowsUI);
			changeParentRow(rowsUI, newParentRow, newFirstNodeIndex);
		}

		void IVirtualTable.RemoveRow(int rowIndex)
		{
			// Cells are dropped from the sleeping-state manager while the row is still at
			// rowIndex, because GetCell finds it by that index.
			foreach (int columnIndex in GetColumnsIndices())
			{
				_cellSleepingStateManager.Remove(GetCell(rowIndex, columnIndex));
			}

			VirtualTableRow row = _flatRowsList[rowIndex];
			VirtualTableRow parentRow = row.ParentRow;
			IList<IVirtualTableRowUI> owningCollection = parentRow == null ? _rootRows : parentRow.ChildRows;
			// Children are promoted into the removed row's slot in order. Example: root rows A, B,
			// C with B holding X and Y give insertPosition 1; X goes in at 1, Y at 2, and removing
			// B leaves A, X, Y, C.
			int insertPosition = owningCollection.IndexOf(row);

			// When removing a row that has child rows, the child rows
			// should be inserted at row's position without changing the order. 
			foreach (VirtualTableRow childRow in row.ChildRows)
			{
				childRow.ParentRow = parentRow;
				owningCollection.Insert(insertPosition, childRow);
				raiseEvent(RowMoved, new KeyValuePair<IVirtualTableRowUI, int>(childRow, insertPosition));
				insertPosition++;
			}

			// Clearing keeps the removed row from still listing rows that now belong to another
			// parent.
			row.ChildRows.Clear();	// The row has no children because they all were moved to appropriate place.

			owningCollection.Remove(row);
			_flatRowsList.Remove(row);

			raiseEvent(RowRemoved, row);
		}

		IVirtualTableColumn IVirtualTable.GetColumn(int columnIndex)
		{
			return (IVirtualTableColumn)_columns[columnIndex];
		}

		IVirtualTableRow IVirtualTable.GetRow(int rowIndex)
		{
			return _flatRowsList[rowIndex];
		}

		#endregion

		#region IChartWindow changing methods implementation

		void IVirtualTable.SetRowVisibleState(int rowIndex, bool isVisible)
		{
			VirtualTableRow row = _flatRowsList[rowIndex];
			// RowVisibleStateChanged fires only when the flag actually changes.
			if (row.IsVisible != isVisible)
			{
				row.IsVisible = isVisible;
				raiseEvent(RowVisibleStateChanged, row);
			}
		}

		/// <summary>
		/// To make column visible we need to know its number, not unique id.
		/// </summary>
		public void RiseMakingColumnVisible(int columnIndex)
		{
			raiseEvent(MakingColumnVisible, _columns[columnIndex]);
		}

		/// <summary>
		/// notifyListeners false lets a caller toggle the state without raising
		/// RowCollapsedStateChanged.
		/// </summary>
		void IVirtualTable.ChangeRowCollapsedState(int rowIndex, bool notifyListeners)
		{
			var row = _flatRowsList[rowIndex];
			row.ChangeRowCollapsedState();

			// Notify the view of the visual change.
			if (notifyListeners)
				raiseEvent(RowCollapsedStateChanged, row);
		}

		#endregion

		/// <summary>
		/// Only raises the event; changeParentRow pairs it with EndUpdateStructure in try/finally
		/// so the finish event follows even when a move throws.
		/// </summary>
		public void BeginUpdateStructure()
		{
			StructureUpdateStarted.InvokeEventHandler(this, EventArgs.Empty);
		}

		public void EndUpdateStructure()
		{
			StructureUpdateFinished.InvokeEventHandler(this, EventArgs.Empty);
		}

		public void UpdateSyntheticStrategyColor()
		{
			// A non-synthetic specification gives Color.Empty; HeaderColorChanged fires only when
			// the computed colour differs from the current one.
			Color color = _symbolSpecification.IsSyntheticStrategy ? _orderGraphics.GetSyntheticStrategyColor(_symbolSpecification.FullSymbol) : Color.Empty;

			if (color != HeaderColor)
			{
				HeaderColor = color;

				HeaderColorChanged.InvokeEventHandler(this, EventArgs.Empty);
			}
		}


		#region IVirtualTableCellOwner Implementation

		IConditionImageProvider IVirtualTableCellOwner.ConditionImageProvider
		{
			[DebuggerStepThrough]
			get => _conditionImageProvider;
		}
		bool IVirtualTableCellOwner.AreIndicatorParametersShown
		{
			[DebuggerStepThrough]
			get => _areIndicatorParametersShown;
		}

		#endregion

		#region ICellSleepingSource Implementation

		/// <summary>
		/// Enumerates row indices with which ICellSleepingStateSetter could work.
		/// </summary>
		public IEnumerable<int> GetRowsIndices()
		{
			// Indices run from 0 to count - 1 over the flat row list; the list is built eagerly,
			// so later row changes do not alter a returned enumeration.
			return getIndices(_flatRowsList.Count);
		}

		/// <summary>
		/// Enumerates column indices with which ICellSleepingStateSetter could work.
		/// </summary>
		public IEnumerable<int> GetColumnsIndices()
		{
			return getIndices(_columns.Count);
		}

		/// <summary>
		/// Row index first, then column index; the same cell objects serve as the subscribable
		/// items the sleeping-state manager works with.
		/// </summary>
		public ISubscribable GetCell(int rowIndex, int columnIndex)
		{
			return _flatRowsList[rowIndex][columnIndex];
		}

		/// <summary>
		/// Each cell subscribes in the collection's order; an empty collection does nothing.
		/// </summary>
		public void SubscribeCells(ICollection<ISubscribable> cells)
		{
			foreach (ISubscribable cell in cells)
			{
				cell.Subscribe();
			}
		}

		public void UnsubscribeCells(ICollection<ISubscribable> cells)
		{
			foreach (ISubscribable cell in cells)
			{
				cell.Unsubscribe();
			}
		}

		#endregion

		#region Additional Methods

		public int RowsCount => _flatRowsList.Count;
		public int ColumnsCount => _columns.Count;

		private bool hasEnablementsForStudyOrConditionAlerts(bool toCheckStudyAlertEnablements)
		{
			// Precedence groups this as (flag && StudyAlerts) || (!flag && ConditionAlerts): true
			// checks study alerts, false checks condition alerts.
			return toCheckStudyAlertEnablements && _alertEnablements.Contains(AlertEnablements.StudyAlerts)
				|| !toCheckStudyAlertEnablements && _alertEnablements.Contains(AlertEnablements.ConditionAlerts);
		}

		/// <summary>
		/// Walks each column's cells, so every cell in the grid refreshes its subscription before
		/// it is invalidated for the new specification.
		/// </summary>
		private void invalidateAllCells()
		{
			foreach (IVirtualTableColumnUI column in _columns)
			{
				foreach (VirtualTableCell cell in (IVirtualTableColumn)column)
				{
					cell.UpdateSubscription();
					cell.Invalidate();
				}
			}
		}

		/// <summary>
		/// The column is appended before its cells are built, and each row gains one cell at its
		/// end, so a row's cell count keeps matching the column count and the new cell sits at the
		/// column's index.
		/// </summary>
		private void addColumn(IVirtualTableColumnUI column)
		{
			// Store new column in collection.
			_columns.Add(column);

			// Add cell for each row considering new column.
			for (int rowIndex = 0; rowIndex < _flatRowsList.Count; rowIndex++)
			{
				var cell = new VirtualTableCell(_flatRowsList[rowIndex], column, this);
				_flatRowsList[rowIndex].Add(cell);
			}
		}

		private void raiseEvent<T>(EventHandler<DataEventArgs<T>> eventToRaise, T args)
		{
			eventToRaise.InvokeEventHandler(this, new DataEventArgs<T>(args));
		}

		/// <summary>
		/// Removes in place any row whose parent is also in the list, advancing i only when nothing
		/// was removed. Example: P, C (child of P), Q become P, Q.
		/// </summary>
		private static void removeChildRowsFromCollection(IList<IVirtualTableRowUI> rows)
		{
			int i = 0;
			while (i < rows.Count)
			{
				if (rows.Contains(rows[i].ParentRow))
					rows.RemoveAt(i);
				else
					i++;
			}
		}

		// Attach specified rows to specified parent row at given position.
		private void changeParentRow(IEnumerable<IVirtualTableRowUI> rows, VirtualTableRow newParentRow, int newFirstNodeIndex)
		{
			BeginUpdateStructure();
			try
			{
				// 1. Remove old.
				foreach (IVirtualTableRowUI row in rows)
				{
					// Step one detaches each row. When a row stays under the same parent and sat
					// before the target, the target shifts down by one: siblings A, B, C, D with A
					// moved to index 3 give target 2, and inserting A into B, C, D at 2 puts it
					// before D.
					VirtualTableRow prevParentRow = row.ParentRow == null ? null : _flatRowsList[row.ParentRow.Index];

					IList<IVirtualTableRowUI> prevOwningCol =
						prevParentRow == null ? _rootRows : prevParentRow.ChildRows;
					int rowIndex = prevOwningCol.IndexOf(row);

					if (newParentRow == prevParentRow && rowIndex < newFirstNodeIndex)
						newFirstNodeIndex--;

					prevOwningCol.Remove(row);

					raiseEvent(RowRemoved, row);
				}

				// 2. Insert new.
				foreach (VirtualTableRow row in rows)
				{
					// Rows go in at consecutive positions from the adjusted target, in the order
					// given.
					row.ParentRow = newParentRow;
					IList<IVirtualTableRowUI> owningCol = newParentRow == null ? _rootRows : newParentRow.ChildRows;
					owningCol.Insert(newFirstNodeIndex, row);

					// Change owner of children and vice versa.
					List<IVirtualTableRowUI> rowUIList = new List<IVirtualTableRowUI>(row.ChildRows);

					// On MoveUp case they don't change parents and are already children of new parent.
					if (newParentRow != null)
						row.ChildRows.Clear();

					// Under a new parent row, the moved row's own children are lifted out and
					// inserted as siblings right after it, keeping two levels; moved to the root,
					// the children stay attached and only RowMoved events with positions 0, 1, and
					// so on are raised.
					raiseEvent(RowAdded, new KeyValuePair<IVirtualTableRowUI, int>(row, newFirstNodeIndex));

					// Advanced so the next moved row, or a lifted child, lands after this one.
					newFirstNodeIndex++;

					int groupIndex = 0;
					foreach (IVirtualTableRowUI rowUI in rowUIList)
					{
						if (newParentRow == null)
						{
							raiseEvent(RowMoved, new KeyValuePair<IVirtualTableRowUI, int>(rowUI, groupIndex));
							groupIndex++;
						}
						else
						{
							((VirtualTableRow)rowUI).ParentRow = newParentRow;
							newParentRow.ChildRows.Insert(newFirstNodeIndex, rowUI);

							raiseEvent(RowMoved, new KeyValuePair<IVirtualTableRowUI, int>(rowUI, newFirstNodeIndex));

							newFirstNodeIndex++;
						}
					}
				}
			}
			finally
			{
				EndUpdateStructure();
			}
		}

		/// <summary>
		/// Returns a new list of 0 to count - 1; a count of 0 gives an empty list.
		/// </summary>
		private static IEnumerable<int> getIndices(int count)
		{
			var list = new List<int>(count);
			for (int i = 0; i < count; i++)
				list.Add(i);
			return list;
		}

		#endregion
	}
}
