/*
 * Connects an order-monitor grid control to an order supervisor that loads orders, tracks them and
 * holds the grid's column entities. The constructor builds the supervisor, a data source over it,
 * a title provider and a chart launcher, then attaches the data source to the control. Start
 * subscribes to the control, the supervisor, the refresh manager and the enablement provider, and
 * Dispose removes the same handlers. Filter, sort, scroll, expand and column actions become
 * supervisor requests, and supervisor changes come back through synchronize, which updates the
 * data source before the control. State is saved and restored behind a leading version byte.
 */
namespace QUAREVIA.Trading.AlgoOrderMonitor.Controller;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ControllerContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.Data.TitleManager;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingAccountManager;
using QUAREVIA.Market.UI.StudyEngineUtility;
using Domain;
using Domain.Exception;
using Model;
using ModelContract;
using UIContract;
using OrderFilterData = QUAREVIA.Trading.AlgoOrderMonitor.Domain.OrderFilterData;

public sealed class AlgoOrderMonitorController : IArchiveSerializable, IDisposable
{
	/// <summary>
	/// Together with the next two constants, this names where the order request chunk size is read
	/// from the ini file; the default "0" leaves chunking off.
	/// </summary>
	private const string ORDER_ROUTING_INI_SECTION_NAME = "OrderRouting";
	private const string ORDER_REQUEST_CHUNK_SIZE_INI_PARAMETER_NAME = "OrderRequestChunkSize";
	private const string ORDER_REQUEST_CHUNK_SIZE_DEFAULT_VALUE = "0";

	/// <summary>
	/// Written as the first byte of every archive; Deserialize accepts only an archive whose first
	/// byte equals this value.
	/// </summary>
	private const int SERIALIZATION_VERSION = 0;

	private readonly IRefreshingManager _refreshingManager;
	private readonly IEnablementProvider _enablementProvider;
	private readonly IAlgoOrderMonitorControl _algoOrderMonitorControl;
	private readonly AlgoOrderMonitorDataSource _dataSource;
	private readonly IOrderSupervisor _orderSupervisor;
	private readonly TitleProvider _titleProvider;
	private readonly IcViewLauncher _icViewLauncher;
	private readonly ITradingAccountManager _tradingAccountManager;
	private readonly IStudyFactory _studyFactory;
	/// <summary>
	/// Set once in the constructor. A value of zero or less makes getOrderCountToRequest size
	/// requests from the visible rows instead of by chunk.
	/// </summary>
	private readonly int _orderRequestChunkSize;

	/// <summary>
	/// These events relay control, title and state changes to the owner. SerializationDataChanged
	/// fires on a layout change or on a filter change that differs from the previous filter.
	/// </summary>
	public event EventHandler<EventArgs>? FocusedOrderChanged;
	public event EventHandler<EventArgs>? SerializationDataChanged;
	public event EventHandler<EventArgs>? AddColumnDialogOpeningRequested;
	public event EventHandler<EventArgs>? ColumnsChanged;
	public event EventHandler<DataEventArgs<IOrderState>>? OrderDraggingStarted;
	public event EventHandler<DataEventArgs<TitleData>>? TitleChanged;

	public AlgoOrderMonitorController(
		IRefreshingManager refreshingManager,
		IEnablementProvider enablementProvider,
		IOrdPosTrkAdapter ordPosTrkAdapter,
		IOrdPosTrkUtility ordPosTrkUtility,
		IOrderGraphics orderGraphics,
		ITradingAccountManager tradingAccountManager,
		IAoObjectsFactory aoObjectsFactory,
		IStudyFactory studyFactory,
		IOrderEntityMetadataProvider orderEntityMetadataProvider,
		ICdpAdapter cdpAdapter,
		IIniFile iniFile,
		IExpressionResolutionManager expressionResolutionManager,
		string? defaultSymbol,
		IAlgoOrderMonitorControl algoOrderMonitorControl)
	{
		_refreshingManager = refreshingManager;
		_enablementProvider = enablementProvider;
		_algoOrderMonitorControl = algoOrderMonitorControl;
		_tradingAccountManager = tradingAccountManager;
		_studyFactory = studyFactory;
		// If the ini value is not a valid integer, TryParse sets the field to 0, so chunked
		// requests stay off rather than failing construction.
		int.TryParse(
			iniFile.GetValue(
				ORDER_ROUTING_INI_SECTION_NAME,
				ORDER_REQUEST_CHUNK_SIZE_INI_PARAMETER_NAME,
				ORDER_REQUEST_CHUNK_SIZE_DEFAULT_VALUE),
			out _orderRequestChunkSize);

		_orderSupervisor = new OrderSupervisor(
			ordPosTrkAdapter,
			ordPosTrkUtility,
			orderGraphics,
			tradingAccountManager,
			studyFactory,
			orderEntityMetadataProvider,
			cdpAdapter,
			iniFile,
			expressionResolutionManager,
			defaultSymbol);

		_dataSource = new AlgoOrderMonitorDataSource(
			_orderSupervisor,
			orderEntityMetadataProvider);

		_titleProvider = new TitleProvider(_dataSource, _orderSupervisor, tradingAccountManager);
		_icViewLauncher = new IcViewLauncher(studyFactory, aoObjectsFactory);
		// The filter stays disabled until onCanRequestOrderCollectionChanged, first run from
		// Start, finds that the supervisor can request orders.
		_algoOrderMonitorControl.EnableOrderFilter(false);
		// The data source is attached before the control receives filter data, so the grid has its
		// rows source before any filter state reaches it.
		_algoOrderMonitorControl.AttachDataSource(_dataSource);

		var orderFilterData = _orderSupervisor.GetOrderFilterData();
		_algoOrderMonitorControl.SetFilterData(orderFilterData);
	}

	public void Start()
	{
		try
		{
			Log.Info("[AlgoOrderMonitorController.Start] Start.");
			// Every handler is attached before _orderSupervisor.Start, so events the supervisor
			// raises while starting are already handled.
			_refreshingManager.RefreshFinished += onRefreshFinished;
			_enablementProvider.EnablementChanged += onEnablementChanged;
			_orderSupervisor.OrderCollectionChanged += onOrderCollectionChanged;
			_orderSupervisor.OrderSymbolsChanged += onOrderSymbolsChanged;
			_orderSupervisor.CanRequestOrderCollectionChanged += onCanRequestOrderCollectionChanged;
			_orderSupervisor.AccountCollectionChanged += onAccountCollectionChanged;
			_algoOrderMonitorControl.AddColumnDialogOpeningRequested += onAddColumnDialogOpeningRequested;
			_algoOrderMonitorControl.ChartOpeningForTcaColumnRequested += onChartOpeningForTcaColumnRequested;
			_algoOrderMonitorControl.ChartOpeningForAllTcaColumnsRequested += onChartOpeningForAllTcaColumnsRequested;
			_algoOrderMonitorControl.ClientOrderIdToClipboardCopyingRequested += onClientOrderIdToClipboardCopyingRequested;
			_algoOrderMonitorControl.GatewayAccountIdToClipboardCopyingRequested += onGatewayAccountIdToClipboardCopyingRequested;
			_algoOrderMonitorControl.ColumnRemovalRequested += onColumnRemovalRequested;
			_algoOrderMonitorControl.FocusedRowChanged += onFocusedRowChanged;
			_algoOrderMonitorControl.FilterDataChanged += onFilterDataChanged;
			_algoOrderMonitorControl.RowDraggingStarted += onRowDraggingStarted;
			_algoOrderMonitorControl.VisibleRowsChanged += onVisibleRowsChanged;
			_algoOrderMonitorControl.ColumnSortingDataChanged += onColumnSortingDataChanged;
			_algoOrderMonitorControl.LayoutChanged += onLayoutChanged;
			_algoOrderMonitorControl.ExpandCollapseRowStateChanged += onExpandCollapseRowStateChanged;
			_titleProvider.TitleDataChanged += onTitleDataChanged;

			_orderSupervisor.Start();
			// Called directly to apply the supervisor's current request state, because the changed
			// event may not fire if that state was set during Start.
			onCanRequestOrderCollectionChanged();
			// Fills the grid when no parent orders are loaded yet, or when the last row is already
			// visible.
			requestMoreOrdersIfNeeded();
			Log.Info("[AlgoOrderMonitorController.Start] Finish.");
		}
		catch (Exception ex)
		{
			Log.Error(ex, "[AlgoOrderMonitorController.Start] Error occurred.");
			throw;
		}
	}

	public void SetupDefaultLayout()
	{
		// Twelve default columns. They pass through AddColumns, so any type the enablement
		// provider rejects is logged and left out.
		var columns = new List<ColumnTypeId>
		{
			ColumnTypeId.CreateOrderColumnId(OrderEntityType.GatewayOrderId),
			ColumnTypeId.CreateOrderColumnId(OrderEntityType.Account),
			ColumnTypeId.CreateOrderColumnId(OrderEntityType.Symbol),
			ColumnTypeId.CreateOrderColumnId(OrderEntityType.Side),
			ColumnTypeId.CreateOrderColumnId(OrderEntityType.Type),
			ColumnTypeId.CreateOrderColumnId(OrderEntityType.Size),
			ColumnTypeId.CreateOrderColumnId(OrderEntityType.RemainingSize),
			ColumnTypeId.CreateOrderColumnId(OrderEntityType.Status),
			ColumnTypeId.CreateOrderColumnId(OrderEntityType.Duration),
			ColumnTypeId.CreateOrderColumnId(OrderEntityType.PlaceTime),
			ColumnTypeId.CreateOrderColumnId(OrderEntityType.LastFillTime),
			ColumnTypeId.CreateOrderColumnId(OrderEntityType.AlgoStrategy),
		};

		AddColumns(columns);
		Log.Info("[AlgoOrderMonitorController.SetupDefaultLayout] Finish.");
	}

	public IEnumerable<ColumnData> GetColumns()
	{
		try
		{
			// Builds one ColumnData for each order entity the supervisor holds, in the
			// supervisor's order. ToList fixes the result, so later changes to the supervisor do
			// not alter the returned sequence.
			var orderEntityIds = _orderSupervisor.GetOrderEntityIds();
			return orderEntityIds
				.Select(
					orderEntityId =>
						new ColumnData(
							_orderSupervisor.GetOrderEntityTypeId(orderEntityId),
							null,
							string.Empty))
				.ToList();
		}
		catch (Exception ex)
		{
			Log.Error(ex, "[AlgoOrderMonitorController.GetColumns] Error occurred.");
			throw;
		}
	}

	public void AddColumns(IEnumerable<ColumnTypeId> columns)
	{
		try
		{
			var log = new StringBuilder();
			// A disabled column type is skipped and logged; the remaining types are still added.
			foreach (var orderEntityTypeId in columns)
			{
				if (!isOrderEntityTypeIdEnabled(orderEntityTypeId))
				{
					Log.Error("[AlgoOrderMonitorController.AddColumns] Column is not enabled and shall not be added. columnTypeId: {0}.", orderEntityTypeId);
					continue;
				}

				_orderSupervisor.AddOrderEntity(orderEntityTypeId);
				log.Append(orderEntityTypeId.GetColumnKey<OrderEntityType>() + "; ");
			}

			// Synchronizing and raising ColumnsChanged happen once after the loop, even when
			// nothing was added or the input was empty.
			synchronize();
			onColumnsChanged();
			Log.Info("[AlgoOrderMonitorController.AddColumns] Added {0}.", log.ToString());
		}
		catch (Exception ex)
		{
			Log.Error(ex, "[AlgoOrderMonitorController.AddColumns] Error occurred.");
			throw;
		}
	}

	public IOrderState? GetFocusedOrderState()
	{
		try
		{
			// Returns null when no row has focus. A focused row that maps to no order or no order
			// state makes getOrder throw, and the exception is rethrown.
			var dataSourceRowIndex = _algoOrderMonitorControl.GetFocusedRowIndex();
			return dataSourceRowIndex == null
				? null
				: getOrder(dataSourceRowIndex.Value);
		}
		catch (Exception ex)
		{
			Log.Error(ex, "[AlgoOrderMonitorController.GetFocusedOrderState] Error occurred.");
			throw;
		}
	}

	public void SetGatewayAccountId(int gatewayAccountId)
	{
		try
		{
			// Returns without any change when the supervisor cannot request orders yet, or when
			// the trading account manager reports AccountData.Empty for this id.
			if (!_orderSupervisor.CanRequestOrderCollection
				|| AccountData.Empty.Equals(_tradingAccountManager.GetAccount(new AccountId(gatewayAccountId))))
			{
				return;
			}

			var accountId = new AccountId(gatewayAccountId);
			var orderFilterData = _orderSupervisor.GetOrderFilterData();
			// Only the account part of the filter changes, narrowed to this single account;
			// symbol, dates and status are copied unchanged.
			var updatedOrderFilterData = new OrderFilterData(
				AccountCollection.FromAccount(accountId),
				orderFilterData.Symbol,
				orderFilterData.StartDate,
				orderFilterData.EndDate,
				orderFilterData.OrderStatus);

			// If the filter already names only this account, nothing is pushed to the control or
			// supervisor and no new request is made.
			if (updatedOrderFilterData.Equals(orderFilterData))
			{
				return;
			}

			_algoOrderMonitorControl.SetFilterData(updatedOrderFilterData);
			_orderSupervisor.SetOrderFilterData(updatedOrderFilterData);
			// Passing 0 restarts the order count, so the new filter gets a fresh first batch
			// rather than extending the old list.
			var orderCountToRequest = getOrderCountToRequest(0);
			_orderSupervisor.RequestOrderCollection(orderCountToRequest);
			_titleProvider.Refresh();
			Log.Info("[AlgoOrderMonitorController.SetGatewayAccountId] gateway account id: {0}.", gatewayAccountId);
		}
		catch (Exception ex)
		{
			// Unlike the other public methods, this one logs the exception and does not rethrow
			// it.
			Log.Error(ex, "[AlgoOrderMonitorController.SetGatewayAccountId] Error occurred.");
		}
	}

	public void Serialize(IBitWriter archive)
	{
		try
		{
			Log.Info("[AlgoOrderMonitorController.Serialize] Start. Version: {0}.", SERIALIZATION_VERSION);
			ExceptionUtility.EnsureArgumentNotNull(archive, nameof(archive));
			// The version byte must come first; Deserialize reads it before any other data.
			archive.WriteByte(SERIALIZATION_VERSION);
			serializeRecentVersion(archive);
			Log.Info("[AlgoOrderMonitorController.Serialize] Finish.");
		}
		catch (Exception ex)
		{
			Log.Error(ex, "[AlgoOrderMonitorController.Serialize] Error occurred.");
			throw;
		}
	}

	public void Deserialize(IBitReader archive)
	{
		try
		{
			ExceptionUtility.EnsureArgumentNotNull(archive, nameof(archive));
			// A version other than SERIALIZATION_VERSION throws, and the exception is logged and
			// rethrown.
			var serializationVersion = archive.ReadByte();
			Log.Info("[AlgoOrderMonitorController.Deserialize] Start. Version: {0}.", serializationVersion);
			if (serializationVersion == SERIALIZATION_VERSION)
			{
				deserializeVersion0(archive);
			}
			else
			{
				throw ExceptionUtility.Create("Not supported serialization version {0}.", serializationVersion);
			}

			// Sorting restored with the control's state is handed to the data source; without
			// stored sorting data the direction becomes Undefined.
			var columnSortingData = _algoOrderMonitorControl.GetColumnSortingData();
			var sortingDirection = columnSortingData == null
				? SortingDirection.Undefined
				: columnSortingData.ColumnSortingDirection;

			_dataSource.SetSortingDirection(sortingDirection);

			// Enablement may differ from when the archive was saved, so restored columns that are
			// now disabled are removed before the grid is synchronized.
			removeNotEnabledOrderEntities();
			synchronize();

			// The restored filter is pushed back to the control so its filter editor shows what
			// the supervisor uses.
			var orderFilterData = _orderSupervisor.GetOrderFilterData();
			_algoOrderMonitorControl.SetFilterData(orderFilterData);

			Log.Info("[AlgoOrderMonitorController.Deserialize] Finish.");
		}
		catch (Exception ex)
		{
			Log.Error(ex, "[AlgoOrderMonitorController.Deserialize] Error occurred.");
			throw;
		}
	}

	public void Dispose()
	{
		// Handlers are removed in the same groups Start added them, and each source is
		// unsubscribed before the supervisor and data source are disposed.
		_refreshingManager.RefreshFinished -= onRefreshFinished;
		_enablementProvider.EnablementChanged -= onEnablementChanged;
		_orderSupervisor.OrderCollectionChanged -= onOrderCollectionChanged;
		_orderSupervisor.OrderSymbolsChanged -= onOrderSymbolsChanged;
		_orderSupervisor.CanRequestOrderCollectionChanged -= onCanRequestOrderCollectionChanged;
		_orderSupervisor.AccountCollectionChanged -= onAccountCollectionChanged;
		_orderSupervisor.Dispose();
		_algoOrderMonitorControl.AddColumnDialogOpeningRequested -= onAddColumnDialogOpeningRequested;
		_algoOrderMonitorControl.ChartOpeningForTcaColumnRequested -= onChartOpeningForTcaColumnRequested;
		_algoOrderMonitorControl.ChartOpeningForAllTcaColumnsRequested -= onChartOpeningForAllTcaColumnsRequested;
		_algoOrderMonitorControl.ClientOrderIdToClipboardCopyingRequested -= onClientOrderIdToClipboardCopyingRequested;
		_algoOrderMonitorControl.GatewayAccountIdToClipboardCopyingRequested -= onGatewayAccountIdToClipboardCopyingRequested;
		_algoOrderMonitorControl.ColumnRemovalRequested -= onColumnRemovalRequested;
		_algoOrderMonitorControl.FocusedRowChanged -= onFocusedRowChanged;
		_algoOrderMonitorControl.FilterDataChanged -= onFilterDataChanged;
		_algoOrderMonitorControl.RowDraggingStarted -= onRowDraggingStarted;
		_algoOrderMonitorControl.VisibleRowsChanged -= onVisibleRowsChanged;
		_algoOrderMonitorControl.ColumnSortingDataChanged -= onColumnSortingDataChanged;
		_algoOrderMonitorControl.LayoutChanged -= onLayoutChanged;
		_algoOrderMonitorControl.ExpandCollapseRowStateChanged -= onExpandCollapseRowStateChanged;
		_titleProvider.TitleDataChanged -= onTitleDataChanged;
		_dataSource.Dispose();
		Log.Info("[AlgoOrderMonitorController.Dispose] Finish.");
	}

	private void synchronize()
	{
		try
		{
			// BeginDataUpdate and EndDataUpdate bracket both synchronizations; the finally block
			// ends the update even if either one throws. The data source is synchronized before
			// the control that reads from it.
			_algoOrderMonitorControl.BeginDataUpdate();
			_dataSource.Synchronize();
			_algoOrderMonitorControl.Synchronize();
		}
		finally
		{
			_algoOrderMonitorControl.EndDataUpdate();
		}
	}

	private void requestMoreOrdersIfNeeded()
	{
		// Only parent orders are counted; child orders loaded by expanding rows do not enter the
		// count.
		var orderCount = _orderSupervisor.GetParentOrderIds().Count();
		if (orderCount == 0 || _algoOrderMonitorControl.IsLastRowVisible)
		{
			var orderCountToRequest = getOrderCountToRequest(orderCount);
			_orderSupervisor.RequestOrderCollection(orderCountToRequest);
		}
	}

	private int getOrderCountToRequest(int currentOrderCount)
	{
		// A positive OrderRequestChunkSize replaces the visible-row rule. The request adds one
		// chunk to the orders already held: a chunk of 50 with 120 loaded asks for 170.
		if (_orderRequestChunkSize > 0)
		{
			return currentOrderCount + _orderRequestChunkSize;
		}

		// With no chunk size, the request covers the larger of the visible row count and the
		// loaded count, plus 5. With 20 visible rows and 0 loaded it asks for 25; with 120 loaded
		// it asks for 125.
		return Math.Max(_algoOrderMonitorControl.GetVisibleRowsCount(), currentOrderCount) + 5;
	}

	private void onRefreshFinished(object? sender, EventArgs e)
	{
		// Refresh goes from the data source to the control, then to the title, so the control and
		// title read data the data source has just refreshed.
		_dataSource.Refresh();
		_algoOrderMonitorControl.Refresh();
		_titleProvider.Refresh();
	}

	private void onOrderCollectionChanged(object? sender, EventArgs e)
	{
		try
		{
			// The grid is synchronized first, so the last-row-visible check in
			// requestMoreOrdersIfNeeded reads the updated rows.
			synchronize();
			requestMoreOrdersIfNeeded();
		}
		catch (Exception ex)
		{
			// Errors are logged and not rethrown, so a failure while handling one change does not
			// escape into the supervisor's event raising.
			Log.Error(ex, "[AlgoOrderMonitorController.onOrderCollectionChanged] Error occurred.");
		}
	}

	private void onOrderSymbolsChanged(object? sender, EventArgs e)
	{
		_algoOrderMonitorControl.SetSymbols(_orderSupervisor.GetOrderSymbols());
	}

	private void onCanRequestOrderCollectionChanged(object? sender, EventArgs e)
	{
		onCanRequestOrderCollectionChanged();
	}

	/// <summary>
	/// The filter editor is enabled or disabled to match the supervisor, and the title is refreshed
	/// in both cases.
	/// </summary>
	private void onCanRequestOrderCollectionChanged()
	{
		_algoOrderMonitorControl.EnableOrderFilter(_orderSupervisor.CanRequestOrderCollection);
		_titleProvider.Refresh();

		if (!_orderSupervisor.CanRequestOrderCollection)
		{
			return;
		}

		// When requests are allowed, the current filter is shown in the control and a fresh first
		// batch is requested from a count of 0.
		var orderFilterData = _orderSupervisor.GetOrderFilterData();
		_algoOrderMonitorControl.SetFilterData(orderFilterData);
		_orderSupervisor.RequestOrderCollection(getOrderCountToRequest(0));
	}

	private void onAccountCollectionChanged(object? sender, EventArgs e)
	{
		// Only the displayed filter and the title are updated here; a changed account collection
		// does not start a new order request.
		if (!_orderSupervisor.CanRequestOrderCollection)
		{
			return;
		}

		_algoOrderMonitorControl.SetFilterData(_orderSupervisor.GetOrderFilterData());
		_titleProvider.Refresh();
	}

	private void onAddColumnDialogOpeningRequested(object? sender, EventArgs e)
	{
		EventsHelper.InvokeEventHandler(AddColumnDialogOpeningRequested, this, e);
	}

	private void onChartOpeningForTcaColumnRequested(object? sender, ChartOpeningForTcaColumnRequestedEventArgs e)
	{
		try
		{
			Log.Info("[AlgoOrderMonitorController.onChartOpeningForTcaColumnRequested] Start.");
			// A column that cannot be charted ends the handler quietly; an index that resolves to
			// no order or no column makes Verify throw, and the exception is caught and logged
			// below.
			if (!_dataSource.IsTcaColumnConvertableToChart(e.DataSourceColumnIndex))
			{
				return;
			}

			var orderId = _dataSource.GetOrderId(e.DataSourceRowIndex);
			var orderEntityId = _dataSource.GetOrderEntityId(e.DataSourceColumnIndex);
			ExceptionUtility.Verify(
				orderId != null
				&& orderEntityId != null,
				"Invalid column and/or row indices. DataSourceRowIndex: {0}. DataSourceColumnIndex: {1}.",
				e.DataSourceRowIndex,
				e.DataSourceColumnIndex);

			var orderState = _orderSupervisor.GetOrderState(orderId);
			var orderEntityIds = new[] { orderEntityId };
			var studyManager = createStudyManagerForChartView(orderState, orderEntityIds);
			// The column's order entity type key is passed with the study manager to
			// LaunchChartView; createStudyManagerForChartView also sets the same key as the TCA
			// study's Tag.
			var columnIndex = _orderSupervisor.GetOrderEntityTypeId(orderEntityId).GetColumnKey<OrderEntityType>();
			_icViewLauncher.LaunchChartView(studyManager, columnIndex, true);
			Log.Info("[AlgoOrderMonitorController.onChartOpeningForTcaColumnRequested] Finish. ClientOrderId: {0}. studyTag: {1}.", orderState.Id.ClientOrderId, columnIndex);
		}
		catch (Exception ex)
		{
			Log.Error(ex, "[AlgoOrderMonitorController.onChartOpeningForTcaColumnRequested] Error occurred.");
		}
	}

	private void onChartOpeningForAllTcaColumnsRequested(object? sender, ChartOpeningForAllTcaColumnsRequestedEventArgs e)
	{
		try
		{
			Log.Info("[AlgoOrderMonitorController.onChartOpeningForAllTcaColumnsRequested] Start.");
			var orderId = _dataSource.GetOrderId(e.DataSourceRowIndex);
			ExceptionUtility.EnsureNotNull(orderId, nameof(orderId));
			var orderState = _orderSupervisor.GetOrderState(orderId);
			var orderEntityIds = new List<OrderEntityId>();
			// Every data source column is checked, and only the chartable ones are collected. If
			// none are, the chart opens with just the root bar study.
			for (var columnIndex = 0; columnIndex < _dataSource.Columns.Count(); columnIndex++)
			{
				if (_dataSource.IsTcaColumnConvertableToChart(columnIndex))
				{
					orderEntityIds.Add(_dataSource.GetOrderEntityId(columnIndex));
				}
			}

			var studyManager = createStudyManagerForChartView(orderState, orderEntityIds);
			// Ensures the study manager is not null before a chart is launched from it.
			ExceptionUtility.EnsureNotNull(studyManager, nameof(studyManager));
			_icViewLauncher.LaunchChartView(studyManager, true);
			Log.Info("[AlgoOrderMonitorController.onChartOpeningForAllTcaColumnsRequested] Finish. ClientOrderId: {0}.", orderState.Id.ClientOrderId);
		}
		catch (Exception ex)
		{
			Log.Error(ex, "[AlgoOrderMonitorController.onChartOpeningForAllTcaColumnsRequested] Error occurred. DataSourceRowIndex: {0}.", e.DataSourceRowIndex);
		}
	}

	private IStudyManager createStudyManagerForChartView(IOrderState orderState, IEnumerable<OrderEntityId> orderEntityIds)
	{
		// The chart is a bar study on the order's symbol, using 5-minute bars with no
		// continuation, recalculated on every tick.
		var studyObjectObserverRegister = _studyFactory.CreateStudyEngineObjectObserverRegister<IStudyCurve>();
		var timeSeriesSpecification = new TimeSeriesSpecification();
		timeSeriesSpecification.TimeInterval = QUAREVIA.Framework.Domain.Data.TimeSeries.TimeInterval.Minutely(5);
		timeSeriesSpecification.Continuation = QUAREVIA.Framework.Domain.Data.TimeSeries.Continuation.NoContinuation();
		timeSeriesSpecification.RecalculationMode = QUAREVIA.Framework.Domain.Data.TimeSeries.RecalculationMode.EveryTick();
		var barBuildSpecification = _studyFactory.CreateBarBuildSpecification(timeSeriesSpecification);
		var chartSpecification = _studyFactory.CreateChartSpecification(StudyTypeId.BarStudyTypeId, barBuildSpecification, orderState.Symbol);
		var studyManager = _studyFactory.CreateStudyManager(chartSpecification, orderState.Symbol, studyObjectObserverRegister);
		// The root study is tagged "ROOT_STUDY", and each TCA study added beneath it is tagged
		// with its order entity type.
		studyManager.RootStudy.Tag = "ROOT_STUDY";

		foreach (var orderEntityId in orderEntityIds)
		{
			// The supervisor maps each order entity to its TCA study type, so each selected column
			// adds one study under the root.
			var tcaStudyTypeId = _orderSupervisor.GetTcaStudyTypeId(orderEntityId);
			var tcaStudy = studyManager.AddStudy(studyManager.RootStudy, tcaStudyTypeId);
			var orderEntityType = _orderSupervisor.GetOrderEntityTypeId(orderEntityId).GetColumnKey<OrderEntityType>();
			tcaStudy.Tag = orderEntityType;
			setStudyParameters(tcaStudy, orderState, orderEntityType);
		}

		return studyManager;
	}

	private static void setStudyParameters(IStudy study, IOrderState orderState, OrderEntityType orderEntityType)
	{
		// The parameters come from a snapshot, so the values set below take effect only when
		// ApplyParameters is called at the end.
		var parameters = study.GetParametersSnapshot();
		// Every study is bound to the order through its client order id and gateway account id,
		// both passed as strings.
		parameters["PlaceOrderGuid"].Value = orderState.Id.ClientOrderId;
		parameters["GWAccountId"].Value = orderState.AccountId.GatewayAccountId.ToString();
		// Each of these five fill-related study types gets AccumulateFills set to "0".
		if (study.TypeId == QUAREVIA.Market.Service.StudyEngineContract.StudyTypeId.OrderFillsStudyTypeId
			|| study.TypeId == QUAREVIA.Market.Service.StudyEngineContract.StudyTypeId.OrderFillQtyStudyTypeId
			|| study.TypeId == QUAREVIA.Market.Service.StudyEngineContract.StudyTypeId.AggressiveFillQtyStudyTypeId
			|| study.TypeId == QUAREVIA.Market.Service.StudyEngineContract.StudyTypeId.PassiveFillQtyStudyTypeId
			|| study.TypeId == QUAREVIA.Market.Service.StudyEngineContract.StudyTypeId.OrderAverageFillPriceStudyTypeId)
		{
			parameters["AccumulateFills"].Value = "0";
		}

		// A TCA metric study receives the column's entity type name as its metric; every other
		// study type gets DropOnCompletion set to "1" instead.
		if (study.TypeId == QUAREVIA.Market.Service.StudyEngineContract.StudyTypeId.TcaMetricStudyTypeId)
		{
			parameters["TCAMetric"].Value = orderEntityType.OrderEntityTypeName;
		}
		else
		{
			parameters["DropOnCompletion"].Value = "1";
		}

		study.ApplyParameters(parameters);
	}

	private void onClientOrderIdToClipboardCopyingRequested(object? sender, ClientOrderIdToClipboardCopyingRequestedEventArgs e)
	{
		try
		{
			Log.Info("[AlgoOrderMonitorController.onClientOrderIdToClipboardCopyingRequested] Start.");
			var orderState = getOrder(e.DataSourceRowIndex);
			// In Windows Forms, passing true to SetDataObject keeps the data on the clipboard
			// after the application exits. Clipboard calls need an STA thread, and any failure is
			// logged below.
			System.Windows.Forms.Clipboard.SetDataObject(orderState.Id.ClientOrderId, true);
			Log.Info("[AlgoOrderMonitorController.onClientOrderIdToClipboardCopyingRequested] Finish. ClientOrderId: {0}.", orderState.Id.ClientOrderId);
		}
		catch (Exception ex)
		{
			Log.Error(ex, "[AlgoOrderMonitorController.onClientOrderIdToClipboardCopyingRequested] Error occurred. DataSourceRowIndex: {0}.", e.DataSourceRowIndex);
		}
	}

	private void onGatewayAccountIdToClipboardCopyingRequested(object? sender, GatewayAccountIdToClipboardCopyingRequestedEventArgs e)
	{
		try
		{
			Log.Info("[AlgoOrderMonitorController.onGatewayAccountIdToClipboardCopyingRequested] Start.");
			var orderState = getOrder(e.DataSourceRowIndex);
			// Copies the gateway account id as text, resolved through the same row lookup as the
			// client order id handler.
			System.Windows.Forms.Clipboard.SetDataObject(orderState.AccountId.GatewayAccountId.ToString(), true);
			Log.Info("[AlgoOrderMonitorController.onGatewayAccountIdToClipboardCopyingRequested] Finish. ClientOrderId: {0}.", orderState.Id.ClientOrderId);
		}
		catch (Exception ex)
		{
			Log.Error(ex, "[AlgoOrderMonitorController.onGatewayAccountIdToClipboardCopyingRequested] Error occurred. DataSourceRowIndex: {0}.", e.DataSourceRowIndex);
		}
	}

	private void onColumnRemovalRequested(object? sender, DataEventArgs<int> e)
	{
		try
		{
			// e.Data is a data source column index. The entity type key is read before
			// RemoveOrderEntity so the log line can still name the removed column.
			var orderEntityId = _dataSource.GetOrderEntityId(e.Data);
			var columnIndex = _orderSupervisor.GetOrderEntityTypeId(orderEntityId).GetColumnKey<OrderEntityType>();
			_orderSupervisor.RemoveOrderEntity(orderEntityId);
			synchronize();
			onColumnsChanged();
			Log.Info("[AlgoOrderMonitorController.onColumnRemovalRequested] Removed {0}.", columnIndex);
		}
		catch (Exception ex)
		{
			Log.Error(ex, "[AlgoOrderMonitorController.onColumnRemovalRequested] Error occurred. DataSourceColumnndex: {0}.", e.Data);
		}
	}

	private void onFocusedRowChanged(object? sender, EventArgs e)
	{
		// A change that leaves no focused row raises nothing, so listeners can expect
		// GetFocusedOrderState to find a row.
		if (_algoOrderMonitorControl.GetFocusedRowIndex() == null)
		{
			return;
		}

		EventsHelper.InvokeEventHandler(FocusedOrderChanged, this, EventArgs.Empty);
	}

	private void onFilterDataChanged(object? sender, EventArgs e)
	{
		OrderFilterData? filterData = null;
		// int.MinValue marks in the error log that the failure happened before the request size
		// was computed.
		var orderCountToRequest = int.MinValue;
		try
		{
			filterData = _algoOrderMonitorControl.GetFilterData();
			var oldFilterData = _orderSupervisor.GetOrderFilterData();
			_orderSupervisor.SetOrderFilterData(filterData);
			orderCountToRequest = getOrderCountToRequest(0);
			// A request is sent on every filter event, even when the new filter equals the old
			// one; only the SerializationDataChanged notification depends on a real change.
			_orderSupervisor.RequestOrderCollection(orderCountToRequest);
			_titleProvider.Refresh();

			if (!filterData.Equals(oldFilterData))
			{
				EventsHelper.InvokeEventHandler(SerializationDataChanged, this, EventArgs.Empty);
			}
		}
		catch (Exception ex)
		{
			Log.Error(
				ex,
				"[AlgoOrderMonitorController.onFilterDataChanged] Error occurred. orderFilterData: {0}. orderCountToRequest: {1}.",
				filterData == null ? "null" : filterData.ToString(),
				orderCountToRequest);
		}
	}

	private void onRowDraggingStarted(object? sender, RowDraggingStartedEventArgs e)
	{
		try
		{
			var orderState = getOrder(e.DataSourceRowIndex);
			EventsHelper.InvokeEventHandler(OrderDraggingStarted, this, new DataEventArgs<IOrderState>(orderState));
		}
		catch (Exception ex)
		{
			Log.Error(ex, "[AlgoOrderMonitorController.onRowDraggingStarted] Error occurred. DataSourceRowIndex: {0}.", e.DataSourceRowIndex);
		}
	}

	private void onColumnSortingDataChanged(object? sender, EventArgs e)
	{
		ColumnSortingData? columnSortingData = null;
		try
		{
			columnSortingData = _algoOrderMonitorControl.GetColumnSortingData();
			if (columnSortingData == null)
			{
				return;
			}

			// Both conversions run before anything is changed. A column type without a server
			// sorting criterion, or an Undefined direction, throws here, and neither the data
			// source nor the supervisor is updated.
			var orderSortingData = new OrderSortingData(
				getSortingCriterion(columnSortingData.DataSourceColumnIndex),
				getSortingOrder(columnSortingData.ColumnSortingDirection));

			_dataSource.SetSortingDirection(columnSortingData.ColumnSortingDirection);
			_orderSupervisor.SetOrderSortingData(orderSortingData);
			// Resorting restarts from a count of 0, so the first batch is requested again in the
			// new order.
			_orderSupervisor.RequestOrderCollection(getOrderCountToRequest(0));
		}
		catch (Exception ex)
		{
			Log.Error(ex, "[AlgoOrderMonitorController.onSortedBandChanged] Error occurred. SortedColumnData: {0}.", columnSortingData);
		}
	}

	private void onVisibleRowsChanged(object? sender, EventArgs e)
	{
		try
		{
			requestMoreOrdersIfNeeded();
		}
		catch (Exception ex)
		{
			Log.Error(ex, "[AlgoOrderMonitorController.onVisibleRowsChanged] Error occurred.");
		}
	}

	private void onLayoutChanged(object? sender, EventArgs e)
	{
		EventsHelper.InvokeEventHandler(SerializationDataChanged, this, EventArgs.Empty);
	}

	private void onExpandCollapseRowStateChanged(object? sender, DataEventArgs<IAlgoOrderMonitorRow> e)
	{
		try
		{
			// The data source records the new state before child orders are released or requested.
			_dataSource.ChangeExpandCollapseState(e.Data);
			// The row must be the concrete AlgoOrderMonitorRow to read its OrderId; any other
			// implementation throws here, and the exception is caught and logged.
			var algoOrderMonitorRow = (AlgoOrderMonitorRow)e.Data;
			if (e.Data.IsCollapsed)
			{
				// A collapsed row releases its child orders, and an expanded row requests them
				// from the supervisor.
				_orderSupervisor.ReleaseChildOrdersCollection(algoOrderMonitorRow.OrderId);
			}
			else
			{
				_orderSupervisor.RequestChildOrdersCollection(algoOrderMonitorRow.OrderId);
			}
		}
		catch (Exception ex)
		{
			Log.Error(ex, "[AlgoOrderMonitorController.onExpandCollapseRowStateChanged] Error occurred.");
		}
	}

	private void onTitleDataChanged(object? sender, DataEventArgs<TitleData> e)
	{
		EventsHelper.InvokeEventHandler(TitleChanged, this, e);
	}

	private void onEnablementChanged(object? sender, EventArgs eventArgs)
	{
		try
		{
			// The grid is synchronized and ColumnsChanged is raised only when a column was
			// actually removed for losing enablement.
			if (removeNotEnabledOrderEntities())
			{
				synchronize();
				onColumnsChanged();
			}

			Log.Info("[AlgoOrderMonitorController.onEnablementChanged] Finish.");
		}
		catch (Exception ex)
		{
			Log.Error(ex, "[AlgoOrderMonitorController.onEnablementChanged] Error occurred.");
		}
	}

	private void onColumnsChanged()
	{
		EventsHelper.InvokeEventHandler(ColumnsChanged, this, EventArgs.Empty);
	}

	/// <summary>
	/// Throws when the row index maps to no order id or the supervisor returns no state for that
	/// id; the callers catch and log the exception.
	/// </summary>
	private IOrderState getOrder(int dataSourceRowIndex)
	{
		var orderId = _dataSource.GetOrderId(dataSourceRowIndex);
		ExceptionUtility.EnsureNotNull(orderId, nameof(orderId));
		var orderState = _orderSupervisor.GetOrderState(orderId);
		ExceptionUtility.EnsureNotNull(orderState, "order");
		return orderState;
	}

	/// <summary>
	/// Only Ascending and Descending map to a server sort order; any other value, such as
	/// Undefined, throws.
	/// </summary>
	private SortingOrder getSortingOrder(SortingDirection columnSortingDirection)
	{
		switch (columnSortingDirection)
		{
			case SortingDirection.Ascending:
				return SortingOrder.SO_ASCENDING;
			case SortingDirection.Descending:
				return SortingOrder.SO_DESCENDING;
			default:
				throw ExceptionUtility.Create(
					"Unsupported sorting direction: {0}.",
					columnSortingDirection);
		}
	}

	private SortingCriterion getSortingCriterion(int dataSourceColumnIndex)
	{
		var orderEntityId = _dataSource.GetOrderEntityId(dataSourceColumnIndex);
		var orderEntityType = _orderSupervisor.GetOrderEntityTypeId(orderEntityId).GetColumnKey<OrderEntityType>();
		return getSortingCriterionByOrderEntityType(orderEntityType);
	}

	/// <summary>
	/// Eight entity types can be sorted on the server. Any other type, including GatewayOrderId,
	/// RemainingSize, Duration and AlgoStrategy from the default layout, throws.
	/// </summary>
	private SortingCriterion getSortingCriterionByOrderEntityType(OrderEntityType orderEntityType)
	{
		if (orderEntityType == OrderEntityType.Account)
		{
			return SortingCriterion.SC_GW_ACCOUNT_ID;
		}

		if (orderEntityType == OrderEntityType.Symbol)
		{
			return SortingCriterion.SC_SYMBOL;
		}

		if (orderEntityType == OrderEntityType.PlaceTime)
		{
			return SortingCriterion.SC_PLACE_TIME;
		}

		if (orderEntityType == OrderEntityType.Status)
		{
			return SortingCriterion.SC_STATUS;
		}

		if (orderEntityType == OrderEntityType.Type)
		{
			return SortingCriterion.SC_TYPE;
		}

		if (orderEntityType == OrderEntityType.Side)
		{
			return SortingCriterion.SC_SIDE;
		}

		if (orderEntityType == OrderEntityType.Size)
		{
			return SortingCriterion.SC_QTY;
		}

		if (orderEntityType == OrderEntityType.LastFillTime)
		{
			return SortingCriterion.SC_LAST_FILL_TIME;
		}

		throw ExceptionUtility.Create(
			"Unsupported order entity type for sorting: {0}.",
			orderEntityType);
	}

	private bool removeNotEnabledOrderEntities()
	{
		var result = false;
		// The ids are copied into a list first, so RemoveOrderEntity does not change the sequence
		// that the loop is enumerating.
		var orderEntityIds = new List<OrderEntityId>(_orderSupervisor.GetOrderEntityIds());
		foreach (var orderEntityId in orderEntityIds)
		{
			var orderEntityTypeId = _orderSupervisor.GetOrderEntityTypeId(orderEntityId);
			if (!isOrderEntityTypeIdEnabled(orderEntityTypeId))
			{
				_orderSupervisor.RemoveOrderEntity(orderEntityId);
				result = true;
			}
		}

		return result;
	}

	/// <summary>
	/// The column key is converted to an order entity type and checked against the current
	/// enablements.
	/// </summary>
	private bool isOrderEntityTypeIdEnabled(ColumnTypeId orderEntityTypeId)
	{
		var orderEntityType = orderEntityTypeId.GetColumnKey<OrderEntityType>();
		return AlgoOrderMonitorUtility.IsOrderEntityTypeEnabled(_enablementProvider, orderEntityType);
	}

	private void serializeRecentVersion(IBitWriter archive)
	{
		// The write order, supervisor then control, must match the read order in
		// deserializeVersion0.
		archive.Serialize(_orderSupervisor);
		archive.Serialize(_algoOrderMonitorControl);
	}

	private void deserializeVersion0(IBitReader archive)
	{
		archive.Deserialize(_orderSupervisor);
		// The data source is synchronized with the restored supervisor before the control reads
		// its part of the archive, so that the control's state is applied to columns that match
		// the restored order entities.
		_dataSource.Synchronize();
		archive.Deserialize(_algoOrderMonitorControl);
	}
}
