using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.Service.TradingContextManagerContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.LabelSupervisorContract.ColumnManager;
using QUAREVIA.Monitor.Model.StudyManagerSupervisorContract.LoadOptions;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Service.ComponentsContract;
using QUAREVIA.Monitor.Service.MonitorController.CellSleeping;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.Filters;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.Filters;
using PriceDisplayHintProvider = QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
	/// <summary>
	/// Provides a convenient way to work with the marker monitor data.
	/// </summary>
	internal sealed class PortfolioMonitorDataSource : IPortfolioMonitorDataSource, IDisposable, IMonitorDataSource
	{
		/// <summary>
		/// Name of the 'Symbol' column.
		/// </summary>
		public const string SYMBOL_COLUMN_NAME = "Symbol";

		/// <summary>
		/// Index of the Symbol column.
		/// </summary>
		public const int SYMBOL_COLUMN_INDEX = 0;

		/// <summary>
		/// Index of the Price column.
		/// </summary>
		public const int PRICE_COLUMN_INDEX = 1;

		/// <summary>
		/// Index of the PriceNC column.
		/// </summary>
		public const int PRICENC_COLUMN_INDEX = 2;

		private readonly DataTable _dataTable = new DataTable();
		/// <summary>
		/// Row indices written into _dataTableCache during a batch; only these rows are copied back
		/// to the DataTable by updateDataTable.
		/// </summary>
		private readonly HashSet<int> _updatedRowsIndices = new HashSet<int>();
		private readonly List<IPortfolioMonitorRow> _rows = new List<IPortfolioMonitorRow>();
		private readonly List<IPortfolioMonitorColumn> _columns = new List<IPortfolioMonitorColumn>();

		/// <summary>
		/// Non-null only between BeginUpdate and EndUpdate; while set, it holds one copied
		/// ItemArray per DataRow and takes all cell reads and writes.
		/// </summary>
		private object[][] _dataTableCache;

		private bool _containsStudies;
		private bool _containsCharts;
		private bool _containsIndicatorColumns;

		private bool _isDataInRequest;

		private AlertEnablements _alertEnablements;

		private FiltersManager _filtersManager;

		private readonly CellSleepingStateManager _cellSleepingStateManager;
		private CellComparisonManager _cellComparisonManager;

		private readonly ITradingController _tradingController;
		private bool _isDataTableRowCollectionModifying;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="cellSleepingStateManager">A manager of cell sleeping state.</param>
		/// <param name="tradingController">Trading controller.</param>
		public PortfolioMonitorDataSource( CellSleepingStateManager cellSleepingStateManager, ITradingController tradingController )
		{
			// The table always holds one more DataRow than _rows has entries, so row i of _rows
			// maps to DataRow i and the last DataRow is a trailing spare that fillEmptyCells fills
			// with column-less EmptyCells.
			_dataTable.Rows.Add( _dataTable.NewRow() );
			_cellSleepingStateManager = cellSleepingStateManager;
			ModifyOrderDragDropInfo = new TradingDragDropInfo();
			PlaceOrderDragDropInfo = new TradingDragDropInfo();
			_tradingController = tradingController;
		}

		#region Properties

		/// <summary>
		/// Gets the marker monitor data table.
		/// </summary>
		public DataTable DataTable
		{
			get
			{
				commitChangesIfNecessary();
				return _dataTable;
			}
		}

		/// <summary>
		/// Gets all the columns of the marker monitor data.
		/// </summary>
		public ReadOnlyCollection<IPortfolioMonitorColumn> Columns
		{
			get { return _columns.AsReadOnly(); }
		}

		/// <summary>
		/// Gets all the rows of the marker monitor data.
		/// </summary>
		public ReadOnlyCollection<IPortfolioMonitorRow> Rows
		{
			get { return _rows.AsReadOnly(); }
		}

		/// <summary>
		/// Gets whether the underlying <see cref="DataTable"/>'s row collection is being modified.
		/// </summary>
		public bool IsDataTableRowCollectionModifying
		{
			get { return _isDataTableRowCollectionModifying; }
		}

		/// <summary>
		/// Retrieves symbol ids for the specified filter id.
		/// </summary>
		/// <param name="filterId">The identifier of the filter.</param>
		/// <returns>Symbol ids.</returns>
		public IList<string> GetFilteredInstruments( Guid filterId )
		{
			return _filtersManager.GetFilteredInstruments( filterId );
		}

		/// <summary>
		/// Gets a particular marker monitor cell.
		/// </summary>
		/// <param name="column">The cell's column.</param>
		/// <param name="row">The cell's row.</param>
		/// <returns>The specified cell.</returns>
		public IPortfolioMonitorCell GetCell( IPortfolioMonitorColumn column, IPortfolioMonitorRow row )
		{
			return (IPortfolioMonitorCell)GetCellData( row, column );
		}

		IPortfolioMonitorCell IPortfolioMonitorDataSource.GetCell( int rowIndex, int columnIndex )
		{
			return (IPortfolioMonitorCell)getCell( rowIndex, columnIndex );
		}

		/// <summary>
		/// Retrieves the data value display hint for the given column/row.
		/// </summary>
		/// <param name="column">The cell's column.</param>
		/// <param name="row">The cell's row.</param>
		/// <returns>Price display hint for the given column/row.</returns>
		public PriceDisplayHintProvider.PriceDisplayHint? GetCellPriceDisplayHint( IPortfolioMonitorColumn column, IPortfolioMonitorRow row )
		{
			// Child rows and non-label columns get no hint.
			if( column == null || row == null || !isParentRow( row ) )
				return null;
			if( !column.Match( ColumnTypeFilter.LabelColumnFilter ) )
				return null;

			var labelColumn = (PortfolioMonitorLabelColumn)column;
			return calculatePriceDisplayHint( row.PriceDisplayHint, labelColumn );
		}

		/// <summary>
		/// Collect rows that have active conditions matched filters or not.
		/// </summary>
		/// <param name="forRowsMatchedFilters">If 'true' collect rows matched filters.</param>
		/// <param name="column">The column with conditions</param>
		/// <returns>List of rows that have active conditions matched filters or not.</returns>
		public IList<IPortfolioMonitorRow> CollectRowsWithActiveConditions( bool forRowsMatchedFilters, IPortfolioMonitorColumn column )
		{
			return _filtersManager.CollectRowsWithActiveConditions( forRowsMatchedFilters, column );
		}

		/// <summary>
		/// Collect pairs of the condition column name - number of active conditions in these condition columns.
		/// </summary>
		/// <param name="column">The column with conditions</param>
		/// <returns>Collection of pairs name - number.</returns>
		public IList<Pair<string, int>> CollectOutputActiveConditionsCount( IPortfolioMonitorColumn column )
		{
			return _filtersManager.CollectOutputActiveConditionsCount( column );
		}

		/// <summary>
		/// Gets alert enablements.
		/// </summary>
		public AlertEnablements AlertEnablements
		{
			get { return _alertEnablements; }
			set { _alertEnablements = value; }
		}

		/// <summary>
		/// Retrieves rows that match filters.
		/// </summary>
		public IEnumerable<IPortfolioMonitorRow> FilteredRows
		{
			get { return _filtersManager.FilteredRows; }
		}

		/// <summary>
		/// Retrieves rows that don't match filters.
		/// </summary>
		public IEnumerable<IPortfolioMonitorRow> UnfilteredRows
		{
			get { return _filtersManager.UnfilteredRows; }
		}

		/// <summary>
		/// Retrieves the filter data.
		/// </summary>
		public IList<IFilterData> FiltersData
		{
			get { return _filtersManager.FiltersData; }
		}

		/// <summary>
		/// Retrieves the active filter flag.
		/// </summary>
		public bool HasActiveFilters
		{
			get { return _filtersManager.HasActiveFilters; }
		}

		/// <summary>
		/// Gets or sets whether the data source contains study columns.
		/// </summary>
		public bool ContainsStudies
		{
			get { return _containsStudies; }
			set { _containsStudies = value; }
		}

		/// <summary>
		/// Gets or sets whether the data source contains chart columns.
		/// </summary>
		public bool ContainsCharts
		{
			get { return _containsCharts; }
			set { _containsCharts = value; }
		}

		/// <summary>
		/// Gets or sets whether the data source contains indicator columns.
		/// </summary>
		public bool ContainsIndicatorColumns
		{
			get { return _containsIndicatorColumns; }
			set { _containsIndicatorColumns = value; }
		}

		/// <summary>
		/// Gets whether data is in request.
		/// </summary>
		public bool IsDataInRequest
		{
			get { return _isDataInRequest; }
		}

		bool IPortfolioMonitorDataSource.HasPriceAlertEnablements
		{
			get { return EnumUtil.Contains( _alertEnablements, AlertEnablements.Price ); }
		}

		ITradingDragDropInfo IPortfolioMonitorDataSource.ModifyOrderDragDropInfo
		{
			get { return ModifyOrderDragDropInfo; }
		}

		ITradingDragDropInfo IPortfolioMonitorDataSource.PlaceOrderDragDropInfo
		{
			get { return PlaceOrderDragDropInfo; }
		}

		#endregion

		#region Methods

		bool IPortfolioMonitorDataSource.ContainsIndicatorForAlert( ChartId chartId, bool toCheckOutputs )
		{
			if( !hasEnablementsForStudyOrConditionAlerts( toCheckOutputs ) )
				return false;

			Predicate<IPortfolioMonitorIndicatorColumn> predicate = ( column ) => column.ChartId == chartId;
			return toCheckOutputs 
				? containsIndicatorForAlert<OutputCell>( predicate )
				: containsIndicatorForAlert<ConditionCell>( predicate );
		}

		bool IPortfolioMonitorDataSource.ContainsIndicatorForAlert( StudyIndicatorKey indicatorKey, bool toCheckOutputs )
		{
			if( !hasEnablementsForStudyOrConditionAlerts( toCheckOutputs ) )
				return false;

			Predicate<IPortfolioMonitorIndicatorColumn> predicate = ( column ) => column.IndicatorKey == indicatorKey;
			return toCheckOutputs
				? containsIndicatorForAlert<OutputCell>( predicate )
				: containsIndicatorForAlert<ConditionCell>( predicate );
		}

		bool IPortfolioMonitorDataSource.ContainsIndicatorForAlert( IPortfolioMonitorRow row, bool toCheckOutputs )
		{
			if( !isParentRow( row ) || !hasEnablementsForStudyOrConditionAlerts( toCheckOutputs ) )
				return false;

			return toCheckOutputs
				? containsIndicatorForAlert<OutputCell>( row )
				: containsIndicatorForAlert<ConditionCell>( row );
		}

		bool IPortfolioMonitorDataSource.ContainsIndicatorForAlert( IPortfolioMonitorColumn column, bool toCheckOutputs )
		{
			if( !hasEnablementsForStudyOrConditionAlerts( toCheckOutputs ) )
				return false;

			return toCheckOutputs
				? containsIndicatorForAlert<OutputCell>( column )
				: containsIndicatorForAlert<ConditionCell>( column );
		}

		bool IPortfolioMonitorDataSource.ContainsOutputForAlert( IPortfolioMonitorCell cell, IPortfolioMonitorColumn column )
		{
			// Only a top-level study output, whose study is compatible with the row's underlying,
			// is offered for study alerts.
			if( !column.Match( ColumnTypeFilter.IndicatorColumnFilter ) || !hasEnablementsForStudyOrConditionAlerts( true ) )
				return false;

			var outputCell = cell as OutputCell;
			if( outputCell == null )
				return false;

			return !outputCell.IndicatorData.IsChildStudyOutput &&
				((IPortfolioMonitorIndicatorColumn)column).IsStudyCompatibleWithUnderlying;
		}

		bool IPortfolioMonitorDataSource.ContainsConditionsForAlert( IPortfolioMonitorColumn column )
		{
			if( !column.Match( ColumnTypeFilter.IndicatorColumnFilter ) || !hasEnablementsForStudyOrConditionAlerts( false ) )
				return false;

			if( column.Match( ColumnTypeFilter.ConditionColumnFilter ) )
				return containsIndicatorForAlert<ConditionCell>( column );

			// A non-condition indicator column qualifies only when its study defines condition
			// titles and some row holds an alert-ready output cell.
			return ( (IPortfolioMonitorIndicatorColumn)column ).ConditionTitles.Length > 0 &&
				containsIndicatorForAlert<OutputCell>( column );
		}

		/// <summary>
		/// Retrieves whether the specified cell contains conditions.
		/// </summary>
		/// <param name="cell">Monitor cell.</param>
		/// <param name="column">Cell's column.</param>
		/// <returns>'True', if cell contains conditions.</returns>
		public bool ContainsConditionsForAlert( IPortfolioMonitorCell cell, IPortfolioMonitorColumn column )
		{
			if( !column.Match( ColumnTypeFilter.IndicatorColumnFilter ) || !hasEnablementsForStudyOrConditionAlerts( false ) )
				return false;

			// A condition cell qualifies whenever it is visible; an output cell also has to be the
			// first visible output and carry conditions.
			var indicatorCell = cell as CellBase;
			if( indicatorCell is ConditionCell )
				return indicatorCell.IndicatorData.IsVisible;
			if( !( indicatorCell is OutputCell ) )
				return false;

			if( !indicatorCell.IndicatorData.IsVisible )
				return false;

			return indicatorCell.IndicatorData.IsFirstVisibleOutput &&
				indicatorCell.IndicatorData.Curve.Conditions.Count > 0 &&
				( (IPortfolioMonitorIndicatorColumn)column ).IsStudyCompatibleWithUnderlying;
		}

		/// <summary>
		/// Queries the collection of data source columns according to specified criteria.
		/// </summary>
		/// <param name="columnTypeFilter">Column type filter.</param>
		/// <returns>A collection of columns that satisfy the given filter.</returns>
		public IEnumerable<IPortfolioMonitorColumn> GetColumns( ColumnTypeFilter columnTypeFilter )
		{
			var result = new List<IPortfolioMonitorColumn>();

			foreach( IPortfolioMonitorColumn column in _columns )
			{
				if( column.Match( columnTypeFilter ) )
					result.Add( column );
			}

			return result;
		}

		/// <summary>
		/// Retrieves the state of the detailed DOM button for the given monitor cell.
		/// </summary>
		/// <param name="cell">Monitor cell.</param>
		/// <returns>True, if detailed DOM button for the given monitor cell is in the 'pressed' state.
		/// False otherwise.</returns>
		public bool GetDetailedDomButtonState( IPortfolioMonitorCell cell )
		{
			if( cell == null )
				return false;

			var cellData = (CellBase)cell;
			return _tradingController.DetailedDomManager.GetDetailedDomButtonState( cellData.Row.SymbolId );
		}

		/// <summary>
		/// Retrieves the DOM compression mode (whether DOM compression is enabled) for the given monitor cell.
		/// </summary>
		/// <param name="cell">Monitor cell.</param>
		/// <returns>DOM compression state of the given monitor cell.</returns>
		public DomCompressionMode GetDomCompressionMode( IPortfolioMonitorCell cell )
		{
			if( cell == null )
				return DomCompressionMode.Unsupported;

			var cellData = (CellBase)cell;
			return _tradingController.DomCompressionModeManager.GetDomCompressionMode( cellData.Row.SymbolId );
		}

		/// <summary>
		/// Retrieves the collection of row indices.
		/// </summary>
		/// <returns>Collection of row indices.</returns>
		public IEnumerable<int> GetRowsIndices()
		{
			var result = new List<int>( _rows.Count );
			for( var i = 0; i < _rows.Count; ++i )
			{
				result.Add( i );
			}

			return result;
		}

		/// <summary>
		/// Retrieves the collection of column indices.
		/// </summary>
		/// <returns>Collection of column indices.</returns>
		public IEnumerable<int> GetColumnsIndices()
		{
			var result = new List<int>( _columns.Count );
			for( var i = 0; i < _columns.Count; ++i )
			{
				// Only indicator, label and trading columns are offered as column indices; the
				// Symbol and other column kinds are skipped.
				if( _columns[i].Match( ColumnTypeFilter.IndicatorColumnFilter )
				    || _columns[i].Match( ColumnTypeFilter.LabelColumnFilter )
				    || _columns[i].Match( ColumnTypeFilter.TradingColumnFilter ) )
					result.Add( i );
			}

			return result;
		}

		/// <summary>
		/// Gets the cell at the given position as a subscribable item.
		/// </summary>
		/// <param name="rowIndex">Row index.</param>
		/// <param name="columnIndex">Column index.</param>
		/// <returns>The specified cell.</returns>
		public ISubscribable GetCell( int rowIndex, int columnIndex )
		{
			return (ISubscribable)getCell( rowIndex, columnIndex );
		}

		/// <summary>
		/// Enumerates all columns as visual parameters context providers.
		/// </summary>
		public IEnumerable<IVisualParametersContextProvider> GetColumns()
		{
			foreach( IVisualParametersContextProvider result in _columns )
			{
				yield return result;
			}
		}

		/// <summary>
		/// Enumerates all rows as visual parameters context providers.
		/// </summary>
		public IEnumerable<IVisualParametersContextProvider> GetRows()
		{
			foreach( IVisualParametersContextProvider result in _rows )
			{
				yield return result;
			}
		}

		/// <summary>
		/// Enumerates all cells that are visual parameters context providers.
		/// </summary>
		public IEnumerable<IVisualParametersContextProvider> GetCells()
		{
			// Null cells are excluded before the cast, since enumerateCells passes through
			// whatever the row holds.
			var cells = enumerateCells( cell => cell != null && cell is IVisualParametersContextProvider );
			foreach( CellBase cell in cells )
			{
				yield return (IVisualParametersContextProvider)cell;
			}
		}

		/// <summary>
		/// Finds the column with the given visual parameters context.
		/// </summary>
		public IVisualParametersContextProvider GetColumn( IVisualParametersContext context )
		{
			QUAREVIAUtils.VerifyArgumentNotNull( context, "context" );
			return _columns.Find(
				c => context.Equals( c.Context ) );
		}

		/// <summary>
		/// Retrieves the data type of the column with the given visual parameters context.
		/// </summary>
		public DataType GetDataType( IVisualParametersContext context )
		{
			QUAREVIAUtils.VerifyArgumentNotNull( context, "context" );
			IPortfolioMonitorColumn column = _columns.Find(
				c => context.Equals( c.Context ) );
			return column != null ? column.DataType : DataType.Unknown;
		}

		/// <summary>
		/// Finds the row with the given visual parameters context.
		/// </summary>
		public IVisualParametersContextProvider GetRow( IVisualParametersContext context )
		{
			QUAREVIAUtils.VerifyArgumentNotNull( context, "context" );
			return _rows.Find(
				r => context.Equals( r.Context ) );
		}

		/// <summary>
		/// Finds the cell with the given visual parameters context.
		/// </summary>
		public IVisualParametersContextProvider GetCell( IVisualParametersContext context )
		{
			QUAREVIAUtils.VerifyArgumentNotNull( context, "context" );
			return CollectionsUtil.Find( GetCells(),
				cell => context.Equals( cell.Context ) );
		}

		/// <summary>
		/// Enumerates the child rows of the row with the given visual parameters context.
		/// </summary>
		public IEnumerable<IVisualParametersContextProvider> GetChildRows( IVisualParametersContext context )
		{
			QUAREVIAUtils.VerifyArgumentNotNull( context, "context" );
			IVisualParametersContextProvider row = _rows.Find(
				r => context.Equals( r.Context ) );

			if( row == null )
				yield break;

			foreach( IVisualParametersContextProvider result in ( (IPortfolioMonitorRow)row ).ChildRows )
			{
				yield return result;
			}
		}

		/// <summary>
		/// Retrieves the numeric cells of the given column.
		/// </summary>
		public IEnumerable<INumericCell<T>> GetNumericCells<T>( IVisualParametersContextProvider provider ) where T : struct
		{
			return getCellMap<INumericCell<T>>( provider, addCellIfNumeric );
		}

		/// <summary>
		/// Retrieves the visualizable cells of the given column.
		/// </summary>
		public IEnumerable<IVisualParametersCell> GetCells( IVisualParametersContextProvider provider )
		{
			return getCellMap<IVisualParametersCell>( provider, addCell );
		}

		/// <summary>
		/// Retrieves the visualizable cells of the given column grouped by parent rows.
		/// </summary>
		public IEnumerable<IList<IVisualParametersCell>> GetCellGroups( IVisualParametersContextProvider provider )
		{
			return getChildCellsMap<IVisualParametersCell>( provider, addCell );
		}

		/// <summary>
		/// Sets cell comparison manager.
		/// </summary>
		/// <param name="cellComparisonManager">Cell comparison manager.</param>
		public void SetCellComparisonManager( CellComparisonManager cellComparisonManager )
		{
			_cellComparisonManager = cellComparisonManager;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the cell sleeping state setter.
		/// </summary>
		public ICellSleepingStateSetter CellSleepingStateSetter
		{
			get { return _cellSleepingStateManager; }
		}

		#endregion

		/// <summary>
		/// Retrieves the counts of subscribed cells and cells in progress.
		/// </summary>
		/// <returns>Data source metrics.</returns>
		public DataSourceMetrics GetMetrics()
		{
			int cellsTotalCount = 0;
			int cellsInProgressCount = 0;

			// The Symbol column is left out of the metrics so only data cells count toward total
			// and in-progress figures.
			IPortfolioMonitorColumn column = FindColumn(
				ColumnTypeFilter.SymbolColumnFilter,
				( IPortfolioMonitorColumn c ) => true );

			for( var rowIndex = 0; rowIndex < _rows.Count; ++rowIndex )
			{
				var rowValues = getRowData( rowIndex );
				for( var columnIndex = 0; columnIndex < _columns.Count; ++columnIndex )
				{
					var cellData = (CellBase)rowValues[columnIndex];
					if( _columns[columnIndex] == column )
						continue;

					updateCounters( cellData, ref cellsTotalCount, ref cellsInProgressCount );
				}
			}
			return new DataSourceMetrics( cellsTotalCount, cellsInProgressCount );
		}

		#region IPortfolioMonitorDataSource Members

		/// <summary>
		/// Gets drag drop operation information.
		/// </summary>
		public TradingDragDropInfo ModifyOrderDragDropInfo { get; private set; }

		/// <summary>
		/// Gets place order drag drop operation information.
		/// </summary>
		public TradingDragDropInfo PlaceOrderDragDropInfo { get; private set; }

		/// <summary>
		/// Retrieves whether the cell of the given column and row is an indicator cell of the given type available for alerts.
		/// </summary>
		/// <typeparam name="T">Cell type.</typeparam>
		/// <param name="column">Cell's column.</param>
		/// <param name="row">Cell's row.</param>
		/// <returns>'True', if the cell is available for alerts.</returns>
		public bool ContainsIndicatorForAlert<T>( IPortfolioMonitorColumn column, IPortfolioMonitorRow row )
		{
			// Hidden indicator columns, and studies not compatible with the underlying, never give
			// alert candidates.
			if( !( column.Match( ColumnTypeFilter.IndicatorColumnFilter ) ) )
				return false;

			var indicatorColumn = (IPortfolioMonitorIndicatorColumn) column;
			if( !indicatorColumn.IsVisible || !indicatorColumn.IsStudyCompatibleWithUnderlying )
				return false;
			
			CellBase cell = GetCellData( row, indicatorColumn );
			if( cell is T )
			{
				// Output cells from child studies are excluded; condition cells need no further
				// check.
				if( typeof( T ) == typeof( OutputCell ) )
				{
					return !cell.IndicatorData.IsChildStudyOutput;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Updates rows order.
		/// </summary>
		/// <param name="symbolIds">Sorted symbols.</param>
		public void UpdateRowsOrder( IList<SymbolId> symbolIds )
		{
			// Parent rows whose symbol is missing from symbolIds are put after all sorted ones in
			// row order; with 5 sorted symbols, the first two missing rows get display indices 5
			// and 6.
			int index = 0;
			for( var rowIndex = 0; rowIndex < _rows.Count; ++rowIndex )
			{
				// Child rows keep their display index; only parent rows are reordered.
				if( isParentRow( _rows[rowIndex] ) )
				{
					int sortedIndex = symbolIds.IndexOf( _rows[rowIndex].SymbolId );
					SymbolCell symbolCell = getSymbolCell( rowIndex );
					if( sortedIndex < 0 )
					{
						sortedIndex = symbolIds.Count + index;
						++index;
					}
					symbolCell.DisplayIndex = sortedIndex;
				}
			}
		}

		/// <summary>
		/// Enumerates all columns of the specified type satisfying given predicate.
		/// </summary>
		/// <typeparam name="T">Actual column type.</typeparam>
		/// <param name="typeFilter">Column type filter.</param>
		/// <param name="predicate">Filtering criteria.</param>
		/// <returns>Column enumeration.</returns>
		public IEnumerable<T> FindAllColumns<T>( ColumnTypeFilter typeFilter, Predicate<T> predicate )
			where T : IPortfolioMonitorColumn
		{
			foreach( IPortfolioMonitorColumn item in GetColumns( typeFilter ) )
			{
				var column = (T)item;
				if( predicate( column ) )
					yield return column;
			}
		}

		/// <summary>
		/// Enumerates all matching rows.
		/// </summary>
		/// <param name="predicate">Filtering criteria.</param>
		/// <returns>Row enumeration.</returns>
		public IEnumerable<IPortfolioMonitorRow> FindAllRows(
			Predicate<IPortfolioMonitorRow> predicate )
		{
			return _rows.FindAll( predicate );
		}

		/// <summary>
		/// Finds the first column that matches the conditions defined by the specified predicate.
		/// </summary>
		/// <typeparam name="T">Actual column type.</typeparam>
		/// <param name="typeFilter">Column type filter.</param>
		/// <param name="predicate">Filtering criteria.</param>
		/// <returns>Column if found; default(T) - otherwise.</returns>
		public T FindColumn<T>(
			ColumnTypeFilter typeFilter,
			Predicate<T> predicate )
			where T : IPortfolioMonitorColumn
		{
			foreach( IPortfolioMonitorColumn item in GetColumns( typeFilter ) )
			{
				var column = (T)item;
				if( predicate( column ) )
					return column;
			}

			return default( T );
		}

		/// <summary>
		/// Finds the first row that matches the conditions defined by the specified predicate.
		/// </summary>
		/// <param name="predicate">Filtering criteria.</param>
		/// <returns>Row if found, otherwise null.</returns>
		public IPortfolioMonitorRow FindRow( Predicate<IPortfolioMonitorRow> predicate )
		{
			return _rows.Find( predicate );
		}

		/// <summary>
		/// Adds the new row to the data source.
		/// </summary>
		/// <param name="row">New row to be added.</param>
		public void AddRow( IPortfolioMonitorRow row )
		{
			// While this flag is set, GetCellData returns null and UpdateData does nothing, so
			// grid callbacks raised by the row insert never read a half-built row.
			_isDataTableRowCollectionModifying = true;
			try
			{
				_rows.Add( row );
				// Inserting at _rows.Count - 1 (after the Add) places the new DataRow just before
				// the trailing spare row; with 3 rows already, the new row goes to index 3 and the
				// spare moves to index 4.
				DataTable.Rows.InsertAt( DataTable.NewRow(), _rows.Count - 1 );

				// The new DataRow starts with DBNull in every column; this replaces each with an
				// EmptyCell bound to its row and column, so later casts to CellBase never meet
				// DBNull.
				fillEmptyCells();
			}
			finally
			{
				_isDataTableRowCollectionModifying = false;
			}
		}

		/// <summary>
		/// Removes a row from the data source.
		/// </summary>
		/// <param name="row">Row to remove.</param>
		public void RemoveRow( IPortfolioMonitorRow row )
		{
			_isDataTableRowCollectionModifying = true;
			try
			{
				// The cells must be removed from the sleeping-state manager and disposed while the
				// DataRow still exists, because GetCell reads through the row index that is about
				// to go away.
				int index = _rows.IndexOf( row );

				foreach( IPortfolioMonitorColumn column in _columns )
				{
					ISubscribable cell = GetCell( index, _columns.IndexOf( column ) );
					_cellSleepingStateManager.Remove( cell );
					disposeCell( cell );
				}

				// The DataRow and the _rows entry are removed at the same index, keeping the
				// one-to-one index mapping between them.
				DataTable.Rows.RemoveAt( index );
				_rows.RemoveAt( index );

				PortfolioMonitorRow rowToDispose = row as PortfolioMonitorRow;
				if( row is PortfolioMonitorRow )
					rowToDispose.Dispose();
			}
			finally
			{
				_isDataTableRowCollectionModifying = false;
			}
		}

		/// <summary>
		/// Adds the new column collection to the data source.
		/// </summary>
		/// <param name="columns">New column collection to be added.</param>
		public void AddColumns( IEnumerable<IPortfolioMonitorColumn> columns )
		{
			// Added columns are appended after existing ones, so _columns and DataTable.Columns
			// keep the same index for each column; every DataColumn is typed as
			// IPortfolioMonitorCell.
			_columns.AddRange( columns );

			List<DataColumn> dataColumns = new List<DataColumn>();
			foreach( IPortfolioMonitorColumn column in columns )
			{
				dataColumns.Add( new DataColumn( column.UniqueName, typeof( IPortfolioMonitorCell ) ) );
			}
			DataTable.Columns.AddRange( dataColumns.ToArray() );
			// Existing rows get DBNull in the new columns, so they are filled with EmptyCells
			// here.
			fillEmptyCells();
		}

		/// <summary>
		/// Removes a column from the data source.
		/// </summary>
		/// <param name="column">Column to remove.</param>
		public void RemoveColumn( IPortfolioMonitorColumn column )
		{
			// Cells are released while the column index still resolves, then the column is removed
			// from both lists at the same index to keep them aligned.
			int index = _columns.IndexOf( column );

			foreach( int rowIndex in GetRowsIndices() )
			{
				ISubscribable cell = GetCell( rowIndex, index );
				_cellSleepingStateManager.Remove( cell );
				disposeCell( cell );
			}

			_columns.RemoveAt( index );
			DataTable.Columns.RemoveAt( index );
		}

		/// <summary>
		/// Begins updating data source pausing data binding events triggering.
		/// </summary>
		public void BeginUpdate()
		{
			// The batch is not reentrant: a second BeginUpdate would overwrite the cache and lose
			// pending edits, so it is ignored.
			if( isBeingUpdated() )
			{
				Log.Warn( "[PortfolioMonitorDataSource.BeginUpdate] Nested calls are not supported." );
				return;
			}

			fillDataCache();
		}

		/// <summary>
		/// Ends updating data source. Triggers corresponding events in underlying <see cref="DataTable"/>.
		/// </summary>
		public void EndUpdate()
		{
			if( !isBeingUpdated() )
			{
				Log.Warn( "[PortfolioMonitorDataSource.EndUpdate] Nested calls are not supported." );
				return;
			}

			updateDataTable();
		}

		/// <summary>
		/// Sets a particular marker monitor cell.
		/// </summary>
		/// <param name="column">Cell's column.</param>
		/// <param name="row">Cell's row.</param>
		/// <param name="cellData">The cell to be set.</param>
		public void SetCellData(
			IPortfolioMonitorColumn column,
			IPortfolioMonitorRow row,
			CellBase cellData )
		{
			// A replacement cell takes over its predecessor's subscription and sleeping-state
			// entry before the old cell is disposed, so the grid cell keeps receiving data.
			CellBase oldCellData = GetCellData( row, column );
			if( oldCellData.IsSubscribed )
			{
				cellData.Subscribe();
				_cellSleepingStateManager.ReplaceCell( oldCellData, cellData );
			}

			// The new cell is stored first so the old one is no longer reachable in the table when
			// it is disposed.
			setCellData( row, column, cellData );
			disposeCell( oldCellData );
		}

		/// <summary>
		/// Gets a particular marker monitor cell.
		/// </summary>
		/// <param name="row">Cell's row.</param>
		/// <param name="column">Cell's column.</param>
		/// <returns>The specified cell.</returns>
		public CellBase GetCellData(
			IPortfolioMonitorRow row,
			IPortfolioMonitorColumn column )
		{
			// In case if 'DataSource.IsDataTableRowCollectionModifying' method was invoked,
			// we need to avoid a case when a grid will try the 'get' an element from DataRow
			// because exception will be thrown that DataRow was deleted.
			return _isDataTableRowCollectionModifying ? null : (CellBase)getCell( row, column );
		}

		/// <summary>
		/// Retrieves whether the specified column contains cells with data (empty cells are skipped).
		/// </summary>
		/// <param name="column">Post adapter column.</param>
		/// <returns>'True', if the column is empty, otherwise - 'False'.</returns>
		public bool IsColumnEmpty( IPortfolioMonitorColumn column )
		{
			int columnIndex = _columns.IndexOf( column );
			foreach( IPortfolioMonitorRow row in _rows )
			{
				int rowIndex = _rows.IndexOf( row );
				if( !( getRowData( rowIndex )[columnIndex] is EmptyCell ) )
					return false;
			}

			return true;
		}

		/// <summary>
		/// Replaces cell with an EmptyCell.
		/// </summary>
		/// <param name="column">Column of cell.</param>
		/// <param name="row">Row of cell.</param>
		/// <param name="indicatorData">The corresponding indicator data.</param>
		public void EmptyCell( IPortfolioMonitorColumn column, IPortfolioMonitorRow row, IndicatorData indicatorData )
		{
			CellBase oldCellData = GetCellData( row, column );
			CellBase newCellData =
				new EmptyCell( column, row, indicatorData, _cellComparisonManager );
			if( oldCellData.IsSubscribed )
			{
				newCellData.Subscribe();
				_cellSleepingStateManager.ReplaceCell( oldCellData, newCellData );
			}
			// Disposal reads the cell still stored at this position, so it has to happen before
			// setCellData stores the new EmptyCell.
			disposeCell( column, row );
			setCellData( row, column, newCellData );
		}

		/// <summary>
		/// Returns the maximum row index
		/// </summary>
		/// <param name="row">The row.</param>
		public int GetMaxIndex( IPortfolioMonitorRow row )
		{
			// A parent row is compared only against other parent rows, a child row only against
			// rows with the same parent; with no matching symbol cells the result is 0.
			bool parentRow = isParentRow( row );
			int maxIndex = 0;
			for( int rowIndex = 0; rowIndex < _rows.Count; rowIndex++ )
			{
				SymbolCell symbolCell = getSymbolCell( rowIndex );

				bool isParentItem = parentRow && _rows[rowIndex].ParentRow == null;
				bool isChildItem = ( !parentRow && _rows[rowIndex].ParentRow == row.ParentRow );

				if( null != symbolCell && ( isParentItem || isChildItem ) )
				{
					maxIndex = Math.Max( maxIndex, symbolCell.DisplayIndex );
				}
			}

			return maxIndex;
		}

		/// <summary>
		/// Updates all marker monitor cells with new data.
		/// </summary>
		public void UpdateData()
		{
			// Skipped while rows are being inserted or removed, because the table and _rows are
			// briefly out of step.
			if( _isDataTableRowCollectionModifying )
				return;

			// Reset before the loop and then ORed with every cell, so it ends true if any one cell
			// still has data in request.
			_isDataInRequest = false;

			foreach( IPortfolioMonitorRow row in _rows )
			{
				( (PortfolioMonitorRow)row ).UpdateData();
			}

			for( var rowIndex = 0; rowIndex < _rows.Count; ++rowIndex )
			{
				var rowValues = getRowData( rowIndex );
				for( var columnIndex = 0; columnIndex < _columns.Count; ++columnIndex )
				{
					var cell = (CellBase)rowValues[columnIndex];
					// Every cell in the table is updated, including the Symbol column and
					// EmptyCells.
					cell.Update();
					_isDataInRequest |= cell.IsCellDataInRequest;
				}
			}
		}

		/// <summary>
		/// Sets dependency on FilterManager.
		/// </summary>
		public void SetFiltersManager( FiltersManager filtersManager )
		{
			_filtersManager = filtersManager;
		}

		#endregion

		#region IPortfolioMonitorDataSource Static Methods

		/// <summary>
		/// Retrieves whether indicator data has been modified.
		/// </summary>
		/// <param name="templateIndicatorData">Indicator data of the column template.</param>
		/// <param name="cellIndicatorData">Indicator data of the cell.</param>
		/// <returns>'True' if indicator data is modified, otherwise - 'False'.</returns>
		public static bool IsDataModified( IndicatorData templateIndicatorData, IndicatorData cellIndicatorData )
		{
			// For a condition cell only the condition parameters are compared; for an output cell
			// the study parameters are compared, and the curve conditions only when the template
			// is the first visible output.
			if( cellIndicatorData.IsCondition )
				return
					!Market.Service.DelayedSynchronizationStudyEngine.Utility.CompareUtility.AreParametersEquals(
						templateIndicatorData.Condition, cellIndicatorData.Condition );

			return
				!Market.Service.DelayedSynchronizationStudyEngine.Utility.CompareUtility.AreParametersEquals(
					templateIndicatorData.Study, cellIndicatorData.Study )
				|| templateIndicatorData.IsFirstVisibleOutput &&
				!Market.Service.DelayedSynchronizationStudyEngine.Utility.CompareUtility.AreConditionsEquals(
					templateIndicatorData.Curve, cellIndicatorData.Curve );
		}

		#endregion

		/// <summary>
		/// Disposes all ressources.
		/// </summary>
		public void Dispose()
		{
			// Every DataRow is walked, including the trailing spare row, so its EmptyCells are
			// disposed as well.
			foreach( DataRow row in DataTable.Rows )
			{
				foreach( DataColumn column in DataTable.Columns )
				{
					disposeCell( row[column] );
				}
			}
			foreach( IPortfolioMonitorRow row in _rows )
			{
				((PortfolioMonitorRow) row).Dispose();
			}

			_dataTable.Clear();
			_dataTableCache = null;
			_columns.Clear();
			_updatedRowsIndices.Clear();
			_rows.Clear();
		}

		#region Private Methods

		/// <summary>
		/// Reading DataTable mid-batch would show stale values, so the pending batch is flushed and
		/// ended early; a later EndUpdate then only logs a warning.
		/// </summary>
		private void commitChangesIfNecessary()
		{
			if( isBeingUpdated() )
			{
				Log.Error( "[PortfolioMonitorDataSource.commitChangesIfNecessary] Call to DataTable occured while modifications are suspended." );
				updateDataTable();
			}
		}

		private bool isBeingUpdated()
		{
			return null != _dataTableCache;
		}

		/// <summary>
		/// Each ItemArray assignment raises DataTable change events, so a batch raises them once
		/// per changed row rather than once per cell.
		/// </summary>
		private void updateDataTable()
		{
			foreach( int index in _updatedRowsIndices )
			{
				_dataTable.Rows[index].ItemArray = _dataTableCache[index];
			}

			// Clearing the cache ends the batch, since isBeingUpdated tests it for null.
			_dataTableCache = null;
			_updatedRowsIndices.Clear();
		}

		/// <summary>
		/// ItemArray returns a new array, so edits to these copies do not reach the DataTable until
		/// updateDataTable assigns them back.
		/// </summary>
		private void fillDataCache()
		{
			_dataTableCache = new object[_dataTable.Rows.Count][];
			for( int rowIndex = 0; rowIndex < _dataTable.Rows.Count; ++rowIndex )
			{
				_dataTableCache[rowIndex] = _dataTable.Rows[rowIndex].ItemArray;
			}
		}

		private object getCell( int rowIndex, int columnIndex )
		{
			// During a row insert or removal the grid may read a row that has already left the
			// table; a detached row yields null here instead of an exception.
			if( _isDataTableRowCollectionModifying && DataTable.Rows[rowIndex].RowState == DataRowState.Detached )
				return null;

			// Between BeginUpdate and EndUpdate reads go to the cache, so they see values written
			// by setCellData that are not yet in the DataTable.
			return isBeingUpdated()
				? _dataTableCache[rowIndex][columnIndex]
				: _dataTable.Rows[rowIndex][columnIndex];
		}

		private object getCell( IPortfolioMonitorRow row, IPortfolioMonitorColumn column )
		{
			int columnIndex = _columns.IndexOf( column );
			int rowIndex = _rows.IndexOf( row );

			return getCell( rowIndex, columnIndex );
		}

		private object[] getRowData( int rowIndex )
		{
			return isBeingUpdated()
				? _dataTableCache[rowIndex]
				: _dataTable.Rows[rowIndex].ItemArray;
		}

		private void setCellData(
			IPortfolioMonitorRow row,
			IPortfolioMonitorColumn column,
			CellBase cellData )
		{
			int column_Index = _columns.IndexOf( column );
			int row_Index = _rows.IndexOf( row );

			if( isBeingUpdated() )
			{
				// The HashSet keeps each row once no matter how many of its cells change in the
				// batch.
				_updatedRowsIndices.Add( row_Index );
				_dataTableCache[row_Index][column_Index] = cellData;
			}
			else
			{
				_dataTable.Rows[row_Index][column_Index] = cellData;
			}
		}

		private IEnumerable<T> getCellMap<T>(
			IVisualParametersContextProvider provider,
			AddCellDelegate<T> addCellDelegate )
		{
			IList<T> cells = new List<T>();

			var column = provider as IPortfolioMonitorColumn;
			if( column == null )
				return cells;

			var columnIndex = Columns.IndexOf( column );

			for( var rowIndex = 0; rowIndex < _rows.Count; ++rowIndex )
			{
				addCellDelegate( rowIndex, columnIndex, cells );
			}

			return cells;
		}

		private IEnumerable<IList<T>> getChildCellsMap<T>(
			IVisualParametersContextProvider provider,
			AddCellDelegate<T> addCellDelegate )
		{
			// A row provider gives no groups; groups are built only per column.
			var result = new List<IList<T>>();
			if( provider is IPortfolioMonitorRow )
				return result;

			var column = provider as IPortfolioMonitorColumn;
			if( column == null )
				return result;

			var columnIndex = Columns.IndexOf( column );

			for( var rowIndex = 0; rowIndex < _rows.Count; ++rowIndex )
			{
				var row = _rows[rowIndex];
				// Each group starts at a parent row and follows with its child rows; parent rows
				// whose symbol failed to resolve are left out with their children.
				if( row.ParentRow != null || row.SymbolSpecification.ResolveState == ResolveState.Unresolved )
					continue;

				var rowCellsList = new List<T>();
				addCellDelegate( rowIndex, columnIndex, rowCellsList );
				foreach( var childRow in row.ChildRows )
				{
					addCellDelegate( Rows.IndexOf( childRow ), columnIndex, rowCellsList );
				}
				result.Add( rowCellsList );
			}

			return result;
		}

		private delegate void AddCellDelegate<T>(
			int rowIndex,
			int columnIndex,
			ICollection<T> cells );

		private IEnumerable<CellBase> enumerateCells( Predicate<CellBase> predicate )
		{
			for( var rowIndex = 0; rowIndex < _rows.Count; ++rowIndex )
			{
				var rowValues = getRowData( rowIndex );
				for( var columnIndex = 0; columnIndex < _columns.Count; ++columnIndex )
				{
					var cell = (CellBase)rowValues[columnIndex];
					if( predicate( cell ) )
						yield return cell;
				}
			}
		}

		/// <summary>
		/// Only subscribed cells count; a cell counts as in progress while its data is in request
		/// or its status is NotTimeBound.
		/// </summary>
		private static void updateCounters( CellBase cell, ref int cellsTotalCount, ref int cellsInProgressCount )
		{
			if( !cell.IsSubscribed )
				return;

			if( cell.IsCellDataInRequest || cell.CellState.Status == MonitorCellStatus.DataWaitRequest )
				++cellsInProgressCount;

			++cellsTotalCount;
		}

		private void addCellIfNumeric<T>(
			int rowIndex,
			int columnIndex,
			ICollection<INumericCell<T>> cells ) where T : struct
		{
			var numericCell = getCell( rowIndex, columnIndex ) as INumericCell<T>;
			if( null != numericCell )
				cells.Add( numericCell );
		}

		private void addCell(
			int rowIndex,
			int columnIndex,
			ICollection<IVisualParametersCell> cells )
		{
			var cell = getCell( rowIndex, columnIndex ) as IPortfolioMonitorCell;
			// Cells whose status is NotValidForState or NotTriggered are left out of visual
			// styling.
			if( null == cell || cell.CellState.Status == MonitorCellStatus.DataNotApplicable || cell.CellState.Status == MonitorCellStatus.DataWarningNoData )
				return;

			var visualizableCell = cell as IVisualParametersCell;
			if( null != visualizableCell )
				cells.Add( visualizableCell );
		}

		/// <summary>
		/// A hint flag survives only if the label column supports it: fast market requires
		/// IsFastMarketSupported, and a day-high or day-low tick range is dropped when new-high or
		/// new-low display is not supported.
		/// </summary>
		private static PriceDisplayHintProvider.PriceDisplayHint calculatePriceDisplayHint( PriceDisplayHintProvider.PriceDisplayHint priceDisplayHint,
			PortfolioMonitorLabelColumn labelColumn )
		{
			PriceDisplayHintProvider.PriceDisplayHint calculatedPriceDisplayHint = priceDisplayHint;
			calculatedPriceDisplayHint.IsFastMarket = labelColumn.IsFastMarketSupported && calculatedPriceDisplayHint.IsFastMarket;

			if( calculatedPriceDisplayHint.TickRange != null &&
				( !labelColumn.IsNewHighSupported &&
					calculatedPriceDisplayHint.TickRange == TickRange.HighAtTheDayExtend ||
				!labelColumn.IsNewLowSupported &&
					calculatedPriceDisplayHint.TickRange == TickRange.LowAtTheDayExtend ) )
				calculatedPriceDisplayHint.TickRange = null;

			return calculatedPriceDisplayHint;
		}

		/// <summary>
		/// True selects the study alert enablement, false the condition one.
		/// </summary>
		private bool hasEnablementsForStudyOrConditionAlerts( bool toCheckStudyAlertEnablements )
		{
			return EnumUtil.Contains( _alertEnablements, toCheckStudyAlertEnablements ? AlertEnablements.Study : AlertEnablements.Condition );
		}

		private bool containsIndicatorForAlert<T>( IPortfolioMonitorRow row )
		{
			foreach( var column in _columns )
			{
				if( ContainsIndicatorForAlert<T>( column, row ) )
					return true;
			}
			return false;
		}

		private bool containsIndicatorForAlert<T>( Predicate<IPortfolioMonitorIndicatorColumn> findColumnsPredicate )
		{
			var indicatorColumns = GetColumns( ColumnTypeFilter.IndicatorColumnFilter );
			foreach( IPortfolioMonitorIndicatorColumn column in indicatorColumns )
			{
				if( findColumnsPredicate( column ) && containsIndicatorForAlert<T>( column ) )
					return true;
			}
			return false;
		}

		private bool containsIndicatorForAlert<T>( IPortfolioMonitorColumn column )
		{
			foreach( var row in _rows )
			{
				if( ContainsIndicatorForAlert<T>( column, row ) )
					return true;
			}
			return false;
		}

		private void disposeCell( IPortfolioMonitorColumn column, IPortfolioMonitorRow row )
		{
			var columnIndex = _columns.IndexOf( column );
			var rowIndex = _rows.IndexOf( row );

			disposeCell( getCell( rowIndex, columnIndex ) );
		}

		private static void disposeCell( object cellData )
		{
			var disposableCell = cellData as IDisposable;
			if( disposableCell != null )
				disposableCell.Dispose();
		}

		/// <summary>
		/// Walks every DataRow, including the trailing spare one; rows at or past _rows.Count get
		/// EmptyCells with no row or column because there is no IPortfolioMonitorRow to bind them
		/// to.
		/// </summary>
		private void fillEmptyCells()
		{
			for( var rowIndex = 0; rowIndex < DataTable.Rows.Count; ++rowIndex )
			{
				var rowExceedsDataRowCount = ( rowIndex >= _rows.Count );
				var rowValues = DataTable.Rows[rowIndex].ItemArray;
				for( var columnIndex = 0; columnIndex < DataTable.Columns.Count; ++columnIndex )
				{
					if( DBNull.Value == rowValues[columnIndex] )
					{
						rowValues[columnIndex] = rowExceedsDataRowCount
							? new EmptyCell( _cellComparisonManager )
							: new EmptyCell( _columns[columnIndex], _rows[rowIndex], _cellComparisonManager );
					}
				}
				// Writing the whole ItemArray back is required because ItemArray returned a copy.
				DataTable.Rows[rowIndex].ItemArray = rowValues;
			}
		}

		private SymbolCell getSymbolCell( int rowIndex )
		{
			return getCell( rowIndex, SYMBOL_COLUMN_INDEX ) as SymbolCell;
		}

		private static bool isParentRow( IPortfolioMonitorRow row )
		{
			return null == row.ParentRow;
		}

		#endregion
	}
}
