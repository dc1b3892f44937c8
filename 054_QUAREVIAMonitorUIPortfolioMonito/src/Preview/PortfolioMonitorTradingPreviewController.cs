/*
 * Builds a fixed, read-only Portfolio Monitor grid for a preferences preview. The controller fills
 * a mock data source with eight rows and eleven columns of canned text and flags, and wires the
 * control to stub notification, dataflow and DirectX managers. It then asks the factory for a
 * visual parameters context holder over the control and the data source. Rows and the Symbol
 * column are added before Initialize, and the trading columns after it. The indicator parameter
 * flag is the only setting that changes later; it is pushed to the data source and followed by a
 * redraw. The stub and mock types below answer the control's interfaces with constant values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.DirectX;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.UI.Accessories;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.ComponentsContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.Domain.Preferences;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Preview.Cells;
using ColumnType = QUAREVIA.Monitor.Domain.Data.ColumnType;
using PriceDisplayHintProvider = QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Preview
{
	/// <summary>
	/// Implements preview controller for Portfolio Monitor control.
	/// </summary>
	public sealed class PortfolioMonitorTradingPreviewController : IPreferencesPreviewController

	{
		#region Fields

		/// <summary>
		/// Created once in the constructor, after every column exists, so the holder is built over
		/// the complete preview grid.
		/// </summary>
		private readonly IMonitorVisualParametersContextHolder _visualParametersContextHolder;
		private readonly IMonitorControllerFactory _controllerFactory;
		/// <summary>
		/// The control and its mock data source are created with the controller and kept for its
		/// whole lifetime.
		/// </summary>
		private readonly PortfolioMonitorControl _previewControl = new PortfolioMonitorControl();
		private readonly DataSourceMock _previewDataSource = new DataSourceMock();

		#endregion

		#region Public methods

		/// <summary>
		/// Initializes a new instance of the <see cref="PortfolioMonitorTradingPreviewController"/> class.
		/// </summary>
		/// <param name="controllerFactory">The factory for creating controllers.</param>
		public PortfolioMonitorTradingPreviewController(IMonitorControllerFactory controllerFactory)
		{
			// The factory is needed both by createVisualParametersContext for the trading columns
			// and for the context holder further down.
			_controllerFactory = QUAREVIAUtils.EnsureArgumentNotNull(controllerFactory, "controllerFactory");
			_previewControl.ResetMinimumSize();
			// Replaces the watch list state with a copy whose visibility is off, so the preview
			// shows only the grid.
			_previewControl.WatchListState = _previewControl.WatchListState.CopyAndChangeVisibility(false);
			// Runs before Initialize, so the control is handed a data source that already holds
			// all eight rows and column 0.
			initializeSymbolColumn(_previewDataSource);
			// The managers are no-op stubs; the remaining services are passed as null.
			_previewControl.Initialize(_previewDataSource, null, null, new TradingNotificationsManagerPreviewStub(), new ColumnNotificationsManagerPreviewStub(), new DataflowTrackerStub(), new DirectXEngineManagerStub(), null, null);
			// Appends columns 1 through 10 after Initialize. Their cell indices continue from the
			// Symbol column at index 0.
			initializeColumn(_previewDataSource);
			_visualParametersContextHolder = _controllerFactory.CreateVisualParametersContextHolder(_previewControl, _previewDataSource);
			// The grid data is updated first, and the context holder is refreshed afterwards so it
			// reads the populated preview.
			_previewControl.UpdateData();
			// Call preview control refresh to update all preview controller properties.
			_visualParametersContextHolder.RefreshData();
			// The control is disabled only after data and contexts are in place. Columns are then
			// sized to fit their final content.
			_previewControl.Enabled = false;
			_previewControl.SizeAllColumnsToFit();
		}

		/// <summary>
		/// Gets the preview control.
		/// </summary>
		public MonitorControlBase PreviewControl
		{
			[DebuggerStepThrough]
			get
			{
				return _previewControl;
			}
		}

		/// <summary>
		/// Gets or sets the value indicating whether the study parameters of indicators are shown.
		/// </summary>
		public bool AreIndicatorParametersShown
		{
			get
			{
				return _previewDataSource.AreIndicatorParametersShown;
			}
			set
			{
				// Stores the flag on the data source, then calls UpdateData so the control can
				// pick up the changed setting.
				_previewDataSource.AreIndicatorParametersShown = value;
				_previewControl.UpdateData();
			}
		}

		#endregion

		#region Initialization methods

		/// <summary>
		/// Builds the row layout. Row 0 is row1, row 1 is row2, rows 2–6 are the five order rows,
		/// and row 7 is row3. Symbol text appears only on rows 0, 1 and 7.
		/// </summary>
		private static void initializeSymbolColumn(DataSourceMock previewDataSource)
		{
			SymbolSpecification symbolSpecification1 = SymbolSpecification.CreateInState("CLEG2", ResolveState.Resolved, null, new Guid[0], 0, false);
			SymbolSpecification symbolSpecification2 = SymbolSpecification.CreateInState("CLEH2", ResolveState.Resolved, null, new Guid[0], 0, false);
			SymbolSpecification symbolSpecification3 = SymbolSpecification.CreateInState("CLEJ2", ResolveState.Resolved, null, new Guid[0], 0, false);
			var priceDisplayHint = new PriceDisplayHintProvider.PriceDisplayHint
			{
				TickRange = TickRange.Up,
				IsFastMarket = true,
				NetChangeType = NetChangeType.LimitUp,
			};
			// All rows share the same resolved specification and the same hint: up tick, fast
			// market, limit-up net change.
			IPortfolioMonitorRow row1 = previewDataSource.CreateRow(symbolSpecification2, priceDisplayHint, null, true);
			List<IPortfolioMonitorRow> ordersRows = new List<IPortfolioMonitorRow>();
			for (int i = 0; i < 5; i++)
			{
				ordersRows.Add(previewDataSource.CreateRow(symbolSpecification2, priceDisplayHint, null, true));
			}
			// Unlike the other rows, row2 is created with the order rows as its children.
			IPortfolioMonitorRow row2 = previewDataSource.CreateRow(symbolSpecification2, priceDisplayHint, ordersRows, false);
			// The back link is set after row2 exists, because row2 needs the finished child list
			// when it is created.
			foreach (IPortfolioMonitorRow orderRow in ordersRows)
			{
				((RowMock)orderRow).ParentRow = row2;
			}
			IPortfolioMonitorRow row3 = previewDataSource.CreateRow(symbolSpecification2, priceDisplayHint, null, true);
			// The order of these AddRow calls fixes the row indices that every cell call below
			// relies on.
			previewDataSource.AddRow(row1);
			previewDataSource.AddRow(row2);
			foreach (IPortfolioMonitorRow ordersRow in ordersRows)
				{
					previewDataSource.AddRow(ordersRow);
				}
			previewDataSource.AddRow(row3);
			previewDataSource.AddColumn("Symbol", ColumnType.SymbolFullNameOrSpecification);
			// The five order rows get blank symbol cells, so only the parent row names the symbol.
			for (int i = 2; i <= 6; i++)
			{
				addCell<CellMock>(previewDataSource, i, 0, string.Empty);
			}
			// Each of the three cells shows the ProposedSymbol of its own specification.
			previewDataSource.GetOrCreateCell<CellMock>(0, 0).Text = symbolSpecification1.ProposedSymbol;
			previewDataSource.GetOrCreateCell<CellMock>(1, 0).Text = symbolSpecification2.ProposedSymbol;
			previewDataSource.GetOrCreateCell<CellMock>(7, 0).Text = symbolSpecification3.ProposedSymbol;
		}
		
		/// <summary>
		/// Call order sets column positions 1–10: B Size, Buy, WB, B Vol, Bid, Ask, A Vol, WA,
		/// Sell, S Size. Each initializer hard-codes its index, so reordering the calls would
		/// misplace cells.
		/// </summary>
		private void initializeColumn(DataSourceMock previewDataSource)
		{
			initializeBuySizeColumn(previewDataSource);
			initializeBuyColumn(previewDataSource);
			initializeWorkingBuyColumn(previewDataSource);
			initializeBidVolumeColumn(previewDataSource);
			initializeBidColumn(previewDataSource);
			initializeAskColumn(previewDataSource);
			initializeAskVolumeColumn(previewDataSource);
			initializeWorkingSellColumn(previewDataSource);
			initializeSellColumn(previewDataSource);
			initializeSellSizeColumn(previewDataSource);
		}

		/// <summary>
		/// Mirrors the B Size column at index 10: rows 0, 1 and 7 show "1", and the order rows are
		/// left blank.
		/// </summary>
		private static void initializeSellSizeColumn(DataSourceMock previewDataSource)
		{
			previewDataSource.AddColumn("S Size", ColumnType.Size);
			addCell<CellMock>(previewDataSource, 0, 10, "1");
			addCell<CellMock>(previewDataSource, 1, 10, "1");
			for (int i = 2; i <= 6; i++)
			{
				addCell<CellMock>(previewDataSource, i, 10, string.Empty);
			}
			addCell<CellMock>(previewDataSource, 7, 10, "1");
		}

		private static void initializeSellColumn(DataSourceMock previewDataSource)
		{
			previewDataSource.AddColumn("Sell", ColumnType.Sell);
			// Every one of the eight rows, order rows included, gets the same button text.
			for (int i = 0; i < 8; i++)
			{
				addCell<ButtonCellMock>(previewDataSource, i, 9, "Sell LMT");
			}
		}

		/// <summary>
		/// Column 8 starts blank on every row. Rows 1 and 4 then receive sell-side working orders,
		/// and only row 1's order is flagged as sitting at the best ask.
		/// </summary>
		private void initializeWorkingSellColumn(DataSourceMock previewDataSource)
		{
			IMonitorVisualParametersContext context = createVisualParametersContext("WA", "Working Above Market", TradingEntityType.WorkingOrderIcAsk);
			previewDataSource.AddColumn(context.ShortCaption, ColumnType.WorkingOrders, context);
			for (int i = 0; i < 8; i++)
			{
				addCell<WorkingOrderTradingCellMock>(previewDataSource, i, 8, string.Empty);
			}
			initializeWorkingOrderCell(previewDataSource.GetOrCreateCell<WorkingOrderTradingCellMock>(1, 8), false, true);
			initializeWorkingOrderCell(previewDataSource.GetOrCreateCell<WorkingOrderTradingCellMock>(4, 8), false, false);
		}

		private void initializeAskVolumeColumn(DataSourceMock previewDataSource)
		{
			IMonitorVisualParametersContext context = createVisualParametersContext("A Vol", "Ask Volume", TradingEntityType.AskSize);
			previewDataSource.AddColumn(context.ShortCaption, ColumnType.AskSize, context);
			// The fixed seed makes the volumes identical on every run. Next(0, 99) has an
			// exclusive upper bound, so values range from 0 to 98.
			var generator = new Random(100);
			for (int i = 0; i < 8; i++)
			{
				addCell<NumericCellMock>(previewDataSource, i, 7, generator.Next(0, 99).ToString());
			}
		}
		
		private void initializeAskColumn(DataSourceMock previewDataSource)
		{
			IMonitorVisualParametersContext context = createVisualParametersContext("Ask", "Ask", TradingEntityType.Ask);
			previewDataSource.AddColumn(context.ShortCaption, ColumnType.Ask, context);
			for (int i = 0; i < 8; i++)
			{
				// Ask prices rise by row: 9971 on row 0 up to 9978 on row 7.
				addCell<PriceCellMock>(previewDataSource, i, 6, (9971 + i).ToString());
			}
			// Row 3's ask cell is marked both as an ask price and as the high.
			var cell = previewDataSource.GetOrCreateCell<PriceCellMock>(3, 6);
			cell.IsAskPrice = true;
			cell.IsHighPrice = true;
		}

		private void initializeBidColumn(DataSourceMock previewDataSource)
		{
			IMonitorVisualParametersContext context = createVisualParametersContext("Bid", "Bid", TradingEntityType.Bid);
			previewDataSource.AddColumn(context.ShortCaption, ColumnType.Ask, context);
			for (int i = 0; i < 8; i++)
			{
				// Bid prices fall by row: 9970 on row 0 down to 9963 on row 7. Together with the
				// ask column, the spread grows by two per row, from 9970/9971 on row 0 to
				// 9963/9978 on row 7.
				addCell<PriceCellMock>(previewDataSource, i, 5, (9970 - i).ToString());
			}
			// Row 2 shows a bid with a position quantity of 1. Row 4 shows a bid marked as the
			// low.
			var cell1 = previewDataSource.GetOrCreateCell<PriceCellMock>(2, 5);
			cell1.IsBidPrice = true;
			cell1.PositionQuantity = 1;
			var cell2 = previewDataSource.GetOrCreateCell<PriceCellMock>(4, 5);
			cell2.IsBidPrice = true;
			cell2.IsLowPrice = true;
		}

		private void initializeBidVolumeColumn(DataSourceMock previewDataSource)
		{
			IMonitorVisualParametersContext context = createVisualParametersContext("B Vol", "Bid Volume", TradingEntityType.BidSize);
			previewDataSource.AddColumn(context.ShortCaption, ColumnType.AskSize, context);
			// Uses a different seed from the ask volumes (101 against 100), so the two columns do
			// not repeat each other.
			var generator = new Random(101);
			for (int i = 0; i < 8; i++)
			{
				addCell<NumericCellMock>(previewDataSource, i, 4, generator.Next(0, 99).ToString());
			}
		}
		
		/// <summary>
		/// Buy-side twin of the WA column at index 3. Rows 1 and 4 hold buy orders, and only row
		/// 1's is at the best bid.
		/// </summary>
		private void initializeWorkingBuyColumn(DataSourceMock previewDataSource)
		{
			IMonitorVisualParametersContext context = createVisualParametersContext("WB", "Working Below Market", TradingEntityType.WorkingOrderIcBid);
			previewDataSource.AddColumn(context.ShortCaption, ColumnType.WorkingOrdersBid, context);
			for (int i = 0; i < 8; i++)
			{
				addCell<WorkingOrderTradingCellMock>(previewDataSource, i, 3, string.Empty);
			}
			initializeWorkingOrderCell(previewDataSource.GetOrCreateCell<WorkingOrderTradingCellMock>(1, 3), true, true);
			initializeWorkingOrderCell(previewDataSource.GetOrCreateCell<WorkingOrderTradingCellMock>(4, 3), true, false);
		}

		private static void initializeBuyColumn(DataSourceMock previewDataSource)
		{
			previewDataSource.AddColumn("Buy", ColumnType.Buy);
			for (int i = 0; i < 8; i++)
			{
				addCell<ButtonCellMock>(previewDataSource, i, 2, "Buy LMT");
			}
		}

		/// <summary>
		/// Column 1: rows 0, 1 and 7 show "1", and the five order rows are left blank.
		/// </summary>
		private static void initializeBuySizeColumn(DataSourceMock previewDataSource)
		{
			previewDataSource.AddColumn("B Size", ColumnType.Size);
			addCell<CellMock>(previewDataSource, 0, 1, "1");
			addCell<CellMock>(previewDataSource, 1, 1, "1");
			for (int i = 2; i <= 6; i++)
			{
				addCell<CellMock>(previewDataSource, i, 1, string.Empty);
			}
			addCell<CellMock>(previewDataSource, 7, 1, "1");
		}
		
		/// <summary>
		/// Fetches the cell or creates it as T, then overwrites its text and colour. No caller
		/// passes a colour, so every cell gets default(Color).
		/// </summary>
		private static void addCell<T>(DataSourceMock dataSource, int rowIndex, int columnIndex, string text, Color textColor = default(Color))
			where T : CellMock, new()
		{
			var cell = dataSource.GetOrCreateCell<T>(rowIndex, columnIndex);
			cell.Text = text;
			cell.TextColor = textColor;
		}

		/// <summary>
		/// The short name fills both of the first two specification fields. Each context is keyed
		/// by a freshly constructed TradingEntityId.
		/// </summary>
		private IMonitorVisualParametersContext createVisualParametersContext(string shortName, string fullName, TradingEntityType tradingEntityType)
		{
			var entityInfo = new TradingEntitySpecification(shortName, shortName, fullName, string.Empty, tradingEntityType);
			return _controllerFactory.CreateVisualParametersContext(new TradingEntityId(), entityInfo);
		}
		
		/// <summary>
		/// Sets size, count and text to 1 and raises the flags for one side only. The opposite
		/// side's flags keep whatever values the cell already had.
		/// </summary>
		private static void initializeWorkingOrderCell(WorkingOrderTradingCellMock workingOrderCell, bool isBuyOrder, bool isOrderAtBestPositionExists)
		{
			workingOrderCell.OrderSize = 1;
			workingOrderCell.OrdersCount = 1;
			workingOrderCell.Text = "1";
			if (isBuyOrder)
			{
				workingOrderCell.IsBuyOrdersExists = true;
				workingOrderCell.IsBuyOrderAtBestBidExists = isOrderAtBestPositionExists;
			}
			else
			{
				workingOrderCell.IsSellOrdersExists = true;
				workingOrderCell.IsSellOrderAtBestAskExists = isOrderAtBestPositionExists;
			}
		}
		#endregion
		
	}

	#region Internal types

	/// <summary>
	/// Notification manager for the preview: every update call does nothing, and every query
	/// reports no notification.
	/// </summary>
	internal sealed class TradingNotificationsManagerPreviewStub : ITradingNotificationsManager, IVisualTradingNotificationsManager

	{
		#region Instance constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="TradingNotificationsManagerPreviewStub"/> class.
		/// </summary>
		public TradingNotificationsManagerPreviewStub()
		{

		}

		#endregion

		#region ITradingNotificationsManager members

		public void UpdateNotifications()
		{
		}

		public void AddSymbol(SymbolId symbolId)
		{
		}

		public void RemoveSymbol(SymbolId symbolId)
		{
		}

		public void ReplaceSymbol(SymbolId symbolId)
		{
		}

		public void OnTradingEnablementChanged()
		{
		}

		public void OnTradingConnectionStatusChanged()
		{
		}

		public void OnHasTradingColumnsChanged()
		{
		}

		/// <summary>
		/// Always reports NotificationType.None, so preview cells never draw trading notifications.
		/// </summary>
		public NotificationType ShallCellDrawNotificationAtCurrentMoment(string symbol, IPortfolioMonitorCell cell, OrderSide? orderSide)
		{
			return NotificationType.None;
		}

		public NotificationType GetCellNotificationState(string symbol, IPortfolioMonitorCell cell, OrderSide? orderSide = null)
		{
			return NotificationType.None;
		}

		public void Dispose()
		{
		}

		#endregion

	}

	/// <summary>
	/// Drag-and-drop info for the preview that always reports an empty drag: no cells, no text, no
	/// icon and nothing visible. Setting IsDirty has no effect.
	/// </summary>
	internal class TradingDragDropInfoMock : ITradingDragDropInfo
	{
		#region ITradingDragDropInfo members

		public IPortfolioMonitorCell SourceCell
		{
			get
			{
				return null;
			}
		}

		public IPortfolioMonitorCell TargetCell
		{
			get
			{
				return null;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return true;
			}
		}

		public bool IsDirty
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public string Caption
		{
			get
			{
				return null;
			}
		}

		public string Text
		{
			get
			{
				return null;
			}
		}

		public System.Drawing.Image Icon
		{
			get
			{
				return null;
			}
		}

		public bool IsDragWindowVisible
		{
			get
			{
				return false;
			}
		}

		public bool IsCrossMarkerVisible
		{
			get
			{
				return false;
			}
		}

		#endregion

	}

	/// <summary>
	/// Column for the preview data source. It is built either from a caption and type, optionally
	/// with a visual parameters context, or from a chart id and type. Most capability properties
	/// return constants.
	/// </summary>
	[DebuggerStepThrough]
	internal sealed class ColumnMock : IPortfolioMonitorIndicatorColumn, IVisualParametersContextProvider

	{
		#region Fields

		private readonly ChartId _chartId;
		private readonly StudyPositionInTree _studyPositionInTree = new StudyPositionInTree();
		private readonly string _uniqueName = string.Empty;
		private readonly string _customCaption = string.Empty;
		private StudyIndicatorKey _indicatorKey;
		private readonly ColumnType _type;
		private string _chartCaption = string.Empty;
		private string _studyCaption = string.Empty;
		private string _parameterlessStudyCaption = string.Empty;
		private Color _indicatorColor = Color.Empty;
		private bool _areIndicatorParametersShown;
		#endregion

		#region Instance constructors
		
		/// <summary>
		/// A null caption becomes empty. The unique name equals the caption, so two columns with
		/// the same caption share one unique name.
		/// </summary>
		public ColumnMock(string customCaption, ColumnType columnType, IMonitorVisualParametersContext visualParametersContext = null)
		{
			_customCaption = customCaption ?? string.Empty;
			_uniqueName = customCaption ?? string.Empty;
			_type = columnType;
			Context = visualParametersContext;
		}

		/// <summary>
		/// Appends a new Guid to the chart id text, so every instance gets a distinct unique name.
		/// Context is left null by this constructor.
		/// </summary>
		public ColumnMock(ChartId chartId, ColumnType columnType)
		{
			_chartId = chartId;
			_uniqueName = _chartId + Guid.NewGuid().ToString();
			_type = columnType;
		}

		#endregion

		#region IPortfolioMonitorColumn members

		public string UniqueName
		{
			get
			{
				return _uniqueName;
			}
		}

		public bool IsVisibleInDataSource
		{
			get
			{
				return true;
			}
		}

		public QUAREVIA.Market.Service.VisualParametersContract.DataType DataType
		{
			get
			{
				return QUAREVIA.Market.Service.VisualParametersContract.DataType.String;
			}
		}

		public string GetCaption(bool shortCaption)
		{
			// Ignores shortCaption. It returns the chart caption when _chartId is non-null, and
			// the custom caption otherwise.
			return _chartId != null ? _chartCaption : _customCaption;
		}

		/// <summary>
		/// Returns the chart caption for either caption length, even for caption-constructed
		/// columns where it stays empty unless ChartShortTitle is set.
		/// </summary>
		public string GetSpecificationCaption(bool shortCaption)
		{
			return _chartCaption;
		}

		public string Description
		{
			get
			{
				return string.Empty;
			}
		}

		public string CustomName
		{
			get
			{
				return string.Empty;
			}
		}

		#endregion

		#region IMonitorDataSourceColumn members

		/// <summary>
		/// The filter decides by column type alone.
		/// </summary>
		public bool Match(ColumnTypeFilter filter)
		{
			return filter.Match(_type);
		}

		#endregion
		
		#region IPortfolioMonitorLabelColumn

		public ChartId ChartId
		{
			get
			{
				return _chartId;
			}
		}

		#endregion

		#region IPortfolioMonitorIndicatorColumn members

		public StudyPositionInTree StudyPositionInTree
		{
			get
			{
				return _studyPositionInTree;
			}
		}

		public StudyIndicatorKey IndicatorKey
		{
			get
			{
				return _indicatorKey;
			}
			set
			{
				_indicatorKey = value;
			}
		}

		public string ChartShortTitle
		{
			get
			{
				return _chartCaption;
			}
			set
			{
				// Null is stored as an empty string, so the chart caption is never null.
				// StudyShortTitle and ParameterlessStudyCaption follow the same rule.
				_chartCaption = value ?? string.Empty;
			}
		}

		public string StudyShortTitle
		{
			get
			{
				return _studyCaption;
			}
			set
			{
				_studyCaption = value ?? string.Empty;
			}
		}

		/// <summary>
		/// CurveTitle, IndicatorName and IndicatorTitle all return the study caption.
		/// </summary>
		public string CurveTitle
		{
			get
			{
				return _studyCaption;
			}
		}

		public string IndicatorName
		{
			get
			{
				return _studyCaption;
			}
		}

		public string IndicatorTitle
		{
			get
			{
				return _studyCaption;
			}
		}

		public Color IndicatorColor
		{
			get
			{
				return _indicatorColor;
			}
			set
			{
				_indicatorColor = value;
			}
		}

		public bool HasColors
		{
			[DebuggerStepThrough]
			get
			{
				return true;
			}
		}

		public bool IsVisible
		{
			get
			{
				return true;
			}
		}

		public bool IsEnabled
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public bool CanManageConditions
		{
			get
			{
				return true;
			}
		}

		public bool CanChartManageConditions
		{
			get
			{
				return true;
			}
		}

		public bool IsStudyCompatibleWithUnderlying
		{
			get
			{
				return true;
			}
		}

		public bool CanBeUnderlyingForStudy
		{
			get
			{
				return true;
			}
		}

		public bool IsVisibleInTemplate
		{
			get
			{
				return true;
			}
		}

		public string[] ConditionTitles
		{
			get
			{
				return new string[0];
			}
		}

		public bool IsCustomStudy
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Both caption methods forward to GetIndicatorSpecificationCaption, so all three return
		/// the same text.
		/// </summary>
		public string GetIndicatorCaptionWithoutParameters(bool shortCaption)
		{
			return GetIndicatorCaption(shortCaption);
		}

		public string GetIndicatorCaption(bool shortCaption)
		{
			return GetIndicatorSpecificationCaption(shortCaption);
		}

		public string GetIndicatorSpecificationCaption(bool shortCaption)
		{
			// For example, with study caption "MA(14)" and parameterless caption "MA", the method
			// returns "MA(14)" when the flag is true and "MA" when it is false.
			return _areIndicatorParametersShown ? _studyCaption : _parameterlessStudyCaption;
		}

		public string CustomIndicatorName
		{
			get
			{
				return string.Empty;
			}
		}

		public bool IsPriceAlertSupported
		{
			get
			{
				return false;
			}
		}

		public bool IsFastMarketSupported
		{
			get
			{
				return false;
			}
		}

		public bool IsNewHighSupported
		{
			get
			{
				return false;
			}
		}

		public bool IsNewLowSupported
		{
			get
			{
				return false;
			}
		}

		#endregion
		
		#region IVisualParametersContextProvider members

		/// <summary>
		/// Only the caption constructor assigns this; chart-based columns keep null.
		/// </summary>
		public IMonitorVisualParametersContext Context { get; private set; }

		#endregion

		#region Public properties

		public string ParameterlessStudyCaption
		{
			get
			{
				return _parameterlessStudyCaption;
			}
			set
			{
				_parameterlessStudyCaption = value ?? string.Empty;
			}
		}

		/// <summary>
		/// Plain flag read only by GetIndicatorSpecificationCaption, which uses it to pick between
		/// the two study captions.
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
			}
		}
		
		#endregion
	}

	#endregion
}
