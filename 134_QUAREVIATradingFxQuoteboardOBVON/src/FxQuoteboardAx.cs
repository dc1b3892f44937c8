/*
 * Hosts the FX quoteboard view inside a deferred host window, owning a hosted control and the
 * controller that drives it, and keeping both alive only while the window is awake. Symbol,
 * account and launch-info requests become command objects. While the control and controller are
 * released (before Initialize and during sleep) these commands are queued in _commands and later
 * replayed in order; otherwise they run at once. The host must call SetTradingContextManager
 * before Initialize, and Initialize before CompleteInitialization, which subscribes to account and
 * preference changes and sets up the default view. The normal archive stores the title and pending
 * commands, the deferred archive stores the controller's state, and an INI entry keeps the last
 * used symbol.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.TitleManager;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Interop.Components.LaunchInfo;
using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.Framework.Interop.ComponentsContract.LaunchInfo;
using QUAREVIA.Framework.Interop.ComponentsContract.TradingContextManager;
using QUAREVIA.Framework.Service.TradingContextManagerContract;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapper.DeferredCommands;
using QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapper.Preferences;
using QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Trading.FxQuoteboard.Controller;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract;
using QUAREVIA.Trading.FxQuoteboard.Domain;
using QUAREVIA.Trading.FxQuoteboard.UI;
using QUAREVIA.Trading.FxQuoteboard.UIContract;

namespace QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapper
{
    /// <summary>
    ///     Class that encapsulates Ax Fx Quoteboard functionality.
    /// </summary>
    internal sealed class FxQuoteboardAx : DeferredWindowAx, ITabWindowAx, IFxQuoteboardAx, ITradingWindowAx
    {
        #region Constants and Readonly Fields

        /// <summary>
        /// Written as the first byte of the normal archive; Deserialize accepts only 0, so raising
        /// this needs a matching deserialize branch.
        /// </summary>
        private const int SERIALIZATION_VERSION = 0;
        /// <summary>
        /// Written as the first byte of the deferred archive; DeferredDeserialize accepts only 0.
        /// </summary>
        private const int DEFERRED_SERIALIZATION_VERSION = 0;

        /// <summary>
        /// INI section and key under which the last used symbol is read and written, shared by
        /// every quoteboard window using the same IniFile.
        /// </summary>
        private const string FXQB_INI_SECTION_NAME = "FXQB";
        private const string LAST_USED_SYMBOL_INI_PARAMETER_NAME = "LastUsedSymbol";

        /// <summary>
        /// Sentinel stored in launch info Price to mean no custom price. fillLaunchInfo writes it
        /// for a null controller price, and UpdateLaunchInfo and CompleteInitialization turn it
        /// back into null, so a null price survives the round trip.
        /// </summary>
        private const double NO_PRICE_FOR_LAUNCH_INFO = -2147483648.0;

        private readonly FxQuoteboardComponents _components;
        /// <summary>
        /// Holds tab and view titles; it is serialized in the normal archive so the title is shown
        /// again after restore even before the controller exists.
        /// </summary>
        private readonly TitleManager _titleManager;
        /// <summary>
        /// Commands received while resources are released, kept in arrival order and replayed by
        /// applyDeferredData. Because it is also written to the normal archive, queued work
        /// survives a save and restore.
        /// </summary>
        private readonly List<IFxQuoteboardCommand> _commands;

        /// <summary>
        /// Reused buffer refreshed by fillLaunchInfo from the controller; FillLaunchInfo copies
        /// from it into the host's object.
        /// </summary>
        private readonly LaunchInfoAx _launchInfo = new LaunchInfoAx();

        #endregion

        #region Fields

        /// <summary>
        /// Copy of the launch info passed to Initialize, read later by CompleteInitialization to
        /// choose the starting symbol and custom price.
        /// </summary>
        private LaunchInfoAx _initialLaunchInfo = new LaunchInfoAx();

        private IFxQuoteboardAxCallback _fxQuoteboardAxCallback;
        private FxQuoteboardController _fxQuoteboardController;
        private FxQuoteboardControl _fxQuoteboardControl;
        private ITradingContextManager _tradingContextManager;

        /// <summary>
        /// Created in the constructor and set to null by unsubscribeFromPreferences, so after
        /// Dispose it is gone.
        /// </summary>
        private GlobalFxQuoteboardViewPreferences _globalPreferences;

        /// <summary>
        /// True when no control or controller exists. It starts true, so commands received before
        /// Initialize are queued rather than executed. Most handlers check it and do nothing, or
        /// defer, while it is set.
        /// </summary>
        private bool _areResourcesReleased = true;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        ///     Default constructor.
        /// </summary>
        public FxQuoteboardAx()
        {
            Name = "FxQuoteboardAx";
            Text = "FxQuoteboardAx";

            // Shared services (preferences, INI file, market and order adapters) are obtained once
            // per window and passed to the controller each time it is recreated.
            _components = ComponentManagerAx.ComponentManagerInstance.CreateObject<FxQuoteboardComponents>();

            _titleManager = new TitleManager();
            _commands = new List<IFxQuoteboardCommand>();

            _globalPreferences = new GlobalFxQuoteboardViewPreferences(_components.PreferenceManager);
        }

        #endregion

        #region Implementation of IFxQuoteboardAx

        /// <summary>
        ///     Sets the FxQuoteboardAxCallback for the IFxQuoteboardAx.
        /// </summary>
        /// <param name="fxQuoteboardAxCallback">FxQuoteboardAxCallback.</param>
        public void SetCallback(IFxQuoteboardAxCallback fxQuoteboardAxCallback)
        {
            Log.Info("[FxQuoteboardAx.SetCallback] Start.");

            // The callback must be non-null and may be set only once; ResetCallback clears it so
            // it can be set again.
            QUAREVIAUtils.VerifyArgumentNotNull(fxQuoteboardAxCallback, nameof(fxQuoteboardAxCallback));
            QUAREVIAUtils.Verify(_fxQuoteboardAxCallback == null, "Callback was already set.");

            _fxQuoteboardAxCallback = fxQuoteboardAxCallback;

            Log.Info("[FxQuoteboardAx.SetCallback] Finish.");
        }

        /// <summary>
        ///     Resets the FxQuoteboardAxCallback for the IFxQuoteboardAx.
        /// </summary>
        public void ResetCallback()
        {
            Log.Info("[FxQuoteboardAx.ResetCallback] Start.");

            // The callback is a COM object wrapped in a runtime callable wrapper; releasing it
            // here drops this window's reference. A non-zero result only produces a warning, and
            // the field is cleared either way.
            int referenceCount = RcwProxy.Release(_fxQuoteboardAxCallback);
            if (referenceCount != 0)
            {
                Log.Warn("[FxQuoteboardAx.ResetCallback] _fxQuoteboardAxCallback rcw was not released, the new value of the reference count of the RCW {0}.",
                         referenceCount);
            }

            _fxQuoteboardAxCallback = null;

            Log.Info("[FxQuoteboardAx.ResetCallback] Finish.");
        }

        /// <summary>
        ///     Adds a new symbol.
        /// </summary>
        /// <param name="symbol">Contract's symbol.</param>
        public void AddSymbol(string symbol)
        {
            // Routed through processCommand, so the symbol is queued if the window is asleep.
            var command = new AddSymbolCommand(symbol);

            processCommand(command);

            // The INI entry is updated only for a non-empty symbol; an empty symbol still goes to
            // the command.
            if (!string.IsNullOrEmpty(symbol))
            {
                setLastUsedSymbol(symbol);
            }
        }

        /// <summary>
        ///     Sets the TradingContextManagerAx.
        /// </summary>
        /// <param name="tradingContextManagerAx">TradingContextManagerAx.</param>
        public void SetTradingContextManager(ITradingContextManagerAx tradingContextManagerAx)
        {
            // Can be set only once. The object must also implement the managed
            // ITradingContextManager interface; otherwise the cast gives null and the next check
            // fails.
            QUAREVIAUtils.Verify(_tradingContextManager == null, "[FxQuoteboardAx.SetTradingContextManager] Trading context manager is not null.");
            _tradingContextManager = tradingContextManagerAx as ITradingContextManager;
            QUAREVIAUtils.VerifyNotNull(_tradingContextManager, "Provided instance doesn't realize ITradingContextManager interface.");
        }

        #endregion

        #region Implementation of ITabWindowAx

        /// <summary>
        ///     Represents Fx Quoteboard tab title.
        /// </summary>
        public string TabTitle
        {
            // Title data comes from the title manager, which is filled by controller TitleChanged
            // events or by deserialization.
            get { return _titleManager.TitleData.TabTitle; }
        }

        /// <summary>
        ///     "Returns Fx Quoteboard tab tooltip".
        /// </summary>
        public IList<Pair<FontStyle, string>> TabTooltip
        {
            get { return _titleManager.GetTooltipData(); }
        }

        #endregion

        #region Implementation of ITradingWindowAx

        /// <summary>
        /// Moves Win32 keyboard focus to the hosted control, but only when this window already has
        /// focus and the control exists (it is null while asleep).
        /// </summary>
        public void Activate()
        {
            if (Focused && _fxQuoteboardControl != null)
            {
                Win32.SetFocus(_fxQuoteboardControl.Handle);
            }
        }

        /// <summary>
        /// Nothing needs to change when the window loses activation.
        /// </summary>
        public void Deactivate() {}

        #endregion

        #region Overridden Method

        /// <summary>
        ///     Serializes state of the window to the specified bit archive writer.
        /// </summary>
        /// <param name="writer">
        ///     Bit writer instance.
        /// </param>
        protected override void Serialize(IBitWriter writer)
        {
            // The version byte must come first and base data next, because Deserialize reads them
            // in that order before this class's own data.
            Log.Info("[FxQuoteboardAx.Serialize] Serialize version: {0}.", SERIALIZATION_VERSION);
            writer.WriteByte(SERIALIZATION_VERSION);

            base.Serialize(writer);
            // Writes the title and the pending command queue, not the controller state, which goes
            // to the deferred archive.
            serializeRecentVersion(writer);

            Log.Info("[FxQuoteboardAx.Serialize] Finish.");
        }

        /// <summary>
        ///     Deserializes state of the window from the specified bit archive reader.
        /// </summary>
        /// <param name="reader">
        ///     Bit reader instance.
        /// </param>
        protected override void Deserialize(IBitReader reader)
        {
            // Reads in exactly the order Serialize wrote: version byte, base data, then this
            // class's data.
            byte version = reader.ReadByte();
            Log.Info("[FxQuoteboardAx.Deserialize] Deserialize version: {0}.", version);

            base.Deserialize(reader);

            if (version == 0)
            {
                deserializeVersion0(reader);
            }
            else
            {
                // Any version other than 0 fails this verification; nothing newer is understood.
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(FxQuoteboardAx));
            }

            // Shows the restored title at once, because no controller exists yet to raise
            // TitleChanged.
            ChangeTitle(_titleManager.TitleData.ShortViewTitle, _titleManager.TitleData.LongViewTitle);
            Log.Info("[FxQuoteboardAx.Deserialize] Finish.");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Log.Info("[FxQuoteboardAx.Dispose] Disposing Ax control started.");

                // Undoes the subscription made in CompleteInitialization.
                _tradingContextManager.AccountChanged -= onTradingContextManagerAccountChanged;

                // Releases controller then control; this does nothing if they are already
                // released, for example when the window is sleeping.
                releaseResources();
                // Clears _globalPreferences, so a second call returns early.
                unsubscribeFromPreferences();

                Log.Info("[FxQuoteboardAx.Dispose] Disposing Ax control finished.");
            }

            base.Dispose(disposing);
        }

        /// <summary>
        ///     Name of this type.
        /// </summary>
        protected override string InheritorName
        {
            [DebuggerStepThrough]
            get { return typeof(FxQuoteboardAx).FullName; }
        }

        /// <summary>
        ///     Initialize the window.
        /// </summary>
        /// <param name="launchInfoAx">Information about the startup parameters for the window.</param>
        protected override void Initialize(ILaunchInfoAx launchInfoAx)
        {
            Log.Info("[FxQuoteboardAx.Initialize] Start. LaunchInfo: {0}.", LaunchInfoAxUtility.LaunchInfoAxToString(launchInfoAx));

            try
            {
                // The launch info is copied because CompleteInitialization reads it later, after
                // this call has returned.
                _initialLaunchInfo = new LaunchInfoAx(launchInfoAx);
                createResources();
            }
            catch (COMException exception)
            {
                Log.Error(exception, "[FxQuoteboardAx.Initialize] {0}", "Failed to initialize launch info.");
                // COM failures during setup are rethrown as ApplicationException with the original
                // as inner exception.
                throw new ApplicationException("Failed to initialize launch info.", exception);
            }

            base.Initialize(launchInfoAx);
            // Resources already exist here, so the account command runs at once. This verifies
            // that SetTradingContextManager was called first.
            updateAccountFromLaunchInfo(launchInfoAx.GatewayAccountId);

            Log.Info("[FxQuoteboardAx.Initialize] Finish.");
        }

        protected override void UpdateLaunchInfo(ILaunchInfoAx launchInfoAx)
        {
            Log.Info("[FxQuoteboardAx.UpdateLaunchInfo] Start. LaunchInfo: {0}.", LaunchInfoAxUtility.LaunchInfoAxToString(launchInfoAx));

            // Base handling runs first; the symbol and account handling below use the incoming
            // object directly.
            base.UpdateLaunchInfo(launchInfoAx);

            try
            {
                string symbol = LaunchInfoAxUtility.GetSymbolFromLaunchInfo(launchInfoAx);
                if (!string.IsNullOrEmpty(symbol))
                {
                    // Example: Price equal to the sentinel gives customPrice null; any other value
                    // such as 1.0850 is passed on as the custom price.
                    double? customPrice = DoubleUtility.Compare(launchInfoAx.Price, NO_PRICE_FOR_LAUNCH_INFO) == 0
                                              ? (double?)null
                                              : launchInfoAx.Price;

                    // Add-or-focus: the command carries the symbol and optional price; while
                    // asleep it is queued and run on wake.
                    var command = new AddOrFocusSymbolCommand(symbol, customPrice);

                    processCommand(command);
                    setLastUsedSymbol(symbol);
                }

                // An account id equal to the empty account's id means the launch info carries no
                // account, so the current account is kept.
                if (launchInfoAx.GatewayAccountId != AccountData.Empty.AccountId.GatewayAccountId)
                {
                    updateAccountFromLaunchInfo(launchInfoAx.GatewayAccountId);
                }
            }
            catch (COMException exception)
            {
                Log.Error(exception, "[FxQuoteboardAx.UpdateLaunchInfo] {0}", "Failed to update launch info.");
                throw new ApplicationException("Failed to update launch info.", exception);
            }

            Log.Info("[FxQuoteboardAx.UpdateLaunchInfo] Finish.");
        }

        /// <summary>
        ///     Complete initialization process of enough state machine.
        /// </summary>
        protected override void CompleteInitialization()
        {
            Log.Info("[FxQuoteboardAx.CompleteInitialization] Start.");

            base.CompleteInitialization();

            // From here on every account change in the trading context becomes an ApplyAccount
            // command. Dispose removes this handler.
            _tradingContextManager.AccountChanged += onTradingContextManagerAccountChanged;

            if (!IsInitialized)
            {
                // The error is only logged; initialization continues regardless.
                Log.Error("[FxQuoteboardAx.CompleteInitialization] {0}", "Fx Quoteboard was not properly initialized before.");
            }

            // The control was created hidden; it becomes visible only now, after base
            // initialization.
            showHostedControl();

            // Loads the default preferences and applies them to the controller right away.
            subscribeToPreferences();

            // A restored window gets its view from the archives; only a new window builds a
            // default view.
            if (!IsRestoredFromArchive)
            {
                string symbol = LaunchInfoAxUtility.GetSymbolFromLaunchInfo(_initialLaunchInfo);

                // With no symbol in the launch info, the INI entry is used. If that is missing or
                // unreadable, the branding default contract name is used.
                if (string.IsNullOrEmpty(symbol))
                {
                    symbol = getLastUsedSymbol();
                }

                // Same sentinel test as in UpdateLaunchInfo: the sentinel gives no custom price.
                double? customPrice = DoubleUtility.Compare(_initialLaunchInfo.Price, NO_PRICE_FOR_LAUNCH_INFO) == 0
                                          ? (double?)null
                                          : _initialLaunchInfo.Price;

                _fxQuoteboardController.SetupDefaultView(symbol, customPrice);
                // Stores the chosen symbol so the next new window starts with it.
                setLastUsedSymbol(symbol);
            }

            if (Focused && _fxQuoteboardControl != null)
            {
                Win32.SetFocus(_fxQuoteboardControl.Handle);
            }

            Log.Info("[FxQuoteboardAx.CompleteInitialization] Finish.");
        }

        protected override void FillLaunchInfo(ILaunchInfoAx launchInfoAx)
        {
            Log.Info("[FxQuoteboardAx.FillLaunchInfo] Start.");

            // Base fills its own fields first; this method then overwrites symbol, text, account
            // and price.
            base.FillLaunchInfo(launchInfoAx);

            try
            {
                // Refreshes _launchInfo from the controller. While resources are released it
                // leaves the last captured values in place.
                fillLaunchInfo();

                // Text and symbol are copied only when a symbol is focused, so an empty focus
                // keeps whatever base wrote.
                if (!string.IsNullOrEmpty(_launchInfo.ProposedSymbol))
                {
                    launchInfoAx.Text = _launchInfo.Text;
                    launchInfoAx.ProposedSymbol = _launchInfo.ProposedSymbol;
                }

                // Account and price are always copied; a missing custom price is written as the
                // sentinel.
                launchInfoAx.GatewayAccountId = _launchInfo.GatewayAccountId;
                launchInfoAx.Price = _launchInfo.Price;
            }
            catch (COMException exception)
            {
                Log.Error(exception, "[FxQuoteboardAx.FillLaunchInfo] {0}", "Failed to fill launch info.");
                throw new ApplicationException("Failed to fill launch info.", exception);
            }

            Log.Info("[FxQuoteboardAx.FillLaunchInfo] Finish. LaunchInfo: {0}.", LaunchInfoAxUtility.LaunchInfoAxToString(launchInfoAx));
        }

        protected override bool OnSleepingStateChanged(bool toEnter)
        {
            // Entering sleep: base is told first and then the control and controller are
            // destroyed, so memory is freed while the window is hidden.
            if (toEnter)
            {
                base.OnSleepingStateChanged(true);

                releaseResources();
            }
            else
            {
                // Waking: resources must exist before base is told and before queued commands are
                // replayed into the new controller.
                createResources();

                base.OnSleepingStateChanged(false);

                // Replays commands queued while asleep, then reapplies preferences that may have
                // changed meanwhile (updates are ignored while released), and finally shows the
                // control.
                applyDeferredData();
                applyPreferences();
                showHostedControl();
            }

            // Reports the change as handled in both directions.
            return true;
        }

        protected override void DeferredSerialize(IBitWriter writer)
        {
            // The version byte must precede base data, matching DeferredDeserialize.
            Log.Info("[FxQuoteboardAx.DeferredSerialize] Deferred serialize version: {0}.", DEFERRED_SERIALIZATION_VERSION);
            writer.WriteByte(DEFERRED_SERIALIZATION_VERSION);

            base.DeferredSerialize(writer);
            // Writes the controller's own state, so this needs a live controller.
            deferredSerializeRecentVersion(writer);

            Log.Info("[FxQuoteboardAx.DeferredSerialize] Finish.");
        }

        protected override void DeferredDeserialize(IBitReader reader)
        {
            // Reads version byte, base data, then controller state, matching DeferredSerialize.
            byte version = reader.ReadByte();
            Log.Info("[FxQuoteboardAx.DeferredDeserialize] Deferred deserialize version: {0}.", version);

            base.DeferredDeserialize(reader);

            if (version == 0)
            {
                // Restores the controller's state; the controller must already exist here.
                deferredDeserializeVersion0(reader);
            }
            else
            {
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(FxQuoteboardAx));
            }

            Log.Info("[FxQuoteboardAx.DeferredDeserialize] Finish.");
        }
        #endregion

        #region Private Subroutines

        private void createResources()
        {
            // The flag is cleared before creation, so a failure partway leaves it false and a
            // later releaseResources will still try to release.
            _areResourcesReleased = false;

            // The control is created first because the controller's constructor takes it.
            createFxQuoteboardControl();
            createFxQuoteboardController();
        }

        private void releaseResources()
        {
            // Makes release idempotent; Dispose after sleep, for example, does nothing here.
            if (_areResourcesReleased)
            {
                return;
            }

            // The controller is released before the control it drives.
            releaseFxQuoteboardController();
            releaseFxQuoteboardControl();

            _areResourcesReleased = true;
        }

        private void createFxQuoteboardControl()
        {
            // Creating twice is an error; releaseFxQuoteboardControl sets the field back to null.
            QUAREVIAUtils.Verify(_fxQuoteboardControl == null, "FxQuoteboardControl should not be created.");

            // Layout is suspended so the many property changes and the Add cause a single layout
            // pass at ResumeLayout.
            SuspendLayout();

            var contextMenuManager = new ContextMenuManager(_components.PortfolioManager);

            _fxQuoteboardControl = new FxQuoteboardControl(_components.BuySellButtonFactory, contextMenuManager);

            // Hidden until showHostedControl, so it is not shown before the controller and
            // preferences are set up.
            _fxQuoteboardControl.Visible = false;
            _fxQuoteboardControl.Name = InheritorName;
            _fxQuoteboardControl.Location = new Point(0, 0);
            _fxQuoteboardControl.Size = new Size(20, 20);
            _fxQuoteboardControl.Dock = DockStyle.Fill;
            _fxQuoteboardControl.TabIndex = 0;
            Controls.Add(_fxQuoteboardControl);

            // Removes any upper size limit, then reports the control's minimum and this maximum to
            // the host window.
            _fxQuoteboardControl.MaximumSize = new Size(int.MaxValue, int.MaxValue);
            ChangeMinMaxSize(_fxQuoteboardControl.MinimumSize, _fxQuoteboardControl.MaximumSize);

            ResumeLayout();
        }

        private void createFxQuoteboardController()
        {
            QUAREVIAUtils.Verify(_fxQuoteboardController == null, "FxQuoteboardController should not be created.");
            // The control must exist because the controller is bound to it.
            QUAREVIAUtils.VerifyNotNull(_fxQuoteboardControl, "FxQuoteboardControl is not created.");

            _fxQuoteboardController = new FxQuoteboardController(_components.RefreshingManager,
                                                                _components.EnablementManager,
                                                                _components.CdpAdapter,
                                                                _components.OrdPosTrkAdapter,
                                                                _components.OrdPosTrkUtility,
                                                                _components.OrderGraphics,
                                                                _components.TradingStateProviderFactory,
                                                                _components.MarketDataProvider,
                                                                _components.PriceCalculatorFactory,
                                                                _components.ExpressionResolutionManager,
                                                                _components.TickSizeProvider,
                                                                _components.ContractRootSettingsProvider,
                                                                _components.PortfolioManager,
                                                                _tradingContextManager,
                                                                _components.PreferenceManager,
                                                                _components.AggregatingPositionProvider,
                                                                _fxQuoteboardControl);

            // Handlers are attached before Start so any event raised during Start is already
            // handled. releaseFxQuoteboardController detaches exactly this set.
            _fxQuoteboardController.ShowPortfolioDialog += onShowPortfolioDialog;
            _fxQuoteboardController.ShowTradingPreferencesDialog += onShowTradingPreferencesDialog;
            _fxQuoteboardController.TitleChanged += onTitleChanged;
            // Custom price, trading account and focused row changes all refresh launch info
            // through the same handler.
            _fxQuoteboardController.CustomPriceChanged += onLaunchInfoChanged;
            _fxQuoteboardController.SymbolResolved += onSymbolResolved;
            _fxQuoteboardController.TradingAccountChanged += onLaunchInfoChanged;
            _fxQuoteboardController.FocusedRowChanged += onLaunchInfoChanged;
            _fxQuoteboardController.SerializationDataChanged += onSerializationDataChanged;
            _fxQuoteboardController.SymbolAdded += onSymbolAdded;

            _fxQuoteboardController.Start();
        }

        private void subscribeToPreferences()
        {
            // Empty name specifies default preferences
            _globalPreferences.LoadAndSubscribe(string.Empty);
            // Updated events from now on reapply preferences and mark state changed.
            _globalPreferences.Updated += onGlobalPreferencesUpdated;

            applyPreferences();
        }

        private void unsubscribeFromPreferences()
        {
            // After Dispose the field is null, so this returns early.
            if (_globalPreferences == null)
            {
                return;
            }

            _globalPreferences.Unsubscribe();
            _globalPreferences.Updated -= onGlobalPreferencesUpdated;

            _globalPreferences = null;
        }

        private void onGlobalPreferencesUpdated(object sender, EventArgs e)
        {
            // While asleep the update is skipped; waking calls applyPreferences and picks up the
            // latest values.
            if (_areResourcesReleased)
            {
                return;
            }

            applyPreferences();
            // Tells the host the window's state changed so it can be saved again.
            OnStateChanged();
        }

        private void applyPreferences()
        {
            // With no controller there is nothing to apply preferences to.
            if (_areResourcesReleased)
            {
                return;
            }

            _fxQuoteboardController.SetPreferences(_globalPreferences.SymbolDisplay,
                                                  _globalPreferences.NetChangeDisplay,
                                                  _globalPreferences.CardSize,
                                                  _globalPreferences.IsSelectionBeforeTradingRequired);
        }

        private void processCommand(IFxQuoteboardCommand command)
        {
            // With no controller, the command is queued and the host is told state changed,
            // because the queue is part of the normal archive.
            if (_areResourcesReleased)
            {
                _commands.Add(command);
                OnStateChanged();

                return;
            }

            // With live resources the command runs immediately against the current controller.
            command.Execute(_fxQuoteboardController);
        }

        private void applyDeferredData()
        {
            // Commands run in the order they arrived; the queue is then emptied so none run twice.
            foreach (IFxQuoteboardCommand command in _commands)
            {
                command.Execute(_fxQuoteboardController);
            }

            _commands.Clear();
        }

        private void onTitleChanged(object sender, DataEventArgs<TitleData> e)
        {
            // UpdateTitleData returns whether anything changed; the host title is updated only
            // then, and never while released.
            if (!_areResourcesReleased && _titleManager.UpdateTitleData(e.Data, string.Empty, "{0}"))
            {
                ChangeTitle(_titleManager.TitleData.ShortViewTitle, _titleManager.TitleData.LongViewTitle);
            }
        }

        private void releaseFxQuoteboardControl()
        {
            SuspendLayout();

            // The control is removed from Controls before disposal; DisposeUtility also sets the
            // field to null, which createFxQuoteboardControl checks.
            Controls.Remove(_fxQuoteboardControl);
            DisposeUtility.Dispose(ref _fxQuoteboardControl);

            ResumeLayout();
        }

        private void releaseFxQuoteboardController()
        {
            // Detaches every handler attached in createFxQuoteboardController so the released
            // controller no longer calls into this window.
            _fxQuoteboardController.ShowPortfolioDialog -= onShowPortfolioDialog;
            _fxQuoteboardController.ShowTradingPreferencesDialog -= onShowTradingPreferencesDialog;
            _fxQuoteboardController.TitleChanged -= onTitleChanged;
            _fxQuoteboardController.CustomPriceChanged -= onLaunchInfoChanged;
            _fxQuoteboardController.SymbolResolved -= onSymbolResolved;
            _fxQuoteboardController.TradingAccountChanged -= onLaunchInfoChanged;
            _fxQuoteboardController.FocusedRowChanged -= onLaunchInfoChanged;
            _fxQuoteboardController.SerializationDataChanged -= onSerializationDataChanged;
            _fxQuoteboardController.SymbolAdded -= onSymbolAdded;

            _fxQuoteboardController.Release();
            // Set to null so createFxQuoteboardController's check passes on the next wake.
            _fxQuoteboardController = null;
        }

        private void showHostedControl()
        {
            // Nothing to show while asleep.
            if (_fxQuoteboardControl == null)
            {
                return;
            }

            _fxQuoteboardControl.Visible = true;
        }

        private void updateAccountFromLaunchInfo(int gatewayAccountId)
        {
            Log.Info("[FxQuoteboardAx.updateAccountFromLaunchInfo] Start. Gateway accountId: {0}.", gatewayAccountId);

            // Fails if SetTradingContextManager has not been called.
            QUAREVIAUtils.VerifyNotNull(_tradingContextManager, "Trading context manager is null.");

            processApplyAccountCommand(gatewayAccountId);

            Log.Debug("[FxQuoteboardAx.updateAccountFromLaunchInfo] Finish. Gateway accountId: {0}.", gatewayAccountId);
        }

        private void onTradingContextManagerAccountChanged(object sender, DataEventArgs<int> e)
        {
            Log.Info("[FxQuoteboardAx.onTradingContextManagerAccountChanged] Start. Gateway accountId: {0}.", e.Data);

            // Account changes from the trading context use the same path as launch-info accounts,
            // including queuing while asleep.
            processApplyAccountCommand(e.Data);

            Log.Debug("[FxQuoteboardAx.onTradingContextManagerAccountChanged] Finish. Gateway accountId: {0}.", e.Data);
        }

        private void onSerializationDataChanged(object sender, EventArgs e)
        {
            // The controller's serializable state changed, so the host is told to save again.
            OnStateChanged();
        }

        private void processApplyAccountCommand(int gatewayAccountId)
        {
            // Remove old apply account commands
            _commands.RemoveAll(command => command.CommandType == CommandType.ApplyAccount);

            // Example: while asleep, accounts 5 and then 7 arrive; 5 is dropped and only 7 is
            // queued, so waking applies the latest account once.
            processCommand(new ApplyAccountCommand(gatewayAccountId));
        }

        private void deferredSerializeRecentVersion(IBitWriter archive)
        {
            // The controller is serialized through SerializationUtils and must exist here.
            SerializationUtils.Serialize(archive, _fxQuoteboardController);
        }

        private void deferredDeserializeVersion0(IBitReader reader)
        {
            SerializationUtils.Deserialize(reader, _fxQuoteboardController);
        }

        private void serializeRecentVersion(IBitWriter archive)
        {
            // Order is title, then command count, then for each command its type as Int32 followed
            // by its own data; deserializeVersion0 reads the same order.
            _titleManager.Serialize(archive);

            ArchiveUtils.WriteInt32(archive, _commands.Count);
            foreach (IFxQuoteboardCommand command in _commands)
            {
                // The type is written first so deserializeCommand can choose which constructor
                // reads the payload.
                ArchiveUtils.WriteInt32(archive, (int)command.CommandType);
                command.Serialize(archive);
            }
        }

        private void deserializeVersion0(IBitReader archive)
        {
            // Any existing queue is discarded; the archive replaces it.
            _commands.Clear();
            _titleManager.Deserialize(archive);

            int commandsCount = ArchiveUtils.ReadInt32(archive);
            for (int i = 0; i < commandsCount; i++)
            {
                IFxQuoteboardCommand command = deserializeCommand(archive);
                // Commands of unknown type come back as null and are not queued.
                if (command != null)
                {
                    _commands.Add(command);
                }
            }
        }

        private static IFxQuoteboardCommand deserializeCommand(IBitReader archive)
        {
            // The type value is read first; the switch then uses the constructor that reads that
            // command's payload.
            var type = (CommandType)ArchiveUtils.ReadInt32(archive);

            switch (type)
            {
                case CommandType.AddSymbol:
                    return new AddSymbolCommand(archive);
                case CommandType.AddOrFocusSymbol:
                    return new AddOrFocusSymbolCommand(archive);
                case CommandType.ApplyAccount:
                    return new ApplyAccountCommand(archive);
            }

            // An unrecognized type is logged and null is returned.
            Log.Error("[FxQuoteboardAx.deserializeCommand] Unexpected command type {0} for enumeration {1}.", type, type.GetType());
            return null;
        }

        private void onShowPortfolioDialog(object sender, EventArgs e)
        {
            // Portfolio and trading preferences dialogs are opened by the host through the
            // callback, which must be set first.
            QUAREVIAUtils.VerifyNotNull(_fxQuoteboardAxCallback, $"{nameof(_fxQuoteboardAxCallback)} shall be initialized before calling onShowPortfolioDialog.");
            _fxQuoteboardAxCallback.ShowPortfolioDialog();
        }

        private void onShowTradingPreferencesDialog(object sender, EventArgs e)
        {
            QUAREVIAUtils.VerifyNotNull(_fxQuoteboardAxCallback,
                                   $"{nameof(_fxQuoteboardAxCallback)} shall be initialized before calling onShowTradingPreferencesDialog.");
            _fxQuoteboardAxCallback.ShowTradingPreferencesDialog();
        }

        private void onLaunchInfoChanged(object sender, EventArgs e)
        {
            // Refreshes the buffer first (skipped while released), then notifies the host only
            // when resources are live.
            fillLaunchInfo();

            if (_areResourcesReleased)
            {
                return;
            }

            OnLaunchInfoChanged();
        }

        private void onSymbolResolved(object sender, SymbolResolvedEventArgs e)
        {
            // Resolution state None for the symbol stored in the INI file means that contract
            // cannot be resolved, so the INI entry falls back to the default contract name.
            if (e.ResolutionState == ResolutionState.None && getLastUsedSymbol() == e.ProposedSymbol)
            {
                // contract with proposed symbol doesn't exist anymore
                setLastUsedSymbol(BrandingHelper.Instance.DefaultContractName);
            }
            else if (e.ResolutionState == ResolutionState.Resolved)
            {
                // A resolved symbol may change the focused symbol, so launch info is refreshed.
                onLaunchInfoChanged(sender, e);
            }
        }

        private void onSymbolAdded(object sender, DataEventArgs<string> e)
        {
            // Each symbol the controller adds becomes the new last used symbol.
            setLastUsedSymbol(e.Data);
        }

        private void fillLaunchInfo()
        {
            if (_areResourcesReleased)
            {
                return;
            }

            // Launch info text is set to the focused symbol itself.
            _launchInfo.ProposedSymbol = _fxQuoteboardController.GetFocusedSymbol();
            _launchInfo.Text = _launchInfo.ProposedSymbol;

            _launchInfo.GatewayAccountId = _fxQuoteboardController.GetTradingAccountId().GatewayAccountId;

            double? customPrice = _fxQuoteboardController.GetCustomPrice();
            // A missing custom price is stored as the sentinel, because Price has no null value.
            _launchInfo.Price = customPrice ?? NO_PRICE_FOR_LAUNCH_INFO;
        }

        private string getLastUsedSymbol()
        {
            try
            {
                // The branding default contract name is used when the key is missing.
                return _components.IniFile.GetValue(FXQB_INI_SECTION_NAME,
                                                    LAST_USED_SYMBOL_INI_PARAMETER_NAME,
                                                    BrandingHelper.Instance.DefaultContractName);
            }
            catch (InvalidOperationException exception)
            {
                Log.Warn("[FxQuoteboardController.getLastUsedSymbol] Ini file read error. Section: {0}, key: {1}. {2}.",
                         FXQB_INI_SECTION_NAME,
                         LAST_USED_SYMBOL_INI_PARAMETER_NAME,
                         exception);
            }

            // Reached only after a read error, which gives the default name instead of an
            // exception.
            return BrandingHelper.Instance.DefaultContractName;
        }

        private void setLastUsedSymbol(string symbol)
        {
            // Null or empty becomes the default contract name, so the INI entry is never blank.
            string symbolToSet = string.IsNullOrEmpty(symbol) ? BrandingHelper.Instance.DefaultContractName : symbol;

            try
            {
                _components.IniFile.SetValue(FXQB_INI_SECTION_NAME, LAST_USED_SYMBOL_INI_PARAMETER_NAME, symbolToSet);
            }
            catch (InvalidOperationException exception)
            {
                Log.Warn("[FxQuoteboardController.setLastUsedSymbol] Ini file write error. Section: {0}, key: {1}. {2}.",
                         FXQB_INI_SECTION_NAME,
                         LAST_USED_SYMBOL_INI_PARAMETER_NAME,
                         exception);
            }
        }

        #endregion
    }
}
