/*
 * Spread matrix views built on this base route a SpreadMatrixPanel's paint, mouse, keyboard,
 * focus, resize and scroll events to a grid of spread nuggets held in a cell storage. Derived
 * classes supply the painters that map panel points and storage cells to each other. Model and
 * preference changes arrive through SpreadMatrix_ModelChanged and preferencesTable_Changed and
 * rebuild nugget preferences, market data subscription flags, layout and scroll bars. Selection,
 * focus, hover state and the month filter are shared state kept in step with the storage and
 * written to or read from bit archives in a fixed order. A context menu and a stacked working
 * orders popup send trading commands back to the spread matrix, and disposal unhooks the panel,
 * provider, popup and storage subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls.Envelope.Model;
using QUAREVIA.Framework.UI.Controls.Grid;
using QUAREVIA.Framework.UI.Controls.ScrollBar;
using QUAREVIA.Framework.UI.Controls.ToolTipController;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
using QUAREVIA.Market.UI.AccessoriesContract;
using QUAREVIA.Market.UI.Utility;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using ContextMenuStrip = QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip;
using ToolStripMenuItem = QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem;
using ScrollBar = QUAREVIA.Framework.UI.Controls.ScrollBar.ScrollBar;
using HScrollBar = QUAREVIA.Framework.UI.Controls.ScrollBar.HScrollBar;
using VScrollBar = QUAREVIA.Framework.UI.Controls.ScrollBar.VScrollBar;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
  /// <summary>
  /// Contains base class for all Spread Matrix views
  /// </summary>  
  internal abstract class SpreadMatrixViewBase<TStorage> : ISpreadMatrixView, IDisposable, IArchiveNode, INuggetContainer
    where TStorage : class, ICellStorage
  {
    #region Constants

    /// <summary>
    /// Defines version of the Spread Matrix view base
    /// </summary>
    public const ushort SPREAD_MATRIX_VIEW_BASE_VERSION = 1;
    /// <summary>
    /// Caps two things: how many cells can be selected at once, and how many leading commodities
    /// ConstructInitialMonthFilter builds a filter for.
    /// </summary>
    protected const int MAXIMUM_CELLS_SELECTED = 2;

    /// <summary>
    /// Marks a scroll bar axis that is hidden when ScrollState is read, so the setter knows to skip
    /// it and use 0 instead.
    /// </summary>
    private const int INVALID_SCROLL_VALUE = -1;
    protected static readonly Padding MENU_ITEM_PADDING = new Padding(3, 1, 2, 1);
    protected static readonly Padding MENU_ITEM_TEXT_MARGIN = new Padding(0, 1, 0, 2);
    /// <summary>
    /// Maximum length passed to FormatOrderSize when the stacked orders popup formats remaining and
    /// filled sizes.
    /// </summary>
    private const ushort ORDER_SIZE_MAX_LENGTH = 15;
    #endregion

    #region Fields

    #region Private fields
    protected readonly SpreadNuggetStyle _spreadNuggetStyle = new SpreadNuggetStyle();
    protected PaintingUtils _paintingUtils;

    /// <summary>
    /// Keyed by INuggetStyle.NuggetType. Only the first style registered for a type is kept, and
    /// Dispose later disposes the values that implement IDisposable.
    /// </summary>
    private readonly Dictionary<Type, INuggetStyle> _nuggetStyles = new Dictionary<Type, INuggetStyle>();

    protected SpreadMatrixPanel _spreadMatrixPanel;
    protected ISpreadMatrix _spreadMatrix;
    protected SpreadMatrixInvalidater _invalidater;
    /// <summary>
    /// One lazily created empty nugget per layout type, used only to measure cell sizes through
    /// GetNuggetForMeasuring.
    /// </summary>
    private readonly Dictionary<SpreadNuggetLayoutType, EmptySpreadNugget> _emptyNuggets = new Dictionary<SpreadNuggetLayoutType, EmptySpreadNugget>();
    protected readonly SpreadNuggetFactory _nuggetFactory;
    private readonly ToolTipController _timeToolTipController;
    /// <summary>
    /// Nugget that received the last mouse down. It gets the matching mouse up even if the pointer
    /// has moved off it, and it is cleared after every mouse up.
    /// </summary>
    protected ISpreadNugget _mouseDownSpreadNugget;
    protected readonly EFontSize _defaultPriceFontSize = EFontSize.FontSizeSmall;

    /// <summary>
    /// Archive waiting for a model change whose reason matches. SpreadMatrix_ModelChanged consumes
    /// it and always clears it afterwards.
    /// </summary>
    protected IBitReader _pendingArchive = null;

    private TStorage _cellStorage;

    /// <summary>
    /// True only while the DOM volume mode preference is Single. It gates selection painting,
    /// selection keys and clicks, and the DOM volume subscription of selected cells.
    /// </summary>
    private bool _isSelectionEnabled;

    private bool _isScrollable = true;

    private readonly IDialogAndViewLauncher _dialogLauncher;
    private readonly IOrderGraphics _orderGraphics;
    private readonly IAccountProvider _accountProvider;
    /// <summary>
    /// Price info captured when the context menu opens. Menu commands and
    /// ToAddCancelOrdersContextMenu read it later, after the hovered or focused nugget may have
    /// changed.
    /// </summary>
    private SymbolPriceInfo _symbolPriceInfoForMenuCommands;

    /// <summary>
    /// Starts from the preference table's default number of seconds and is replaced in
    /// ApplyPreferences. A zero timeout turns off per-nugget sleeping in UpdateSleepingNuggets.
    /// </summary>
    private TimeSpan _invisibilitySleepingTimeout = new TimeSpan(
      0,
      0,
      0,
      PreferencesTable.GetDefaultValueOfPreferencesKey<int>(PreferencesKey.InvisibilitySleepingSeconds));

    /// <summary>
    /// When set, each nugget is told about the change through IsViewSleeping, and nuggets created
    /// later receive the current value in nuggetFactory_NuggetCreated.
    /// </summary>
    private bool _isViewSleeping;

    private readonly IStackedOrdersView _stackedOrdersPopup;
    /// <summary>
    /// Raised while a popup request is being handled, so that
    /// onStackedOrdersPopupDismissingByFocusChange cancels a dismissal caused by focus moving
    /// during that request.
    /// </summary>
    private bool _toPreventStackedOrdersPopupDismiss;
    /// <summary>
    /// Nugget whose working orders the stacked orders popup is showing. Its WorkingOrdersChanged
    /// handler is attached on launch and detached on close or dispose.
    /// </summary>
    private ISpreadNugget _stackedOrdersPopupSpreadNugget;
    private readonly ITradingStateProvider _tradingStateProvider;

    private bool _isDisposed;

    /// <summary>
    /// Guards calls into the model-change hooks OnModelChanged and OnInitializeFilters.
    /// </summary>
    protected readonly object _modelSyncObj = new object();

    protected readonly DataActivityListener _activityListener = new DataActivityListener();
    #endregion

    #region Protected fields
    /// <summary>
    /// Painter and painter-local index of the focused cell. Drawing and keyboard code read its
    /// Painter, so it must hold a painter once painting starts.
    /// </summary>
    protected PainterIndexPair _focusedPair;
    /// <summary>
    /// Starts out invalid and is reset to invalid when the mouse leaves. Any code that dereferences
    /// its painter checks IsValid first.
    /// </summary>
    protected PainterIndexPair _hoveredPair = new PainterIndexPair(null, PainterBase.InvalidIndex); 
    /// <summary>
    /// _currentTabIndex indexes into _tabStops, the painters that Tab and Shift+Tab cycle through.
    /// Focus code assumes the list is non-empty.
    /// </summary>
    protected int _currentTabIndex;
    protected List<PainterBase> _tabStops = new List<PainterBase>();

    protected ContextMenuStrip _contextMenuStrip;
    protected INugget _contextMenuNugget;
    /// <summary>
    /// Storage coordinates of the nugget under the pointer when the context menu was raised, or
    /// PainterBase.InvalidIndex if there was none.
    /// </summary>
    protected GridIndex _contextMenuNuggetStorageIndex = GridIndex.Empty;

    protected ToolStripMenuItem _copyToolStripMenuItem;
    protected ToolStripMenuItem _deactivateToolStripMenuItem;
    protected ToolStripMenuItem _preferencesToolStripMenuItem;
    protected ToolStripMenuItem _chartToolStripMenuItem;
    protected ToolStripMenuItem _placeOrderToolStripMenuItem;
    protected ToolStripMenuItem _manageSeriesToolStripMenuItem;
    protected ToolStripMenuItem _cancelOrdersToolStripMenuItem;
    #endregion

    #endregion

    private enum SpreadMatrixViewBaseMetric
    {
      SpreadMatrixPanelPaint = 0,
    }

    #region Constructor
    /// <summary>
    /// Constructor of the Spread Matrix view base.
    /// </summary>
    /// <param name="spreadMatrixPanel">Panel for Spread Matrix.</param>
    /// <param name="spreadMatrix">Reference to model.</param>
    /// <param name="dialogLauncher">Launcher of dialogs and views.</param>
    /// <param name="orderGraphics">Provider of order graphics.</param>
    /// <param name="accountProvider">Provider of accounts.</param>
    /// <param name="tradingStateProvider">Provider of trading state.</param>
    protected SpreadMatrixViewBase(
      SpreadMatrixPanel spreadMatrixPanel,
      ISpreadMatrix spreadMatrix, IDialogAndViewLauncher dialogLauncher, IOrderGraphics orderGraphics, IAccountProvider accountProvider,
      ITradingStateProvider tradingStateProvider)
    {
      // Only these two arguments are checked. tradingStateProvider is dereferenced a few lines
      // below, so a null value for it fails there instead.
      QUAREVIAUtils.VerifyArgumentNotNull(spreadMatrix, "spreadMatrix");
      QUAREVIAUtils.VerifyArgumentNotNull(spreadMatrixPanel, "spreadMatrixPanel");

      _spreadMatrixPanel = spreadMatrixPanel;
      _spreadMatrix = spreadMatrix;
      _dialogLauncher = dialogLauncher;
      _orderGraphics = orderGraphics;
      _accountProvider = accountProvider;
      _tradingStateProvider = tradingStateProvider;
      // Connection or account changes re-run adjustTradingDataSubscription so that nuggets
      // subscribe to or drop trading data as the account becomes valid or invalid.
      _tradingStateProvider.ConnectionStatusChanged += onConnectionStatusChanged;
      _tradingStateProvider.AccountChanged += onAccountChanged;

      // The menu items are created before anything else that could raise a context menu, and
      // disposeCommonContextMenuItems expects all seven to exist.
      initializeCommonContextMenuItems();

      // Nuggets created by the factory are configured in nuggetFactory_NuggetCreated with the
      // trade handler, current preferences and sleeping state.
      _nuggetFactory = new SpreadNuggetFactory(this, _spreadMatrixPanel, _spreadMatrix.PreferencesTable);
      _nuggetFactory.NuggetCreated += nuggetFactory_NuggetCreated;
      _invalidater = new SpreadMatrixInvalidater(this);

      // PaintingUtils must exist before the layout manager measures, and the metrics for the
      // default price font size are registered before those measurements.
      _paintingUtils = new PaintingUtils(spreadMatrixPanel);
      initSpreadNuggetLayoutMetrics(PaintingUtils.GetPriceFontSize(_defaultPriceFontSize));
      _spreadNuggetStyle.LayoutManager.InitializeLayoutMeasurings(_paintingUtils);

      registerNuggetStyles();

      // Tooltip text is refreshed on each popup through onToolTipPopup, which delegates to the
      // overridable ConfigureToolTip.
      _timeToolTipController = new ToolTipController(_spreadMatrixPanel);
      _timeToolTipController.IsToolTipTextUpdated = true;
      _timeToolTipController.ToolTipPopup += onToolTipPopup;
      // start tooltip controller after configuring the tooltip displaying engine
      _timeToolTipController.Start();

      _stackedOrdersPopup = new QUAREVIA.Market.UI.Accessories.StackedOrders.StackedOrdersPopup(_spreadMatrixPanel);

      // Panel events are hooked last, so no paint or input handler runs against a half-built view.
      subscribeToSpreadMatrixPanel();

      // from now we are ready to process model's notifications.
      // subscription to model in ISpreadMatrixView implementation class
    }
    #endregion Constructor

    /// <summary>
    /// Asks each nugget to sleep if it has been invisible longer than the timeout. It does nothing
    /// while the whole view is already sleeping or the timeout is zero.
    /// </summary>
    public void UpdateSleepingNuggets()
    {
      if (!IsViewSleeping && _invisibilitySleepingTimeout > TimeSpan.Zero)
      {
        forEachSpreadNugget(spreadNugget => spreadNugget.SleepIfInvisibilityTimeoutExceeded(_invisibilitySleepingTimeout));
      }
    }

    public bool IsScrollable
    {
      get { return _isScrollable; }
      // Turning scrolling off first hides both scroll bars and resets their values.
      // updatePaintersSizeAndScrollBarsDisposition then skips the scroll bar pass, so they stay
      // hidden until scrolling is turned back on.
      set
      {
        if (_isScrollable != value)
        {
          _isScrollable = value;

          adjustScrollbars(false, false);
          UpdateLayout();
        }
      }
    }

    #region ISpreadMatrixView Members

    protected ISpreadMatrixModel Model
    {
      get
      {
        if (CellStorage != null)
        {
          return CellStorage.Model;
        }
        else
        {
          return null;
        }
      }
    }

    /// <summary>
    /// Gets size of Spread Matrix that has not been modified by empty prespread number of rows and columns.
    /// </summary>
    public virtual Size DefaultSize
    {
      get { return new Size(449, 393); }
    }

    /// <summary>
    /// Gets the recommended size of the Spread Matrix.
    /// </summary>
    public virtual Size PreferredSize
    {
      get { return DefaultSize; }
    }

    /// <summary>
    /// Draws the view.
    /// </summary>
    /// <param name="e">The paint event argument.</param>
    public virtual bool Draw(PaintEventArgs e)
    {
      // When the layout manager reports a changed layout, the view re-lays itself out and returns
      // false instead of true, so overriding Draw methods can tell that this pass only rebuilt the
      // layout.
      var layoutChanged = _spreadNuggetStyle.LayoutManager.Update();
      if (layoutChanged)
      {
        UpdateCellSize();
        return false;
      }

      return true;
    }

    /// <summary>
    /// Gets the symbol code of the current Spread Matrix instrument.
    /// </summary>
    public string CurrentContract
    {
      // Without a focused spread nugget this reads the LaunchSymbol of SymbolPriceInfo.Empty.
      get { return getCurrentSymbolPriceInfo().LaunchSymbol; }
    }

    /// <summary>
    /// Occurs when document content changed and saved view layout should be updated.
    /// </summary>
    public event EventHandler DocumentChanged;

    #endregion

    #region Protected properties

    /// <summary>
    /// Gets storage that corresponds UI elements in Spread Matrix.
    /// </summary>
    protected TStorage CellStorage
    {
      [System.Diagnostics.DebuggerStepThrough]
      get { return _cellStorage; }
      set
      {
        // The previous storage is unsubscribed and disposed before the new one is stored, so
        // OnCellStorageChanged only ever sees and subscribes the new storage.
        if (_cellStorage != value)
        {
          unsubscribeAndDisposeStorage();

          _cellStorage = value;

          OnCellStorageChanged();
        }
      }
    }

    /// <summary>
    /// Gets list of cell coordinates that is disabled.
    /// </summary>
    protected IList<GridIndex> DisabledCells
    {
      get
      {
        // Scans column by column and collects the coordinates of every spread nugget flagged
        // IsDisabled. Without a storage the result is an empty list.
        var result = new List<GridIndex>();
        if (_cellStorage != null)
        {
          for (var column = 0; column < _cellStorage.Columns; ++column)
          {
            for (var row = 0; row < _cellStorage.Rows; ++row)
            {
              var nugget = _cellStorage[column, row] as ISpreadNugget;
              if (nugget != null && nugget.IsDisabled)
              {
                result.Add(new GridIndex(column, row));
              }
            }
          }
        }

        return result;
      }
      set
      {
        // Acts as a full replacement: cells listed in value are marked disabled and every other
        // spread nugget is marked enabled. A null list or missing storage leaves everything as it
        // was.
        if (value != null
            && _cellStorage != null)
        {
          // function which marks nugget as disabled
          Action<ISpreadNugget> setIsEnabled = nugget => nugget.IsDisabled = true;

          // function which marks nugget as enabled
          Action<ISpreadNugget> setIsDisabled = nugget => nugget.IsDisabled = false;

          // filter which checks if cell shall be marked as disabled
          Predicate<GridIndex> isEnabledFilter =
            cell => value.Contains(cell);

          // mark nuggets as disabled if nugget's index is presented 
          // in provided list of GridIndex, and as enabled otherwise.
          ForEachSpreadNuggetInStorage(
            setIsEnabled,
            setIsDisabled,
            isEnabledFilter);
        }
      }
    }

    /// <summary>
    /// Gets/sets cell index of current selected to edit cell.
    /// </summary>
    protected KeyValuePair<int, GridIndex> FocusedCell
    {
      set
      {
        // A tab index outside _tabStops is ignored, leaving the focus unchanged. The getter pairs
        // the current tab index with the focused painter-local index.
        if (value.Key >= 0 && value.Key < _tabStops.Count)
        {
          _focusedPair = new PainterIndexPair(_tabStops[value.Key], value.Value);
          _currentTabIndex = value.Key;
        }
      }
      get { return new KeyValuePair<int, GridIndex>(_currentTabIndex, _focusedPair.Index); }
    }

    /// <summary>
    /// Gets/sets selected cell's index.
    /// </summary>
    protected IList<GridIndex> SelectedCells
    {
      get
      {
        // Without a storage a new empty list is returned, so callers can iterate without a null
        // check.
        if (CellStorage != null)
        {
          return CellStorage.SelectedCellCoordinates;
        }
        else
        {
          IList<GridIndex> result = new List<GridIndex>();
          return result;
        }
      }
      set
      {
        // After the coordinates are replaced, DOM volume subscriptions are re-applied so that only
        // the newly selected cells keep DomVolume in Single mode.
        if (value != null
            && _cellStorage != null)
        {
          _cellStorage.SelectedCellCoordinates = value;

          updateSubscriptionAccordingToSelection();
        }
      }
    }

    /// <summary>
    /// Gets or sets information about scroll position of the Spread Matrix.
    /// </summary>
    protected Point ScrollState
    {
      get
      {
        // X carries the vertical scroll bar value and Y the horizontal one, each -1 when that bar
        // is hidden. For example, only a visible vertical bar at 40 gives (40, -1).
        var scrollPositionX = _spreadMatrixPanel.VScrollBar.Visible ? _spreadMatrixPanel.VScrollBar.Value : INVALID_SCROLL_VALUE;
        var scrollPositionY = _spreadMatrixPanel.HScrollBar.Visible ? _spreadMatrixPanel.HScrollBar.Value : INVALID_SCROLL_VALUE;
        return new Point(scrollPositionX, scrollPositionY);
      }

      set
      {
        // A (-1, -1) state is ignored. Otherwise the layout is recomputed first so that visibility
        // and maxima match the current content, then each axis is restored, or set to 0 if its bar
        // is hidden or its stored value is -1.
        if (value.X != INVALID_SCROLL_VALUE || value.Y != INVALID_SCROLL_VALUE)
        {
          UpdateLayout();
          _spreadMatrixPanel.VScrollBar.Value = _spreadMatrixPanel.VScrollBar.Visible && value.X != INVALID_SCROLL_VALUE ? value.X : 0;
          _spreadMatrixPanel.HScrollBar.Value = _spreadMatrixPanel.HScrollBar.Visible && value.Y != INVALID_SCROLL_VALUE ? value.Y : 0;
        }
      }
    }

    protected DataActivityFilters DataActivityFilter
    {
      get => _activityListener.Filter;
      set
      {
        // A changed filter re-runs SetMonthsFilter with the month indices already configured,
        // which restarts the activity listener under the new filter.
        if (_activityListener.Filter != value)
        {
          SetMonthsFilter(_activityListener.ConfiguredMonthIndices, value);
        }
      }
    }

    protected bool IsViewSleeping
    {
      [System.Diagnostics.DebuggerStepThrough]
      get { return _isViewSleeping; }

      private set
      {
        // Repeated assignments of the same value return early, so nuggets are only notified on a
        // real transition.
        if (_isViewSleeping == value)
        {
          return;
        }

        _isViewSleeping = value;

        forEachSpreadNugget(spreadNugget => spreadNugget.OnViewSleepingStateChanged(value));
      }
    }

    #endregion

    #region Protected methods
    /// <summary>
    /// Gets a size of the Spread Matrix cell of the spefified layout type.
    /// </summary>
    /// <param name="layoutType">Layout type.</param>
    /// <returns>Cell size.</returns>
    protected Size GetCellSize(SpreadNuggetLayoutType layoutType)
    {
      // Sizes come from the cached empty nugget of that layout type, not from a live cell.
      return GetNuggetForMeasuring(layoutType).View.Size;
    }

    /// <summary>
    /// Adjusts layour of the Spread Matrix panel in accordance with cell size.
    /// </summary>
    protected void UpdateCellSize()
    {
      UpdateLayout();
    }

    /// <summary>
    /// Implements logic of invalidate of nugget
    /// </summary>
    /// <param name="nugget">Nugget to be invalidated.</param>
    protected virtual void OnNuggetInvalidate(INugget nugget)
    {
      // After disposal _invalidater is null and invalidation requests are dropped.
      if (_invalidater != null)
      {
        _invalidater.RegisterNuggetForInvalidate(nugget);
      }
    }

    /// <summary>
    /// Realizes logic of AdjustPaintersLocation method.
    /// </summary>
    protected void UpdateLayout()
    {
      // Order matters: locations first, then scroll bar maxima from the scrollable painter, then
      // painter sizes and scroll bar visibility for the client area, then minimum size and nugget
      // visibility, and finally a full repaint.
      AdjustPaintersLocation();
      updateScrollBarsMaximumAndSmallChange();
      
      updatePaintersSizeAndScrollBarsDisposition();

      UpdateMinimumSize();
      ResetNuggetsVisibility();

      // when model is changed, need to invalidate the control to redraw 
      // the grid of rows and columns correctly (last row, for example, draws on bottom bound usualy)
      _spreadMatrixPanel.Invalidate();
    }


    protected void OnNuggetStyleChanged()
    {
      // Update preferences any case (to avoid analyzing bined of changed property
      updateNuggetsPreferences();

      // adjust area size
      UpdateCellSize();

      _spreadMatrixPanel.Invalidate();
    }


    /// <summary>
    /// Apply preferences.
    /// </summary>
    /// <param name="keys">List of preference keys.</param>
    protected virtual void ApplyPreferences(IList<PreferencesKey> keys)
    {
      // Negative seconds are clamped to 0. For example, -5 gives a zero timeout, which
      // UpdateSleepingNuggets treats as sleeping being off.
      if (keys.Contains(PreferencesKey.InvisibilitySleepingSeconds))
      {
        int invisibilitySleepingSeconds = _spreadMatrix.PreferencesTable.GetPreference<int>(PreferencesKey.InvisibilitySleepingSeconds);
        _invisibilitySleepingTimeout = new TimeSpan(0, 0, Math.Max(0, invisibilitySleepingSeconds));
      }

      // Goes through the IsViewSleeping setter, so nuggets are notified only when the value
      // actually changes.
      if (keys.Contains(PreferencesKey.IsViewSleeping))
      {
        IsViewSleeping = _spreadMatrix.PreferencesTable.GetPreference<bool>(PreferencesKey.IsViewSleeping);
      }

      if (keys.Contains(PreferencesKey.ShowDomVolumes))
      {
        applyDomVolumeMode();
      }

      if (keys.Contains(PreferencesKey.FontSize))
      {
        // font size changed, we need to recalc layout measurings
        var fontSize = PaintingUtils.GetPriceFontSize(_spreadMatrix.PreferencesTable.GetPreference<EFontSize>(PreferencesKey.FontSize));
        initSpreadNuggetLayoutMetrics(fontSize);
      }

      // Switching trade mode subscribes or unsubscribes trading data on each nugget through
      // adjustTradingDataSubscription.
      if (keys.Contains(PreferencesKey.IsTradeModeOn))
      {
        adjustTradingDataSubscription();
      }

      // The style receives every changed key, including those handled above, and the minimum size
      // is recomputed afterwards because style values can change cell dimensions.
      _spreadNuggetStyle.ApplyPreferences(_spreadMatrix.PreferencesTable, keys);
      UpdateMinimumSize();
    }
    #endregion

    #region protected methods

    protected virtual void OnCellStorageChanged()
    {
      // The listener is stopped even when the new storage is null. It is re-initialized against
      // the new storage's model, and the month filter is not re-applied here.
      _activityListener.StopListen();
      
      if (_cellStorage != null)
      {
        _cellStorage.DisplayedInstrumentsChanged += cellStorage_DisplayedInstrumentsChanged;

        _activityListener.Initialize(_cellStorage.Model, _spreadMatrixPanel);
        
        adjustTradingDataSubscription();
      }

      _spreadNuggetStyle.ClearSymbolLabelImageCache();

      AdjustViewToDisplayedInstruments();
    }

    protected void SetMonthsFilter(IDictionary<string, IList<int>> monthsFilter)
    {
      SetMonthsFilter(monthsFilter, DataActivityFilters.EmptyFilter);
    }

    protected virtual void SetMonthsFilter(IDictionary<string, IList<int>> monthsFilter,
      DataActivityFilters dataActivityFilter)
    {
      // The listener is stopped before its filter and months are replaced and started again only
      // at the end, so it never runs with a partly updated configuration.
      _activityListener.StopListen();
      _activityListener.Filter = dataActivityFilter;

      // Without a model or contracts the filter is stored as given. Otherwise FitFilter drops
      // indices beyond each commodity's contract count.
      if(Model ==  null)
      {
        _activityListener.ConfiguredMonthIndices = monthsFilter;
      }
      else if(Model.Contracts == null)
      {
        _activityListener.ConfiguredMonthIndices = monthsFilter;
      }
      else
      {
        _activityListener.ConfiguredMonthIndices = FitFilter(monthsFilter, Model.Contracts);
      }
      
      _activityListener.ActiveMonthsChanged += activityListener_ActiveMonthsChanged;
      _activityListener.StartListen();
    }


    protected void AdjustViewToDisplayedInstruments()
    {
      // Called on storage changes and when the displayed instruments change. It re-applies DOM
      // volume subscriptions and nugget preferences before sizing and layout, so cell sizes
      // reflect the new settings.
      adjustSubscriptionToDomVolumeMode();
      updateNuggetsPreferences();

      // update cell size can update layout
      UpdateCellSize();

      adjustTradingDataSubscription();
      UpdateLayout();
    }
    #endregion

    #region Protected virtual methods

    /// <summary>
    /// Called when need to show Manage Series dialog.
    /// </summary>
    protected virtual void OnManageSeriesDialogOpened()
    {
    }

    /// <summary>
    /// Called when model changed
    /// </summary>
    protected virtual void OnModelChanged(ModelChangedEventArgs e)
    {
      // The layout manager is reset so the next Draw re-measures, and the factory builds later
      // nuggets against the new model, which may be null.
      _spreadNuggetStyle.LayoutManager.Reset();
      _nuggetFactory.Model = e.Model;
    }

    protected virtual INugget GetNuggetForMeasuring(SpreadNuggetLayoutType layoutType)
    {
      EmptySpreadNugget prototype;
      // Creates the prototype on first use for a layout type and sets its layout type on the view.
      // Later calls return the cached instance.
      if (!_emptyNuggets.TryGetValue(layoutType, out prototype))
      {
        prototype = new EmptySpreadNugget(this);
        SpreadNuggetViewBase.SetLayoutType(prototype.View, layoutType);
          
        _emptyNuggets.Add(layoutType, prototype);
      }

      return prototype;
    }


    /// <summary>
    /// Performs update of minimum size of the spread matrix panel.
    /// </summary>
    protected virtual void UpdateMinimumSize()
    {
    }


    protected IDictionary<string, IList<int>> ConstructInitialMonthFilter()
    {
      return ConstructInitialMonthFilter(null);
    }

    protected IDictionary<string, IList<int>> ConstructInitialMonthFilter(IDictionary<string, IList<int>> configuredFilter)
    {
      // Returns null without a model. Otherwise at most MAXIMUM_CELLS_SELECTED commodities get an
      // entry, for example only the first two of three commodity symbols.
      var spreadMatrixModel = Model;
      if (spreadMatrixModel == null)
      {
        return null;
      }

      var commodityCount = spreadMatrixModel.CommoditySymbols;
      int commodityDisplayMaxCount = Math.Min(commodityCount.Length, MAXIMUM_CELLS_SELECTED);

      var initialFilter = new Dictionary<string, IList<int>>();
      for (int i = 0; i < commodityDisplayMaxCount; ++i)
      {
        var currentCommodity = commodityCount[i];
        IList<int> filter = null;

        if (configuredFilter != null && configuredFilter.ContainsKey(currentCommodity))
        {
          filter = configuredFilter[currentCommodity];
        }

        // A configured, non-empty list is kept as given. Otherwise the first n contract indices
        // are used, where n comes from the derived class. For example, n = 3 gives [0, 1, 2].
        if (filter == null || filter.Count == 0)
        {
          var contractsSet = spreadMatrixModel.Contracts[currentCommodity];

          int displayedContractCount = CalculateInitialCountOfDisplayedContracts(i, commodityDisplayMaxCount, contractsSet.Count);

          filter = new List<int>();
          for (int j = 0; j < displayedContractCount; ++j)
          {
            filter.Add(j);
          }
        }

        initialFilter[currentCommodity] = filter;
      }

      return initialFilter;
    }

    /// <summary>
    /// Paints selected cells, highlighting and focus.
    /// </summary>
    /// <param name="args">The paint event argument.</param>
    protected void DrawSelectionFocusingAndHighlighting(PaintEventArgs args)
    {
      // Selection is only painted in Single DOM volume mode, using storage coordinates translated
      // to each painter's grid. Highlighting is drawn next and focus last, so the focus mark sits
      // on top.
      if (_isSelectionEnabled)
      {
        foreach (GridIndex storageIndex in CellStorage.SelectedCellCoordinates)
        {
          PainterBase painter;
          GridIndex painterIndex;
          if (GetDisplayedIndex(storageIndex, out painter, out painterIndex))
          {
            painter.PaintSelection(args, painterIndex, _spreadMatrixPanel.Focused);
          }
        }
      }

      PaintHighlighting(args);
      _focusedPair.Painter.PaintFocus(args, _focusedPair.Index);
    }

    /// <summary>
    /// Raises DocumentChanged event.
    /// </summary>
    protected void OnDocumentChanged()
    {
      // Raised after selection, focus, activation or preference changes so that the saved view
      // layout can be refreshed.
      EventsHelper.SafeInvoke(DocumentChanged, this, EventArgs.Empty);
    }

    /// <summary>
    /// Called when filters should be initialized after model change.
    /// </summary>
    protected virtual void OnInitializeFilters(ModelChangedEventArgs e)
    {
    }

    /// <summary>
    /// Configures tooltip for the hovered nugget.
    /// </summary>
    /// <param name="e">Tooltip popup details.</param>
    /// <returns>True if tooltip has been configured.</returns>
    protected virtual bool ConfigureToolTip(ToolTipPopupEventArgs e)
    {
      // Returns false when nothing valid is hovered or the hovered cell holds no spread nugget.
      // Otherwise the nugget fills in the tooltip using the matrix's trading quantity.
      if (_hoveredPair.IsValid)
      {
        ISpreadNugget nugget = _hoveredPair.Painter.GetNugget(_hoveredPair.Index) as ISpreadNugget;
        if (nugget != null)
        {
          nugget.OnTooltipPopup(e, _spreadMatrix.TradingQuantity);
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Checks if Cancel Orders item should be added to context menu.
    /// </summary>
    protected bool ToAddCancelOrdersContextMenu()
    {
      // Reads the price info captured when the menu was raised, so it only makes sense after
      // RiseContextMenu. Both None and Unknown working order states suppress the item.
      return _spreadNuggetStyle.IsTradeModeOn
             && _symbolPriceInfoForMenuCommands.WorkingOrdersState != WorkingOrdersState.None
             && _symbolPriceInfoForMenuCommands.WorkingOrdersState != WorkingOrdersState.Unknown;
    }

    #endregion

    #region private methods

    /// <summary>
    /// Derived views decide how many contracts of commodity commodityIndex out of commodityCount
    /// are shown initially, given totalContractCount contracts for it.
    /// </summary>
    protected abstract int CalculateInitialCountOfDisplayedContracts(int commodityIndex, int commodityCount, int totalContractCount);

    /// <summary>
    /// Does iteration over nuggets and executes spreadNuggetAction on each spread nugget.
    /// </summary>
    /// <param name="spreadNuggetAction">Action that iterates over spread nugget.</param>
    private void forEachSpreadNugget(Action<ISpreadNugget> spreadNuggetAction)
    {
      // Does nothing without a storage, and skips storage entries that are not spread nuggets.
      if (_cellStorage == null)
        return;

      Action<INugget> nuggetAction =
        nugget =>
        {
          ISpreadNugget spreadNugget = nugget as ISpreadNugget;

          if (spreadNugget != null)
          {
            spreadNuggetAction(spreadNugget);
          }
        };

      _cellStorage.ForEach(nuggetAction);
    }

    private bool shouldNuggetDisplayQuotes(ISpreadNugget nugget)
    {
      // Only arbitrary instruments can be hidden. For them the answer depends on their view's
      // layout type, and a view that is not a SpreadNuggetViewBase shows no quotes.
      if (nugget.TradingEntity.Type != TradingEntityType.ArbitraryInstrument)
      {
        // only arbitrary instruments can be hidden
        return true;
      }

      SpreadNuggetViewBase viewBase = nugget.View as SpreadNuggetViewBase;
      if (viewBase == null)
      {
        return false;
      }

      return _spreadNuggetStyle.ShouldLayoutTypeDisplayQuotes(viewBase.LayoutType);
    }

    /// <summary>
    /// Updates set of preferences for every instance of the class Nugget, and for its style.
    /// </summary>
    private void updateNuggetsPreferences()
    {
      // update preferences for all nuggets in collection
      forEachSpreadNugget(updateNuggetPreferences);
    }

    private bool shouldNuggetDisplayNetChangeAsPrice(ISpreadNugget nugget)
    {
      // Only arbitrary instruments show net change as a price. When orders and position are
      // displayed the style setting decides; otherwise the instrument's user-entered net change
      // flag decides.
      if (nugget.TradingEntity.Type != TradingEntityType.ArbitraryInstrument)
      {
        return false;
      }

      if (SpreadNugget.ShouldNuggetDisplayOrdersPosition(nugget, _spreadNuggetStyle, false))
      {
        return _spreadNuggetStyle.DisplayNetChange;
      }

      return nugget.TradingEntity.IsUserEnteredNetChange;
    }


    /// <summary>
    /// Updates preferences of specified nugget.
    /// </summary>
    /// <param name="nugget">Nugget to be updated.</param>
    private void updateNuggetPreferences(ISpreadNugget nugget)
    {
      // Rebuilds the nugget's subscription flags from its current level, switching each data type
      // on or off. Buttons are hidden outright while trade mode is off.
      nugget.NuggetDisplayType = _spreadNuggetStyle.PriceDisplay;

      if (_spreadNuggetStyle.IsTradeModeOn)
      {
        nugget.IsLimitButtonShallBeHidden = !_spreadNuggetStyle.AreLimitButtonsShown;
        nugget.IsMarketButtonShallBeHidden = !_spreadNuggetStyle.AreMarketButtonsShown;
      }
      else
      {
        nugget.IsLimitButtonShallBeHidden = true;
        nugget.IsMarketButtonShallBeHidden = true;
      }

      nugget.ShouldDisplayQuotes = shouldNuggetDisplayQuotes(nugget);
      MarketDataSubscriptionLevel subscriptionLevel = nugget.SubscriptionLevel;

      // NetChangeBidAskPrice and BidAskPrice are mutually exclusive. For example, a level holding
      // BidAskPrice with net change shown ends up with NetChangeBidAskPrice only.
      var nuggetDisplayNetChangeAsPrice = shouldNuggetDisplayNetChangeAsPrice(nugget);
      subscriptionLevel = changeSubscription(subscriptionLevel,
        MarketDataSubscriptionLevel.NetChangeBidAskPrice,
        nuggetDisplayNetChangeAsPrice);
      subscriptionLevel = changeSubscription(subscriptionLevel,
        MarketDataSubscriptionLevel.BidAskPrice,
        !nuggetDisplayNetChangeAsPrice);


      // The final argument distinguishes two checks of the same helper. Native working orders use
      // true and synthetic ones false, each driving its own subscription flag.
      var shouldDisplayOrdersPosition = SpreadNugget.ShouldNuggetDisplayOrdersPosition(nugget, _spreadNuggetStyle, true);
      subscriptionLevel = changeSubscription(subscriptionLevel,
        MarketDataSubscriptionLevel.OrdersPosition,
        shouldDisplayOrdersPosition);

      var shouldNuggetDisplayWorkingOrders = SpreadNugget.ShouldNuggetDisplayWorkingOrders(nugget, 
        _spreadNuggetStyle, true);
      var shouldDisplayLocalWorkingOrders = SpreadNugget.ShouldNuggetDisplayWorkingOrders(nugget,
        _spreadNuggetStyle, false);
      subscriptionLevel = changeSubscription(subscriptionLevel,
        MarketDataSubscriptionLevel.NativeWorkingOrdersState,
        shouldNuggetDisplayWorkingOrders);
      subscriptionLevel = changeSubscription(subscriptionLevel,
        MarketDataSubscriptionLevel.SyntheticWorkingOrdersState,
        shouldDisplayLocalWorkingOrders);


      // We need to display trade size only in horizontal mode since we have no space to show
      // trade size in vertical mode
      var displayTradedVolumeInNuggetSquares = 
        _spreadNuggetStyle.NativeTradedVolumeDisplay != ETradedVolumeDisplaySettings.None 
        && _spreadNuggetStyle.LayoutOrientation == Orientation.Horizontal;
      subscriptionLevel = changeSubscription(subscriptionLevel,
        MarketDataSubscriptionLevel.TradedVolume,
        displayTradedVolumeInNuggetSquares);

      // This step only adds DomVolume and never clears it. Clearing is left to the DOM volume mode
      // handling and the selection code.
      if (_spreadNuggetStyle.AreVolumesDisplayedInAllCells)
      {
        subscriptionLevel = subscriptionLevel | MarketDataSubscriptionLevel.DomVolume;
      }

      nugget.SubscriptionLevel = subscriptionLevel;
    }

    private static MarketDataSubscriptionLevel changeSubscription(
      MarketDataSubscriptionLevel level,
      MarketDataSubscriptionLevel levelToSubscribe,
      bool toSubscribe)
    {
      // Sets or clears the given flags and leaves all others untouched. For example, clearing
      // BidAskPrice from BidAskPrice|TradedVolume leaves TradedVolume.
      return toSubscribe ? (level | levelToSubscribe) : level & ~levelToSubscribe;
    }

    #region DOM related methods

    private void applyDomVolumeMode()
    {
      // Selection is enabled only in Single mode. Turning it on or off repaints the selected
      // cells, and subscriptions are re-applied in either case.
      bool isSelectionEnabled =
        _spreadMatrix.PreferencesTable.GetPreference<EDomVolumeMode>(PreferencesKey.ShowDomVolumes) == EDomVolumeMode.Single;

      if (_isSelectionEnabled != isSelectionEnabled)
      {
        _isSelectionEnabled = isSelectionEnabled;

        InvalidateSelectedCells();
      }
      adjustSubscriptionToDomVolumeMode();
    }

    private void adjustSubscriptionToDomVolumeMode()
    {
      EDomVolumeMode domVolumeMode = _spreadMatrix.PreferencesTable.GetPreference<EDomVolumeMode>(PreferencesKey.ShowDomVolumes);
      // Single gives DomVolume only to selected cells. None clears it on every nugget and Full
      // sets it on every nugget. Other mode values change nothing.
      switch (domVolumeMode)
      {
        case EDomVolumeMode.Single:
          updateSubscriptionAccordingToSelection();
          return;
        case EDomVolumeMode.None:
        case EDomVolumeMode.Full:
          if (_cellStorage != null)
          {
            var shouldSubscribe = domVolumeMode == EDomVolumeMode.Full;

            _cellStorage.ForEach(nugget =>
              changeSubscribtionLevel(nugget as ISpreadNugget,
                MarketDataSubscriptionLevel.DomVolume,
                shouldSubscribe));
          }
          return;
      }
    }

    #endregion

    private void adjustTradingDataSubscription()
    {
      if (_cellStorage == null)
      {
        return;
      }

      // With trade mode on, nuggets subscribe only when the current account id is valid, and an
      // invalid account leaves existing subscriptions alone. With trade mode off, every spread
      // nugget unsubscribes.
      var isTradeModeOn = _spreadMatrix.PreferencesTable.GetPreference<bool>(PreferencesKey.IsTradeModeOn);

      _cellStorage.ForEach(nugget =>
      {
        ISpreadNugget spreadNugget = nugget as ISpreadNugget;
        if (spreadNugget != null)
        {
          if (isTradeModeOn)
          {
            if (_tradingStateProvider.AccountData.AccountId.IsValid())
            {
              spreadNugget.SubscribeOnTradingData();
            }
          }
          else
          {
            spreadNugget.UnsubscribeFromTradingData();
          }
        }
      });
    }


    public virtual Rectangle GetNuggetBounds(INugget nugget)
    {
      return Rectangle.Empty;
    }

    public void InvalidateRectangle(Rectangle rect)
    {
      // When called off the UI thread after the handle exists, the call is posted back to the UI
      // thread. Otherwise the rectangle and child controls are invalidated directly.
      if (_spreadMatrixPanel.IsHandleCreated && _spreadMatrixPanel.InvokeRequired)
        _spreadMatrixPanel.BeginInvoke(new Action<Rectangle>(InvalidateRectangle), rect);
      else
        _spreadMatrixPanel.Invalidate(rect, true);
    }

    #endregion

    #region Save/restore

    public virtual void SerializeToRollbackArchive(IBitWriter archive)
    {
      // Holds only the selection and activity filter, with no version number.
      // DeserializeFromRollbackArchive must read them back in this same order.
      SerializationUtils.SerializeGridIndexList(archive, SelectedCells);
      SerializationUtils.SerializeDataActivityFilter(archive, DataActivityFilter);
    }

    public virtual void DeserializeFromRollbackArchive(IBitReader archive, bool applySpreadExpression)
    {
      SelectedCells = SerializationUtils.DeserializeGridIndexList(archive);
      DataActivityFilter = SerializationUtils.DeserializeDataActivityFilter(archive);
    }

    #endregion


    #region IDisposable members

    /// <summary>
    /// Performs all required actions for proper disposing of object.
    /// </summary>
    public void Dispose()
    {
      // Finalization is suppressed because all cleanup runs here. Repeat calls do nothing once
      // _isDisposed is set.
      dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Performs all required actions for proper disposing of object
    /// </summary>
    /// <param name="disposing">Indicates, whether Dispose method was invoked by user
    /// (true)  or is called by a finalizer (false).</param>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Disposes each registered style that implements IDisposable, including _spreadNuggetStyle
        // if it does.
        foreach (IDisposable disposableNuggetStyle in from style in _nuggetStyles.Values 
          where style is IDisposable select (IDisposable) style)
        {
          disposableNuggetStyle.Dispose();
        }
      }
    }

    private void dispose(bool disposing)
    {
      // Cleanup order: popup and tooltip handlers, panel events, the activity listener, the
      // invalidater (nulled so later invalidations are dropped), the storage, menu items, painting
      // utilities and provider events. The virtual Dispose runs last, before the flag is set.
      if (!_isDisposed)
      {
        unsubscribeFromStackedOrdersPopup();
        if (_stackedOrdersPopupSpreadNugget != null)
        {
          _stackedOrdersPopupSpreadNugget.WorkingOrdersChanged -= onStackedOrdersPopupSpreadNuggetWorkingOrdersChanged;
          _stackedOrdersPopupSpreadNugget = null;
        }

        _timeToolTipController.ToolTipPopup -= onToolTipPopup;
        _timeToolTipController.Dispose();

        unsubscribeFromSpreadMatixPanel();

        _activityListener.StopListen();

        _invalidater.Dispose();
        _invalidater = null;
        unsubscribeAndDisposeStorage();

        disposeCommonContextMenuItems();

        _paintingUtils.Dispose();

        _tradingStateProvider.ConnectionStatusChanged -= onConnectionStatusChanged;
        _tradingStateProvider.AccountChanged -= onAccountChanged;

        Dispose(disposing);

        _isDisposed = true;
      }
    }

    #endregion


    #region INuggetsCollection Members

    bool INuggetContainer.IsDisposed
    {
      get { return _isDisposed; }
    }

    void INuggetContainer.Invalidate(INugget nugget)
    {
      // Nugget invalidations that arrive after disposal are ignored.
      if (!_isDisposed)
        OnNuggetInvalidate(nugget);
    }

    void INuggetContainer.ForEach(Action<INugget> action)
    {
      // Enumerating nuggets through this interface always throws NotSupportedException. Iteration
      // inside the view goes through the cell storage instead.
      throw new NotSupportedException();
    }

    /// <summary>
    /// Represents list of styles of INugget.
    /// </summary>
    void INuggetContainer.RegisterNuggetStyle(INuggetStyle style)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(style, "style");

      Type styleType = style.NuggetType;
      // A second style for an already registered nugget type is ignored and not subscribed, so
      // Changed is handled once per type.
      if (!_nuggetStyles.ContainsKey(styleType))
      {
        _nuggetStyles.Add(styleType, style);
        style.Changed += nuggetStyleChanged;
      }
    }

    INuggetStyle INuggetContainer.GetNuggetStyle(Type type)
    {
      INuggetStyle result;
      if (_nuggetStyles.TryGetValue(type, out result))
        return result;

      return null;
    }
    #endregion

    #region Event handlers

    /// <summary>
    /// Called when model is changed(null or instance).
    /// </summary>
    protected void SpreadMatrix_ModelChanged(object sender, ModelChangedEventArgs e)
    {
      // The model hook runs under the sync lock, while archive deserialization below runs outside
      // it.
      lock (_modelSyncObj)
      {
        OnModelChanged(e);
      }

      // A pending archive applies only to a matching reason: Archive when a model is now present,
      // or EmptyViewArchive when there is none. On any other change filters are initialized, and
      // the archive stays pending.
      if (_pendingArchive != null
          && ((Model != null && e.Reason == ModelChangeReason.Archive) || (Model == null && e.Reason == ModelChangeReason.EmptyViewArchive)))
      {
        try
        {
          DeserializeFromArchive(_pendingArchive);
        }
        finally
        {
          // Cleared even if deserialization throws, so a bad archive is not applied again on the
          // next model change.
          _pendingArchive = null;
        }
      }
      else
      {
        lock (_modelSyncObj)
        {
          OnInitializeFilters(e);
        }
      }

      // Always runs afterwards, which by default raises DocumentChanged.
      OnFocusedIndexChanged();
    }

    private void spreadMatrixPanel_Paint(object sender, PaintEventArgs e)
    {
      // Exceptions thrown while painting are logged and swallowed, so one failing paint does not
      // bring down the panel's message loop.
      try
      {
        Draw(e);
      }
      catch (Exception ex)
      {
        Log.Error(String.Format(
          "[SpreadMatrixViewBase] OnPaint. Exception is thrown during painting. Expection: {0}", ex));
      }
    }

    private void spreadMatrixPanel_MouseMove(object sender, MouseEventArgs e)
    {
      processMouseMove(e.Location);
    }

    private void processMouseMove(Point newLocation)
    {
      updateHoveredPair(newLocation);
      adjustInCellHighlighting(newLocation);
    }

    private void spreadMatrixPanel_MouseLeave(object sender, EventArgs e)
    {
      RemoveHighlighting();
    }

    private void spreadMatrixPanel_MouseClick(object sender, MouseEventArgs e)
    {
      notifyHoveredNuggetAboutMouseClick(e);
    }

    /// <summary>
    /// opens default window for the double-clicked instrument
    /// </summary>
    private void spreadMatrixPanel_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      // Opens the default window only for a left double click on a spread nugget whose symbol is
      // resolved.
      if (e.Button == MouseButtons.Left)
      {
        INugget nugget;
        GridIndex nuggetIndex;
        GetNuggetByPoint(e.Location, out nugget, out nuggetIndex);

        ISpreadNugget spreadNugget = nugget as ISpreadNugget;
        if ((spreadNugget != null) && (spreadNugget.TradingEntity != null))
        {
          SymbolPriceInfo priceInfo = spreadNugget.ActiveSymbolPriceInfo;
          if (priceInfo.IsSymbolResolved)
          {
            _dialogLauncher.OpenDefaultWindow(priceInfo);
          }
        }
      }
    }

    private void spreadMatrixPanel_MouseWheel(object sender, MouseEventArgs e)
    {
      if (!_spreadMatrixPanel.VScrollBar.Visible)
      {
        return;
      }
      // Integer division makes partial wheel steps scroll nothing. For example, with a scroll
      // value of 20, Delta 120 moves from 100 to 80, and Delta -240 moves from 100 to 140, clamped
      // to the maximum.
      var addedValue = ((e.Delta) / SystemInformation.MouseWheelScrollDelta) * MouseScrollValue;
      var summedValue = _spreadMatrixPanel.VScrollBar.Value - addedValue;
      var scrollValue = (e.Delta > 0) ? Math.Max(summedValue, _spreadMatrixPanel.VScrollBar.Minimum) : Math.Min(summedValue, _spreadMatrixPanel.VScrollBar.Maximum);
      if (_spreadMatrixPanel.VScrollBar.Value != scrollValue)
      {
        _spreadMatrixPanel.VScrollBar.Value = scrollValue;
        AdjustHighlighting();
      }
    }

    private void spreadMatrixPanel_MouseUp(object sender, MouseEventArgs e)
    {
      Point mouseLocation = e.Location;
      ISpreadNugget spreadNugget = GetHoveredSpreadNugget(ref mouseLocation);
      // A release over the same nugget that was pressed gets cell-local coordinates. A release
      // elsewhere still reaches the pressed nugget, with (-1, -1) as the location.
      if ((spreadNugget != null) && (spreadNugget == _mouseDownSpreadNugget))
      {
        spreadNugget.OnMouseUp(new MouseEventArgs(e.Button, e.Clicks, mouseLocation.X, mouseLocation.Y, e.Delta));
      }
      else if (_mouseDownSpreadNugget != null)
      {
        _mouseDownSpreadNugget.OnMouseUp(new MouseEventArgs(e.Button, e.Clicks, -1, -1, e.Delta));
      }

      _mouseDownSpreadNugget = null;
    }

    private void spreadMatrixPanel_MouseDown(object sender, MouseEventArgs e)
    {
      // Refreshing the hovered pair first ensures the mouse-down logic and GetHoveredSpreadNugget
      // act on the cell actually under the pointer.
      processMouseMove(e.Location);
      
      OnMouseDown(e);
    }

    protected virtual void OnMouseDown(MouseEventArgs e)
    {
      // Left or right clicks on a tab-stop painter move focus there, repainting the old and new
      // cells. Left clicks also select when selection is enabled, with Ctrl toggling the cell.
      var newPair = GetHoveredPair(e.Location);
      if (newPair.IsValid && newPair.Painter.TabStop)
      {
        if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
        {
          if (_focusedPair != newPair)
          {
            InvalidateCell(_focusedPair.Painter, _focusedPair.Index);
            InvalidateCell(newPair.Painter, newPair.Index);

            _focusedPair.Painter = newPair.Painter;
            _focusedPair.Index = newPair.Index;

            _currentTabIndex = _tabStops.IndexOf(newPair.Painter);
            OnFocusedIndexChanged();
          }
        }

        if (_isSelectionEnabled && e.Button == MouseButtons.Left)
        {
          if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
          {
            InvertSelection(newPair);
          }
          else
          {
            SelectCell(newPair.Painter, newPair.Index);
          }
        }
      }

      if (e.Button == MouseButtons.Right)
      {
        var spreadNugget = getFocusedSpreadNugget();
        // A right click cancels orders directly when that preference is on and the focused nugget
        // shows a working order in its highlighted area. Otherwise it raises the context menu.
        if (_spreadMatrix.PreferencesTable.GetPreference<bool>(PreferencesKey.CancelOrdersByRightClick)
            && spreadNugget != null 
            && spreadNugget.IsWorkingOrderDisplayedInHighlightedMouseOverRegion(_spreadNuggetStyle))
        {
          _spreadMatrix.CancelOrders(spreadNugget.ActiveSymbolPriceInfo.Symbol, spreadNugget.ActiveSymbolPriceInfo.OrderSide,
            AllOrdersCancellationInterfaceId.SpreadMatrixBuySellOrdCellContextMenu);
        }
        else
        {
          RiseContextMenu(e.Location);
        }
      }

      Point mouseLocation = e.Location;
      // The hovered nugget gets the press in cell-local coordinates and is remembered for MouseUp.
      // The middle-button popup below relies on this assignment.
      ISpreadNugget spreadNugget1 = GetHoveredSpreadNugget(ref mouseLocation);
      if (spreadNugget1 != null)
      {
        spreadNugget1.OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, mouseLocation.X, mouseLocation.Y, e.Delta));
        _mouseDownSpreadNugget = spreadNugget1;
      }

      if (e.Button == System.Windows.Forms.MouseButtons.Middle)
      {
        launchStackedOrdersPopup();
      }
    }

    private void spreadMatrixPanel_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Characters that start symbol entry switch the matrix into entry mode, seeded with that
      // character.
      if (SymbolEntryUtils.IsSymbolEntryKeyChar(e.KeyChar))
      {
        _spreadMatrix.ActivateEntryMode(e.KeyChar.ToString());
      }
    }

    private void spreadMatrixPanel_KeyDown(object sender, KeyEventArgs e)
    {
      bool handled = false;

      // Compound |= on bool evaluates each handler, so every key handler sees each key. The key
      // press is suppressed if any of them handled it.
      handled |= handleTabs(e.KeyCode, (e.Modifiers == Keys.Shift));

      handled |= handleArrowKeys(e.KeyCode);

      handled |= handleScrollingKeys(e.KeyCode);

      handled |= handleSelectionKeys(e.KeyCode);

      handled |= handleRollbackKeys(e);

      handled |= handlePreferencesKeys(e);
      
      handled |= handleAccountSelectorKeys(e);

      e.SuppressKeyPress = handled;
    }

    private void spreadMatrixPanel_GotFocus(object sender, EventArgs e)
    {
      // GetKeyState returns a negative value while the key is down. Entering by Tab focuses the
      // first tab-stop painter, or the last with Shift, and otherwise the previous tab index is
      // kept.
      bool isTabKey = Win32.GetKeyState((int)Keys.Tab) < 0;
      // takes into account cloaking user's intention to go deeper in Spread Matrix
      if (isTabKey)
      {
        bool isShiftDown = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);

        _currentTabIndex = isShiftDown ? _tabStops.Count - 1 : 0;
        correctTabStopIndex(_currentTabIndex, out _currentTabIndex, isShiftDown);
      }

      // The focused cell is reset to the painter's preferred index, and focus, selection and
      // highlight cells are repainted because their appearance depends on panel focus.
      var master = _tabStops[_currentTabIndex];

      _focusedPair = new PainterIndexPair(master, GetPreferableIndexToFocus(master));
      InvalidateCell(_focusedPair.Painter, _focusedPair.Index);

      InvalidateSelectedCells();
      InvalidateHighlightedCells();
    }

    private void spreadMatrixPanel_LostFocus(object sender, EventArgs e)
    {
      // Selection is painted with the panel's focus state, so selected cells are repainted as well
      // as the focused cell.
      InvalidateCell(_focusedPair.Painter, _focusedPair.Index);

      InvalidateSelectedCells();
    }

    private void spreadMatrixPanel_Resize(object sender, EventArgs e)
    {
      // A resize only re-fits painter sizes and scroll bars. Painter locations and scroll maxima
      // are left to UpdateLayout.
      updatePaintersSizeAndScrollBarsDisposition();
      ResetNuggetsVisibility();
      _spreadMatrixPanel.Invalidate();
    }

    private void spreadMatrixPanel_VScrollBarVisibleChanged(object sender, EventArgs e)
    {
      // Showing or hiding either scroll bar changes the space the view needs, so derived classes
      // recompute the minimum size.
      UpdateMinimumSize();
    }

    private void spreadMatrixPanel_HScrollBarVisibleChanged(object sender, EventArgs e)
    {
      UpdateMinimumSize();
    }
    #endregion

    #region Highlighting

    protected virtual void OnHoveredIndexChanged()
    {
    }

    #endregion

    #region Mouse And Key Handling

    protected PainterIndexPair GetHoveredPair(Point mouseLocation)
    {
      // With no painter under the point the pair keeps its default values. Otherwise the painter
      // maps the point to its own cell index.
      PainterIndexPair result = new PainterIndexPair();
      result.Painter = GetPainter(mouseLocation);

      if (result.Painter != null)
        result.Index = result.Painter.GetCell(mouseLocation);

      return result;
    }

    protected ISpreadNugget GetHoveredSpreadNugget(ref Point mouseLocation)
    {
      // mouseLocation is rewritten to cell-local coordinates only when a spread nugget is found.
      // For example, a cell at (100,40) and a mouse at (130,55) give (30,15).
      if (_hoveredPair.IsValid)
      {
        ISpreadNugget nugget = _hoveredPair.Painter.GetNugget(_hoveredPair.Index) as ISpreadNugget;

        if (nugget != null)
        {
          Rectangle cellArea = _hoveredPair.Painter.GetNuggetBounds(_hoveredPair.Index);
          mouseLocation = new Point(mouseLocation.X - cellArea.X, mouseLocation.Y - cellArea.Y);
          return nugget;
        }
      }
      return null;
    }


    /// <summary>
    /// Represents handling of a mouse pointer's "leave" event
    /// </summary>
    protected void RemoveHighlighting()
    {
      // The old nugget's mouse state is reset and its highlighted cells are repainted before the
      // hovered pair becomes invalid.
      notifyHoveredNuggetAboutMouseLeave();

      // clear highlight from seecond selected field
      InvalidateHighlightedCells();
      _hoveredPair.Reset();
      OnHoveredIndexChanged();
    }

    /// <summary>
    /// Adjust highlight collection.
    /// </summary>
    protected void AdjustHighlighting()
    {
      // Used after scrolling moves content under a stationary pointer. The screen position is
      // converted to panel coordinates and the hover is recomputed.
      var newLocation = _spreadMatrixPanel.PointToClient(Control.MousePosition);
      updateHoveredPair(newLocation);
      adjustInCellHighlighting(newLocation);
    }

    private void updateHoveredPair(Point mouseLocation)
    {
      // On a change, the old highlight is repainted and its nugget's mouse state reset before
      // switching. The new highlight is repainted after the derived hook runs.
      var currentPair = GetHoveredPair(mouseLocation);
      if(_hoveredPair != currentPair)
      {
        InvalidateHighlightedCells();

        notifyHoveredNuggetAboutMouseLeave();
        
        _hoveredPair = currentPair;
        
        OnHoveredIndexChanged();

        InvalidateHighlightedCells();
      }
    }

    private void notifyHoveredNuggetAboutMouseLeave()
    {
      // Does nothing for an invalid pair or a cell without a spread nugget.
      if (_hoveredPair.IsValid)
      {
        ISpreadNugget nugget = _hoveredPair.Painter.GetNugget(_hoveredPair.Index) as ISpreadNugget;
        if (nugget != null)
        {
          // we are no more highlighted, so need to call mouse leave 
          nugget.ResetMouseState();
        }
      }
    }

    /// <summary>
    /// Checks if a new spread nugget should be highlighted and updates highlight parameters correspondingly.
    /// </summary>
    /// <param name="mouseLocation">Coordinates of a mouse pointer.</param>
    private void adjustInCellHighlighting(Point mouseLocation)
    {
      // The nugget receives a button-less move in cell-local coordinates so it can highlight
      // sub-regions, and its cell is repainted in every case.
      if (!_hoveredPair.IsValid)
        return;

      ISpreadNugget nugget = _hoveredPair.Painter.GetNugget(_hoveredPair.Index) as ISpreadNugget;
      if (nugget != null)
      {
        Rectangle cellArea = _hoveredPair.Painter.GetNuggetBounds(_hoveredPair.Index);

        MouseEventArgs args = new MouseEventArgs(MouseButtons.None, 0, mouseLocation.X - cellArea.X, mouseLocation.Y - cellArea.Y, 0);
        nugget.OnMouseMove(args);
      }

      InvalidateCell(_hoveredPair.Painter, _hoveredPair.Index);
    }

    protected void InvalidateSelectedCells()
    {
      foreach (var cellCoordinates in SelectedCells)
      {
        InvalidateSelectedCell(cellCoordinates);
      }
    }

    private bool handleSelectionKeys(Keys key)
    {
      if (_isSelectionEnabled)
      {
        // Space selects the focused cell, or toggles it with Ctrl. It counts as handled only when
        // selection is enabled.
        if (key == Keys.Space)
        {
          if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
          {
            InvertSelection(_focusedPair);
          }
          else
          {
            SelectCell(_focusedPair.Painter, _focusedPair.Index);
          }
          return true;
        }
      }

      return false;
    }

    protected void SelectCell(PainterBase painter, GridIndex index)
    {
      SelectCell(painter, index, false);
    }

    protected void SelectCell(PainterBase painter, GridIndex index, bool isSelectInAddition)
    {
      SelectCell(painter.TranslateToCellStorageIndex(index), isSelectInAddition);
    }

    protected void SelectCell(GridIndex storageIndexToSelect, bool isSelectInAddition)
    {

      // An additional selection at the limit first drops the oldest entry. For example, with [a,b]
      // selected, adding c gives [b,c]. A plain selection unsubscribes every other selected cell
      // and clears the list before adding.
      if (isSelectInAddition)
      {
        if (CellStorage.SelectedCellCoordinates.Count == MAXIMUM_CELLS_SELECTED)
        {
          // remove first added index from collection of selected
          DeselectCell(CellStorage.SelectedCellCoordinates[0]);
        }
      }
      else
      {
        // The cell being selected is skipped, so its DomVolume subscription is not dropped and
        // then re-added.
        updateSubscriptionOnDeselection(storageIndexToSelect);
        CellStorage.SelectedCellCoordinates.Clear();
      }

      CellStorage.SelectedCellCoordinates.Add(storageIndexToSelect);

      updateSubscriptionOnSelectionChange(storageIndexToSelect, true);

      OnDocumentChanged();
    }

    protected void DeselectCell(GridIndex storageIndexToDeselect)
    {
      // Subscription and mouse state change only when the index was actually selected.
      if (CellStorage.SelectedCellCoordinates.Remove(storageIndexToDeselect))
      {
        updateSubscriptionOnSelectionChange(storageIndexToDeselect, false);
        onResetCellMouseState(storageIndexToDeselect);        
      }
    }


    protected void InvertSelection(PainterIndexPair pair)
    {
      // The painter index is translated to storage coordinates because the selection list stores
      // storage indices.
      GridIndex storageIndex = pair.Painter.TranslateToCellStorageIndex(pair.Index);
      if (CellStorage.SelectedCellCoordinates.Contains(storageIndex))
      {
        DeselectCell(storageIndex);
      }
      else
      {
        SelectCell(pair.Painter, pair.Index, true);
      }
    }

    protected bool GetDisplayedIndex(GridIndex storageIndex, out PainterBase painter, out GridIndex painterGridIndex)
    {
      // Always returns true. The derived class's painter lookup and index translation decide the
      // result.
      painter = GetPainter(storageIndex.Column, storageIndex.Row);
      painterGridIndex = painter.TranslateToPainterIndex(storageIndex);

      return true;
    }

    /// <summary>
    /// Sets in-cell focus.
    /// </summary>
    /// <param name="index">Index of the cell to be focused.</param>
    protected void SetFocus(PainterBase painter, GridIndex index)
    {
      SetFocus(painter, index, false, true);
    }

    /// <summary>
    /// Sets in-cell focus.
    /// </summary>
    /// <param name="index">Index of the cell to be focused.</param>
    /// <param name="isFixedJump">Specifies if destination index hasn't been corrected.</param>
    /// <param name="adjustOffSet">adjusting the vertical and horizontal offset of the current instrument being focused on</param>
    protected void SetFocus(PainterBase painter, GridIndex index, bool isFixedJump, bool adjustOffSet)
    {
      // When moving to another column of the same painter, rows are adjusted by the painters'
      // per-column vertical shifts. Fixed jumps and moves into another painter skip this step.
      if (!isFixedJump && painter == _focusedPair.Painter)
      {
        /*There's a case, when we are trying to move focus at2ne column to the locationright or left.
         * We have V shapted column vs set and we want to jump from top instrument year to bottom instrument year.
         * We are using GetPageColumnBounds method here to calculate row offset, due to wrong CellIndex.Row value, but
         * correct destination column. GetPageColumnBounds uses GetColumnNuggetLocation, that uses GetCell. Within GetCell
         * we have more accurate estimation of the destination column index (TextWidthWithAmortization vs spare width in DOM view view)
         */
        if (index.Column != _focusedPair.Index.Column)
        {
          int deltaRow = 0;
          // Walks from the target column toward the focused one, one column per step. For example,
          // moving from column 2 to 3 adds GetYColumnShift(2, 3) once, then subtracts the total
          // from the row.
          for (int column = index.Column, delta = (index.Column > _focusedPair.Index.Column) ? 1 : -1; column != _focusedPair.Index.Column; column -= delta)
          {
            deltaRow += painter.GetYColumnShift(column - delta, column);
          }
          index.Row -= deltaRow;
        }
      }

      // Out-of-range targets, such as row -1 after pressing Up on the first row, snap to the
      // nearest valid index.
      if (!painter.IsIndexValid(index))
      {
        index = painter.GetNearestValidIndex(index);
      }

      if (adjustOffSet)
      {
        adjustOffsetsToShowIndex(painter, index);
      }

      // Scrolling still happens above even when focus does not move, so the focused cell can be
      // brought back into view.
      if (index == _focusedPair.Index && painter == _focusedPair.Painter)
      {
        return;
      }

      InvalidateCell(_focusedPair.Painter, _focusedPair.Index);
      InvalidateCell(painter, index);

      _focusedPair = new PainterIndexPair(painter, index);

      OnFocusedIndexChanged();
    }

    protected virtual void OnFocusedIndexChanged()
    {
      OnDocumentChanged();
    }

    #region Subscription On Trading Data

    private ISpreadNugget getFocusedSpreadNugget()
    {
      // Returns null when the focused pair is invalid, when there is no storage, or when the
      // focused storage cell is not a spread nugget.
      if (!_focusedPair.IsValid || CellStorage == null)
      {
        return null;
      }

      GridIndex location = _focusedPair.Painter.TranslateToCellStorageIndex(_focusedPair.Index);
      return CellStorage[location.Column, location.Row] as ISpreadNugget;
    }

    private SymbolPriceInfo getCurrentSymbolPriceInfo()
    {
      var spreadNugget = getFocusedSpreadNugget();
      return spreadNugget != null ? 
        spreadNugget.ActiveSymbolPriceInfo 
        : SymbolPriceInfo.Empty;
    }

    private bool handleArrowKeys(Keys code)
    {
      var index = _focusedPair.Index;

      bool isCtrlDown = ((Control.ModifierKeys & Keys.Control) == Keys.Control);

      switch (code)
      {
        case Keys.Left:
          // Ctrl jumps to the painter's first or last column or row. Otherwise the move is one
          // cell, and SetFocus later corrects any index that ends up out of range.
          index.Column = isCtrlDown ? _focusedPair.Painter.MinimumIndex.Column : index.Column - 1;
          break;
        case Keys.Right:
          index.Column = isCtrlDown ? _focusedPair.Painter.MaximumIndex.Column : index.Column + 1;
          break;
        case Keys.Up:
          index.Row = isCtrlDown ? _focusedPair.Painter.MinimumIndex.Row : index.Row - 1;
          break;
        case Keys.Down:
          index.Row = isCtrlDown ? _focusedPair.Painter.MaximumIndex.Row : index.Row + 1;
          break;
        default:
          return false;
      }

      SetFocus(_focusedPair.Painter, index);
      return true;
    }

    private bool handleScrollingKeys(Keys key)
    {
      GridIndex newIndex;

      bool isCtrlDown = ((Control.ModifierKeys & Keys.Control) == Keys.Control);

      switch (key)
      {
        case Keys.PageUp:
          // A page is the number of whole cells that fit in the painter's height. For example, a
          // height of 200 with 20-pixel cells moves 10 rows.
          newIndex = new GridIndex(
            _focusedPair.Index.Column,
            _focusedPair.Index.Row - (_focusedPair.Painter.Size.Height / _focusedPair.Painter.CellAreaSize.Height));
          break;
        case Keys.PageDown:
          newIndex = new GridIndex(
            _focusedPair.Index.Column,
            _focusedPair.Index.Row + (_focusedPair.Painter.Size.Height / _focusedPair.Painter.CellAreaSize.Height));
          break;
        case Keys.Home:
          // Home and End stay on the current row unless Ctrl is held, in which case they jump to
          // the painter's minimum or maximum index.
          newIndex = isCtrlDown ? _focusedPair.Painter.MinimumIndex : new GridIndex(_focusedPair.Painter.MinimumIndex.Column, _focusedPair.Index.Row);
          break;
        case Keys.End:
          newIndex = isCtrlDown ? _focusedPair.Painter.MaximumIndex : new GridIndex(_focusedPair.Painter.MaximumIndex.Column, _focusedPair.Index.Row);
          break;
        default:
          return false;
      }

      // due to GetClippedBounds, SetFocus would scroll panes horizontally and vertically by size of cells.
      // if Home/End is used along with CTRL, panes shouldn't be scrolled horizontally, so we need to pass
      // isFixedJump=true to prevent correction of index.
      bool isFixedJump = ((key == Keys.Home || key == Keys.End) && isCtrlDown);
      
      // we should always to adjust offset on arrow indexes
      SetFocus(_focusedPair.Painter, newIndex, isFixedJump, adjustOffSet:true);

      return true;
    }

    /// <summary>
    /// Adjusts the vertical and horizontal offset, to show focused nugget
    /// </summary>
    /// <param name="painter">Painter that displays the cell.</param>
    /// <param name="index">Index of the cell to be shown.</param>
    private void adjustOffsetsToShowIndex(PainterBase painter, GridIndex index)
    {
      // The painter reports how far to scroll in each direction to reveal the cell. Axes without a
      // visible scroll bar are ignored, and no scrolling means no highlight update.
      Size shiftPageIndexes = painter.GetClippedBounds(index);

      if (!_spreadMatrixPanel.HScrollBar.Visible)
      {
        shiftPageIndexes.Width = 0;
      }
      if (!_spreadMatrixPanel.VScrollBar.Visible)
      {
        shiftPageIndexes.Height = 0;
      }
      if (shiftPageIndexes == Size.Empty)
      {
        return;
      }

      if (shiftPageIndexes.Width != 0)
      {
        HScrollBar scrollBar = _spreadMatrixPanel.HScrollBar;
        scrollBar.Value = scrollBar.Value + shiftPageIndexes.Width;
      }
      if (shiftPageIndexes.Height != 0)
      {
        VScrollBar scrollBar = _spreadMatrixPanel.VScrollBar;
        scrollBar.Value = scrollBar.Value + shiftPageIndexes.Height;
      }

      AdjustHighlighting();
    }

    #endregion Subscription On Trading Data

    private bool handleTabs(Keys key, bool isShiftDown)
    {
      if (key == Keys.Tab)
      {
        int newIndex;
        // Moves one tab stop in the Tab direction and then skips painters whose TabStop is off. If
        // either step runs off the end, focus is offered to the next control in the parent.
        var isRequiredNext = getNextTabStopIndex(_currentTabIndex, out newIndex, isShiftDown);

        if (isRequiredNext)
        {
          isRequiredNext = correctTabStopIndex(newIndex, out newIndex, isShiftDown);
        }

        if (!isRequiredNext)
        {
          // In this case no more painters can be jumped into, so the next SM
          // should get a focus. At the same time, if control in composite window ctrl has 
          // focus, then the first or the last index will be focused.
          _spreadMatrixPanel.Parent.SelectNextControl(
            ctl: _spreadMatrixPanel,
            forward: !isShiftDown,
            tabStopOnly: true,
            nested: true,
            wrap: true);

          // After focus leaves, the index is reset to the first tab stop, or to the last one for
          // Shift+Tab if the panel still contains focus, so re-entry starts at the expected end.
          newIndex = _spreadMatrixPanel.ContainsFocus && isShiftDown ? _tabStops.Count - 1 : 0;
        }

        var master = _tabStops[newIndex];
        SetFocus(master, GetPreferableIndexToFocus(master));

        _currentTabIndex = newIndex;

        return true;
      }

      return false;
    }

    private bool getNextTabStopIndex(int previousIndex, out int nextIndex, bool isShiftDown)
    {
      // Returns false and leaves the index unchanged when already at the first (Shift) or last tab
      // stop. There is no wrap-around here.
      nextIndex = previousIndex;

      if (isShiftDown && nextIndex - 1 >= 0)
      {
        nextIndex--;
      }
      else if (!isShiftDown && nextIndex + 1 <= _tabStops.Count - 1)
      {
        nextIndex++;
      }
      else
      {
        return false;
      }

      return true;
    }

    private bool correctTabStopIndex(int indexToCorrect, out int correctedIndex, bool isShiftDown)
    {
      // Returns true immediately if the starting painter is already a tab stop. Otherwise it keeps
      // stepping in the same direction and fails at the end of the list.
      correctedIndex = indexToCorrect;

      // Find next tabulation that is allowed
      while (!_tabStops[indexToCorrect].TabStop)
      {
        if (!getNextTabStopIndex(indexToCorrect, out correctedIndex, isShiftDown))
        {
          return false;
        }

        indexToCorrect = correctedIndex;
      }

      return true;
    }

    /// <summary>
    /// Occurs when context menu should be shown
    /// </summary>
    /// <param name="mouseLocation">Coordinates of right mouse button click.</param>
    protected void RiseContextMenu(Point mouseLocation)
    {
      // Records the nugget under the pointer, using the focused nugget's price info when there is
      // none, so menu handlers act on the cell where the menu was opened. A null strip from the
      // derived builder shows nothing.
      GetNuggetByPoint(mouseLocation, out _contextMenuNugget, out _contextMenuNuggetStorageIndex);

      var spreadNugget = _contextMenuNugget as ISpreadNugget;
      if (spreadNugget != null)
      {
        _symbolPriceInfoForMenuCommands = spreadNugget.ActiveSymbolPriceInfo;
      }
      else
      {
        _symbolPriceInfoForMenuCommands = getCurrentSymbolPriceInfo();
      }

      ConstructContextMenuStrip(mouseLocation);

      if (_contextMenuStrip != null)
      {
        _contextMenuStrip.Show(_spreadMatrixPanel, mouseLocation);
      }
    }

    #region Menu Items

    private void initializeCommonContextMenuItems()
    {
      // Seven shared items are created here, and only Preferences, Show/Hide Months and Cancel
      // Orders start enabled. CustomizeCommonMenuItems adjusts the rest for each opening.
      _contextMenuStrip = InitializeContextMenuStrip();

      _deactivateToolStripMenuItem = InitializeContextMenuItem("Deactivate");
      _deactivateToolStripMenuItem.Click += deactivateToolStripMenuItem_Click;

      _copyToolStripMenuItem = InitializeContextMenuItem("Copy");
      _copyToolStripMenuItem.Click += copyToolStripMenuItem_Click;

      _preferencesToolStripMenuItem = InitializeContextMenuItem("Preferences...", true);
      _preferencesToolStripMenuItem.Click += preferencesToolStripMenuItem_Click;

      _chartToolStripMenuItem = InitializeContextMenuItem("Chart...");
      _chartToolStripMenuItem.Click += chartToolStripMenuItem_Click;

      _placeOrderToolStripMenuItem = InitializeContextMenuItem("Place an Order...");
      _placeOrderToolStripMenuItem.Click += placeOrderToolStripMenuItem_Click;

      _manageSeriesToolStripMenuItem = InitializeContextMenuItem("Show/Hide Months...", true);
      _manageSeriesToolStripMenuItem.Click += manageSeriesToolStripMenuItem_Click;

      _cancelOrdersToolStripMenuItem = InitializeContextMenuItem("Cancel Orders", true);
      _cancelOrdersToolStripMenuItem.Click += cancelOrdersToolStripMenuItem_Click;
    }

    private void disposeCommonContextMenuItems()
    {
      _contextMenuStrip.Items.Clear(); // To avoid disposing event handlers incorrectly
      _contextMenuStrip.Dispose();

      _deactivateToolStripMenuItem.Click -= deactivateToolStripMenuItem_Click;
      _deactivateToolStripMenuItem.Dispose();

      _copyToolStripMenuItem.Click -= copyToolStripMenuItem_Click;
      _copyToolStripMenuItem.Dispose();
      _manageSeriesToolStripMenuItem.Click -= manageSeriesToolStripMenuItem_Click;
      _manageSeriesToolStripMenuItem.Dispose();

      _preferencesToolStripMenuItem.Dispose();
      _preferencesToolStripMenuItem.Click -= preferencesToolStripMenuItem_Click;

      _chartToolStripMenuItem.Dispose();
      _chartToolStripMenuItem.Click -= chartToolStripMenuItem_Click;

      _placeOrderToolStripMenuItem.Dispose();
      _placeOrderToolStripMenuItem.Click -= placeOrderToolStripMenuItem_Click;

      _cancelOrdersToolStripMenuItem.Dispose();
      _cancelOrdersToolStripMenuItem.Click -= cancelOrdersToolStripMenuItem_Click;
    }

    protected static ToolStripMenuItem InitializeContextMenuItem(string name)
    {
      return InitializeContextMenuItem(name, false);
    }

    protected static ToolStripMenuItem InitializeContextMenuItem(string name, bool isEnabled)
    {
      // Name and visible text are both set to the given caption.
      ToolStripMenuItem result = new ToolStripMenuItem
        {
          Name = name,
          Padding = MENU_ITEM_PADDING,
          Text = name,
        };
      result.TextMargin = MENU_ITEM_TEXT_MARGIN;
      result.Enabled = isEnabled;
      return result;
    }

    protected ContextMenuStrip InitializeContextMenuStrip()
    {
      // The strip is added to the panel's component container.
      var result = new ContextMenuStrip(_spreadMatrixPanel.Components);
      result.DropShadowEnabled = true;
      return result;
    }

    /// <summary>
    /// Customizes common menu items as it's needed - considering the nugget we are recing the context menu on.
    /// </summary>
    protected void CustomizeCommonMenuItems()
    {
      // Availability chains: copy needs quotes shown and an active nugget, and chart or order
      // placement additionally need a resolved symbol. Deactivate needs only quotes shown.
      ISpreadNugget spreadNugget = _contextMenuNugget as ISpreadNugget;
      bool isSpreadNuggetPresented = spreadNugget != null;
      bool shouldDisplayQuotes = spreadNugget != null && spreadNugget.ShouldDisplayQuotes;
      bool isCopyAvailable = shouldDisplayQuotes && !spreadNugget.IsDisabled;
      bool isTradingAvailable = isCopyAvailable && spreadNugget.IsSymbolResolved;

      _copyToolStripMenuItem.Enabled = isCopyAvailable;
      _deactivateToolStripMenuItem.Enabled = shouldDisplayQuotes;
      _chartToolStripMenuItem.Enabled = isTradingAvailable;
      _placeOrderToolStripMenuItem.Enabled = isTradingAvailable;

      // The same item toggles both ways, so its caption reflects the nugget's current state.
      if (isSpreadNuggetPresented && spreadNugget.IsDisabled)
      {
        _deactivateToolStripMenuItem.Text = "Activate";
      }
      else
      {
        _deactivateToolStripMenuItem.Text = "Deactivate";
      }
    }


    private void placeOrderToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // Chart and order commands use the price info captured when the menu opened and do nothing
      // for an unresolved symbol.
      if (_symbolPriceInfoForMenuCommands.IsSymbolResolved)
      {
        _dialogLauncher.OpenDefaultTradingWindow(_symbolPriceInfoForMenuCommands);
      }
    }

    private void preferencesToolStripMenuItem_Click(object sender, EventArgs e)
    {
      _spreadMatrix.OpenPreferences();
    }

    private void chartToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (_symbolPriceInfoForMenuCommands.IsSymbolResolved)
      {
        _dialogLauncher.OpenChart(_symbolPriceInfoForMenuCommands);
      }
    }

    private void copyToolStripMenuItem_Click(object sender, EventArgs e)
    {
      ISpreadNugget spreadNugget = _contextMenuNugget as ISpreadNugget;
      // The launch symbol is copied, and a null launch symbol becomes an empty string.
      if (spreadNugget != null && (spreadNugget.TradingEntity != null))
      {
        // Note: Launch symbol is used to be able to launch chart or place trade from
        // the symbol copied to clipboard.
        Clipboard.SetDataObject(spreadNugget.ActiveSymbolPriceInfo.LaunchSymbol ?? string.Empty);
      }
    }

    private void deactivateToolStripMenuItem_Click(object sender, EventArgs e)
    {
      ISpreadNugget spreadNugget = _contextMenuNugget as ISpreadNugget;
      if (spreadNugget != null)
      {
        // Flips the activation of the right-clicked nugget and marks the document as changed so
        // the disabled cells are saved.
        spreadNugget.IsDisabled = !spreadNugget.IsDisabled;
        OnDocumentChanged();
      }
    }

    #endregion

    #region stacked orders popup

    private void launchStackedOrdersPopup()
    {
      // Shown only when a nugget received this mouse down and has working orders. The popup is
      // placed under the bottom-left corner of the hovered nugget in screen coordinates.
      _stackedOrdersPopupSpreadNugget = _mouseDownSpreadNugget;
      if (_stackedOrdersPopupSpreadNugget == null)
      {
        return;
      }

      IList<IOrderState> workingOrders = _stackedOrdersPopupSpreadNugget.GetWorkingOrders();
      if (workingOrders.Count == 0)
      {
        return;
      }

      subscribeToStackedOrdersPopup();

      var nuggetArea = _hoveredPair.Painter.GetNuggetBounds(_hoveredPair.Index);
      var popupLocationInSpreadMatrixPanel = new Point(nuggetArea.Left, nuggetArea.Bottom);
      var popupLocationInScreen = _spreadMatrixPanel.PointToScreen(popupLocationInSpreadMatrixPanel);
      _stackedOrdersPopup.SetAccountProvider(_accountProvider);
      _stackedOrdersPopup.Show(popupLocationInScreen, "Working Orders", workingOrders);
      // Synthetic strategies give the popup the strategy's color as its background.
      if (_stackedOrdersPopupSpreadNugget.ActiveSymbolPriceInfo.IsSyntheticStrategy)
      {
        var backColor = _orderGraphics.GetSyntheticStrategyColor(_stackedOrdersPopupSpreadNugget.ActiveSymbol);
        _stackedOrdersPopup.BackColor = backColor;
      }

      _stackedOrdersPopup.SetOrderGraphics(_orderGraphics);

      // Later changes to the nugget's working orders refresh or close the open popup.
      _stackedOrdersPopupSpreadNugget.WorkingOrdersChanged += onStackedOrdersPopupSpreadNuggetWorkingOrdersChanged;
    }

    private void subscribeToStackedOrdersPopup()
    {
      // Attached on each launch and detached in onStackedOrdersPopupClosed and during disposal.
      _stackedOrdersPopup.RequestAdditionalOrderInfo += onStackedOrdersPopupRequestAdditionalOrderInfo;
      _stackedOrdersPopup.ModifyOrder += onStackedOrdersPopupModifyOrder;
      _stackedOrdersPopup.RequestPriceByDistance += onRequestPriceByDistance;
      _stackedOrdersPopup.CancelOrder += onStackedOrdersPopupCancelOrder;
      _stackedOrdersPopup.Closed += onStackedOrdersPopupClosed;
      _stackedOrdersPopup.DismissingByFocusChange += onStackedOrdersPopupDismissingByFocusChange;
    }

    private void unsubscribeFromStackedOrdersPopup()
    {
      _stackedOrdersPopup.RequestAdditionalOrderInfo -= onStackedOrdersPopupRequestAdditionalOrderInfo;
      _stackedOrdersPopup.ModifyOrder -= onStackedOrdersPopupModifyOrder;
      _stackedOrdersPopup.RequestPriceByDistance -= onRequestPriceByDistance;
      _stackedOrdersPopup.CancelOrder -= onStackedOrdersPopupCancelOrder;
      _stackedOrdersPopup.Closed -= onStackedOrdersPopupClosed;
      _stackedOrdersPopup.DismissingByFocusChange -= onStackedOrdersPopupDismissingByFocusChange;
    }

    private void onStackedOrdersPopupRequestAdditionalOrderInfo(object sender, RequestOrderInfoEventArgs e)
    {
      // A missing nugget leaves the request unhandled. Otherwise icons, price, remaining and
      // filled sizes, order type and side text, and modifiability are all filled in.
      if (_stackedOrdersPopupSpreadNugget == null)
      {
        Log.Error("[SpreadMatrixViewBase.onStackedOrdersPopupRequestAdditionalOrderInfo] _stackedOrdersPopupSpreadNugget is null while showing stacked orders popup.");
        e.Handled = false;
        return;
      }

      e.OrderInfoIconData.OrderInfoIcon = _orderGraphics.GetOrderInfoIcon(new List<IOrderState> {e.Order});
      e.OrderInfoIconData.IsOrderHang = _spreadMatrix.IsOrderHang(e.Order);

      e.OrderTypeIcon = _orderGraphics.GetOrderTypeIconsAccessor(e.Order, isStacked: false, isDisabled: false).GetIconBySize(e.IconSize);
      e.Price = _stackedOrdersPopupSpreadNugget.GetOrderPrice(e.Order);
      e.Size = _stackedOrdersPopupSpreadNugget.FormatOrderSize(e.Order.RemainSize, ORDER_SIZE_MAX_LENGTH);
      e.FilledSize = e.Order.FillSize > 0 ?
        _stackedOrdersPopupSpreadNugget.FormatOrderSize(e.Order.FillSize, ORDER_SIZE_MAX_LENGTH) 
        : string.Empty;
      e.IsAllowedToModifyOrder = _spreadMatrix.CanOrderBeModified(e.Order);
      e.OrderTypeString = _orderGraphics.GetOrderTypeShortName(
          new OrderParameters(e.Order.Type, e.Order.PlacedOrder.ExecuteInstructions, -1, e.Order.PlacedOrder.AggressiveFlag));
      e.OrderSideString = _orderGraphics.GetOrderSideText(e.Order);

      e.Handled = true;
    }

    private void onStackedOrdersPopupModifyOrder(object sender, ModifyOrderEventArgs e)
    {
      if (_stackedOrdersPopupSpreadNugget == null)
      {
        Log.Error("[SpreadMatrixViewBase.onStackedOrdersPopupModifyOrder] _stackedOrdersPopupSpreadNugget is null while showing stacked orders popup.");
        return;
      }

      // Blocks focus-change dismissal while the modification is sent. Any exception cancels the
      // edit in the popup, and the flag is always cleared.
      _toPreventStackedOrdersPopupDismiss = true;
      try
      {
        var positionSizes = _stackedOrdersPopupSpreadNugget.GetPositionSizes();
        double? newPrice = null;
        // An empty price keeps the current price (null). A size that fails to parse or is not
        // positive also becomes null, so only valid new values are sent.
        if (!string.IsNullOrEmpty(e.NewOrderPrice))
        {
          newPrice = _stackedOrdersPopupSpreadNugget.UnformatPrice(e.NewOrderPrice);
        }

        decimal newSize;
        newSize = _orderGraphics.TryParseOrderSize(e.NewOrderSize, out newSize) ? newSize : decimal.Zero;

        _spreadMatrix.ModifyOrder(e.Order, newPrice,
          newSize > decimal.Zero ? newSize : (decimal?)null,
          positionSizes);
      }
      catch (Exception)
      {
        e.Cancel = true;
      }
      finally
      {
        _toPreventStackedOrdersPopupDismiss = false;
      }

      Log.Info("[OrderRoutingManager.onStackedOrdersPopupModifyOrder] Finish.");
    }

    private void onRequestPriceByDistance(object sender, RequestPriceByDistanceEventArgs e)
    {
      if (_stackedOrdersPopupSpreadNugget == null)
      {
        Log.Error("[SpreadMatrixViewBase.onStackedOrdersPopupRequestOrderPriceModification] _stackedOrdersPopupSpreadNugget is null while showing stacked orders popup.");
        return;
      }

      // The popup's price is stepped by DistanceChange from its current text. A failure cancels
      // the change instead of propagating.
      _toPreventStackedOrdersPopupDismiss = true;
      try
      {
        e.FormattedPrice = _stackedOrdersPopupSpreadNugget.GetPriceAtDistanceFromCurrent(e.FormattedPrice, e.DistanceChange);
      }
      catch (Exception)
      {
        e.Cancel = true;
      }
      finally
      {
        _toPreventStackedOrdersPopupDismiss = false;
      }

      Log.Info("[OrderRoutingManager.onStackedOrdersPopupRequestOrderPriceModification] Finish.");
    }

    private void onStackedOrdersPopupCancelOrder(object sender, CancelOrderEventArgs e)
    {
      if (_stackedOrdersPopupSpreadNugget == null)
      {
        Log.Error("[SpreadMatrixViewBase.onStackedOrdersPopupCancelOrder] _stackedOrdersPopupSpreadNugget is null while showing stacked orders popup.");
        return;
      }

      // Unlike modify and price requests, exceptions from cancellation are not caught here. Only
      // the dismissal guard is reset.
      _toPreventStackedOrdersPopupDismiss = true;
      try
      {
        _spreadMatrix.CancelOrder(e.Order, e.InvertCancellationInstruction);
      }
      finally
      {
        _toPreventStackedOrdersPopupDismiss = false;
      }
    }

    private void onStackedOrdersPopupClosed(object sender, EventArgs e)
    {
      // Popup events are detached before the null check, so they are released even in the error
      // path.
      unsubscribeFromStackedOrdersPopup();

      if (_stackedOrdersPopupSpreadNugget == null)
      {
        Log.Error("[SpreadMatrixViewBase.onStackedOrdersPopupClosed] _stackedOrdersPopupSpreadNugget is null while showing stacked orders popup.");
        return;
      }

      _stackedOrdersPopupSpreadNugget.WorkingOrdersChanged -= onStackedOrdersPopupSpreadNuggetWorkingOrdersChanged;
      _stackedOrdersPopupSpreadNugget = null;
    }

    private void onStackedOrdersPopupDismissingByFocusChange(object sender, CancelEventArgs e)
    {
      // Combined with |= so that another handler's cancel is not overridden.
      e.Cancel |= _toPreventStackedOrdersPopupDismiss;
    }

    private void onStackedOrdersPopupSpreadNuggetWorkingOrdersChanged(object sender, EventArgs e)
    {
      // Ignored while the popup is hidden. An empty order list closes the popup and a non-empty
      // one refreshes it.
      if (!_stackedOrdersPopup.Visible)
      {
        return;
      }

      if (_stackedOrdersPopupSpreadNugget == null)
      {
        Log.Error("[SpreadMatrixViewBase.onStackedOrdersPopupSpreadNuggetWorkingOrdersChanged] _stackedOrdersPopupSpreadNugget is null while showing stacked orders popup.");
        return;
      }

      var workingOrders = _stackedOrdersPopupSpreadNugget.GetWorkingOrders();

      // close the popup if no orders present
      if (workingOrders.Count == 0)
      {
        _stackedOrdersPopup.Close();
        return;
      }

      _stackedOrdersPopup.Update("Working Orders", workingOrders);
    }

    #endregion

    /// <summary> Abstract painter getter </summary>
    protected abstract PainterBase GetPainter(Point pointInClientArea);

    /// <summary> Shows or hides the scroll bar. </summary>
    protected static void SetScrollbarVisibility(ScrollBar scrollbar, bool isScrollbarVisible)
    {
      // calling scrollbar.Value should be actually called after setting the scrollbar's visible property.
      // Since inside the property setter scrollbar call OnValueChanged method, that is not executed
      // just in case very beginning of Draw method
      if (scrollbar.Visible != isScrollbarVisible)
      {
        // Only a change of visibility does anything. Hiding a bar also resets its value to 0, so a
        // hidden bar never leaves content offset.
        scrollbar.Visible = isScrollbarVisible;

        if (!scrollbar.Visible)
        {
          // if scroll bar is invisible now, we need to reset value to 0
          scrollbar.Value = 0;
        }
      }
    }

    protected void InvalidateCell(PainterBase painter, GridIndex index)
    {
      // A null painter or invalid index is ignored, which covers a focus or hover pair that has
      // not been set.
      if (painter == null || index == PainterBase.InvalidIndex)
      {
        return;
      }

      _spreadMatrixPanel.Invalidate(painter.GetCellBounds(index));
    }

    /// <summary>
    /// redo, undo
    /// </summary>
    private bool handleRollbackKeys(KeyEventArgs args)
    {
      bool handled = false;
      // Ctrl+Y redoes and Ctrl+Z undoes on the matrix. Other Ctrl keys are left for the other
      // handlers.
      if (args.Control)
      {
        switch (args.KeyCode)
        {
          case Keys.Y:
            _spreadMatrix.Redo();
            handled = true;
            break;
          case Keys.Z:
            _spreadMatrix.Undo();
            handled = true;
            break;
        }
      }

      return handled;
    }

    /// <summary>
    /// Obtains a nugget displayed in the cell which contains a point specified.
    /// </summary>
    /// <param name="location">Point to get cell.</param>
    /// <param name="nugget">Nugget displayed in the cell.</param>
    /// <param name="nuggetIndex">Cell location.</param>
    protected void GetNuggetByPoint(Point location, out INugget nugget, out GridIndex nuggetIndex)
    {
      nugget = null;
      nuggetIndex = PainterBase.InvalidIndex;

      // With no valid cell under the point, nugget stays null and the index stays InvalidIndex.
      // Otherwise the index is in storage coordinates, not painter coordinates.
      PainterIndexPair pair = GetHoveredPair(location);
      if (pair.IsValid)
      {
        nugget = pair.Painter.GetNugget(pair.Index);
        nuggetIndex = pair.Painter.TranslateToCellStorageIndex(pair.Index);
      }
    }

    protected void ResetFocusedPair()
    {
      // Focus moves to cell (0,0) of the current tab-stop painter without repainting the old cell.
      _focusedPair = new PainterIndexPair(_tabStops[_currentTabIndex], new GridIndex(0, 0));
      OnFocusedIndexChanged();
    }

    protected void ResetNuggetsVisibility()
    {
      foreach (PainterBase painter in Painters)
        painter.ResetNuggetsVisibility();
    }

    private void onConnectionStatusChanged(object sender, DataEventArgs<AccountConnectionStatus> e)
    {
      // Connection and account changes both re-evaluate trading subscriptions against the current
      // account id.
      adjustTradingDataSubscription();
    }

    private void onAccountChanged(object sender, DataEventArgs<AccountData> e)
    {
      adjustTradingDataSubscription();
    }

    private void activityListener_ActiveMonthsChanged(object sender, EventArgs e)
    {
      if (_cellStorage != null)
      {
        // The storage receives a copy of the active month indices.
        _cellStorage.ApplyDisplayedMonths(
          PaintingUtils.CopyCollection(
            _activityListener.ActiveMonthIndices
          )
        );
      }
    }

    /// <summary>
    /// Invoked when set of displayed instruments has been changed.
    /// </summary>
    private void cellStorage_DisplayedInstrumentsChanged(object sender, EventArgs e)
    {
      AdjustViewToDisplayedInstruments();
    }

    private void onToolTipPopup(object sender, ToolTipPopupEventArgs e)
    {
      ConfigureToolTip(e);
    }

    private void nuggetFactory_NuggetCreated(object sender, NuggetCreatedEventArgs e)
    {
      // Newly created nuggets get the trade handler, the current preference-driven settings and
      // the current sleeping state before they are displayed.
      ISpreadNugget nugget = e.Nugget as ISpreadNugget;
      if (nugget != null)
      {
        nugget.Trade += onTrade;
        updateNuggetPreferences(nugget);
        nugget.OnViewSleepingStateChanged(IsViewSleeping);
      }
    }

    private void onTrade(object sender, TradeEventArgs e)
    {
      _spreadMatrix.PlaceOrder(e);
    }

    private void manageSeriesToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (Model == null)
      {
        return;
      }

      OnManageSeriesDialogOpened();
    }

    private void cancelOrdersToolStripMenuItem_Click(object sender, EventArgs e)
    {
      _spreadMatrix.CancelOrders(_symbolPriceInfoForMenuCommands.Symbol,
        _symbolPriceInfoForMenuCommands.OrderSide,
        AllOrdersCancellationInterfaceId.SpreadMatrixBuySellOrdCellContextMenu);
    }

    private void nuggetStyleChanged(object sender, NuggetStyleChangedEventArgs e)
    {
      OnNuggetStyleChanged();
    }

    private void preferencesTable_Changed(object sender, CumulativeEventArgs<PreferencesKey> e)
    {
      // The changed keys are applied before DocumentChanged is raised, so the saved layout sees
      // the new values.
      ApplyPreferences(e.ChangedKeys);
      OnDocumentChanged();
    }

    private bool handlePreferencesKeys(KeyEventArgs args)
    {
      if (args.Control && args.KeyCode == Keys.P)
      {
        _spreadMatrix.OpenPreferences();
        return true;
      }

      return false;
    }

    private bool handleAccountSelectorKeys(KeyEventArgs args)
    {
      // F11 opens the account selector whatever modifiers are held.
      if (args.KeyCode == Keys.F11)
      {
        _spreadMatrix.OpenAccountSelector();
        return true;
      }

      return false;
    }
    #region Filters

    protected void ForEachSpreadNuggetInStorage(
      Action<ISpreadNugget> actionOnTrueCondition,
      Action<ISpreadNugget> actionOnFalseCondition,
      Predicate<GridIndex> actionCondition)
    {
      // Each null argument is rejected. Storage cells that are not spread nuggets are skipped and
      // reach neither action.
      QUAREVIAUtils.VerifyArgumentNotNull(actionOnTrueCondition, "actionOnTrueCondition");
      QUAREVIAUtils.VerifyArgumentNotNull(actionOnFalseCondition, "actionOnFalseCondition");
      QUAREVIAUtils.VerifyArgumentNotNull(actionCondition, "actionCondition");

      if (CellStorage != null)
      {
        for (int i = 0; i < CellStorage.Columns; ++i)
        {
          for (int j = 0; j < CellStorage.Rows; ++j)
          {
            ISpreadNugget nugget = CellStorage[i, j] as ISpreadNugget;
            if (nugget == null)
              continue;

            // The predicate gets storage coordinates and chooses exactly one of the two actions
            // for each spread nugget.
            if (actionCondition(new GridIndex(i, j)))
              actionOnTrueCondition(nugget);
            else
              actionOnFalseCondition(nugget);
          }
        }
      }
    }

    #endregion

    private void unsubscribeAndDisposeStorage()
    {
      // The DisplayedInstrumentsChanged handler is detached before disposal, and the field is
      // nulled so later calls see no storage.
      if (_cellStorage != null)
      {
        _cellStorage.DisplayedInstrumentsChanged -= cellStorage_DisplayedInstrumentsChanged;

        var isDisposable = _cellStorage as IDisposable;
        if (isDisposable != null)
        {
          isDisposable.Dispose();
        }

        _cellStorage = null;
      }
    }

    #region Painters Painting routines.

    private void initSpreadNuggetLayoutMetrics(float fontSize)
    {
      // Metrics are registered once per font size and shared across views. A temporary Graphics
      // from the panel is used only for registration and disposed afterwards.
      var key = new FontSizeKey(fontSize);
      if (!SpreadNuggetLayoutMetrics.IsRegistered(key))
      {
        using (var graphics = _spreadMatrixPanel.CreateGraphics())
        {
          SpreadNuggetLayoutMetrics.Register(graphics, key);
        }
      }
    }

    /// <summary>
    /// The spread style is registered first, and the empty-nugget style is built from it.
    /// </summary>
    private void registerNuggetStyles()
    {
      (this as INuggetContainer).RegisterNuggetStyle(_spreadNuggetStyle);
      (this as INuggetContainer).RegisterNuggetStyle(new EmptySpreadNuggetStyle(_spreadNuggetStyle));
    }

    private void subscribeToSpreadMatrixPanel()
    {
      // Mirrors unsubscribeFromSpreadMatixPanel handler for handler, including both scroll bars'
      // VisibleChanged events.
      _spreadMatrixPanel.Paint += spreadMatrixPanel_Paint;

      _spreadMatrixPanel.MouseMove += spreadMatrixPanel_MouseMove;
      _spreadMatrixPanel.MouseLeave += spreadMatrixPanel_MouseLeave;
      _spreadMatrixPanel.MouseClick += spreadMatrixPanel_MouseClick;
      _spreadMatrixPanel.MouseDoubleClick += spreadMatrixPanel_MouseDoubleClick;
      _spreadMatrixPanel.MouseDown += spreadMatrixPanel_MouseDown;
      _spreadMatrixPanel.MouseUp += spreadMatrixPanel_MouseUp;
      _spreadMatrixPanel.MouseWheel += spreadMatrixPanel_MouseWheel;

      _spreadMatrixPanel.KeyDown += spreadMatrixPanel_KeyDown;
      _spreadMatrixPanel.KeyPress += spreadMatrixPanel_KeyPress;

      _spreadMatrixPanel.GotFocus += spreadMatrixPanel_GotFocus;
      _spreadMatrixPanel.LostFocus += spreadMatrixPanel_LostFocus;
      _spreadMatrixPanel.Resize += spreadMatrixPanel_Resize;

      _spreadMatrixPanel.HScrollBar.VisibleChanged += spreadMatrixPanel_HScrollBarVisibleChanged;
      _spreadMatrixPanel.VScrollBar.VisibleChanged += spreadMatrixPanel_VScrollBarVisibleChanged;
    }

    private void unsubscribeFromSpreadMatixPanel()
    {
      _spreadMatrixPanel.Paint -= spreadMatrixPanel_Paint;

      _spreadMatrixPanel.MouseMove -= spreadMatrixPanel_MouseMove;
      _spreadMatrixPanel.MouseLeave -= spreadMatrixPanel_MouseLeave;
      _spreadMatrixPanel.MouseClick -= spreadMatrixPanel_MouseClick;
      _spreadMatrixPanel.MouseDoubleClick -= spreadMatrixPanel_MouseDoubleClick;
      _spreadMatrixPanel.MouseWheel -= spreadMatrixPanel_MouseWheel;
      _spreadMatrixPanel.MouseUp -= spreadMatrixPanel_MouseUp;
      _spreadMatrixPanel.MouseDown -= spreadMatrixPanel_MouseDown;

      _spreadMatrixPanel.KeyDown -= spreadMatrixPanel_KeyDown;
      _spreadMatrixPanel.KeyPress -= spreadMatrixPanel_KeyPress;

      _spreadMatrixPanel.GotFocus -= spreadMatrixPanel_GotFocus;
      _spreadMatrixPanel.LostFocus -= spreadMatrixPanel_LostFocus;
      _spreadMatrixPanel.Resize -= spreadMatrixPanel_Resize;

      _spreadMatrixPanel.HScrollBar.VisibleChanged -= spreadMatrixPanel_HScrollBarVisibleChanged;
      _spreadMatrixPanel.VScrollBar.VisibleChanged -= spreadMatrixPanel_VScrollBarVisibleChanged;
    }

    protected void SubscribeToSpreadMatrix()
    {
      // Model and preference subscriptions are left to derived classes, which call this when ready
      // and call UnsubscribeFromSpreadMatrix to detach.
      _spreadMatrix.ModelChanged += SpreadMatrix_ModelChanged;
      _spreadMatrix.PreferencesTable.Changed += preferencesTable_Changed;
    }

    protected void UnsubscribeFromSpreadMatrix()
    {
      _spreadMatrix.ModelChanged -= SpreadMatrix_ModelChanged;
      _spreadMatrix.PreferencesTable.Changed -= preferencesTable_Changed;
    }

    private void updateSubscriptionAccordingToSelection()
    {
      // In Single mode, selected storage cells gain DomVolume and all other spread nuggets lose
      // it.
      if (_isSelectionEnabled && _cellStorage != null)
      {
        Action<ISpreadNugget> actionOnSelection =
          nugget => { nugget.SubscriptionLevel |= MarketDataSubscriptionLevel.DomVolume; };
        Action<ISpreadNugget> actionOnUnselection =
          nugget => { nugget.SubscriptionLevel &= ~MarketDataSubscriptionLevel.DomVolume; };
        Predicate<GridIndex> selectionFilter =
          cell => _cellStorage.SelectedCellCoordinates.Contains(cell);

        ForEachSpreadNuggetInStorage(
          actionOnSelection,
          actionOnUnselection,
          selectionFilter);
      }
    }

    private void changeSubscriptionOnSelectionChange(GridIndex cellIndex, bool isSelection)
    {
      // When selection happens the current instrument needs to be registered
      if (isSelection)
      {
        _spreadMatrix.UpdateCurrentContract();
      }
      // Changes the DomVolume flag on the storage cell and repaints it as selected or deselected.
      this.changeSubscribtionLevel(cellIndex, MarketDataSubscriptionLevel.DomVolume, isSelection);
      InvalidateSelectedCell(cellIndex);
    }

    private void updateSubscriptionOnSelectionChange(GridIndex cellIndex, bool isSelection)
    {
      if (_isSelectionEnabled)
      {
        changeSubscriptionOnSelectionChange(cellIndex, isSelection);
      }
    }

    private void updateSubscriptionOnDeselection(GridIndex notAffectedCellIndex)
    {
      // Deselects every currently selected cell except the one passed in, without modifying the
      // list. SelectCell clears the list afterwards.
      if (_isSelectionEnabled && _cellStorage != null)
      {
        foreach (GridIndex index in _cellStorage.SelectedCellCoordinates)
        {
          if (index == notAffectedCellIndex)
          {
            continue;
          }

          changeSubscriptionOnSelectionChange(index, isSelection: false);
        }
      }
    }

    private void changeSubscribtionLevel(GridIndex index, MarketDataSubscriptionLevel level, bool subscribe)
    {
      // Without a storage, or when no nugget exists at the index, nothing changes.
      if (CellStorage == null)
      {
        return;
      }

      INugget nugget;
      if (CellStorage.TryGetNugget(index.Column, index.Row, out nugget))
      {
        changeSubscribtionLevel(nugget as ISpreadNugget, level, subscribe);
      }
    }

    private void onResetCellMouseState(GridIndex index)
    {
      if (CellStorage == null)
      {
        return;
      }

      INugget nugget;
      if (CellStorage.TryGetNugget(index.Column, index.Row, out nugget))
      {
        var spreadNugget = nugget as ISpreadNugget;
        if (spreadNugget != null)
        {
          spreadNugget.ResetMouseState();
        }
      }
    }

    private static void changeSubscribtionLevel(ISpreadNugget spreadNugget, MarketDataSubscriptionLevel level, bool subscribe)
    {
      // A cell that is not a spread nugget arrives as null and is ignored.
      if (spreadNugget == null)
        return;

      if (subscribe)
      {
        spreadNugget.SubscriptionLevel |= level;
      }
      else
      {
        spreadNugget.SubscriptionLevel &= ~level;
      }
    }

    /// <summary>
    /// Obtains coordinates of the cell that was left-clicked and checks if a spread nugget, located in this cell, has been highlighted.
    /// </summary>
    /// <param name="e">Event details.</param>
    private void notifyHoveredNuggetAboutMouseClick(MouseEventArgs e)
    {
      Point mouseLocation = e.Location;
      ISpreadNugget hoveredNugget = GetHoveredSpreadNugget(ref mouseLocation);
      // Any click over a spread nugget asks the matrix to update the current contract.
      if (hoveredNugget != null)
      {
        _spreadMatrix.UpdateCurrentContract();
      }
    }

    private void updatePaintersSizeAndScrollBarsDisposition()
    {
      var actualClientSize = _spreadMatrixPanel.ClientRectangle.Size;
      // Painters are sized to the full client area first. If scrolling is on, they are shrunk
      // again for any scroll bars that turn out to be needed.
      AdjustPaintersSize(actualClientSize);

      if (_isScrollable)
      {
        // Adjusting scroll bars should be done after Painters set its size.
        updateScrollBarsDisposition(actualClientSize);
      }
    }

    protected internal PainterIndexPair FocusedPair
    {
      get
      {
        return _focusedPair;
      }
    }

    protected internal bool IsTradingModeOn
    {
      get { return _spreadMatrix.IsTradingModeOn; }
    }

    protected internal GridIndex[] SelectedCellCoordinates
    {
      get
      {
        // Returns a snapshot array, so callers can keep it while the selection changes. A storage
        // is required.
        GridIndex[] result = new GridIndex[CellStorage.SelectedCellCoordinates.Count];
        CellStorage.SelectedCellCoordinates.CopyTo(result, 0);

        return result;
      }
    }

    #endregion

    #region Painters Serialize/Deserialize
    /// <summary>
    /// Serializes view.
    /// </summary>
    /// <param name="archive">Storing area.</param>
    public virtual void SerializeToArchive(IBitWriter archive)
    {
      // Fields are written after the version in a fixed order that deserializeVersion1 reads back.
      QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
      SerializationUtils.SerializeUInt16(archive, SPREAD_MATRIX_VIEW_BASE_VERSION);
      SerializationUtils.SerializeGridIndexList(archive, SelectedCells);
      SerializationUtils.SerializeInt32ToGridIndexPair(archive, FocusedCell);
      SerializationUtils.SerializeGridIndexList(archive, DisabledCells);
      SerializationUtils.SerializePoint(archive, ScrollState);
      SerializationUtils.SerializeDataActivityFilter(archive, DataActivityFilter);
    }

    /// <summary>
    /// Deserializes view.
    /// </summary>
    /// <param name="archive">Storing area.</param>
    public virtual void DeserializeFromArchive(IBitReader archive)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
      // Version 0 archives have no activity filter and version 1 archives add it. Other versions
      // fail verification and nothing further is read.
      ushort version = SerializationUtils.DeserializeUInt16(archive);
      switch (version)
      {
        case 0:
          deserializeVersion0(archive);
          break;
        case 1:
          deserializeVersion1(archive);
          break;
        default:
          QUAREVIAUtils.Verify(false, "Version {0} is not supported by {1}!", version, GetType());
          break;
      }
    }

    IArchiveNode IArchiveNode.SubNode
    {
      [System.Diagnostics.DebuggerStepThrough]
      get { return null; }
    }

    private void deserializeVersion0(IBitReader archive)
    {
      // Order matters: selection, then focus, disabled cells, and scroll state, which re-lays out
      // before restoring scroll values.
      SelectedCells = SerializationUtils.DeserializeGridIndexList(archive);
      FocusedCell = SerializationUtils.DeserializeInt32ToGridIndexPair(archive);
      DisabledCells = SerializationUtils.DeserializeGridIndexList(archive);
      ScrollState = SerializationUtils.DeserializePoint(archive);
    }

    private void deserializeVersion1(IBitReader archive)
    {
      deserializeVersion0(archive);

      // Assigning the filter restarts the activity listener only if the filter differs from the
      // current one.
      this.DataActivityFilter = SerializationUtils.DeserializeDataActivityFilter(archive);
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Enables/disables horizontal and vertical scroll bars.
    /// </summary>
    /// <param name="isVerticalScrollBarShallBeVisible">True if vertical scroll bars must be visible, false otherwise.</param>
    /// <param name="isHorizontalScrollBarShallBeVisible">True if horizontal scroll bars must be visible, false otherwise.</param>
    private void adjustScrollbars(bool isVerticalScrollBarShallBeVisible, bool isHorizontalScrollBarShallBeVisible)
    {
      _spreadMatrixPanel.SuspendLayout();

      // The corner square is shown only when both bars are visible and is pinned to the panel's
      // bottom-right corner.
      bool shouldIntersectionBeShown =
        isVerticalScrollBarShallBeVisible && isHorizontalScrollBarShallBeVisible;
      _spreadMatrixPanel.ScrollbarIntersection.Visible = shouldIntersectionBeShown;
      if (shouldIntersectionBeShown)
      {
        _spreadMatrixPanel.ScrollbarIntersection.Left =
          _spreadMatrixPanel.Width - _spreadMatrixPanel.ScrollbarIntersection.Width;
        _spreadMatrixPanel.ScrollbarIntersection.Top =
          _spreadMatrixPanel.Height - _spreadMatrixPanel.ScrollbarIntersection.Height;
      }

      // The derived class updates its scroll bars before visibility is changed, inside a suspended
      // layout.
      UpdateSrollBars(isHorizontalScrollBarShallBeVisible, isVerticalScrollBarShallBeVisible);
      SetScrollbarVisibility(_spreadMatrixPanel.HScrollBar, isHorizontalScrollBarShallBeVisible);
      SetScrollbarVisibility(_spreadMatrixPanel.VScrollBar, isVerticalScrollBarShallBeVisible);

      // A layout pass is performed on resume only if at least one bar is visible.
      _spreadMatrixPanel.ResumeLayout(isVerticalScrollBarShallBeVisible | isHorizontalScrollBarShallBeVisible);
    }

    /// <summary>
    /// Updates scroll bar states depending on the actual size of the client area of the spread matrix panel.
    /// </summary>
    /// <param name="actualClientSize">Actual client size of the spread matrix panel.</param>
    private void updateScrollBarsDisposition(Size actualClientSize)
    {
      PainterBase scrollablePainter = ScrollablePainter;
      // A horizontal bar is needed when the populated width exceeds the painter width, and it
      // takes height away from the painters.
      bool isHorizontalScrollBarShallBeVisible = scrollablePainter.PopulatedAreaSize.Width > scrollablePainter.Size.Width;
      if (isHorizontalScrollBarShallBeVisible)
      {
        actualClientSize.Height -= _spreadMatrixPanel.HScrollBar.Height;
        AdjustPaintersSize(actualClientSize);
      }

      // A vertical bar takes width away, which can make the content overflow horizontally. For
      // example, content 500 wide in a 510 panel overflows after a 17-pixel vertical bar, so the
      // horizontal bar is added on a second check.
      bool isVerticalScrollBarShallBeVisible = scrollablePainter.PopulatedAreaSize.Height > scrollablePainter.Size.Height;
      if (isVerticalScrollBarShallBeVisible)
      {
        actualClientSize.Width -= _spreadMatrixPanel.VScrollBar.Width;
        AdjustPaintersSize(actualClientSize);

        if (!isHorizontalScrollBarShallBeVisible)
        {
          isHorizontalScrollBarShallBeVisible = scrollablePainter.PopulatedAreaSize.Width > scrollablePainter.Size.Width;
          if (isHorizontalScrollBarShallBeVisible)
          {
            actualClientSize.Height -= _spreadMatrixPanel.HScrollBar.Height;
            AdjustPaintersSize(actualClientSize);
          }
        }
      }

      adjustScrollbars(isVerticalScrollBarShallBeVisible, isHorizontalScrollBarShallBeVisible);
    }

    /// <summary>
    /// Updates maximum and small change of scroll bars according to the scrollable painter.
    /// </summary>
    private void updateScrollBarsMaximumAndSmallChange()
    {
      PainterBase scrollablePainter = ScrollablePainter;
      // Maxima come from the scrollable painter's largest painting offset, and one small change
      // scrolls by one cell.
      _spreadMatrixPanel.HScrollBar.Maximum = scrollablePainter.MaximumPaintingOffset.Width;
      _spreadMatrixPanel.VScrollBar.Maximum = scrollablePainter.MaximumPaintingOffset.Height;

      _spreadMatrixPanel.HScrollBar.SmallChange = scrollablePainter.CellAreaSize.Width;
      _spreadMatrixPanel.VScrollBar.SmallChange = scrollablePainter.CellAreaSize.Height;
    }

    /// <summary>
    /// Fits months filter to the available contracts.
    /// </summary>
    /// <param name="filter">Months filter.</param>
    /// <param name="contracts">Available contracts by commodity.</param>
    /// <returns>Filter that contains only indices of existing contracts.</returns>
    public static IDictionary<string, IList<int>> FitFilter(IDictionary<string, IList<int>> filter,
      IDictionary<string, IList<IContractInfo>> contracts)
    {
      // Returns null if either input is null. Commodities missing from contracts are dropped, and
      // indices at or beyond the contract count are removed. For example, [0,3,5] with four
      // contracts gives [0,3].
      if (filter == null || contracts == null)
      {
        return null;
      }

      IDictionary<string, IList<int>> result = new Dictionary<string, IList<int>>(filter.Count);
      foreach (KeyValuePair<string, IList<int>> commodityFilter in filter)
      {
        if (contracts.ContainsKey(commodityFilter.Key))
        {
          IList<int> fittedIndices = new List<int>(commodityFilter.Value.Count);
          int contractCount = contracts[commodityFilter.Key].Count;
          foreach (int index in commodityFilter.Value)
          {
            if (index < contractCount)
            {
              fittedIndices.Add(index);
            }
          }

          result.Add(commodityFilter.Key, fittedIndices);
        }
      }

      return result;
    }

    #endregion Private Methods
    

    /// <summary> Gets painter that displays the specified cell storage location. </summary>
    protected abstract PainterBase GetPainter(int storageColumn, int storageRow);

    protected abstract void InvalidateHighlightedCells();
    protected abstract void PaintHighlighting(PaintEventArgs args);

    protected abstract void InvalidateSelectedCell(GridIndex storageIndex);
    /// <summary> Gets index of the painter's cell that should be focused. </summary>
    protected abstract GridIndex GetPreferableIndexToFocus(PainterBase painter);

    /// <summary> Constructs context menu for the specified location. </summary>
    protected abstract void ConstructContextMenuStrip(Point location);

    /// <summary> Adjusts location of painters. </summary>
    protected abstract void AdjustPaintersLocation();

    /// <summary> Gets painters of the view. </summary>
    protected abstract PainterBase[] Painters { get; }
    /// <summary> Adjust size </summary>
    protected abstract void AdjustPaintersSize(Size size);
    /// <summary> Updates scroll bars. </summary>
    protected abstract void UpdateSrollBars(bool isHorizontalScrollBarShallBeVisible, bool isVerticalScrollBarShallBeVisible);
    /// <summary> abstract scrollable painter </summary>
    protected abstract PainterBase ScrollablePainter { get; }
    /// <summary> Gets value to scroll by per mouse wheel step. </summary>
    protected abstract int MouseScrollValue { get; }
    #endregion
  }
}
