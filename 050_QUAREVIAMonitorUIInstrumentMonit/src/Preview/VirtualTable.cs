/*
 * Serves as an in-memory table for a preview of the instrument monitor view, filling rows,
 * columns, cells, a thermometer quote and a symbol specification with generated or random values.
 * Rows sit in one flat list, and cells are addressed by column and then row through getCell. Each
 * new row gets one cell per current column, and after any column change adjustRowsToColumns passes
 * the column list to every row. Mutating methods change the lists first and then raise events.
 * Row-removal, column and visibility events go through raiseEvent, which wraps them in
 * StructureUpdateStarted and StructureUpdateFinished. The Invalidate methods pick their targets
 * from one static Random.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using Random = System.Random;
using QUAREVIA.Monitor.Domain.Data;
using Interop = QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Thermometer;

namespace QUAREVIA.Monitor.UI.InstrumentMonitor.Preview
{
    internal sealed class VirtualTable : IVirtualTableUI
    {
        /// <summary>
        /// Placeholder {0} takes the row index, and {1} takes a random number for row captions or
        /// the word "Modified" for cell captions.
        /// </summary>
        private const string ROW_SHORT_CAPTION_FORMAT = "Short caption of row {0} ({1})";
        private const string SYMBOL = "CLE";

        /// <summary>
        /// Holds roots and children in one flat list in insertion order, so a root added by
        /// AddRootWithChildRows is followed directly by its children; a row's position here is the
        /// row index used by getCell and InvalidateCells.
        /// </summary>
        private readonly List<IVirtualTableRowUI> _flatRowsList = new List<IVirtualTableRowUI>();
        private readonly List<IVirtualTableColumnUI> _columns = new List<IVirtualTableColumnUI>();
        /// <summary>
        /// Static, so every table instance draws from the same generator.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// Starts resolved with a session open time of zero; only InvalidateSymbolSpecification
        /// replaces it later.
        /// </summary>
        private SymbolSpecification _symbolSpecification = SymbolSpecification.CreateInState(SYMBOL,
          ResolveState.Resolved, null, null, 0, false);

        /// <summary>
        /// Defaults to true; the public setter also pushes each new value down to every row.
        /// </summary>
        private bool _areIndicatorParametersShown = true;
        private ThermometerQuote _thermometerQuote;

        #region Events Interfaces Implentation

        public event EventHandler<EventArgs> StructureUpdateStarted;

        public event EventHandler<EventArgs> StructureUpdateFinished;

        public event EventHandler<DataEventArgs<IVirtualTableRowUI>> RowVisibleStateChanged;

        public event EventHandler<DataEventArgs<KeyValuePair<IVirtualTableRowUI, int>>> RowAdded;

        public event EventHandler<DataEventArgs<IVirtualTableRowUI>> RowRemoved;

        public event EventHandler<DataEventArgs<IVirtualTableColumnUI>> ColumnAdded;

        public event EventHandler<DataEventArgs<IVirtualTableColumnUI>> ColumnRemoved;

        public event EventHandler<EventArgs> CellsChanged;

        public event EventHandler<DataEventArgs<IVirtualTableColumnUI>> MakingColumnVisible;

        public event EventHandler<DataEventArgs<KeyValuePair<IVirtualTableRowUI, int>>> RowMoved;

        public event EventHandler<DataEventArgs<IVirtualTableRowUI>> RowCollapsedStateChanged;

        public event EventHandler<EventArgs> ColumnsMetadataChanged;

        public event EventHandler<EventArgs> RowsMetadataChanged;

        public event EventHandler<EventArgs> HeaderColorChanged;

        public event EventHandler<EventArgs> ThermometerQuoteChanged;

        public event EventHandler<EventArgs> SymbolSpecificationChanged;

        #endregion

        #region Data Interface Implementation

        IEnumerable<IVirtualTableRowUI> IVirtualTableUI.FlatRowsList
        {
            // AsReadOnly wraps the live list without copying it, so callers see later adds and
            // removes but cannot change the list themselves.
            get { return _flatRowsList.AsReadOnly(); }
        }

        public int RowsCount
        {
            get { return _flatRowsList.Count; }
        }

        IEnumerable<IVirtualTableColumnUI> IVirtualTableUI.Columns
        {
            get { return _columns.AsReadOnly(); }
        }

        public SymbolSpecification SymbolSpecification
        {
            get { return _symbolSpecification; }

            set
            {
                // Static Equals also handles nulls; assigning an equal value raises no
                // SymbolSpecificationChanged event.
                if (!Equals(_symbolSpecification, value))
                {
                    _symbolSpecification = value;
                    OnSymbolSpecificationChanged();
                }
            }
        }

        bool IVirtualTableUI.HasPriceAlertEnablements { get { return true; } }

        public Color HeaderColor
        {
            get { return Color.Empty; }
        }

        /// <summary>
        /// All three overloads ignore their arguments and return true, so every column, row and
        /// cell reports an alert indicator.
        /// </summary>
        bool IVirtualTableUI.ContainsIndicatorForAlert(IVirtualTableColumnUI column, bool toCheckOutputs)
        {
            return true;
        }

        bool IVirtualTableUI.ContainsIndicatorForAlert(IVirtualTableRowUI rowUI, bool toCheckOutputs)
        {
            return true;
        }

        bool IVirtualTableUI.ContainsIndicatorForAlert(IVirtualTableCellUI cell, bool toCheckOutputs)
        {
            return true;
        }

        public int ColumnsCount
        {
            get { return _columns.Count; }
        }

        IVirtualTableCellUI IVirtualTableUI.GetCell(int col, int row)
        {
            return getCell(col, row);
        }

        IVirtualTableCellUI IVirtualTableUI.GetCell(IVirtualTableColumnUI col, IVirtualTableRowUI row)
        {
            // An object not in the table gives -1 here, and getCell returns null for any negative
            // index.
            var colIndex = _columns.IndexOf(col);
            var rowIndex = _flatRowsList.IndexOf(row);
            return getCell(colIndex, rowIndex);
        }

        public bool CanConditionBeAdded(IVirtualTableRowUI row)
        {
            return true;
        }

        public bool IsCustomObject(IVirtualTableRowUI row)
        {
            return false;
        }

        public bool CanConditionBeAdded(IVirtualTableCellUI cell)
        {
            return true;
        }

        public bool CanStudyBeAdded(IVirtualTableRowUI row)
        {
            return true;
        }

        public bool CanStudiesBeModified
        {
            // Becomes true as soon as the table holds at least one row.
            get { return _flatRowsList.Count > 0; }
        }

        public ThermometerQuote ThermometerQuote
        {
            get { return _thermometerQuote; }

            set
            {
                if (!Equals(_thermometerQuote, value))
                {
                    _thermometerQuote = value;
                    OnThermometerQuoteChanged();
                }
            }
        }

        bool IVirtualTableUI.CanRowsBeMoved(RowsDragDropInfo dragInfo)
        {
            // Row drag and drop is always refused, whatever dragInfo holds.
            return false;
        }

        bool IVirtualTableUI.CheckCellStudyCompatibility(IVirtualTableCellUI cell)
        {
            return true;
        }

        public bool AreIndicatorParametersShown
        {
            get { return _areIndicatorParametersShown; }

            set
            {
                // Unlike the other setters, this one has no equality check, so it always updates
                // every row and raises RowsMetadataChanged; the foreach cast requires every row to
                // be a VirtualTableRow.
                _areIndicatorParametersShown = value;
                foreach (VirtualTableRow row in _flatRowsList)
                    row.AreIndicatorParametersShown = value;
                OnRowsMetadataChanged();
            }
        }

        public VirtualTableColumn GetColumn(int? index)
        {
            // A null, negative or past-the-end index yields null instead of throwing; the stored
            // column must be a VirtualTableColumn for the cast to succeed.
            return index == null || index < 0 || index >= _columns.Count
                     ? null
                     : (VirtualTableColumn)_columns[index.Value];
        }

        public VirtualTableRow GetRow(int? index)
        {
            return index == null || index < 0 || index >= _flatRowsList.Count
                     ? null
                     : (VirtualTableRow)_flatRowsList[index.Value];
        }

        public int GetIndex(IVirtualTableRowUI vRow)
        {
            return _flatRowsList.IndexOf(vRow);
        }

        public int GetIndex(IVirtualTableColumnUI vColumn)
        {
            return _columns.IndexOf(vColumn);
        }

        public void SetRowVisibleState(IVirtualTableRowUI row, bool isVisible)
        {
            // Returns early without an event when the state is already the requested one; rows
            // that are not VirtualTableRow are skipped silently.
            if (row.IsVisible == isVisible)
                return;

            var tableRow = row as VirtualTableRow;
            if (tableRow != null)
            {
                tableRow.IsVisible = isVisible;
                // Goes through raiseEvent, so even this single change is wrapped in a structure
                // update pair.
                raiseEvent(RowVisibleStateChanged, new[] { row });
            }
        }
        #endregion

        #region Test Stuff

        public void BeginUpdateStructure()
        {
            EventsHelper.InvokeEventHandler(StructureUpdateStarted, this, EventArgs.Empty);
        }

        public void EndUpdateStructure()
        {
            EventsHelper.InvokeEventHandler(StructureUpdateFinished, this, EventArgs.Empty);
        }

        public void OnRowsAdded(IEnumerable<IVirtualTableRowUI> rows)
        {
            // Unlike the removal events, RowAdded is not wrapped in a structure update, and every
            // row is reported with index -1 instead of its list position.
            foreach (var row in rows)
                EventsHelper.InvokeEventHandler(RowAdded, this,
                                                new DataEventArgs<KeyValuePair<IVirtualTableRowUI, int>>(
                      new KeyValuePair<IVirtualTableRowUI, int>(row, -1)));
        }

        public void OnRowsRemoved(IEnumerable<IVirtualTableRowUI> rows)
        {
            raiseEvent(RowRemoved, rows);
        }

        public void OnColumnsAdded(IEnumerable<IVirtualTableColumnUI> columns)
        {
            raiseEvent(ColumnAdded, columns);
        }

        public void OnColumnsRemoved(IEnumerable<IVirtualTableColumnUI> columns)
        {
            raiseEvent(ColumnRemoved, columns);
        }

        public void OnCellsChanged()
        {
            CellsChanged.SafeInvoke(this, EventArgs.Empty);
        }

        public void OnThermometerQuoteChanged()
        {
            ThermometerQuoteChanged.SafeInvoke(this, EventArgs.Empty);
        }

        public void OnRowsMetadataChanged()
        {
            RowsMetadataChanged.SafeInvoke(this, EventArgs.Empty);
        }

        public void OnSymbolSpecificationChanged()
        {
            SymbolSpecificationChanged.SafeInvoke(this, EventArgs.Empty);
        }

        public List<IVirtualTableColumnUI> AddColumns(int columnsCount)
        {
            // Caption numbers continue from the existing count: with 3 columns present, adding 2
            // produces Col3 and Col4.
            var newColumns = new List<IVirtualTableColumnUI>(columnsCount);
            for (var i = 0; i < columnsCount; i++)
            {
                var column = new VirtualTableColumn(this)
                {
                    ShortCaption = string.Format("Col{0}", _columns.Count + i),
                    LongCaption = string.Format("Column {0}", _columns.Count + i)
                };
                // The importer column name is the same as the short caption.
                column.Metadata[MetadataProperties.ImporterColumnName] = column.ShortCaption;
                newColumns.Add(column);
            }

            // Columns are appended and rows are adjusted before ColumnAdded fires, so handlers
            // already see matching cells.
            _columns.AddRange(newColumns);
            adjustRowsToColumns();

            OnColumnsAdded(newColumns.AsReadOnly());
            return newColumns;
        }

        public void ClearColumns()
        {
            // Copies the columns before clearing so the removal event can still report them.
            var prev = new List<IVirtualTableColumnUI>(_columns);
            _columns.Clear();
            adjustRowsToColumns();
            OnColumnsRemoved(prev.AsReadOnly());
        }

        public void RemoveColumns(IEnumerable<IVirtualTableColumnUI> vColumns)
        {
            // Columns that are not in the table are skipped, and no callback runs before each
            // removal.
            var removedColumns = removeTableObjects(_columns, vColumns, null);
            adjustRowsToColumns();
            OnColumnsRemoved(removedColumns.AsReadOnly());
        }

        public List<IVirtualTableRowUI> AddRootWithChildRows(int childRowCount, bool collapsed)
        {
            // Capacity covers the root plus its children.
            var newRows = new List<IVirtualTableRowUI>(childRowCount + 1);

            var rootRow = addRootRow();
            rootRow.IsCollapsed = collapsed;
            newRows.Add(rootRow);

            // Children are appended right after the root, so on an empty table childRowCount 2
            // places the root at index 0 and its children at 1 and 2.
            for (var i = 0; i < childRowCount; i++)
                newRows.Add(addChildRow(rootRow));

            OnRowsAdded(newRows.AsReadOnly());
            return newRows;
        }

        public void ClearRows()
        {
            // Unlike RemoveRows, this does not detach parents or children; it only empties the
            // list and reports the previous rows.
            var prev = new List<IVirtualTableRowUI>(_flatRowsList);
            _flatRowsList.Clear();
            OnRowsRemoved(prev.AsReadOnly());
        }

        public void RemoveRows(IEnumerable<IVirtualTableRowUI> vRows)
        {
            // Runs while the row is still in the list: MoveChildsToParent is called and ParentRow
            // is cleared before the row is taken out.
            Action<IVirtualTableRowUI> actionBeforeRowRemove = rowUI =>
            {
                var row = rowUI as VirtualTableRow;
                if (row != null)
                {
                    row.MoveChildsToParent();
                    row.ParentRow = null;
                }
            };

            var removedRows = removeTableObjects(_flatRowsList, vRows, actionBeforeRowRemove);
            OnRowsRemoved(removedRows.AsReadOnly());
        }

        public int InvalidateCells(int cellCount)
        {
            // Zero or negative requests and tables with no rows or no columns change nothing and
            // return 0.
            if (cellCount <= 0)
                return 0;

            var combinationCount = _columns.Count * _flatRowsList.Count;
            if (combinationCount == 0)
                return 0;
			// Caps the request at the number of cells: 3 columns by 4 rows gives 12, so a request
			// of 20 becomes 12.
			cellCount = Math.Min(combinationCount, cellCount);

			// initialize & fill combination array
			var combinationArr = new List<int>(combinationCount);
			// Holds every flat cell index from 0 to combinationCount - 1; drawn entries are
			// removed, so no cell is picked twice.
			for (var i = 0; i < combinationCount; ++i)
				combinationArr.Add(i);

			// remove cell indices from combination array at random
			var actualCount = 0;
            for (var i = 0; i < cellCount; ++i)
            {
                // Picks a random remaining position and removes it, which samples without
                // replacement.
                var candidateIdx = _random.Next(0, combinationArr.Count);
                var candidateVal = combinationArr[candidateIdx];
                combinationArr.RemoveAt(candidateIdx);

                // Decodes the row-major flat index: with 3 columns, 7 maps to row 2 and column 1.
                var rowIndex = candidateVal / _columns.Count;
                var colIndex = candidateVal % _columns.Count;

                var cell = getCell(colIndex, rowIndex);
                // Skipped cells are not counted, so the result can be smaller than the capped
                // request.
                if (cell == null)
                    continue;
                var row = cell.Row as VirtualTableRow;
                if (row == null)
                    continue;

                // Condition (child) rows get a condition; other rows get a study curve output, and
                // the flag is true only for a collapsed root that has children.
                if (row.IsCondition)
                    cell.GenerateCondition();
                else
                    cell.GenerateStudyCurveOutput(row.ParentRow == null && row.HasChildren && row.IsCollapsed);
				cell.IsDirty = true;
                ++actualCount;
            }

            // Runs after all cells are changed so each row recomputes its active condition cells
            // once; the cast requires every row to be a VirtualTableRow.
            foreach (var row in _flatRowsList)
                ((VirtualTableRow)row).UpdateActiveConditionCells();

            OnCellsChanged();
            // Returns how many cells were actually regenerated.
            return actualCount;
        }

        public void InvalidateThermometer()
        {
            // Overwrites the quote's values in place; the event is raised here because the
            // ThermometerQuote setter is bypassed.
            changeThermometerQuote();
            OnThermometerQuoteChanged();
        }

        public void InvalidateRowHeaders()
        {
            // With no rows there is nothing to pick, so no event is raised.
            if (_flatRowsList.Count == 0)
                return;

            var randomIndex = _random.Next(0, _flatRowsList.Count);
            // Regenerates captions and metadata for one random row, using its current position as
            // the caption index.
            generateRowCaption((VirtualTableRow)_flatRowsList[randomIndex], randomIndex);
            OnRowsMetadataChanged();
        }

        public void InvalidateSymbolSpecification()
        {
            // About one call in a hundred changes the specification; all other calls do nothing.
            if (_random.NextDouble() < 0.01)
            {
                var sessionOpenTime = 0;
                // A delayed symbol keeps a session open time of 0; otherwise the time is drawn
                // from 1 to 59, because the upper bound of Next is exclusive.
                if (!_symbolSpecification.IsSymbolDelayed)
                    sessionOpenTime = _random.Next(1, 60);

                // Assigns through the property so that SymbolSpecificationChanged fires when the
                // new value is not equal to the old one.
                SymbolSpecification = SymbolSpecification.CreateInState(SYMBOL,
                    ResolveState.InProgress, null, null, sessionOpenTime, false);
            }
        }
        #endregion

        #region Impl.

        private void raiseEvent<T>(EventHandler<DataEventArgs<T>> eventHandler, IEnumerable<T> listOfData)
        {
            // Start and finish are raised even for an empty list, with one event per item in
            // between.
            BeginUpdateStructure();
            foreach (var data in listOfData)
                EventsHelper.InvokeEventHandler(eventHandler, this, new DataEventArgs<T>(data));
            EndUpdateStructure();
        }

        private VirtualTableCell getCell(int columnIndex, int rowIndex)
        {
            // Every out-of-range index returns null instead of throwing.
            if (columnIndex < 0 || rowIndex < 0)
                return null;

            if (rowIndex >= _flatRowsList.Count)
                return null;

            var rowUI = _flatRowsList[rowIndex];
            if (columnIndex >= _columns.Count)
                return null;

            // Returns null unless the row's Cells is an IList and the cell at that position is a
            // VirtualTableCell.
            var listCells = rowUI.Cells as IList<IVirtualTableCellUI>;
            return listCells == null ? null : listCells[columnIndex] as VirtualTableCell;
        }

        private VirtualTableRow addRootRow()
        {
            return addRow(null);
        }

        private IVirtualTableRowUI addChildRow(VirtualTableRow parentRow)
        {
            return addRow(parentRow);
        }

        private static void generateRowCaption(VirtualTableRow row, int rowIndex)
        {
            // Draws from 1 to 99; the same value is used in both the short and the long caption.
            var randomValue = _random.Next(1, 100);
            row.ParameterlessShortCaption = string.Format(ROW_SHORT_CAPTION_FORMAT, rowIndex, randomValue);
            // The shortcaption adds a parameter suffix to the parameterless caption, and the long
            // caption below does the same.
            row.ShortCaption = row.ParameterlessShortCaption + "(params)";
            row.ParameterlessLongCaption = string.Format("Long caption of row {0} ({1}) - description", rowIndex, randomValue);
            row.LongCaption = row.ParameterlessLongCaption + "(params)";
            // Replaces the whole metadata dictionary, so earlier entries on the row are discarded.
            row.Metadata = new Dictionary<MetadataProperties, string>();
            row.Metadata[MetadataProperties.CurveNameOutput] = string.Format("CurveNameForRow{0}", rowIndex);
            row.Metadata[MetadataProperties.MenuRemoveItemName] = string.Format("MenuRemoveItemNameForRow{0}", rowIndex);
            row.Metadata[MetadataProperties.RowType] = string.Format("RowTypeForRow{0}", rowIndex);
            row.Metadata[MetadataProperties.StudyOutputName] = string.Format("StudyNameForRow{0}", rowIndex);
            row.Metadata[MetadataProperties.IndicatorName] = string.Format("IndicatorNameForRow{0}", rowIndex);
            row.Metadata[MetadataProperties.IndicatorFullTitle] = string.Format("IndicatorFullTitleForRow{0}", rowIndex);
            row.UpdateActiveConditionCells();
        }

        private VirtualTableRow addRow(VirtualTableRow parentRow)
        {
            // A root row is built from the table and a child row from its parent; only child rows
            // are condition rows.
            var newVRowUI = parentRow == null ? new VirtualTableRow(this) : new VirtualTableRow(parentRow);
            newVRowUI.IsCondition = parentRow != null;
            // Uses the count before the append, which equals the new row's position at creation;
            // later removals can shift rows so captions no longer match positions.
            var rowIndex = _flatRowsList.Count;
            generateRowCaption(newVRowUI, rowIndex);

            // Adds one cell per current column, in column order.
            foreach (var cCaption in _columns)
            {
                var newCellUI = new VirtualTableCell(cCaption, newVRowUI);
                // Puts the word "Modified" in the second placeholder of the row caption format.
                newCellUI.ModifiedCellCaption = string.Format(ROW_SHORT_CAPTION_FORMAT, rowIndex, "Modified");
                newVRowUI.AddCell(newCellUI);
            }
            _flatRowsList.Add(newVRowUI);
            return newVRowUI;
        }

        private void adjustRowsToColumns()
        {
            foreach (var row in _flatRowsList)
            {
                // Rows that are not VirtualTableRow are left unchanged.
                var rUI = row as VirtualTableRow;
                if (rUI != null)
                    rUI.AdjustToColumns(_columns);
            }
        }

        private static List<TObject> removeTableObjects<TObject>(IList<TObject> vTableObjects,
          IEnumerable<TObject> objectsToRemove, Action<TObject> actionBeforeRemove)
        {
            var removedObjects = new List<TObject>();
            foreach (var t in objectsToRemove)
            {
                // Objects absent from the list are skipped, and a duplicate in objectsToRemove is
                // skipped the second time because it is already gone.
                var index = vTableObjects.IndexOf(t);
                if (index == -1)
                    continue;

                // The callback runs before RemoveAt, while the object is still in the list.
                if (actionBeforeRemove != null)
                    actionBeforeRemove(t);
                vTableObjects.RemoveAt(index);
                removedObjects.Add(t);
            }

            return removedObjects;
        }

        private void changeThermometerQuote()
        {
            // Current lies in [0, 100) and Low and High lie up to 100 below and above it, so Low
            // can be negative; for example Current 40, Low 10 and High 65.
            _thermometerQuote.Current = Math.Round(100*_random.NextDouble(), 2);
            _thermometerQuote.Low = Math.Round(_thermometerQuote.Current.Value - 100*_random.NextDouble(), 2);
            _thermometerQuote.High = Math.Round(_thermometerQuote.Current.Value + 100 * _random.NextDouble(), 2);
            // Open falls between Low and High: with Low 10 and High 65 it is 10 plus a random
            // fraction of 55, rounded to two decimals.
            _thermometerQuote.Open = _thermometerQuote.Low + Math.Round(_random.NextDouble() * (_thermometerQuote.High.Value - _thermometerQuote.Low.Value), 2);
            // Rounds to a whole number, giving a net change from -10 to 10.
            _thermometerQuote.NetChange = -10 + Math.Round(20*_random.NextDouble());
            // Fast market is on about half the time.
            _thermometerQuote.IsFastMarket = _random.NextDouble() < 0.5;
            var nextDouble = _random.NextDouble();
            // Splits one draw into four equal quarter bands, one for each tick range.
            if (nextDouble < 0.25)
                _thermometerQuote.TickRange = TickRange.Upward;
            else if (nextDouble < 0.5)
                _thermometerQuote.TickRange = TickRange.Downward;
            else if (nextDouble < 0.75)
                _thermometerQuote.TickRange = TickRange.Unchanged;
            else
                _thermometerQuote.TickRange = TickRange.Undefined;
        }

        #endregion
    }
}
