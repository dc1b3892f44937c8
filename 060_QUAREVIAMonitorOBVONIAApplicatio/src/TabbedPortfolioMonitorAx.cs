/*
 * Hosts portfolio monitor tabs behind one control: a single callback, layout and option-context id
 * are stored here and handed to each tab, while most commands go only to the selected tab. A
 * column manager context holder follows the active tab, the window name and the layout. A
 * trading-context controller tracks tabs as they are added, removed and selected.
 * SetTradingContextManager must run before tabs get callbacks or initialization completes, because
 * those paths use the controller without a null check. Starting from launch info sets a flag that
 * CompleteInitialization clears, and on that path a Matrix layout is switched to Tab.
 */
namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
  using System;
  using System.Diagnostics;
  using System.Drawing;
  using System.Runtime.InteropServices;
  using System.Threading;
  using System.Windows.Forms;
  using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics;
  using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
  using QUAREVIA.Framework.Core.ComponentsContract.InfoStorage.IniFile;
  using QUAREVIA.Framework.Core.ComponentsContract.Time.TimeProvider;
  using QUAREVIA.Framework.Core.ComponentsContract.Utility;
  using QUAREVIA.Framework.Core.SystemMessageSenderContract;
  using QUAREVIA.Framework.Core.Utility;
  using QUAREVIA.Framework.Domain.DataContract.Extended;
  using QUAREVIA.Framework.Domain.DataContract.LaunchInfo;
  using QUAREVIA.Framework.Interop.Components;
  using QUAREVIA.Framework.Interop.Components.TradingContextManager;
  using QUAREVIA.Framework.Interop.ComponentsContract;
  using QUAREVIA.Framework.Interop.ComponentsContract.LaunchInfo;
  using QUAREVIA.Framework.Interop.ComponentsContract.TradingContextManager;
  using QUAREVIA.Framework.Interop.DotNetFrameworkContract;
  using QUAREVIA.Framework.Service.CdpClientContract;
  using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
  using QUAREVIA.Framework.Service.RtdLinkBuilderContract;
  using QUAREVIA.Framework.Service.TradingContextManagerContract;
  using QUAREVIA.Framework.UI.Controls;
  using QUAREVIA.Market.Service.ColumnManagerContract;
  using QUAREVIA.Market.UI.Accessories;
  using QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract;
  using QUAREVIA.Monitor.UI.Domain;
  using QUAREVIA.Monitor.UI.InstrumentMonitor;
  using QUAREVIA.Monitor.UI.PortfolioMonitor;

  [ComponentVersion("11.0")]
  internal sealed class TabbedPortfolioMonitorAx : TabbedMonitorAxBase<PortfolioMonitorAx>, IPortfolioMonitorAx, ITradingWindowAx
  {
    #region Fields

    /// <summary>
    /// Win32 focus message number; WndProc watches for it so the column manager dialog attaches
    /// whenever this control gains focus.
    /// </summary>
    private const int WM_SETFOCUS = 0x0007;

    /// <summary>
    /// Kept so that tabs created later can get a clone in SetTabViewCallback; null after
    /// ResetCallback.
    /// </summary>
    private IPortfolioMonitorAxCallback _portfolioMonitorAxCallback;
    /// <summary>
    /// Null until SetTradingContextManager runs; the tab and initialization overrides below use it
    /// without a null check.
    /// </summary>
    private TabbedTradingContextManagerController<PortfolioMonitorAx> _tabbedTradingContextManagerController;
    private readonly IDataflowTracker _dataflowTracker;
    /// <summary>
    /// Set by Initialize; the action given to LockObject in CompleteInitialization sets it back to
    /// false, so archive-only starts skip the launch-info corrections.
    /// </summary>
    private bool _isInitializingFromLaunchInfo;

    /// <summary>
    /// Nulled in Dispose, which is why every use goes through a null-conditional call or a null
    /// check.
    /// </summary>
    private ColumnManagerContextHolder _columnManagerContextHolder;

    /// <summary>
    /// Last layout from SetInitContext or SetLayout; built into each new tab's init context and
    /// checked by restoreLayout.
    /// </summary>
    private PortfolioMonitorLayoutAx _layout;
    /// <summary>
    /// Kept from the host's init context so tabs created afterwards receive the same option context
    /// id.
    /// </summary>
    private Guid _monitorOptionContextGuid;

    #endregion

    #region Constructors

    public TabbedPortfolioMonitorAx()
      : base(true)
    {
      // The column manager, enablement manager and tracker all come from one component object
      // created through the component manager.
      var components = ComponentManagerAx.ComponentManagerInstance.CreateObject<TabbedPortfolioMonitorAxComponents>();
      _columnManagerContextHolder = new ColumnManagerContextHolder(
        components.ColumnManager,
        components.EnablementManager);
      _dataflowTracker = components.DataflowTracker.EnsureValueNotNull($"{nameof(components.DataflowTracker)}");
      // Reported first, so this checkpoint comes before every later Ax stage.
      _dataflowTracker.ReportCheckpoint(this, DataflowCheckpoint.AxConstructor);
    }

    #endregion

    #region DefaultSize

    /// <summary>
    /// 1090 by 250 pixels.
    /// </summary>
    protected override Size DefaultSize
    {
      [DebuggerStepThrough]
      get { return new Size(1090, 250); }
    }

    #endregion 

    #region Protected Methods

    #region Overrides

    /// <summary>
    /// Each tab gets its own CloneRcw copy of the stored callback, not the shared reference.
    /// Registering with the controller here means it must already exist.
    /// </summary>
    protected override void SetTabViewCallback(IMonitorAx tabView)
    {
      base.SetTabViewCallback(tabView);

      ((IPortfolioMonitorAx)tabView).SetCallback(RcwProxy.CloneRcw(_portfolioMonitorAxCallback));
      ((PortfolioMonitorAx)tabView).TabGroupName = _tabContainerGroupName;

      _tabbedTradingContextManagerController.AddTab((PortfolioMonitorAx)tabView);
    }

    /// <summary>
    /// Undoes SetTabViewCallback in reverse: the tab leaves the controller first, then the base and
    /// the tab's callback are reset.
    /// </summary>
    protected override void ResetTabViewCallback(IMonitorAx tabView)
    {
      _tabbedTradingContextManagerController.RemoveTab((PortfolioMonitorAx)tabView);
      base.ResetTabViewCallback(tabView);
      ((IPortfolioMonitorAx)tabView).ResetCallback();
    }

    /// <summary>
    /// The column manager and trading context follow the new tab. With no previously selected tab,
    /// such as on the first selection, there is no watch list state to carry over.
    /// </summary>
    protected override void OnSelectedTabViewChanged(PortfolioMonitorAx deselectedTabView, PortfolioMonitorAx selectedTabView)
    {
      base.OnSelectedTabViewChanged(deselectedTabView, selectedTabView);
      _columnManagerContextHolder?.SetActiveTab(selectedTabView);
      _tabbedTradingContextManagerController.UpdateActiveTab(selectedTabView);

      if (deselectedTabView == null)
      {
        return;
      }

      selectedTabView.ApplyWatchListState(deselectedTabView);
    }

    /// <summary>
    /// The flag is raised before base.Initialize so that CompleteInitialization can tell a
    /// launch-info start.
    /// </summary>
    protected override void Initialize(ILaunchInfoAx launchInfoAx)
    {
      _dataflowTracker.ReportCheckpoint(this, DataflowCheckpoint.AxInitialize);

      _isInitializingFromLaunchInfo = true;
      base.Initialize(launchInfoAx);

      _dataflowTracker.ReportCheckpoint(this, DataflowCheckpoint.AxInitialized);
    }

    /// <summary>
    /// Checkpoints bracket the archive load so its start and end show in the dataflow trace.
    /// </summary>
    protected override void OnLoadFromArchive(bool isReplicated, byte[] data)
    {
      _dataflowTracker.ReportCheckpoint(this, DataflowCheckpoint.AxBeforeLoadFromArchive);

      base.OnLoadFromArchive(isReplicated, data);

      _dataflowTracker.ReportCheckpoint(this, DataflowCheckpoint.AxAfterLoadFromArchive);
    }

    /// <summary>
    /// On a launch-info start, every tab's watch list state is reapplied with no source tab and
    /// Matrix becomes Tab. Then the controller is set up with the selected tab and the per-tab
    /// accounts preference, the base completes, and the window name goes to the column manager.
    /// </summary>
    protected override void CompleteInitialization()
    {
      _dataflowTracker.ReportCheckpoint(this, DataflowCheckpoint.AxBeforeCompleteInitialization);

      using (new LockObject(
        () =>
            {
              _isInitializingFromLaunchInfo = false;
            }))
      {
        if (_isInitializingFromLaunchInfo)
        {
          // try to correct state of symbols to be loaded
          foreach (PortfolioMonitorAx tabView in TabViews)
          {                    
            tabView.ApplyWatchListState(null);            
          }

          restoreLayout();
        }

        _tabbedTradingContextManagerController.Initialize(
          SelectedTabView,
          MonitorSharedPreferences.AreDifferentForEachTabAccountsAllowed);
        base.CompleteInitialization();
        setWindowNameToColumnManagerContextHolder();
      }

      _dataflowTracker.ReportCheckpoint(this, DataflowCheckpoint.AxAfterCompleteInitialization);
    }

    /// <summary>
    /// Tabs that finish initializing one at a time also get Matrix replaced by Tab.
    /// </summary>
    protected override void CompleteTabInitialization(PortfolioMonitorAx tabView)
    {
      base.CompleteTabInitialization(tabView);

      restoreLayout();
    }

    /// <summary>
    /// Keeps the controller's tab notification mode in step with whether each tab may use different
    /// accounts.
    /// </summary>
    protected override void OnMonitorSharedPreferencesChanged(object sender, EventArgs e)
    {
      base.OnMonitorSharedPreferencesChanged(sender, e);
      _tabbedTradingContextManagerController.SetTabNotificationMode(MonitorSharedPreferences.AreDifferentForEachTabAccountsAllowed);
    }

    /// <summary>
    /// A rename also renames the column manager's window, falling back to ShortName when the custom
    /// name is empty.
    /// </summary>
    protected override void OnSetCustomName()
    {
      base.OnSetCustomName();
      setWindowNameToColumnManagerContextHolder();
    }

    protected override void SetInitContext(bool isRestoringFromArchive, PortfolioMonitorAx tabView)
    {
      Log.Info("[TabbedPortfolioMonitorAx.SetInitContext] Start. Option context id: {0}.", _monitorOptionContextGuid);

      base.SetInitContext(isRestoringFromArchive, tabView);

      // Every tab, new or restored, starts with the window's current layout and option context id.
      var initContext = new PortfolioMonitorAxInitContext(_layout, _monitorOptionContextGuid);
      tabView.SetInitContext(initContext);
      // A new tab is named after its window, as the host names a new window (its metrics need a name).
      if (!isRestoringFromArchive)
      {
        tabView.SetCustomName(CustomName);
      }

      Log.Info("[TabbedPortfolioMonitorAx.SetInitContext] Finish.");
    }

    /// <summary>
    /// Attaching happens before the base handles the message; after Dispose the holder is null and
    /// nothing is attached.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      if (m.Msg == WM_SETFOCUS)
      {
        _columnManagerContextHolder?.AttachToDialog();
      }

      base.WndProc(ref m);
    }

    /// <summary>
    /// The holder is disposed and nulled only when disposing is true; the null-conditional calls
    /// elsewhere then do nothing.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        Log.Info("[TabbedPortfolioMonitorAx.Dispose] Disposing Ax control started.");

        _columnManagerContextHolder?.Dispose();
        _columnManagerContextHolder = null;

        Log.Info("[TabbedPortfolioMonitorAx.Dispose] Disposing Ax control finished.");
      }

      base.Dispose(disposing);
    }

    #endregion

    #endregion 

    #region IPortfolioMonitorAx members

    /// <summary>
    /// Stores the callback for future tabs and gives each existing tab its own clone.
    /// </summary>
    void IPortfolioMonitorAx.SetCallback(IPortfolioMonitorAxCallback callback)
    {
      _portfolioMonitorAxCallback = callback;
      foreach (IPortfolioMonitorAx tabView in TabViews)
      {
        tabView.SetCallback(RcwProxy.CloneRcw(callback));
      }
    }

    void IPortfolioMonitorAx.ResetCallback()
    {
      // Release returns the new reference count; a non-zero count is only logged, and the field
      // and tabs are still reset.
      var refCount = RcwProxy.Release(_portfolioMonitorAxCallback);
      if (refCount != 0)
      {
        Log.Warn("[TabbedPortfolioMonitorAx.ResetCallback] Rcw was not released, the new value of the reference count of the RCW {0}.", refCount);
      }
      _portfolioMonitorAxCallback = null;
      foreach (IPortfolioMonitorAx tabView in TabViews)
      {
        tabView.ResetCallback();
      }
    }

    /// <summary>
    /// Stores layout and id for later tabs, forwards the same context to existing tabs, and marks
    /// the column manager as spreadsheet trader only for the Column layout.
    /// </summary>
    void IPortfolioMonitorAx.SetInitContext(PortfolioMonitorAxInitContext initContext)
    {
      Log.Info("[TabbedPortfolioMonitorAx.SetInitContext] Start.");

      _layout = initContext.Layout;
      _monitorOptionContextGuid = initContext.MonitorOptionContextId;

      foreach (IPortfolioMonitorAx tabView in TabViews)
      {
        tabView.SetInitContext(initContext);
      }

      _columnManagerContextHolder?.SetIsSpreadsheetTrader(initContext.Layout == PortfolioMonitorLayoutAx.Column);

      Log.Info("[TabbedPortfolioMonitorAx.SetInitContext] Finish. Option context id: {0}.", _monitorOptionContextGuid);
    }

    /// <summary>
    /// Same propagation as SetInitContext: Column sets the spreadsheet-trader flag, and every other
    /// layout clears it.
    /// </summary>
    void IPortfolioMonitorAx.SetLayout(PortfolioMonitorLayoutAx layout)
    {
      _layout = layout;
      foreach (IPortfolioMonitorAx tabView in TabViews)
      {
        tabView.SetLayout(layout);
      }

      _columnManagerContextHolder?.SetIsSpreadsheetTrader(layout == PortfolioMonitorLayoutAx.Column);
    }

    /// <summary>
    /// This and the commands below act on SelectedTabView only; other tabs are unaffected.
    /// </summary>
    void IPortfolioMonitorAx.AddSymbol(string symbol)
    {
      SelectedTabView.AddSymbol(symbol);
    }

    public void AddSymbols(string[] symbols)
    {
      SelectedTabView.AddSymbols(symbols);
    }

    public void AddLabels(string[] labelNames)
    {
      SelectedTabView.AddLabels(labelNames);
    }

    public void AddTradingEntities(int[] tradingEntityTypes)
    {
      SelectedTabView.AddTradingEntities(tradingEntityTypes);
    }

    void IPortfolioMonitorAx.AddPortfolio(string portfolioName)
    {
      SelectedTabView.AddPortfolio(portfolioName);
    }

    void IPortfolioMonitorAx.CenterPrices()
    {
      SelectedTabView.CenterPrices();
    }

    void IPortfolioMonitorAx.ToggleWatchList(bool open)
    {
      SelectedTabView.ToggleWatchList(open);
    }

    /// <summary>
    /// Reports the selected tab's state only, not whether every tab's watch list is closed.
    /// </summary>
    bool IPortfolioMonitorAx.IsWatchListClosed()
    {
      return SelectedTabView.IsWatchListClosed();
    }

    void IPortfolioMonitorAx.SetWorkingOrdersForAllAccountsMode(bool workingOrdersForAllAccountsMode)
    {
      SelectedTabView.SetWorkingOrdersForAllAccountsMode(workingOrdersForAllAccountsMode);
    }

    bool IPortfolioMonitorAx.GetWorkingOrdersForAllAccountsMode()
    {
      return SelectedTabView.GetWorkingOrdersForAllAccountsMode();
    }

    bool IPortfolioMonitorAx.HasTradingColumns()
    {
      return SelectedTabView.HasTradingColumns();
    }

    bool IPortfolioMonitorAx.HasChartColumns()
    {
      return SelectedTabView.HasChartColumns();
    }

    /// <summary>
    /// Does nothing once the holder has been disposed.
    /// </summary>
    void IPortfolioMonitorAx.OpenColumnManager()
    {
      _columnManagerContextHolder?.ShowDialog();
    }

    #endregion

    #region ITradingWindowAx members

    /// <summary>
    /// Builds a new controller each call; tabs registered with an earlier controller are not added
    /// to the new one.
    /// </summary>
    public void SetTradingContextManager(ITradingContextManagerAx tradingContextManagerAx)
    {
      tradingContextManagerAx.VerifyArgumentNotNull("tradingContextManagerAx");

      _tabbedTradingContextManagerController = new TabbedTradingContextManagerController<PortfolioMonitorAx>(
        tradingContextManagerAx as ITradingContextManager);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Only Matrix is changed: it becomes Tab through SetLayout, which updates every tab and clears
    /// the spreadsheet flag because Tab is not Column. Column and Tab stay as they are.
    /// </summary>
    private void restoreLayout()
    {
      if (_layout == PortfolioMonitorLayoutAx.Matrix)
      {
        ((IPortfolioMonitorAx)this).SetLayout(PortfolioMonitorLayoutAx.Tab);
      }
    }

    private void setWindowNameToColumnManagerContextHolder()
    {
      if (_columnManagerContextHolder == null)
      {
        return;
      }

      // For example, CustomName "Desk A" gives "Desk A", while null or "" gives ShortName.
      var windowName = string.IsNullOrEmpty(CustomName) ? ShortName : CustomName;

      _columnManagerContextHolder.SetWindowName(windowName);
    }

    #endregion
  }
}
