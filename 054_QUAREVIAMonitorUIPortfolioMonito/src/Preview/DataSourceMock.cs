/*
 * Keeps three stores aligned by index: column i of _columns is data column i of the table, and row
 * j of _rows is data row j. AddRow and AddColumn grow a list and the table together and fill each
 * new slot with an empty CellMock, so rows may be added before or after columns. GetOrCreateCell
 * then swaps in cells of the wanted kind, and the lookups turn a row or column object into indexes
 * with IndexOf. The visual parameter members walk the same table to find cells by column or by
 * context.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.UI.AccessoriesContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.Filters;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Preview.Cells;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Preview
{
    /// <summary>
    /// The sample data of the preferences preview: fixed rows and columns whose cells the preview
    /// fills. As in the monitor's own data source, the data table the grid binds to has a column
    /// per monitor column and holds the cell objects. It has no filters, alerts or conditions.
    /// </summary>
    internal sealed class DataSourceMock : IPortfolioMonitorDataSource, IMonitorDataSource
    {
        /// <summary>
        /// Every index lookup below depends on this alignment, so the lists and the table must
        /// change only together, through AddRow and AddColumn.
        /// </summary>
        private readonly DataTable _dataTable = new DataTable();
        private readonly List<IPortfolioMonitorColumn> _columns = new List<IPortfolioMonitorColumn>();
        private readonly List<IPortfolioMonitorRow> _rows = new List<IPortfolioMonitorRow>();
        /// <summary>
        /// One object answers both ModifyOrderDragDropInfo and PlaceOrderDragDropInfo.
        /// </summary>
        private readonly TradingDragDropInfoMock _dragDropInfo = new TradingDragDropInfoMock();
        /// <summary>
        /// Remembered so columns added later start with the current setting rather than false.
        /// </summary>
        private bool _areIndicatorParametersShown;

        /// <summary>
        /// Gets or sets whether indicator columns show their study parameters in their captions.
        /// </summary>
        public bool AreIndicatorParametersShown
        {
            get
            {
                return _areIndicatorParametersShown;
            }
            set
            {
                _areIndicatorParametersShown = value;
                // OfType skips any column that isn't a ColumnMock.
                foreach (var column in _columns.OfType<ColumnMock>())
                {
                    column.AreIndicatorParametersShown = value;
                }
            }
        }

        /// <summary>
        /// Creates a sample row; it joins the data only through <see cref="AddRow"/>.
        /// </summary>
        public IPortfolioMonitorRow CreateRow(SymbolSpecification symbolSpecification, PriceDisplayHint priceDisplayHint, IList<IPortfolioMonitorRow> childRows, bool isCollapsed)
        {
            return new RowMock(symbolSpecification, priceDisplayHint, childRows, isCollapsed);
        }

        /// <summary>
        /// Appends the row; its cells start empty.
        /// </summary>
        public void AddRow(IPortfolioMonitorRow row)
        {
            // List and table grow together, so the new row's list index equals its table index.
            _rows.Add(row);
            var dataRow = _dataTable.NewRow();
            // One empty cell per existing column: with 2 columns it fills items 0 and 1, and with
            // none the row stays empty until AddColumn fills it.
            for (var i = 0; i < _columns.Count; i++)
            {
                dataRow[i] = new CellMock();
            }
            _dataTable.Rows.Add(dataRow);
        }

        /// <summary>
        /// Appends a column with the caption and type; every row gets an empty cell in it.
        /// </summary>
        public void AddColumn(string caption, ColumnType columnType, IMonitorVisualParametersContext context = null)
        {
            // The new column takes the current indicator-parameters setting, so a switch made
            // before columns exist still applies.
            var column = new ColumnMock(caption, columnType, context) { AreIndicatorParametersShown = _areIndicatorParametersShown };
            _columns.Add(column);
            // The data column is named by UniqueName and typed as the cell interface, so any cell
            // kind fits; if two columns give the same UniqueName, Columns.Add throws a
            // DuplicateNameException.
            _dataTable.Columns.Add(new DataColumn(column.UniqueName, typeof(IPortfolioMonitorCell)));
            foreach (DataRow dataRow in _dataTable.Rows)
            {
                // The new column is the last, so with 3 columns this writes item 2 of every
                // existing row.
                dataRow[_dataTable.Columns.Count - 1] = new CellMock();
            }
        }

        /// <summary>
        /// Returns the cell at the place when it is of the kind asked for, else puts a new cell of
        /// that kind there.
        /// </summary>
        public T GetOrCreateCell<T>(int rowIndex, int columnIndex) where T : CellMock, new()
        {
            // The as-cast gives null for an unrelated cell, and the exact type check also rejects
            // subclasses: asking for CellMock where a PriceCellMock stands replaces it with a
            // plain CellMock, losing its text and colours.
            var cell = _dataTable.Rows[rowIndex][columnIndex] as T;
            if (cell == null || cell.GetType() != typeof(T))
            {
                cell = new T();
                _dataTable.Rows[rowIndex][columnIndex] = cell;
            }
            return cell;
        }

        #region IPortfolioMonitorDataSource members

        public DataTable DataTable
        {
            get { return _dataTable; }
        }

        public ReadOnlyCollection<IPortfolioMonitorColumn> Columns
        {
            // AsReadOnly wraps the live list, so a collection taken earlier also sees columns
            // added later.
            get { return _columns.AsReadOnly(); }
        }

        public ReadOnlyCollection<IPortfolioMonitorRow> Rows
        {
            get { return _rows.AsReadOnly(); }
        }

        /// <summary>
        /// No filters exist, so every filter id gives an empty list.
        /// </summary>
        public IList<string> GetFilteredInstruments(Guid filterId)
        {
            return new List<string>();
        }

        /// <summary>
        /// With no filters, the filtered and unfiltered views are the same live row list.
        /// </summary>
        public IEnumerable<IPortfolioMonitorRow> FilteredRows
        {
            get { return _rows; }
        }

        public IEnumerable<IPortfolioMonitorRow> UnfilteredRows
        {
            get { return _rows; }
        }

        /// <summary>
        /// A new empty list on each call, so anything a caller adds to it is lost.
        /// </summary>
        public IList<IFilterData> FiltersData
        {
            get { return new List<IFilterData>(); }
        }

        public bool HasActiveFilters
        {
            get { return false; }
        }

        public IPortfolioMonitorCell GetCell(IPortfolioMonitorColumn column, IPortfolioMonitorRow row)
        {
            // A row or column that isn't in the lists gives null here instead of an exception.
            var rowIndex = _rows.IndexOf(row);
            var columnIndex = _columns.IndexOf(column);
            return rowIndex < 0 || columnIndex < 0 ? null : GetCell(rowIndex, columnIndex);
        }

        public IPortfolioMonitorCell GetCell(int rowIndex, int columnIndex)
        {
            // No range check: bad indexes throw from the DataTable, and a slot holding something
            // other than a cell yields null.
            return _dataTable.Rows[rowIndex][columnIndex] as IPortfolioMonitorCell;
        }

        public PriceDisplayHint? GetCellPriceDisplayHint(IPortfolioMonitorColumn column, IPortfolioMonitorRow row)
        {
            // Every cell of a row takes the row's hint; the column is ignored.
            return row == null ? (PriceDisplayHint?)null : row.PriceDisplayHint;
        }

        public IList<IPortfolioMonitorRow> CollectRowsWithActiveConditions(bool forRowsMatchedFilters, IPortfolioMonitorColumn column)
        {
            return new List<IPortfolioMonitorRow>();
        }

        public IList<Pair<string, int>> CollectOutputActiveConditionsCount(IPortfolioMonitorColumn column)
        {
            return new List<Pair<string, int>>();
        }

        public bool ContainsStudies
        {
            get { return false; }
        }

        public bool ContainsCharts
        {
            get { return false; }
        }

        public bool ContainsIndicatorColumns
        {
            // Unlike ContainsStudies and ContainsCharts, this answer follows the added columns: it
            // turns true once one column matches the indicator filter.
            get { return _columns.Any(column => column.Match(ColumnTypeFilter.IndicatorColumnFilter)); }
        }

        public bool IsDataInRequest
        {
            get { return false; }
        }

        public bool HasPriceAlertEnablements
        {
            get { return false; }
        }

        public bool ContainsIndicatorForAlert(ChartId chartId, bool toCheckOutputs)
        {
            return false;
        }

        public bool ContainsIndicatorForAlert(StudyIndicatorKey indicatorKey, bool toCheckOutputs)
        {
            return false;
        }

        public bool ContainsIndicatorForAlert(IPortfolioMonitorRow row, bool toCheckOutputs)
        {
            return false;
        }

        public bool ContainsIndicatorForAlert(IPortfolioMonitorColumn column, bool toCheckOutputs)
        {
            return false;
        }

        public bool ContainsOutputForAlert(IPortfolioMonitorCell cell, IPortfolioMonitorColumn column)
        {
            return false;
        }

        public bool ContainsConditionsForAlert(IPortfolioMonitorColumn column)
        {
            return false;
        }

        public bool ContainsConditionsForAlert(IPortfolioMonitorCell cell, IPortfolioMonitorColumn column)
        {
            return false;
        }

        public IEnumerable<IPortfolioMonitorColumn> GetColumns(ColumnTypeFilter columnTypeFilter)
        {
            // Deferred: the filter runs when the result is enumerated, against the columns present
            // at that time.
            return _columns.Where(column => column.Match(columnTypeFilter));
        }

        public ITradingDragDropInfo ModifyOrderDragDropInfo
        {
            get { return _dragDropInfo; }
        }

        public ITradingDragDropInfo PlaceOrderDragDropInfo
        {
            get { return _dragDropInfo; }
        }

        public bool GetDetailedDomButtonState(IPortfolioMonitorCell cell)
        {
            return false;
        }

        public DomCompressionMode GetDomCompressionMode(IPortfolioMonitorCell cell)
        {
            return default(DomCompressionMode);
        }

        #endregion

        #region IMonitorDataSource members

        public IEnumerable<IVisualParametersContextProvider> GetColumns()
        {
            // Columns that aren't context providers are left out.
            return _columns.OfType<IVisualParametersContextProvider>();
        }

        public IEnumerable<IVisualParametersContextProvider> GetRows()
        {
            // The row list is returned as providers directly, without copying.
            return _rows;
        }

        public IEnumerable<IVisualParametersContextProvider> GetCells()
        {
            return allCells().OfType<IVisualParametersContextProvider>();
        }

        public IVisualParametersContextProvider GetColumn(IVisualParametersContext context)
        {
            // A null context never matches, even when a column's context is also null; otherwise
            // the first column whose Context is the same reference wins.
            return GetColumns().FirstOrDefault(provider => provider.Context != null && provider.Context == context);
        }

        public DataType GetDataType(IVisualParametersContext context)
        {
            var column = GetColumn(context) as IPortfolioMonitorColumn;
            // A context with no matching column falls back to String.
            return column == null ? DataType.String : column.DataType;
        }

        public IVisualParametersContextProvider GetRow(IVisualParametersContext context)
        {
            return _rows.FirstOrDefault(row => row.Context != null && row.Context == context);
        }

        public IVisualParametersContextProvider GetCell(IVisualParametersContext context)
        {
            // Scans every cell of the table, row by row, on each call.
            return GetCells().FirstOrDefault(cell => cell.Context != null && cell.Context == context);
        }

        public IEnumerable<IVisualParametersContextProvider> GetChildRows(IVisualParametersContext context)
        {
            var row = GetRow(context) as IPortfolioMonitorRow;
            // RowMock rows have a null Context and so never match here, which makes this an empty
            // sequence for them.
            return row == null ? Enumerable.Empty<IVisualParametersContextProvider>() : row.ChildRows;
        }

        public IEnumerable<INumericCell<T>> GetNumericCells<T>(IVisualParametersContextProvider provider) where T : struct
        {
            // Only cells of the provider's column that implement INumericCell<T> are kept; with T
            // as double, NumericCellMock cells qualify and plain cells are skipped.
            return columnCells(provider).OfType<INumericCell<T>>();
        }

        public IEnumerable<IVisualParametersCell> GetCells(IVisualParametersContextProvider provider)
        {
            return columnCells(provider).OfType<IVisualParametersCell>();
        }

        public IEnumerable<IList<IVisualParametersCell>> GetCellGroups(IVisualParametersContextProvider provider)
        {
            // All cells of the column form one group.
            return new List<IList<IVisualParametersCell>> { GetCells(provider).ToList() };
        }

        #endregion

        private IEnumerable<object> allCells()
        {
            // Flattens the table row by row; ItemArray copies each row's values into a new array.
            return _dataTable.Rows.Cast<DataRow>().SelectMany(dataRow => dataRow.ItemArray);
        }

        private IEnumerable<object> columnCells(IVisualParametersContextProvider provider)
        {
            // A provider that isn't one of the listed columns, such as a row or a cell, gets no
            // cells.
            var columnIndex = _columns.IndexOf(provider as IPortfolioMonitorColumn);
            return columnIndex < 0
                ? Enumerable.Empty<object>()
                : _dataTable.Rows.Cast<DataRow>().Select(dataRow => dataRow[columnIndex]);
        }
    }
}
