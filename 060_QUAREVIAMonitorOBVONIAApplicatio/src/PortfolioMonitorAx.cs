/*
 * Wraps a portfolio monitor control and its controller as a hosted component: it builds the
 * controller from injected components, turns host calls (symbols, labels, portfolios, trading
 * entities, account changes) into controller calls or commands, and pushes trading, instance,
 * shared and system-wide preferences into the controller and the control style. A shared default
 * watch-list state lives in DefaultInstancePreferences and is guarded by the IsLocked flag on
 * _defaultWatchListState. That flag is set in the constructor, cleared at the end of
 * OnAfterCreateResources, and set again around deserialization and cross-monitor state copies, so
 * only user-driven watch-list changes become the shared default. The callback, trading context
 * manager and init context are read during controller creation, account setup and resource
 * creation, so the host has to supply them first. The deferred archive holds a version byte, then
 * the controller data, then the base class data.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Controls;
using QUAREVIA.Framework.Core.Notifications;
using QUAREVIA.Framework.Core.Preferences.ComponentContracts;
using QUAREVIA.Framework.Core.PreferencesContract.ComponentContracts;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Core.SerializationHelper;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.Framework.Interop.ComponentsContract.LaunchInfo;
using QUAREVIA.Framework.Interop.ComponentsContract.TradingContextManager;
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;
using QUAREVIA.Framework.Service.TradingContextManagerContract;
using QUAREVIA.Framework.UI.Controls.File;
using QUAREVIA.Framework.UI.SymbolEntryIC.Objects;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.ComponentsContract;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.ExternalCommands;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;
using QUAREVIA.Monitor.Service.MonitorController;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.PortfolioMonitor;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    [ComponentVersionAttribute("11.0")]
    public sealed partial class PortfolioMonitorAx:
        MonitorAxBase<PortfolioMonitorAxComponents, IPortfolioMonitorController, PortfolioMonitorControl>,
        IPortfolioMonitorAx,
        ITradingWindowAx
    {
        /// <summary>
        /// Current archive verison
        /// </summary>
        private const int DEFERRED_SERIALIZATION_VERSION = 2;

        /// <summary>
        /// Host callback, set once through SetCallback and released through ResetCallback; handlers
        /// use it to tell the host about watch-list, column and working-orders-mode changes.
        /// </summary>
        private IPortfolioMonitorAxCallback _portfolioAxCallback;
        /// <summary>
        /// Local copy of the shared default watch-list state; while IsLocked is true, changes on
        /// the control are neither copied here nor saved to preferences.
        /// </summary>
        private WatchListState _defaultWatchListState;
        /// <summary>
        /// Assigned once by SetTradingContextManager; passed to the controller factory, and its
        /// AccountChanged event is subscribed in CompleteInitialization and unsubscribed in
        /// Dispose.
        /// </summary>
        private ITradingContextManager _tradingContextManager;
        /// <summary>
        /// Supplies the global trading preferences and the TradingPreferencesChanged event that
        /// re-applies the Rfq flag and style settings.
        /// </summary>
        private readonly ITradingPreferencesProvider _tradingPreferencesProvider;
        /// <summary>
        /// Chosen by SetInitContext or SetLayout; picks the default view built for a monitor that
        /// is not restored from an archive, and a Trading value also becomes a boolean argument of
        /// the controller factory.
        /// </summary>
        private PortfolioMonitorLayoutAx _layout;
        /// <summary>
        /// Only set by SetInitContext and handed to the controller factory; if it is never set, it
        /// stays Guid.Empty.
        /// </summary>
        private Guid _monitorOptionContextId;

        public PortfolioMonitorAx():
            base()
        {
            // The provider comes from MonitorComponents, which the base constructor has populated,
            // and is checked for null here so later handlers can use it without further checks.
            _tradingPreferencesProvider = MonitorComponents.OrdPosTrkAdapter.TradingPreferencesProvider.EnsureArgumentNotNull("MonitorComponents.OrdPosTrkAdapter.TradingPreferencesProvider.");

            Name = "PortfolioMonitorAx";
            Text = "PortfolioMonitorAx";

            // The default state starts locked, so watch-list changes made while the control is
            // built or restored are not persisted as the shared default until
            // OnAfterCreateResources unlocks it.
            _defaultWatchListState = new WatchListState();
            _defaultWatchListState.IsLocked = true;
        }

        /// <summary>
        /// Used on WatchList opening. To be invoked after a tab with monitor has been activated.
        /// </summary>
        /// <param name="monitorToApplyFrom">
        /// Monitor which WatchList state is to be used.
        /// null means default (shared) state.
        /// </param>
        public void ApplyWatchListState(PortfolioMonitorAx monitorToApplyFrom)
        {
            Log.Info("[PortfolioMonitorAx.ApplyWatchListState] Start.");

            // lockDefaultWatchListState returns null when the state is already locked, and a using
            // block on null does nothing, so an outer lock is never released early. The lock stops
            // the WatchListStateChanged handler from copying the applied state back into the
            // shared default.
            using (lockDefaultWatchListState())
            {
                if (monitorToApplyFrom == null)
                {
                    // A null source means the shared default, rebuilt from the visibility,
                    // collapse and width saved in DefaultInstancePreferences.
                    MonitorControl.WatchListState = readWatchListDefaultState();
                }
                else if (monitorToApplyFrom != this)
                {
                    // Another monitor's current control state is taken over; when the source is
                    // this monitor, nothing is assigned.
                    MonitorControl.WatchListState = monitorToApplyFrom.MonitorControl.WatchListState;
                }
            }

            Log.Info("[PortfolioMonitorAx.ApplyWatchListState] Finish.");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Log.Info("[PortfolioMonitorAx] Disposing Ax control started.");
                // Removes the handler added in CompleteInitialization, so the trading context
                // manager stops sending account changes to a disposed control.
                _tradingContextManager.AccountChanged -= onTradingContextManagerAccountChanged;
                Log.Info("[PortfolioMonitorAx] Disposing Ax control finished.");
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The base class uses this version for the deferred archive; DeferredSerialize writes the
        /// same constant as its first byte.
        /// </summary>
        protected override byte VersionOfMovementToDeferredArchive => DEFERRED_SERIALIZATION_VERSION;

        protected override IPortfolioMonitorController CreateMonitorController(PortfolioMonitorAxComponents monitorComponents, PortfolioMonitorControl monitorControl)
        {
            Log.Info("[PortfolioMonitorAx.CreateMonitorController] Option context id: {0}.", _monitorOptionContextId);

            // The visual parameters manager is fetched per controller from the provider, by type.
            var visParams = monitorComponents.VisualParametersManagerProvider.GetManager(ParametersManagerType.VisualParametersManager);
            // Wraps the shared metric reporter with this monitor's LongName, so reported metrics
            // carry that name.
            var metricReporter = new Service.Components.MetricReporter.PortfolioMonitorMetricReporter(
                monitorComponents.MetricReporter,
                LongName);
            
            // _tradingContextManager, _monitorOptionContextId and _layout are read here, so
            // SetTradingContextManager and SetInitContext must run before the controller is
            // created. The last argument is true only for the Trading layout.
            return ControllerFactory.CreatePortfolioMonitorController(
                monitorControl,
                monitorComponents.PortfolioManager,
                monitorComponents.CdpAdapter,
                monitorComponents.RefreshingManager,
                monitorComponents.ResolutionManager,
                monitorComponents.StudyFactory,
                monitorComponents.AoObjectsFactory,
                monitorComponents.SystemMessageSender,
                monitorComponents.SynchronizeInvoke,
                monitorComponents.MonitorPerformanceNotifier,
                monitorComponents.TimeZoneManager,
                visParams,
                monitorComponents.OrdPosTrkAdapter,
                monitorComponents.TradingStateProviderFactory,
                monitorComponents.WorkingOrderProvider,
                monitorComponents.OrderGraphics,
                _tradingContextManager,
                monitorComponents.VolumeProvider,
                monitorComponents.ContractRootSettingsProvider,
                monitorComponents.MarketDataProvider,
                monitorComponents.TickSizeProvider,
                monitorComponents.PriceCalculatorFactory,
                monitorComponents.OrdPosTrkUtility,
                monitorComponents.RtdLinkBuilder,
                monitorComponents.IniFile,
                monitorComponents.ColumnManager,
                monitorComponents.DataflowTracker,
                monitorComponents.DirectXEngineManager,
                monitorComponents.ConditionImageProvider,
                monitorComponents.SymbolAutosuggestProvider,
                monitorComponents.AggregatingPositionProvider,
                monitorComponents.EnablementProvider,
                metricReporter,
                DocumentId,
                _monitorOptionContextId,
                _layout == PortfolioMonitorLayoutAx.Trading);
        }

        protected override void OnAfterCreateResources()
        {
            base.OnAfterCreateResources();

            // The controller starts with the current global Rfq flag; onTradingPreferencesChanged
            // keeps it up to date afterwards.
            MonitorController.SetRfqEnabled(_tradingPreferencesProvider.GlobalTradingPreferences.IsRfqEnabled);

            // The LockObject's action unlocks the default watch-list state when the block ends, so
            // the host is told about the current state while it is still locked. From then on,
            // user changes on the control are copied into the shared default.
            using (new LockObject(() => unlockDefaultWatchListState()))
            {
                _portfolioAxCallback.OnWatchListStateChanged();
            }

            // These handlers are attached only after resources exist and are detached in
            // OnBeforeReleaseResources in the same set.
            MonitorControl.WatchListStateChanged += onMonitorControlWatchListStateChanged;
            MonitorControl.RowHeadersColumnVisibleStateToggleRequested += onMonitorControlRowHeadersColumnVisibleStateToggleRequested;
            MonitorController.HasBeenModified += onMonitorControllerHasBeenModified;
        }

        protected override void OnBeforeReleaseResources()
        {
            // Handlers are detached before the base releases the controller and control, so no
            // event reaches them afterwards.
            MonitorController.HasBeenModified -= onMonitorControllerHasBeenModified;
            MonitorControl.WatchListStateChanged -= onMonitorControlWatchListStateChanged;
            MonitorControl.RowHeadersColumnVisibleStateToggleRequested -= onMonitorControlRowHeadersColumnVisibleStateToggleRequested;

            base.OnBeforeReleaseResources();
        }

        /// <summary>
        /// Called when PortfolioMonitorAx is being activated.
        /// </summary>
        public override void Activate()
        {
            Log.Info("[PortfolioMonitorAx.Activate] Start.");

            base.Activate();

            // After the base activation, the host is refreshed with watch-list, trading-column,
            // chart-column and working-orders-mode state, because another monitor may have changed
            // these while this one was inactive.
            _portfolioAxCallback.OnWatchListStateChanged();
            _portfolioAxCallback.OnHasTradingColumnsChanged();
            _portfolioAxCallback.OnHasChartColumnsChanged();
            _portfolioAxCallback.OnWorkingOrdersForAllAccountsModeChanged();

            // Pairs with CloseDetailedDomViews in Deactivate; prices are then re-centered through
            // CenterPrices, which skips the reset when resources are released.
            MonitorController.RestoreDetailedDomViews();
            CenterPrices();

            Log.Info("[PortfolioMonitorAx.Activate] Finish.");
        }

        /// <summary>
        /// Called from PortfolioMonitorAx when the component is about to become inactive.
        /// </summary>
        public override void Deactivate()
        {
            Log.Info("[PortfolioMonitorAx.Deactivate] Start.");

            // The detailed views are closed before the base deactivation runs, the reverse of the
            // order used in Activate.
            MonitorController.CloseDetailedDomViews();

            base.Deactivate();

            Log.Info("[PortfolioMonitorAx.Deactivate] Finish.");
        }

        protected override string GetLastUsedSymbol()
        {
            // The last used symbol is kept in DefaultInstancePreferences, so it is shared across
            // portfolio monitors rather than stored per instance.
            return MonitorPreferencesManager.DefaultInstancePreferences.LastUsedPortfolioMonitorSymbol;
        }

        protected override void SetLastUsedSymbol(string symbol)
        {
            Log.Info("[PortfolioMonitorAx.SetLastUsedSymbol] Start. Symbol: {0}", symbol);

            // Null or empty symbols are ignored, and nothing is saved while
            // ToNotifyAboutViewModification is false; for example, AddSymbol("") still sends the
            // command but leaves the preference unchanged.
            if (!string.IsNullOrEmpty(symbol) && ToNotifyAboutViewModification)
            {
                MonitorPreferencesManager.DefaultInstancePreferences.LastUsedPortfolioMonitorSymbol = symbol;
                MonitorPreferencesManager.DefaultInstancePreferences.Save();
            }

            Log.Info("[PortfolioMonitorAx.SetLastUsedSymbol] Finish.");
        }

        //--------------------------
        //  View preferences
        //--------------------------

        protected override void ApplyPreferencesToControl()
        {
            MonitorControlStyle style = MonitorControl.Style;
            // The base preferences and the trading-derived style settings are applied inside a
            // single edit scope of the style.
            using (style.Edit(true))
            {
                base.ApplyPreferencesToControl();

                applyTradingPreferencesToControl(style);
            }
        }

        //-------------------------
        //  Controller preferences
        //-------------------------

        protected override void SubscribeToPreferences()
        {
            base.SubscribeToPreferences();

            // Removed again in UnsubscribeFromPreferences before the base unsubscribes, the
            // reverse of this order.
            _tradingPreferencesProvider.TradingPreferencesChanged += onTradingPreferencesChanged;
        }

        protected override void UnsubscribeFromPreferences()
        {
            _tradingPreferencesProvider.TradingPreferencesChanged -= onTradingPreferencesChanged;

            base.UnsubscribeFromPreferences();
        }

        protected override void ApplyInstancePreferencesToController()
        {
            base.ApplyInstancePreferencesToController();

            MonitorController.SetToHighlightLastTrade(MonitorPreferencesManager.InstancePreferences.HighlightLastTrade);

            // The aggressive-trade-side flag depends on both instance and system-wide preferences,
            // so it is recomputed when either set is applied.
            setAggressiveTradeSideRequired();
        }

        protected override void ApplySharedPreferencesToController()
        {
            base.ApplySharedPreferencesToController();

            // The four shared flags are bundled into one TradingPreferences value and handed to
            // the controller in a single call.
            var isFastClickEnabled = MonitorPreferencesManager.SharedPreferences.IsFastClickEnabled;
            var isMiddleClickEnabled = MonitorPreferencesManager.SharedPreferences.IsMiddleClickEnabled;
            var isSweepModeEnabled = MonitorPreferencesManager.SharedPreferences.IsSweepModeEnabled;
            var toRequestImpliedVolume = MonitorPreferencesManager.SharedPreferences.ToRequestImpliedVolume;

            var tradingPreferences = new TradingPreferences(
                isFastClickEnabled, isMiddleClickEnabled, isSweepModeEnabled, toRequestImpliedVolume);

            MonitorController.SetTradingPreferences(tradingPreferences);
        }

        protected override void ApplySystemWidePreferencesToController()
        {
            base.ApplySystemWidePreferencesToController();

            // Recomputed here as well, because the trade coloring mode is a system-wide
            // preference.
            setAggressiveTradeSideRequired();
        }

        /// <summary>
        /// Overrides the MonitorAxBase implementation in order to process PortfolioMonitor specific commands
        /// </summary>
        /// <param name="command"></param>
        protected override void ProcessCommand(MonitorCommand command)
        {
            // Three commands are handled here and all others go to the base. Centering all
            // monitors and the option preferences dialog are handed to the host callback, because
            // they reach beyond this monitor.
            switch (command)
            {
                case MonitorCommand.CenterPricesInAllMonitors:
                    _portfolioAxCallback.CenterPricesInAllMonitors();
                    return;
                case MonitorCommand.OpenOptionPreferencesDialog:
                    _portfolioAxCallback.OpenOptionPreferencesDialog();
                    return;
                // The cast relies on CreateContextHolder, which creates an AxEditableColumnStorage
                // for the column storage context holder.
                case MonitorCommand.OpenSaveToTemplateDialog:
                    ((AxEditableColumnStorage)ColumnStorage).ShowSaveToTemplateDialog(this);
                    return;
                default:
                    base.ProcessCommand(command);
                    break;
            }
        }

        protected override void OnVisualParametersChanged(object sender, EventArgs e)
        {
            base.OnVisualParametersChanged(sender, e);

            // The controller is notified only while resources are held; after release, only the
            // base handling runs.
            if (!AreResourcesReleased)
            {
                MonitorController.OnVisualParametersChanged();
            }
        }

        protected override AxContextHolderBase<IPortfolioMonitorController> CreateContextHolder(ContextHolderType contextHolderType, bool force)
        {
            if (ContextHolderType.ColumnStorageContextHolder == contextHolderType)
            {
                // The column storage holder is built from the column manager and initialized with
                // TitleManager; every other holder type comes from the base.
                var columnStorage = new AxEditableColumnStorage(MonitorComponents.ColumnManager);
                columnStorage.Initialize(TitleManager);
                return columnStorage;
            }
            return base.CreateContextHolder(contextHolderType, force);
        }

        protected override string InheritorName => "QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.PortfolioMonitorAx";

        /// <summary>
        /// Default size in pixels, 1090 wide and 250 high.
        /// </summary>
        protected override Size DefaultSize => new Size(1090, 250);

        protected override void DeferredDeserialize(IBitReader reader)
        {
            Log.Info("[PortfolioMonitorAx.DeferredDeserialize] Start.");

            reader.VerifyArgumentNotNull("reader");

            // This class's data is read before the base data because DeferredSerialize writes its
            // version byte and controller data before the base writes its own; reversing either
            // order would misread the archive.
            deserialize(reader);
            base.DeferredDeserialize(reader);

            Log.Info("[PortfolioMonitorAx.DeferredDeserialize] Finish.");
        }

        protected override void DeferredSerialize(IBitWriter writer)
        {
            Log.Info("[PortfolioMonitorAx.DeferredSerialize] Start.");

            writer.VerifyArgumentNotNull("writer");
            // Archive layout: one version byte, then the controller's serialized state, then
            // whatever the base writes.
            writer.WriteByte(DEFERRED_SERIALIZATION_VERSION);
            MonitorController.Serialize(writer);

            base.DeferredSerialize(writer);

            Log.Info("[PortfolioMonitorAx.DeferredSerialize] Finish. Version: {0}", DEFERRED_SERIALIZATION_VERSION);
        }

        protected override void Initialize(ILaunchInfoAx launchInfoAx)
        {
            base.Initialize(launchInfoAx);

            // Applies the launch account right after base initialization, even when the id is 0;
            // updateAccountFromLaunchInfo checks that the trading context manager is already set.
            updateAccountFromLaunchInfo(launchInfoAx);
        }

        protected override void UpdateLaunchInfo(ILaunchInfoAx launchInfoAx)
        {
            base.UpdateLaunchInfo(launchInfoAx);

            // On later updates, a GatewayAccountId of 0 leaves the current account unchanged,
            // unlike Initialize, which always sends the id.
            if (launchInfoAx.GatewayAccountId != 0)
            {
                updateAccountFromLaunchInfo(launchInfoAx);
            }
        }

        /// <summary>
        /// <see cref="QUAREVIA.Framework.Interop.ComponentsContract.IComponentAxBase.CompleteInitialization"/>
        /// </summary>
        protected override void CompleteInitialization()
        {
            Log.Info("[PortfolioMonitorAx.CompleteInitialization] Start.");
            
            base.CompleteInitialization();

            // Subscribed only once initialization is complete; Dispose removes this handler.
            _tradingContextManager.AccountChanged += onTradingContextManagerAccountChanged;

            // A restored monitor keeps the view rebuilt from its archive and only tells the host
            // about its working-orders mode; a new monitor gets the default view chosen by
            // _layout.
            if (IsRestoredFromArchive)
            {
                _portfolioAxCallback.OnWorkingOrdersForAllAccountsModeChanged();
            }
            else
            {
                setupDefaultLayout();
            }

            Log.Info("[PortfolioMonitorAx.CompleteInitialization] Finish.");
        }

        public void SetCallback(IPortfolioMonitorAxCallback callback)
        {
            Log.Info("[IPortfolioMonitorAx.SetCallback] Start.");

            callback.VerifyArgumentNotNull("callback");
            // A second SetCallback without an earlier ResetCallback fails this check.
            QUAREVIAUtils.Verify(_portfolioAxCallback == null, "Callback was already set!");
            _portfolioAxCallback = callback;

            Log.Info("[IPortfolioMonitorAx.SetCallback] Finish.");
        }

        public void ResetCallback()
        {
            Log.Info("[IPortfolioMonitorAx.ResetCallback] Start.");

            // The callback is released as a COM runtime callable wrapper; a non-zero remaining
            // reference count is only logged, and the field is cleared in any case.
            var referenceCount = RcwProxy.Release(_portfolioAxCallback);
            if (referenceCount != 0)
            {
                Log.Warn("[PortfolioMonitorAx.ResetCallback] Rcw was not released, the new value of the reference count of the RCW {0}.", referenceCount);
            }
            _portfolioAxCallback = null;
            
            Log.Info("[IPortfolioMonitorAx.ResetCallback] Finish.");
        }

        public void SetInitContext(PortfolioMonitorAxInitContext initContext)
        {
            Log.Info("[IPortfolioMonitorAx.SetInitContext] Start. Option context id: {0}", initContext.MonitorOptionContextId);

            // The layout can later be replaced through SetLayout, but the option context id is
            // only set here; both have to arrive before the controller is created.
            _layout = initContext.Layout;
            _monitorOptionContextId = initContext.MonitorOptionContextId;

            Log.Info("[IPortfolioMonitorAx.SetInitContext] Finish.");
        }

        public void SetLayout(PortfolioMonitorLayoutAx layout)
        {
            Log.Info("[IPortfolioMonitorAx.SetLayout] Start.");

            _layout = layout;

            Log.Info("[IPortfolioMonitorAx.SetLayout] Finish.");
        }

        public void AddSymbol(string symbol)
        {
            Log.Info("[PortfolioMonitorAx.AddSymbol] Start.");

            try
            {
                // The single symbol is wrapped as a one-element array in an AddSymbolsCommand; the
                // base handles it because the switch above does not list it.
                ProcessCommand(new AddSymbolsCommand(new[] { symbol }));
                SetLastUsedSymbol(symbol);
            }
            catch (COMException ex)
            {
                // Only COM exceptions are logged and rethrown as ApplicationException with the
                // original as inner exception; other exceptions propagate unchanged. The other Add
                // methods and the layout setups follow the same pattern.
                Log.Error(ex, "[PortfolioMonitorAx.AddSymbol] {0}.", "Failed to add a symbol to the portfolio monitor.");
                throw new ApplicationException("Failed to add a symbol to the portfolio monitor.", ex);
            }

            Log.Info("[PortfolioMonitorAx.AddSymbol] Finish.");
        }

        public void AddSymbols(string[] symbols)
        {
            Log.Info("[PortfolioMonitorAx.AddSymbols] Start.");

            try
            {
                // Goes straight to the controller and, unlike AddSymbol and AddPortfolio, does not
                // record a last used symbol.
                MonitorController.AddSymbols(symbols);
            }
            catch (COMException ex)
            {
                Log.Error(ex, "[PortfolioMonitorAx.AddSymbols] {0}.", "Failed to add symbols to the portfolio monitor.");
                throw new ApplicationException("Failed to add symbols to the portfolio monitor.", ex);
            }

            Log.Info("[PortfolioMonitorAx.AddSymbols] Finish.");
        }

        public void AddLabels(string[] labelNames)
        {
            Log.Info("[PortfolioMonitorAx.AddLabels] Start.");

            try
            {
                MonitorController.AddLabels(labelNames);
            }
            catch (COMException ex)
            {
                Log.Error(ex, "[PortfolioMonitorAx.AddLabels] {0}.", "Failed to add labels to the portfolio monitor.");
                throw new ApplicationException("Failed to add labels to the portfolio monitor.", ex);
            }

            Log.Info("[PortfolioMonitorAx.AddLabels] Finish.");
        }

        public void AddTradingEntities(int[] tradingEntityTypes)
        {
            Log.Info("[PortfolioMonitorAx.AddTradingEntities] Start.");

            try
            {
                // The integers are cast without a range check, so unknown values reach the
                // controller as undefined enum values. Select is lazy, so the casting runs inside
                // AddTradingEntities and still within this try block.
                var tradingEntitiesToAdd = tradingEntityTypes.Select(entity => (TradingEntityType)entity);
                MonitorController.AddTradingEntities(tradingEntitiesToAdd);
            }
            catch (COMException ex)
            {
                Log.Error(ex, "[PortfolioMonitorAx.AddTradingEntities] {0}.", "Failed to add trading entities to the portfolio monitor.");
                throw new ApplicationException("Failed to add trading entities to the portfolio monitor.", ex);
            }

            Log.Info("[PortfolioMonitorAx.AddTradingEntities] Finish.");
        }

        public void AddPortfolio(string portfolioName)
        {
            Log.Info("[PortfolioMonitorAx.AddPortfolio] Start.");

            try
            {
                // An empty portfolio leaves the monitor unchanged. Otherwise the last symbol
                // becomes the last used one; for example, symbols [A, B, C] add all three and
                // store C.
                var symbols = MonitorComponents.PortfolioManager.GetPortfolioSymbols(portfolioName);
                if (symbols.Count > 0)
                {
                    ProcessCommand(new AddSymbolsCommand(symbols));
                    SetLastUsedSymbol(symbols[symbols.Count - 1]);
                }
            }
            catch (COMException ex)
            {
                Log.Error(ex, "[PortfolioMonitorAx.AddPortfolio] {0}", "Failed to add a portfolio to the portfolio monitor.");
                throw new ApplicationException("Failed to add a portfolio to the portfolio monitor.", ex);
            }

            Log.Info("[PortfolioMonitorAx.AddPortfolio] Finish.");
        }

        //---------------------------------------------------------------
        //  IPortfolioMonitorAx
        //---------------------------------------------------------------
        public void CenterPrices()
        {
            Log.Info("[PortfolioMonitorAx.CenterPrices()] Start.");

            // Custom prices are reset only while resources are held; after release, the call only
            // logs.
            if (!AreResourcesReleased)
            {
                MonitorController.ResetAllCustomPrice();
            }

            Log.Info("[PortfolioMonitorAx.CenterPrices()] Finish.");
        }

        public void ToggleWatchList(bool open)
        {
            Log.Info("[PortfolioMonitorAx.ToggleWatchList] Start.");

            // Only the visibility changes and the other watch-list fields are kept; when the
            // default is unlocked, the change handler also saves it as the shared default.
            MonitorControl.WatchListState = MonitorControl.WatchListState.CopyAndChangeVisibility(open);

            Log.Info("[PortfolioMonitorAx.ToggleWatchList] Finish. Flag open is {0}.", open);
        }

        public bool IsWatchListClosed()
        {
            Log.Info("[PortfolioMonitorAx.IsWatchListClosed] Start.");

            // The result is the inverse of the control's IsVisible flag.
            bool isClosed = !MonitorControl.WatchListState.IsVisible;

            Log.Info("[PortfolioMonitorAx.IsWatchListClosed] Finish. IsVisible: {0}.", isClosed);

            return isClosed;
        }

        public void SetWorkingOrdersForAllAccountsMode(bool workingOrdersForAllAccountsMode)
        {
            Log.Info("[PortfolioMonitorAx.SetWorkingOrdersForAllAccountsMode] Start.");

            // After release, the mode cannot be stored, so the call logs an error and leaves the
            // mode unchanged.
            if (AreResourcesReleased)
            {
                Log.Error("[PortfolioMonitorAx.SetWorkingOrdersForAllAccountsMode] is called while resources are released.");
                return;
            }

            MonitorController.WorkingOrdersForAllAccountsMode = workingOrdersForAllAccountsMode;

            Log.Info("[PortfolioMonitorAx.SetWorkingOrdersForAllAccountsMode] Finish. Flag 'WorkingOrdersForAllAccountsMode' is {0}.", workingOrdersForAllAccountsMode);
        }

        public bool GetWorkingOrdersForAllAccountsMode()
        {
            Log.Info("[PortfolioMonitorAx.GetWorkingOrdersForAllAccountsMode] Start.");

            // Reports false once resources are released, whatever mode was set before.
            var getWorkingOrdersForAllAccountsMode = false;
            if (!AreResourcesReleased)
                getWorkingOrdersForAllAccountsMode = MonitorController.WorkingOrdersForAllAccountsMode;

            Log.Info("[PortfolioMonitorAx.GetWorkingOrdersForAllAccountsMode] Finish. GetWorkingOrdersForAllAccountsMode: {0}.", getWorkingOrdersForAllAccountsMode);

            return getWorkingOrdersForAllAccountsMode;
        }

        public bool HasTradingColumns()
        {
            Log.Info("[PortfolioMonitorAx.HasTradingColumns] Start.");

            var hasTradingColumns = MonitorController.HasTradingColumns;

            Log.Info("[PortfolioMonitorAx.HasTradingColumns] Finish. HasTradingColumns: {0}.", hasTradingColumns);

            return hasTradingColumns;
        }

        public bool HasChartColumns()
        {
            Log.Info("[PortfolioMonitorAx.HasChartColumns] Start.");

            var hasChartColumns = MonitorController.HasChartColumns;

            Log.Info("[PortfolioMonitorAx.HasChartColumns] Finish. HasChartColumns: {0}.", hasChartColumns);

            return hasChartColumns;
        }

        public void OpenColumnManager()
        {
            // Every call fails this verification.
            QUAREVIAUtils.Verify(false, "This method shall not be called for a single tab.");
        }

        public void SetTradingContextManager(ITradingContextManagerAx tradingContextManagerAx)
        {
            // The manager can be assigned only once, and the given object must implement
            // ITradingContextManager; otherwise the as-cast gives null and the next check fails.
            QUAREVIAUtils.Verify(_tradingContextManager == null, "[PortfolioMonitorAx.SetTradingContextManager] Trading context manager is not null.");
            _tradingContextManager = tradingContextManagerAx as ITradingContextManager;
            QUAREVIAUtils.VerifyNotNull(_tradingContextManager, "Provided instance doesn't realize ITradingContextManager interface.");
        }

        //---------------------------------------------------------------
        //  Deferred serialization/deserialization methods.
        //---------------------------------------------------------------

        /// <summary>
        /// Deserializes the data from the given bit reader.
        /// </summary>
        /// <param name="archive">The bit reader with the serialized data.</param>
        private void deserialize(IBitReader archive)
        {
            // The first byte is the archive version. Any version up to
            // DEFERRED_SERIALIZATION_VERSION is read through the same controller path, so 1 and 2
            // both load, while 3 fails verification.
            var deserVersion = archive.ReadByte();
            Log.Info("[PortfolioMonitorAx.deserialize] Deserialize version: {0}.", deserVersion);

            if (deserVersion <= DEFERRED_SERIALIZATION_VERSION)
            {
                deserializeMonitorController(archive);
            }
            else
            {
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", deserVersion, typeof(PortfolioMonitorAx));
            }
        }

        private void deserializeMonitorController(IBitReader archive)
        {
            // Locked so the watch-list state restored with the controller does not overwrite the
            // shared default; during a normal restore the constructor lock is still active, and
            // this lock returns null.
            using (lockDefaultWatchListState())
            {
                MonitorController.Deserialize(archive);
            }
        }

        private void onMonitorControlWatchListStateChanged(object sender, EventArgs e)
        {
            // Both this handler and onMonitorControllerHasBeenModified require the host callback
            // to be set.
            _portfolioAxCallback.VerifyNotNull("_portfolioAxCallback");

            // Only an unlocked default takes the control's state. It is saved only when CopyFrom
            // reports a real change, and the change flag is then reset so an identical copy does
            // not save again. The host is notified either way.
            if (!_defaultWatchListState.IsLocked)
            {
                _defaultWatchListState.CopyFrom(MonitorControl.WatchListState);

                if (_defaultWatchListState.IsChanged)
                {
                    persistWatchListStyle(_defaultWatchListState);
                    _defaultWatchListState.ResetChanged();
                }
            }

            _portfolioAxCallback.OnWatchListStateChanged();
        }

        private void onMonitorControlRowHeadersColumnVisibleStateToggleRequested(object sender, EventArgs e)
        {
            // Flips the row-headers setting in this instance's preferences and saves it; the
            // control itself is not changed here.
            MonitorPreferences preferences = MonitorPreferencesManager.InstancePreferences;

            preferences.ShowRowHeadersColumn = !preferences.ShowRowHeadersColumn;
            preferences.Save();
        }

        private void onMonitorControllerHasBeenModified(object sender, EventArgs e)
        {
            // A modification of the controller may add or remove trading or chart columns, so the
            // host is told to re-query both.
            _portfolioAxCallback.VerifyNotNull("_portfolioAxCallback");

            _portfolioAxCallback.OnHasTradingColumnsChanged();
            _portfolioAxCallback.OnHasChartColumnsChanged();
        }

        /// <summary>
        /// Returns null when already locked, so only the outermost caller gets a LockObject and
        /// releases the lock. For example, a call made while the constructor lock is still active
        /// leaves the state locked afterwards.
        /// </summary>
        private LockObject lockDefaultWatchListState()
        {
            if (_defaultWatchListState.IsLocked)
            {
                return null;
            }

            _defaultWatchListState.IsLocked = true;
            return new LockObject(() => unlockDefaultWatchListState());
        }

        private void unlockDefaultWatchListState()
        {
            _defaultWatchListState.IsLocked = false;
        }

        private void persistWatchListStyle(WatchListState state)
        {
            // Writes the shared DefaultInstancePreferences, so the collapse, visibility and width
            // values become the default for monitors opened later.
            var preferences = MonitorPreferencesManager.DefaultInstancePreferences;

            preferences.IsWatchListCollapsed = state.IsCollapsed;
            preferences.IsWatchListVisible = state.IsVisible;
            preferences.WatchListWidth = state.Width;

            preferences.Save();
        }

        private WatchListState readWatchListDefaultState()
        {
            var preferences = MonitorPreferencesManager.DefaultInstancePreferences;

            // Constructor arguments are in the order visibility, collapse, width.
            return new WatchListState(preferences.IsWatchListVisible, preferences.IsWatchListCollapsed, preferences.WatchListWidth);
        }

        /// <summary>
        /// Sets account from launch info
        /// </summary>
        private void updateAccountFromLaunchInfo(ILaunchInfoAx launchInfoAx)
        {
            Log.Debug("[PortfolioMonitorAx.updateAccountFromLaunchInfo] Start. AccountId: {0}.", launchInfoAx.GatewayAccountId);

            // The manager is checked before the account command is sent.
            QUAREVIAUtils.VerifyNotNull(_tradingContextManager, "Trading context manager is null.");
            // The raw id is wrapped in an AccountId and sent through ProcessCommand, which passes
            // it to the base because the switch does not list it.
            var command = new SetGatewayAccountCommand(new AccountId(launchInfoAx.GatewayAccountId));
            ProcessCommand(command);

            Log.Debug("[PortfolioMonitorAx.updateAccountFromLaunchInfo] Finish. AccountId: {0}.", launchInfoAx.GatewayAccountId);
        }

        private void onTradingContextManagerAccountChanged(object sender, DataEventArgs<int> e)
        {
            Log.Info("[PortfolioMonitorAx.onTradingContextManagerAccountChanged] Start. AccountId: {0}.", e.Data);

            // Account switches from the trading context manager use the same command path as the
            // launch account.
            var command = new SetGatewayAccountCommand(new AccountId(e.Data));
            ProcessCommand(command);

            Log.Debug("[PortfolioMonitorAx.onTradingContextManagerAccountChanged] Finish. AccountId: {0}.", e.Data);
        }

        private void onTradingPreferencesChanged(object sender, EventArgs e)
        {
            // Changes that arrive after release are ignored, because both calls need the
            // controller and control.
            if (!AreResourcesReleased)
            {
                MonitorController.SetRfqEnabled(_tradingPreferencesProvider.GlobalTradingPreferences.IsRfqEnabled);

                // Unlike ApplyPreferencesToControl, this applies the trading style settings
                // outside an edit scope.
                applyTradingPreferencesToControl(MonitorControl.Style);
            }
        }

        private void applyTradingPreferencesToControl(MonitorControlStyle style)
        {
            MonitorPreferencesManager.SynchronizeTradingPreferencesToStyle(style, _tradingPreferencesProvider);
        }

        private void setupTradingLayout()
        {
            Log.Info("[PortfolioMonitorAx.setupTradingLayout] Start.");

            try
            {
                // The initial symbol comes from the base, is used to build the trading default
                // view, and is then stored as the last used symbol.
                var symbol = GetInitialSymbol();
                MonitorController.SetupTradingDefaultView(symbol);
                SetLastUsedSymbol(symbol);
            }
            catch (COMException ex)
            {
                Log.Error(ex, "[PortfolioMonitorAx.setupTradingLayout] {0}", "Failed to set up trading layout.");
                throw new ApplicationException("Failed to set up trading layout.", ex);
            }

            Log.Info("[PortfolioMonitorAx.setupTradingLayout] Finish.");
        }

        private void setupLabelsLayout()
        {
            Log.Info("[PortfolioMonitorAx.setupLabelsLayout] Start.");

            try
            {
                var symbol = GetInitialSymbol();
                // The same sequence as setupTradingLayout, but the controller builds the
                // label-oriented default view.
                MonitorController.SetupLabelDefaultView(symbol);
                SetLastUsedSymbol(symbol);
            }
            catch (COMException ex)
            {
                Log.Error(ex, "[PortfolioMonitorAx.setupLabelsLayout] {0}", "Failed to set up labels layout.");
                throw new ApplicationException("Failed to set up labels layout.", ex);
            }

            Log.Info("[PortfolioMonitorAx.setupLabelsLayout] Finish.");
        }

        private void setupDefaultLayout()
        {
            // Empty builds no view. An unknown value is logged and falls back to the analytics
            // layout.
            switch (_layout)
            {
                case PortfolioMonitorLayoutAx.Analytics:
                    SetupAnalyticsLayout();
                    break;
                case PortfolioMonitorLayoutAx.Trading:
                    setupTradingLayout();
                    break;
                case PortfolioMonitorLayoutAx.Labels:
                    setupLabelsLayout();
                    break;
                case PortfolioMonitorLayoutAx.Empty:
                    break;
                default:
                    Log.Error("[PortfolioMonitorAx.setupDefaultLayout] Unsupported layout {0}", _layout);
                    SetupAnalyticsLayout();
                    break;
            }
        }

        private void setAggressiveTradeSideRequired()
        {
            // Returns quietly while no controller exists yet; the flag is applied on the next
            // preference pass.
            if (MonitorController == null)
            {
                return;
            }

            // True only when trade coloring is on for this instance and the system-wide mode is
            // Aggressive; for example, coloring on with any other mode gives false.
            bool required =
                MonitorPreferencesManager.InstancePreferences.IsTradeColoringUsed &&
                MonitorPreferencesManager.SystemWidePreferences.TradeColoringMode == TradeColoringMode.Aggressive;

            MonitorController.SetAggressiveTradeSideRequired(required);
        }
    }
}
