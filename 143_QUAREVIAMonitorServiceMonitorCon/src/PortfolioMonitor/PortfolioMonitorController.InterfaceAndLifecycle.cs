/*
 * Forms the public face of the portfolio monitor and its lifecycle. Most setting calls are handed
 * to the trading controller or the grid control, and some then ask for a model or layout refresh.
 * Saving writes a version byte and then the current layout. Loading reads that byte to pick a
 * reader, then rebuilds symbols, view data, prices, accounts and column names, with refresh and
 * drawing suspended throughout. Creation is two-phase: the constructor runs, then initialize.
 * Disposal detaches every handler it added before disposing the owned parts. Context-menu data is
 * built from the clicked row and column, and double-click uses that data to choose which view to
 * open.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.PortfolioContract;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Framework.Service.RtdLinkBuilderContract;
using QUAREVIA.Framework.Service.TradingContextManagerContract;
using QUAREVIA.Framework.UI.DirectX;
using QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.VolumeProvider;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.UI.Accessories;
using QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.Components;
using QUAREVIA.Monitor.Service.Components.PriceDisplayHintProvider;
using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.Filters;
using QUAREVIA.Monitor.Service.MonitorController.SymbolResolver;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
  internal sealed partial class PortfolioMonitorController : MonitorControllerBase,
    IPortfolioMonitorController,
    IMonitorController,
    IArchiveSerializable,
    IDisposable,
    ISubscribable
  {
    /// <summary>
    /// Only forwards the account to the trading controller; no model or layout refresh is requested
    /// here, unlike the WorkingOrdersForAllAccountsMode setter.
    /// </summary>
    void IPortfolioMonitorController.SetTradingAccountId(
      QUAREVIA.Market.Domain.Data.AccountId accountId)
    {
      this._tradingController.SetTradingAccountId(accountId);
    }

    public void SetTradingPreferences(TradingPreferences tradingPreferences)
    {
      // The null check runs before any field changes, so a rejected call leaves the earlier
      // preferences and controller settings in place.
      QUAREVIAUtils.VerifyArgumentNotNull((object) tradingPreferences, nameof (tradingPreferences));
      this._tradingPreferences = tradingPreferences;
      // Sweep mode and implied-volume requests go to the trading controller, while the fast-click
      // flag only toggles the visibility of the grid's trade buttons.
      this._tradingController.SetSweepMode(this._tradingPreferences.IsSweepModeEnabled);
      this._tradingController.SetToRequestImpliedVolume(this._tradingPreferences.ToRequestImpliedVolume);
      this._portfolioMonitorControl.GridControl.AreTradeButtonsVisible = this._tradingPreferences.IsFastClickEnabled;
    }

    public void ResetAllCustomPrice()
    {
      // When the trading controller has not started there are no custom prices to reset, so
      // nothing is done and no model refresh is raised.
      if (!this._tradingController.IsStarted)
        return;
      this._tradingController.ResetCustomPrices();
      // The model-changed pass makes the grid pick up the reset prices; Deserialize relies on this
      // when it calls the method after restoring state.
      this.ProcessModelDataChanged();
    }

    public bool HasTradingColumns
    {
      get
      {
        // True as soon as any column matches the trading filter.
        return this.hasColumnOfType(ColumnTypeFilter.TradingColumnFilter);
      }
    }

    public bool WorkingOrdersForAllAccountsMode
    {
      get
      {
        return this._tradingController.WorkingOrdersForAllAccountsMode;
      }
      set
      {
        // The setter always triggers a data layout pass, even when the value is unchanged, because
        // it does not compare it with the current mode.
        this._tradingController.WorkingOrdersForAllAccountsMode = value;
        this.ProcessDataLayoutChanged();
      }
    }

    public IEnumerable<ColumnData> GetVisibleColumns()
    {
      return this.getVisibleColumns();
    }

    public void AddColumns(IEnumerable<ColumnData> columns)
    {
      // Returns early on an empty sequence, so the notification manager never sees an empty batch.
      if (CollectionsUtil.IsEmpty(columns))
        return;
      // The columns created from the data, not the input data itself, are what the notification
      // manager receives.
      IEnumerable<IPortfolioMonitorColumn> portfolioMonitorColumns = this.addColumns(columns);
      this._addedColumnNotificationsManager.AddColumns(portfolioMonitorColumns);
    }

    public bool HasChartColumns
    {
      get
      {
        return this.hasColumnOfType(ColumnTypeFilter.IndicatorColumnFilter);
      }
    }

    /// <summary>
    /// Only forwarded; any repaint is left to the trading controller.
    /// </summary>
    public void SetToHighlightLastTrade(bool highlightLastTrade)
    {
      this._tradingController.SetToHighlightLastTrade(highlightLastTrade);
    }

    public void SetRfqEnabled(bool isRfqEnabled)
    {
      // Affects only the visibility of the grid's request-for-quote buttons; no trading state
      // changes.
      this._portfolioMonitorControl.GridControl.AreRfqButtonsVisible = isRfqEnabled;
    }

    public void RestoreDetailedDomViews()
    {
      // The paired CloseDetailedDomViews also just delegates; the trading controller holds the
      // list of detailed DOM views.
      this._tradingController.RestoreDetailedDomViews();
    }

    public void CloseDetailedDomViews()
    {
      this._tradingController.CloseDetailedDomViews();
    }

    public void SetAggressiveTradeSideRequired(bool isAggressiveTradeSideRequired)
    {
      // Stored in the price display hint provider, which decides whether the aggressive trade side
      // is requested for price display.
      this._priceDisplayHintProvider.SetAggressiveTradeSideRequired(isAggressiveTradeSideRequired);
    }

    public void OnVisualParametersChanged()
    {
      // The trading controller reacts to the visual parameter change; this class adds no refresh
      // of its own.
      this._tradingController.OnVisualParametersChanged();
    }

    public override void Serialize(IBitWriter archive)
    {
      Log.Debug("[PortfolioMonitorController.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);
      QUAREVIAUtils.VerifyArgumentNotNull((object) archive, nameof (archive));
      // Deserialize reads this byte before anything else to choose a reader, so it must stay the
      // first byte written and must match the layout written by serializeRecentVersion.
      archive.WriteByte(SERIALIZATION_VERSION);
      this.serializeRecentVersion(archive);
      Log.Debug("[PortfolioMonitorController.Serialize] Finished.");
    }

    public override void Deserialize(IBitReader archive)
    {
      // The argument check sits outside the try, so a null archive throws before refresh or
      // drawing is suspended and nothing needs resuming.
      QUAREVIAUtils.VerifyArgumentNotNull((object) archive, nameof (archive));
      try
      {
        // Refresh and drawing are suspended so the partly restored state is never shown; the
        // finally block resumes both even if a reader fails.
        this.suspendRefresh();
        this._portfolioMonitorControl.GridControl.SuspendDrawing();
        byte version = archive.ReadByte();
        Log.Info("[PortfolioMonitorController.Deserialize] Started. Version: {0}.", version);
        // Bytes 0 through 5 each map to their own reader; any other byte goes to Verify with
        // false, and the message carries the version and this type.
        switch (version)
        {
          case 0:
            this.deserializeVersion0(archive);
            break;
          case 1:
            this.deserializeVersion1(archive);
            break;
          case 2:
            this.deserializeVersion2(archive);
            break;
          case 3:
            this.deserializeVersion3(archive);
            break;
          case 4:
            this.deserializeVersion4(archive);
            break;
          case 5:
            this.deserializeVersion5(archive);
            break;
          default:
            QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, this.GetType());
            break;
        }
        // The steps below run after every supported version, so a reader only restores raw state
        // and leaves the rebuilding to this shared sequence.
        this.updateOrderPlacementFromNonSstSpreadsheetEnablement();
        // The reset-to-default message appears only when the analytics controller reports that
        // loading an older version changed the chart setup.
        if (this._portfolioMonitorAnalyticsController.ChangedOnVersionUpgrade)
          this._portfolioMonitorControl.ShowResetChartToDefaultOnUpgradeMessage();
        // Every symbol id the supervisor now holds, including those just restored, is resolved
        // before the view data is updated from them.
        this.resolveSymbols(SymbolSupervisor.GetSymbolIds());
        this.updateModelViewData();
        this._portfolioMonitorControl.RefreshAppearance();
        // Runs after the model view update; it does nothing if the trading controller has not
        // started yet.
        this.ResetAllCustomPrice();
        // Account data is re-applied from the trading controller so the view matches the account
        // restored by the reader.
        this.setAccountData(this._tradingController.AccountData);
        this._monitorPerformanceNotifier.NotifyAboutStudyManagersIfNecessary();
        // Custom column names are restored late, after the columns they apply to exist again.
        this._columnCustomNameManager.RestoreColumnNames();
        this.setChildRowsVisibility();
      }
      finally
      {
        // Resuming refresh first lets pending updates settle before the grid draws again.
        this.resumeRefresh();
        this._portfolioMonitorControl.GridControl.ResumeDrawing();
      }
      Log.Info("[PortfolioMonitorController.Deserialize] Finished.");
    }

    public override void Dispose()
    {
      Log.Info("[PortfolioMonitorController.Dispose] Start");
      // The visual parameters holder is disposed without a null check, so it is assumed to exist
      // for the controller's whole life.
      this._visualParametersContextHolder.Dispose();
      // This holder may be null; it is cleared after disposal so a second Dispose call skips this
      // block.
      if (this._filteringParametersContextHolder != null)
      {
        this._filteringParametersContextHolder.HasBeenModified -= new EventHandler<EventArgs>(this.onFilteringParametersContextHolderHasBeenModified);
        this._filteringParametersContextHolder.Dispose();
        this._filteringParametersContextHolder = null;
      }
      // The layout calculator is unregistered first, so the performance notifier stops referring
      // to it before the parts it measures are torn down.
      this._monitorPerformanceNotifier.Unregister(this._layoutItemsCalculator);
      this.QFormulaManager.CustomSymbolChanged -= new DataEventHandler<TypedPair<SymbolId, string>>(this.onCustomObjectManagerCustomSymbolChanged);
      this._tradingController.AccountUpdated -= new EventHandler<DataEventArgs<AccountData>>(this.onTradingControllerAccountUpdated);
      this._tradingController.DataLayoutChanged -= new EventHandler<EventArgs>(this.onTradingControllerDataLayoutChanged);
      this._tradingController.ModelDataChanged -= new EventHandler<EventArgs>(this.onTradingControllerModelDataChanged);
      this._tradingController.DetailedDomViewAvailabilityChanged -= new EventHandler<EventArgs>(this.onDetailedDomViewAvailabilityChanged);
      this._titleProvider.TitleChanged -= new EventHandler<EventArgs>(this.onTitleProviderTitleChanged);
      this._launchInfoProvider.UpdateLinkedWindow -= new EventHandler<EventArgs>(this.onLaunchInfoProviderUpdateLinkedWindow);
      this._launchInfoProvider.ChartChanged -= new EventHandler<EventArgs>(this.onLaunchInfoProviderChartChanged);
      this._portfolioMonitorControl.GridControl.PrepareMenuData -= new EventHandler<DataEventArgs<MonitorContextInfo>>(this.onControlPrepareMenuData);
      this._portfolioMonitorControl.GridControl.SymbolEntered -= new EventHandler<SymbolEnteredEventArgs>(this.onGridControlSymbolEntered);
      this._portfolioMonitorControl.GridControl.SortingTypeChanged -= new EventHandler<DataEventArgs<IEnumerable<IPortfolioMonitorRow>>>(this.onGridControlSortingTypeChanged);
      this._portfolioMonitorControl.GridControl.DragDropRowsCompleted -= new EventHandler<DragDropPortfolioMonitorRowsEventArgs>(this.onGridControlDragDropRowsCompleted);
      this._portfolioMonitorControl.GridControl.RowStateButtonClicked -= new EventHandler<DataEventArgs<IPortfolioMonitorRow>>(this.onGridControlRowStateButtonClicked);
      this._portfolioMonitorControl.AddDefaultChartRequested -= new EventHandler<EventArgs>(this.onPortfolioMonitorControlAddDefaultChartRequested);
      this._portfolioMonitorControl.AddDefaultStudyRequested -= new EventHandler<EventArgs>(this.onPortfolioMonitorControlAddDefaultStudyRequested);
      // The launch info provider is disposed only after both of its handlers have been removed.
      this._launchInfoProvider.Dispose();
      this._dataSourceManager.Dispose();
      this._labelController.LabelSpecificationCollectionChanged -= new EventHandler<EventArgs>(this.onLabelSpecificationCollectionChanged);
      this._labelController.Dispose();
      this.SymbolResolver.SymbolCollectionReceived -= new EventHandler<SymbolCollectionReceivedEventArgs>(this.onSymbolCollectionReceived);
      this.SymbolResolver.ExpressionRemoved -= new EventHandler<DataEventArgs<SymbolId>>(this.onExpressionRemoved);
      // The trading controller is disposed after its four event handlers are detached, so none of
      // them fires into a half-disposed controller.
      this._tradingController.Dispose();
      // The resolution sleeping manager may be null; its handlers are removed and the reference is
      // dropped, but it is not disposed here.
      if (this._resolutionSleepingManager != null)
      {
        this._resolutionSleepingManager.ResolutionStarted -= new EventHandler<DataEventArgs<IEnumerable<SymbolId>>>(this.onResolutionSleepingManagerResolutionStarted);
        this._resolutionSleepingManager.ResolvedExpressionsProcessingCompleted -= new EventHandler<EventArgs>(this.onResolvedExpressionsProcessingCompleted);
        this._resolutionSleepingManager = null;
      }
      // The base is disposed last, after every handler this class attached has been removed.
      base.Dispose();
      Log.Info("[PortfolioMonitorController.Dispose] Finish");
    }

    public static PortfolioMonitorController Create(
      IPortfolioMonitorControl portfolioMonitorControl,
      IPortfolioManager portfolioManager,
      ICdpAdapter cdpAdapter,
      IRefreshingManager refreshingManager,
      IExpressionResolutionManager resolutionManager,
      IStudyFactory studyFactory,
      ISystemMessageSender systemMessageSender,
      IAoObjectsFactory aoFactory,
      IConditionImageProvider conditionImageProvider,
      ISynchronizeInvoke synchronizeInvoke,
      IMonitorPerformanceNotifier monitorPerformanceNotifier,
      ITimeZoneManager timeZoneManager,
      IVisualParametersManager visualParametersManager,
      IOrdPosTrkAdapter ordPosTrkAdapter,
      ITradingStateProviderFactory tradingStateProviderFactory,
      IWorkingOrderProvider workingOrderProvider,
      IOrderGraphics orderGraphics,
      IVolumeProvider volumeProvider,
      IContractRootSettingsProvider contractRootSettingsProvider,
      ITradingContextManager tradingContextManager,
      IMarketDataProvider marketDataProvider,
      ITickSizeProvider tickSizeProvider,
      IPriceCalculatorFactory priceCalculatorFactory,
      IOrdPosTrkUtility ordPosTrkUtility,
      IRtdLinkBuilder rtdLinkBuilder,
      IIniFile iniFile,
      IPortfolioMonitorColumnManager columnManager,
      IDataflowTracker dataflowTracker,
      IDirectXEngineManager directXEngineManager,
      ISymbolAutosuggestProvider symbolAutosuggestProvider,
      IAggregatingPositionProvider aggregatingPositionProvider,
      IEnablementProvider enablementProvider,
      IPortfolioMonitorMetricReporter metricReporter,
      long zallaBexDocumentId,
      Guid optionContextId,
      bool isSpreadsheetTrader)
    {
      // Arguments follow the constructor's own order, which differs from this method's parameter
      // order (tradingContextManager and visualParametersManager sit elsewhere), so a new
      // parameter must be placed correctly in both lists.
      PortfolioMonitorController componentFactoryObject = new PortfolioMonitorController(portfolioMonitorControl, portfolioManager, cdpAdapter, refreshingManager, resolutionManager, studyFactory, systemMessageSender, aoFactory, conditionImageProvider, synchronizeInvoke, monitorPerformanceNotifier, timeZoneManager, ordPosTrkAdapter, tradingStateProviderFactory, workingOrderProvider, orderGraphics, tradingContextManager, volumeProvider, contractRootSettingsProvider, marketDataProvider, tickSizeProvider, priceCalculatorFactory, ordPosTrkUtility, rtdLinkBuilder, iniFile, columnManager, dataflowTracker, visualParametersManager, symbolAutosuggestProvider, aggregatingPositionProvider, enablementProvider, metricReporter, zallaBexDocumentId, optionContextId, isSpreadsheetTrader);
      // initialize receives four dependencies again, and directXEngineManager is passed only here;
      // the object is returned only once both phases have run.
      componentFactoryObject.initialize(orderGraphics, dataflowTracker, directXEngineManager, symbolAutosuggestProvider);
      return componentFactoryObject;
    }

    protected override SymbolSpecification GetSymbolSpecification(
      SymbolId symbolId)
    {
      // Only symbols known to the supervisor are accepted; the check runs before the specification
      // lookup.
      QUAREVIAUtils.Verify(SymbolSupervisor.GetSymbolIds().Contains(symbolId), "Unexpected symbol provided. SymbolId: {0}.", symbolId);
      return SymbolSupervisor.GetSymbolSpecification(symbolId);
    }

    protected override IList<SymbolId> GetResolvedSymbolIds()
    {
      return SymbolSupervisor.GetResolvedSymbolIds();
    }

    protected override bool ReplaceSymbol(SymbolId symbolId, SymbolSpecification symbolSpecification)
    {
      // The base replaces the symbol first; the label controller is told in every case, and the
      // trading controller is given the replaced flag.
      bool replaced = base.ReplaceSymbol(symbolId, symbolSpecification);
      this._labelController.ReplaceSymbol(symbolId);
      this._tradingController.ReplaceSymbol(symbolId, replaced);
      return replaced;
    }

    protected override SymbolId AddSymbolInInitialState(
      string symbol,
      IBarBuildSpecification barBuildSpecification)
    {
      // The new id is registered with the DOM depth manager and the trading controller right away,
      // so both track the symbol from its initial state.
      SymbolId symbolId = base.AddSymbolInInitialState(symbol, barBuildSpecification);
      this._domDepthManager.AddSymbol(symbolId);
      this._tradingController.AddSymbol(symbolId);
      return symbolId;
    }

    protected override void UpdateAlertEnablements()
    {
      // Alert enablements are read afresh from the provider and stored on the current data source.
      this._dataSourceManager.DataSource.AlertEnablements = this.EnablementProvider.GetAlertEnablements();
    }

    protected override void RefreshData()
    {
      this.updateModelViewData();
    }

    protected override void RefreshModelStructure()
    {
      // The structure refresh runs without appearance, and the appearance is refreshed afterwards
      // in one pass.
      this.refreshModelStructureWithoutAppearance();
      this._portfolioMonitorControl.RefreshAppearance();
    }

    protected override MonitorContextData GetContextData(
      MonitorContextInfo contextInfo)
    {
      int? rowId = contextInfo.RowId;
      int? columnId = contextInfo.ColumnId;
      IPortfolioMonitorDataSource dataSource = this._dataSourceManager.DataSource;
      // A row counts only if its id falls in 0 to Rows.Count minus 1. For example, a header click
      // with RowId -1 gives false, so no symbol or distance is set.
      bool isRow = rowId.HasValue && rowId.Value >= 0 && rowId.Value < dataSource.Rows.Count;
      // The column id is used directly as an index into the data source's columns.
      IPortfolioMonitorColumn column = columnId.HasValue ? dataSource.Columns[columnId.Value] : null;
      PortfolioMonitorIndicatorColumn indicatorColumn = column != null && column.Match(ColumnTypeFilter.IndicatorColumnFilter) ? (PortfolioMonitorIndicatorColumn) column : null;
      bool isIndicatorCell = isRow && indicatorColumn != null;
      // Outside a row, chart and study contexts come only from the indicator header flags of the
      // context info.
      bool isChartContext = isIndicatorCell || this.isIndicatorHeaderContextSpecified(contextInfo, MonitorContext.IndicatorChart);
      bool isStudyContext = isIndicatorCell || this.isIndicatorHeaderContextSpecified(contextInfo, MonitorContext.IndicatorStudy);
      PortfolioMonitorContextData portfolioMonitorContextData = new PortfolioMonitorContextData();
      portfolioMonitorContextData.ContextInfo = contextInfo;
      IPortfolioMonitorRow portfolioMonitorRow = isRow ? this.getRow(portfolioMonitorContextData.ContextInfo) : null;
      portfolioMonitorContextData.SymbolId = isRow ? portfolioMonitorRow.SymbolId : null;
      portfolioMonitorContextData.ChartId = indicatorColumn != null && isChartContext ? indicatorColumn.ChartId : null;
      if (indicatorColumn != null && isStudyContext)
      {
        if (isRow)
        {
          // A child row uses its parent's cell, so child rows show the indicator data of their
          // root row.
          IPortfolioMonitorRow rootRow = portfolioMonitorRow.ParentRow ?? portfolioMonitorRow;
          CellBase cell = (CellBase) this._dataSourceManager.DataSource.GetCell(indicatorColumn, rootRow);
          portfolioMonitorContextData.IndicatorData = new IndicatorData?(cell.IndicatorData);
        }
        else
          portfolioMonitorContextData.IndicatorData = new IndicatorData?(indicatorColumn.TemplateIndicatorData);
      }
      if (column != null && column.Match(ColumnTypeFilter.UserValueColumnFilter))
        portfolioMonitorContextData.UserValueEntityId = ((PortfolioMonitorUserValueColumn) column).UserValueEntityId;
      PortfolioMonitorLabelColumn monitorLabelColumn = column != null && column.Match(ColumnTypeFilter.LabelColumnFilter) ? (PortfolioMonitorLabelColumn) column : null;
      // Label and trading ids are set either for a cell in such a column or when the context
      // carries the Default flag, even without a valid row.
      bool isLabelContext = isRow && monitorLabelColumn != null || MonitorContextInfo.HasAtLeastOneFlag(contextInfo.Context, MonitorContext.Default);
      portfolioMonitorContextData.LabelId = monitorLabelColumn != null && isLabelContext ? monitorLabelColumn.LabelId : null;
      PortfolioMonitorTradingColumn monitorTradingColumn = column != null && column.Match(ColumnTypeFilter.TradingColumnFilter) ? column as PortfolioMonitorTradingColumn : null;
      bool isTradingContext = isRow && monitorTradingColumn != null || MonitorContextInfo.HasAtLeastOneFlag(contextInfo.Context, MonitorContext.Default);
      portfolioMonitorContextData.TradingEntityId = monitorTradingColumn != null && isTradingContext ? monitorTradingColumn.TradingEntityId : null;
      // Distance is filled only when a row was found. For example, a right-click on row 3 of a
      // 10-row grid in a trading column sets the symbol, the trading entity id and the distance.
      if (portfolioMonitorRow != null)
        portfolioMonitorContextData.Distance = new int?(((PortfolioMonitorRow) portfolioMonitorRow).GetDistance());
      return portfolioMonitorContextData;
    }

    protected override void OpenDefaultDoubleClickView(MonitorContextData contextData)
    {
      // Only portfolio context data that has trading info is handled here; everything else goes to
      // the base double-click behavior.
      if (contextData is PortfolioMonitorContextData portfolioContextData && portfolioContextData.HasTradingInfo)
      {
        // The entity type of the clicked trading column decides which view opens.
        switch (this._tradingController.GetTradingEntitySpecification(portfolioContextData.TradingEntityId).TradingEntityType)
        {
          case TradingEntityType.Ask:
          case TradingEntityType.Bid:
          case TradingEntityType.OpenOrders:
          case TradingEntityType.SettledOpenPosition:
          case TradingEntityType.SettledPnL:
          case TradingEntityType.TodayOpenOrders:
          case TradingEntityType.TodayTotalOpenPosition:
          case TradingEntityType.TodayTotalPnL:
          case TradingEntityType.TotalOpenPosition:
          case TradingEntityType.TotalPnL:
          case TradingEntityType.OptionProfitCurve:
          case TradingEntityType.OptionRiskGroup:
          case TradingEntityType.OptionTotalDelta:
          case TradingEntityType.OptionTotalDeltaAdjusted:
          case TradingEntityType.OptionTotalDeltaAdjustedLeftTicks:
          case TradingEntityType.OptionTotalDeltaAdjustedMid:
          case TradingEntityType.OptionTotalDeltaAdjustedRightTicks:
          case TradingEntityType.OptionTotalDeltaAdjustedWidth:
          case TradingEntityType.OptionTotalDeltaLeftTicks:
          case TradingEntityType.OptionTotalDeltaMid:
          case TradingEntityType.OptionTotalDeltaRightTicks:
          case TradingEntityType.OptionTotalDeltaWidth:
            // Price, order, position, PnL and option delta columns open the orders and positions
            // view for the row's symbol name.
            this._viewLauncher.LaunchOrdersAndPositionsView(this.getSymbolName(portfolioContextData.SymbolId));
            break;
          case TradingEntityType.OrderPriceOfTriOrder:
          case TradingEntityType.OrderStateOfTriOrder:
          case TradingEntityType.OrderPrice:
          case TradingEntityType.OrderState:
            // Order price and state cells need a distance to locate the order; without one,
            // nothing opens.
            if (portfolioContextData.HasDistance)
            {
              ReadOnlyCollection<IOrderState> orderStates = this._tradingController.GetOrderStates(portfolioContextData.TradingEntityId, portfolioContextData.SymbolId, portfolioContextData.Distance.Value);
              // An order info view opens only when exactly one order state matches; zero or
              // several matches do nothing.
              if (orderStates.Count == 1)
              {
                IOrderState orderState = orderStates[0];
                this._viewLauncher.LaunchOrderInfoView(orderState.AccountId, orderState.PlacedOrder.ClientId);
                break;
              }
              break;
            }
            break;
          case TradingEntityType.EntryTime:
          case TradingEntityType.EntryTimeLeftTicks:
          case TradingEntityType.EntryTimeWidth:
          case TradingEntityType.ExitTime:
          case TradingEntityType.ExitTimeLeftTicks:
          case TradingEntityType.ExitTimeWidth:
          case TradingEntityType.OrderCompletionTime:
          case TradingEntityType.OrderEntryTime:
          case TradingEntityType.Duration:
            // Time and duration columns deliberately open nothing on double-click.
            break;
          default:
            // Any other trading entity type opens the preferred trading view for this document.
            this._viewLauncher.LaunchPreferredTriView(this.ZallaBexDocumentId);
            break;
        }
      }
      else
        base.OpenDefaultDoubleClickView(contextData);
    }
  }
}
