/*
 * Two collaborating pieces of the portfolio monitor grid. The first runs the hide-columns dialog:
 * it puts the visibility entries in the grid's current output or chart order, and when the dialog
 * is confirmed for charts it works out how many charts would be added. If that number is positive,
 * it asks the performance notifier, or else the user, before applying the new visibility. The
 * second follows the grid's focused cell and selected column through events, builds launch data
 * for linked windows, and raises events when focus or the selected chart changes. It must be
 * disposed to detach from the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ColumnsVisibility;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
	internal sealed class HideColumnsDialogController
	{
		private readonly IPortfolioMonitorControl _portfolioMonitorControl;
		private readonly IHideColumnsDialog _dialog;
		private readonly PortfolioMonitorDataSourceManager _dataSourceManager;
		private readonly IMonitorPerformanceNotifier _monitorPerformanceNotifier;
		private readonly ISymbolSupervisor _symbolSupervisor;
		private readonly PortfolioMonitorControlDialogs _controlDialogs;

		public HideColumnsDialogController(PortfolioMonitorDataSourceManager dataSourceManager,
			IPortfolioMonitorControl portfolioMonitorControl, IMonitorPerformanceNotifier monitorPerformanceNotifier,
			ISymbolSupervisor symbolSupervisor, PortfolioMonitorControlDialogs controlDialogs, IHideColumnsDialog dialog)
		{
			_portfolioMonitorControl = portfolioMonitorControl.EnsureArgumentNotNull(nameof(portfolioMonitorControl));
			_dataSourceManager = dataSourceManager.EnsureArgumentNotNull(nameof(dataSourceManager));
			_monitorPerformanceNotifier = monitorPerformanceNotifier.EnsureArgumentNotNull(nameof(monitorPerformanceNotifier));
			_symbolSupervisor = symbolSupervisor.EnsureArgumentNotNull(nameof(symbolSupervisor));
			_controlDialogs = controlDialogs.EnsureArgumentNotNull(nameof(controlDialogs));
			_dialog = dialog.EnsureArgumentNotNull(nameof(dialog));
		}

		/// <summary>
		/// Returns the dialog's result, except that it returns false when adding charts is refused;
		/// in that case nothing is applied. Visibility changes are applied only when the dialog is
		/// confirmed and any chart limit check passes.
		/// </summary>
		public bool ShowHideColumnsDialog(IPortfolioMonitorIndicatorColumn specificColumn, bool forChart, bool groupedByChart)
		{
			ColumnsFilterManager filterManager = _dataSourceManager.ColumnsFilterManager;
			IEnumerable<VisibilityData> visibilityData = filterManager.GetVisibilityData(specificColumn, forChart);
			IEnumerable<VisibilityData> visibilityDataArranged = arrangeVisibilityData(visibilityData, forChart);
			bool result = _dialog.ShowDialog(visibilityDataArranged);

			if (result)
			{
				if (forChart) // Need to check if user can add this charts
				{
					// Captured before SetVisibilityData runs, so the delta is measured against the
					// charts that were visible before the dialog.
					HashSet<ChartId> visibleChartsInitial = filterManager.GetVisibleChartColumns();
					int chartsDelta = calculateChartsCountDelta(visibleChartsInitial, _dialog.VisibilityData, groupedByChart);
					int symbolsCount = _symbolSupervisor.GetSymbolIds().Count;
					// Only a net gain in charts triggers the check. A zero or negative delta goes
					// straight to applying the changes.
					if (chartsDelta > 0 && !canAddChart(symbolsCount, chartsDelta))
					{
						return false;
					}
				}
				filterManager.SetVisibilityData(_dialog.VisibilityData);
			}

			return result;
		}

		/// <summary>
		/// Chooses the grid's chart order or output order as the key sequence. Entries are then
		/// matched by ChartId or IndicatorKey respectively.
		/// </summary>
		private IEnumerable<VisibilityData> arrangeVisibilityData(IEnumerable<VisibilityData> visibilityData, bool forChart)
		{
			if (forChart)
				return arrangeCollectionByKeys(visibilityData, _portfolioMonitorControl.GridControl.GetChartsOrder(),
					(data, key) => data.ChartId == key);
			else
				return arrangeCollectionByKeys(visibilityData, _portfolioMonitorControl.GridControl.GetOutputsOrder(),
					(data, key) => data.IndicatorKey == key);
		}

		/// <summary>
		/// For each key in order, takes the first entry that matches and stops scanning for that
		/// key. Entries that match no key are dropped, and extra entries matching an already used
		/// key are dropped too. Example: keys [B, A] over entries [A, B, C] give [B, A]; C is
		/// omitted. The collection is enumerated once per key.
		/// </summary>
		private static IEnumerable<VisibilityData> arrangeCollectionByKeys<T>(IEnumerable<VisibilityData> collection, IEnumerable<T> keys, MatchDelegate<T> match)
		{
			List<VisibilityData> result = new List<VisibilityData>();
			foreach (T key in keys)
			{
				foreach (VisibilityData data in collection)
				{
					if (match(data, key))
					{
						result.Add(data);
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Net chart change from the dialog. Each changed entry made visible whose chart was not
		/// initially visible adds one. Each changed entry hidden that removes a chart subtracts
		/// one. Unchanged entries are ignored. Example: two newly shown charts and one hidden
		/// column that was the only visible one of its chart give 2 - 1 = 1.
		/// </summary>
		private int calculateChartsCountDelta(HashSet<ChartId> initialVisibileChartColumns,
			IEnumerable<VisibilityData> modifiedVisibilityData, bool groupedByChart)
		{
			int deltaSign = 0;
			int columnsWithUniqueChartId = 0;
			foreach (var modifiedData in modifiedVisibilityData)
			{
				if (!modifiedData.IsChanged)
					continue;
				if (modifiedData.Visible)
				{
					if (!initialVisibileChartColumns.Contains(modifiedData.ChartId))
						deltaSign++;
				}
				else
				{
					// When grouped by chart, each hidden entry stands for a whole chart, so it
					// always counts as one removed chart.
					if (groupedByChart)
						columnsWithUniqueChartId++;
					else
					{
						ChartId chartId = modifiedData.ChartId;
						bool IndCondition(IPortfolioMonitorIndicatorColumn column) => column.ChartId == chartId && column.IsVisible;
						// Counts indicator columns that are currently visible with this chart id,
						// read from the data source before the new visibility is applied. A count
						// of 1 means the hidden column is the chart's last visible column, so
						// hiding it removes the chart.
						int columnsWithSameChartId = _dataSourceManager.DataSource.FindAllColumns<IPortfolioMonitorIndicatorColumn>(ColumnTypeFilter.IndicatorColumnFilter, IndCondition).GetCount();
						if (columnsWithSameChartId == 1)
							columnsWithUniqueChartId++;
					}
				}
			}
			return deltaSign - columnsWithUniqueChartId;
		}

		/// <summary>
		/// The || short-circuits, so the confirmation dialog is shown only when the notifier does
		/// not allow the new charts.
		/// </summary>
		private bool canAddChart(int symbolsCount, int chartsCount)
		{
			return _monitorPerformanceNotifier.AreNewChartsAllowed(symbolsCount, chartsCount) ||
				_controlDialogs.ConfirmAddNewChartsDialog();
		}

		private delegate bool MatchDelegate<in T>(VisibilityData data, T key);
	}

	/// <summary>
	/// Holds the last focused row and column and the chart of the last selected column, all updated
	/// from grid events. It turns them into launch data on request and raises UpdateLinkedWindow or
	/// ChartChanged when they change.
	/// </summary>
	internal sealed class LaunchInfoProvider : IDisposable
	{
		private readonly ISymbolSupervisor _symbolSupervisor;
		private readonly IAnalyticsController _analyticsController;
		private readonly ITradingController _tradingController;
		private readonly IPortfolioMonitorControl _portfolioMonitorControl;
		private IPortfolioMonitorRow _lastFocusedRow;
		private IPortfolioMonitorColumn _lastFocusedColumn;
		/// <summary>
		/// Null whenever the selected column does not stand for its own indicator chart, as decided
		/// in onControlSelectedColumnChanged.
		/// </summary>
		private ChartId _lastSelectedChartId;
		/// <summary>
		/// Starts as the empty account and is replaced only through UpdateGatewayAccountId.
		/// </summary>
		private QUAREVIA.Market.Domain.Data.AccountId _accountId = AccountData.Empty.AccountId;

		public event EventHandler<EventArgs> UpdateLinkedWindow;
		public event EventHandler<EventArgs> ChartChanged;

		public LaunchInfoProvider(ISymbolSupervisor symbolSupervisor, IAnalyticsController analyticsController,
			ITradingController tradingController, IPortfolioMonitorControl portfolioMonitorControl,
			IIniFile iniFile)
		{
			_symbolSupervisor = symbolSupervisor.EnsureArgumentNotNull(nameof(symbolSupervisor));
			_analyticsController = analyticsController.EnsureArgumentNotNull(nameof(analyticsController));
			_tradingController = tradingController.EnsureArgumentNotNull(nameof(tradingController));
			_portfolioMonitorControl = portfolioMonitorControl.EnsureArgumentNotNull(nameof(portfolioMonitorControl));

			// These subscriptions are removed in Dispose. Until then the grid's events keep
			// referencing this instance.
			_portfolioMonitorControl.GridControl.FocusedCellDataChanged += onControlFocusedCellDataChanged;
			_portfolioMonitorControl.GridControl.SelectedColumnChanged += onControlSelectedColumnChanged;
		}

		public void Dispose()
		{
			_portfolioMonitorControl.GridControl.FocusedCellDataChanged -= onControlFocusedCellDataChanged;
			_portfolioMonitorControl.GridControl.SelectedColumnChanged -= onControlSelectedColumnChanged;
		}

		public LaunchInfoData GetCurrentLaunchInfoData()
		{
			SymbolSpecification symbolSpecification = null;
			QUAREVIA.Market.Service.StudyEngineContract.IChartSpecification chartSpecification = null;
			// int.MinValue and SideUnspecified are what the result carries when no price is found.
			double price = int.MinValue;
			TradeSide tradeSide = TradeSide.SideUnspecified;
			if (_lastFocusedRow != null && _lastFocusedColumn != null)
			{
				symbolSpecification = _symbolSupervisor.GetSymbolSpecification(_lastFocusedRow.SymbolId);
				// Only indicator columns give a chart specification; the study manager is looked
				// up by the column's chart and the row's symbol.
				if (_lastFocusedColumn.Match(ColumnTypeFilter.IndicatorColumnFilter))
				{
					QUAREVIA.Market.Service.StudyEngineContract.IStudyManager studyManager = _analyticsController.GetStudyManager(((IPortfolioMonitorIndicatorColumn)_lastFocusedColumn).ChartId, _lastFocusedRow.SymbolId);
					if (studyManager != null)
					{
						chartSpecification = studyManager.BuildChartSpecification();
					}
				}
				// The cast assumes a column passing the price filter is a
				// PortfolioMonitorTradingColumn. A BuyOrder entity selects the BUY price, and
				// every other entity type selects SELL.
				if (_lastFocusedColumn.Match(ColumnTypeFilter.PriceColumnFilter))
				{
					QUAREVIA.Framework.Domain.Data.PriceType priceType = ((PortfolioMonitorTradingColumn)_lastFocusedColumn).TradingEntitySpecification.TradingEntityType == QUAREVIA.Market.Service.ColumnManagerContract.Column.TradingEntityType.BuyOrder
						? QUAREVIA.Framework.Domain.Data.PriceType.BUY
						: QUAREVIA.Framework.Domain.Data.PriceType.SELL;
					QUAREVIA.Monitor.Model.TradingSupervisorContract.IContractCustomPriceCalculator priceCalculator = _tradingController.GetPriceCalculator(_lastFocusedRow.SymbolId, priceType);
					if (priceCalculator != null)
					{
						// The last price is looked up at the row's distance. With no price key,
						// price and trade side keep their defaults.
						QUAREVIA.Monitor.Model.TradingSupervisorContract.PriceKey? priceKey = priceCalculator.GetLastPrice(_lastFocusedRow.GetDistance());
						if (priceKey.HasValue)
						{
							price = priceKey.Value.PriceValue;
							tradeSide = priceType == QUAREVIA.Framework.Domain.Data.PriceType.BUY ? TradeSide.BuySide : TradeSide.SellSide;
						}
					}
				}
			}

			// The stored account's gateway id is used only when the trading controller reports at
			// least one trading entity; otherwise the empty account's id is used.
			int gatewayAccountId = _tradingController.GetTradingEntityIds().Count > 0
				? _accountId.GatewayAccountId
				: AccountData.Empty.AccountId.GatewayAccountId;

			QUAREVIA.Monitor.Domain.Data.DetailedDomLaunchHints detailedDomLaunchInfoHints = _tradingController.GetDetailedDomViewLaunchHints();
			return createLaunchInfoData(symbolSpecification, chartSpecification, gatewayAccountId, price, tradeSide, detailedDomLaunchInfoHints);
		}

		public ChartId GetSelectedColumnChartId()
		{
			return _lastSelectedChartId;
		}

		/// <summary>
		/// Refreshes linked windows only when the symbol belongs to the currently focused row.
		/// </summary>
		public void UpdateSymbol(SymbolId symbolId)
		{
			if (_lastFocusedRow != null && (_lastFocusedRow.SymbolId).Equals(symbolId))
				updateLinkedWindow();
		}

		/// <summary>
		/// Stores the account without raising any event; the new id takes effect at the next
		/// GetCurrentLaunchInfoData call.
		/// </summary>
		public void UpdateGatewayAccountId(QUAREVIA.Market.Domain.Data.AccountId newAccountId)
		{
			if (_accountId.Equals(newAccountId))
				return;

			_accountId = newAccountId;
		}

		/// <summary>
		/// Raises the event unconditionally, bypassing the focused-row and resolve-state checks in
		/// updateLinkedWindow.
		/// </summary>
		public void NotifyLinkedWindows()
		{
			raiseUpdateLinkedWindow();
		}

		private static LaunchInfoData createLaunchInfoData(SymbolSpecification symbolSpecification,
			QUAREVIA.Market.Service.StudyEngineContract.IChartSpecification chartSpecification,
			int gatewayAccountId, double price, TradeSide tradeSide, QUAREVIA.Monitor.Domain.Data.DetailedDomLaunchHints detailedDomLaunchInfoHints)
		{
			// A missing or unresolved symbol yields empty symbol strings. The chart specification,
			// account, price and hints are still passed through.
			if (symbolSpecification == null || symbolSpecification.ResolveState == ResolveState.Unresolved)
				return new LaunchInfoData(string.Empty, string.Empty, chartSpecification, gatewayAccountId, price, tradeSide, detailedDomLaunchInfoHints);

			return new LaunchInfoData(symbolSpecification.ProposedSymbol,
				symbolSpecification.FullSymbol, chartSpecification,
				gatewayAccountId, price, tradeSide, detailedDomLaunchInfoHints);
		}

		private void onControlFocusedCellDataChanged(object sender, EventArgs e)
		{
			FocusedCellData focusedData = _portfolioMonitorControl.GridControl.FocusedCellData;
			// Compared by reference. Both fields are stored before the event is raised, so
			// handlers that call GetCurrentLaunchInfoData see the new focus.
			bool isSameRow = ReferenceEquals(_lastFocusedRow, focusedData.FocusedRow);
			bool isSameColumn = ReferenceEquals(_lastFocusedColumn, focusedData.FocusedColumn);
			_lastFocusedRow = focusedData.FocusedRow;
			_lastFocusedColumn = focusedData.FocusedColumn;
			if (!isSameRow || !isSameColumn)
				updateLinkedWindow();
		}

		private void onControlSelectedColumnChanged(object sender, SelectedColumnChangedEventArgs e)
		{
			// A chart id is taken only for an indicator column, and only when tables are separate
			// or the parent is not also selected. Every other selection, including none, gives
			// null.
			ChartId newChartId = e.SelectedColumn != null && e.SelectedColumn.Match(ColumnTypeFilter.IndicatorColumnFilter)
				&& (e.GroupStyle == ColumnGroupStyle.SeparateTables || !e.IsParentSelected)
				? ((IPortfolioMonitorIndicatorColumn)e.SelectedColumn).ChartId
				: null;

			// ChartChanged is raised only when the value differs, so reselecting a column of the
			// same chart is silent.
			bool isChanged = _lastSelectedChartId != newChartId;
			_lastSelectedChartId = newChartId;
			if (isChanged)
				ChartChanged.InvokeEventHandler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Does nothing when no row is focused. While the symbol's resolution is in progress no
		/// event is raised, but resolved and unresolved symbols both raise it.
		/// </summary>
		private void updateLinkedWindow()
		{
			if (_lastFocusedRow == null)
			{
				return;
			}
			SymbolSpecification symbolSpecification = _symbolSupervisor.GetSymbolSpecification(_lastFocusedRow.SymbolId);
			if (symbolSpecification.ResolveState != QUAREVIA.Monitor.Domain.Data.ResolveState.InProgress)
			{
				raiseUpdateLinkedWindow();
			}
		}

		private void raiseUpdateLinkedWindow()
		{
			UpdateLinkedWindow.InvokeEventHandler(this, EventArgs.Empty);
		}
	}
}
