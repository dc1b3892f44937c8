/*
 * Hosts an options grid inside a deferred, tabbed host window and manages its lifetime there. The
 * window builds an OptionWindowControl and an OptionWindowController as a pair of "resources",
 * together with a column storage and a pricing-context group. These resources are created on
 * initialization or on waking from sleep, and released on sleep or dispose. The
 * _areResourcesReleased flag gates nearly every call that reaches the controller. Launch info,
 * title, columns and per-instance preferences are saved through an ordered, versioned archive, and
 * the controller's own state goes into a separate deferred archive. The host must supply the
 * pricing-context holder and its manager before Initialize or Deserialize runs, because both read
 * them at once.
 */
#region

using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.TitleManager;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Interop.Components.LaunchInfo;
using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.Framework.Interop.ComponentsContract.LaunchInfo;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Framework.Service.RtdLinkBuilderContract;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Options.Domain.Data;
using QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper.OptionPricingContextHolderManager;
using QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper.Preferences;
using QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract.OptionPricingContextHolderManager;
using QUAREVIA.Options.OptionWindow.Controller;
using QUAREVIA.Options.OptionWindow.Controller.Contract;
using QUAREVIA.Options.OptionWindow.Service.OptionPricingContextHolderManager.Contract;
using QUAREVIA.Options.OptionWindow.UI;
using QUAREVIA.Options.OptionWindow.UI.Contract;

#endregion


namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper

{
    /// <summary>
    /// A tab window that owns the option grid's control and controller and links them to the shared
    /// pricing-context holder manager through a group id.
    /// </summary>
    internal sealed class OptionWindowAx : DeferredWindowAx, ITabWindowAx, IOptionWindowAx
    {
        #region Constants and Fields

        /// <summary>
        /// Written as the first byte after the base data in Serialize; deserialize only accepts
        /// this value.
        /// </summary>
        private const int SERIALIZATION_VERSION = 1;
        /// <summary>
        /// Version byte for the deferred archive, which holds only the controller's state.
        /// </summary>
        private const int DEFERRED_SERIALIZATION_VERSION = 1;
        /// <summary>
        /// Set once through SetCallback and cleared by ResetCallback; the dialog handlers log an
        /// error and do nothing while it is null.
        /// </summary>
        private IOptionWindowAxCallback _optionWindowAxCallback;
        private readonly OptionWindowComponents _components;
        private OptionWindowColumnStorage _columnStorage;
        private OptionWindowController _optionWindowController;
        private OptionWindowControl _optionWindowControl;
        private readonly TitleManager _titleManager;
        private IOptionPricingContextHolderManager _optionPricingContextHolderManager;
        private OptionValueCalculationContextManager _optionValueCalculationContextManager;
        /// <summary>
        /// Created by the manager in Initialize or Deserialize; SelectGroup, SetCommodity and
        /// RemoveGroup all use this id.
        /// </summary>
        private Guid _optionPricingContextHolderGroupId;
        /// <summary>
        /// Starts true, so every guarded member does nothing until createResources sets it to
        /// false. releaseResources sets it back to true.
        /// </summary>
        private bool _areResourcesReleased = true;
        /// <summary>
        /// Holds the launch info copied in Initialize until CompleteInitialization reads its symbol
        /// and sets the field to null.
        /// </summary>
        private LaunchInfoAx _initialLaunchInfo;
        private OptionPricingContextHolderConsumerAx _contextHolderConsumerAx;
        private IOptionPricingContextHolderAx _optionPricingContextHolderAx;
        /// <summary>
        /// Built from FrameNumber, so it must be rebuilt when the window moves to another frame;
        /// see OnWindowFrameChanged.
        /// </summary>
        private string _preferenceGroupName;
        /// <summary>
        /// A symbol kept while it cannot be applied yet (resources released, or read from the
        /// archive); applyLaunchInfoSymbol uses it and then clears it.
        /// </summary>
        private string _launchInfoSymbol;

        #endregion

        #region Constructors and Destructors

        public OptionWindowAx()
        {
            Name = "OptionWindowAx";
            Text = "OptionWindowAx";
            // The component manager supplies the shared services that the controller and the
            // dialogs use later.
            _components = ComponentManagerAx.ComponentManagerInstance.
                CreateObject<OptionWindowComponents>();
            _titleManager = new TitleManager();
            _initialLaunchInfo = new LaunchInfoAx();
            // Branding is a process-wide singleton, so only the first window to be built
            // initializes it.
            if (!BrandingHelper.Instance.Initialized)
            {
                BrandingHelper.Instance.Initialize(new OBVONIABrandInfo(),
                    new BrandingIniFileAccessor());
            }

            // Each instance gets its own preferences id, separate from the GroupName id created
            // just below.
            InstancePreferences = new OptionViewPreferences(_components.PreferenceManager, 
                Guid.NewGuid());
            GroupName = Guid.NewGuid().ToString();
            // FrameNumber is read here, during construction; OnWindowFrameChanged recomputes the
            // name if the frame changes.
            _preferenceGroupName = getPreferenceGroupName();
            _launchInfoSymbol = string.Empty;
        }

        #endregion

        #region Implementation of IOptionWindowAx

        /// <inheritdoc />
        public Guid PreferenceInstanceId => InstancePreferences.InstanceId;

        /// <inheritdoc />
        public string GroupName { get; private set; }

        /// <inheritdoc />
        public void SetCallback(IOptionWindowAxCallback optionWindowAxCallback)
        {
            Log.Info("[OptionWindowAx.SetCallback] Start.");
            // The callback can be set only once; setting it again fails the Verify unless
            // ResetCallback has cleared it first.
            QUAREVIAUtils.VerifyArgumentNotNull(optionWindowAxCallback, nameof(optionWindowAxCallback));
            QUAREVIAUtils.Verify(_optionWindowAxCallback == null,
                "Callback was already set.");
            _optionWindowAxCallback = optionWindowAxCallback;
            Log.Info("[OptionWindowAx.SetCallback] Finish.");
        }

        /// <inheritdoc />
        public void ResetCallback()
        {
            Log.Info("[OptionWindowAx.ResetCallback] Start.");
            // Release returns the wrapper's new reference count. A nonzero count means another
            // reference still holds the COM object, so only a warning is logged and the field is
            // still cleared.
            int count = RcwProxy.Release(_optionWindowAxCallback);
            if (count != 0)
            {
                Log.Warn("[OptionWindowAx.ResetCallback] _optionWindowAxCallback rcw was not released,"
                    + " the new value of the reference count of the RCW {0}.",
                    count);
            }
            _optionWindowAxCallback = null;

            // The manager is released here too. Any later member that calls the manager without a
            // null check, such as Activate, Initialize or onCommodityChanged, needs it set again
            // first.
            count = RcwProxy.Release(_optionPricingContextHolderManager);
            if (count != 0)
            {
                Log.Warn("[OptionWindowAx.ResetCallback] _optionPricingContextHolderManager"
                    + " rcw was not released,"
                    + " the new value of the reference count of the RCW {0}.",
                    count);
            }
            _optionPricingContextHolderManager = null;

            count = RcwProxy.Release(_optionPricingContextHolderAx);
            if (count != 0)
            {
                Log.Warn("[OptionWindowAx.ResetCallback] _optionPricingContextHolderAx"
                    + " rcw was not released,"
                    + " the new value of the reference count of the RCW {0}.",
                    count);
            }
            _optionPricingContextHolderAx = null;
            // The consumer wraps the released holder, so it is dropped along with it.
            _contextHolderConsumerAx = null;
            Log.Info("[OptionWindowAx.ResetCallback] Finish.");
        }

        /// <inheritdoc />
        public void SetOptionPricingContextHolderManager(
            IOptionPricingContextHolderManagerAx optionPricingContextHolderManagerAx)
        {
            // The "as" cast leaves the field null when the argument is null or of another type;
            // only an error is logged and no exception is thrown.
            _optionPricingContextHolderManager =
                optionPricingContextHolderManagerAx as IOptionPricingContextHolderManager;
            if (_optionPricingContextHolderManager == null)
            {
                Log.Error("[OptionWindowAx.SetOptionPricingContextHolderManager]"
                    + " Receieved perameter of unexpected type {0}.",
                    optionPricingContextHolderManagerAx == null
                        ? "null"
                        : optionPricingContextHolderManagerAx.GetType().ToString());
            }
        }

        /// <inheritdoc />
        public void SetOptionPricingContextHolder(
            IOptionPricingContextHolderAx optionPricingContextHolderAx)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(optionPricingContextHolderAx,
                nameof(optionPricingContextHolderAx));
            _optionPricingContextHolderAx = optionPricingContextHolderAx;
            // The consumer wrapper is built here, so this call must come before createResources,
            // which passes it to both the control and the controller.
            _contextHolderConsumerAx =
                new OptionPricingContextHolderConsumerAx(optionPricingContextHolderAx);
        }

        #endregion
        #region Implementation of ITabWindowAx

        /// <inheritdoc />
        public string TabTitle => _titleManager.TitleData.TabTitle;

        /// <inheritdoc />
        public System.Collections.Generic.IList<Pair<System.Drawing.FontStyle, string>>
            TabTooltip => new System.Collections.Generic.List<Pair<System.Drawing.FontStyle, string>>();

        /// <inheritdoc />
        void ITabWindowAx.SetCustomName(string customName)
        {
            Log.Info("[OptionWindowAx.SetCustomName] Start. Custom name: '{0}'.",
                customName);
            // SetCustomTitle returns whether the title changed. The title is pushed to the host
            // and the state change is raised only in that case.
            if (_titleManager.SetCustomTitle(customName))
            {
                ChangeTitle(_titleManager.TitleData.ShortViewTitle,
                    _titleManager.TitleData.LongViewTitle);
                OnStateChanged();
            }
            Log.Info("[OptionWindowAx.SetCustomName] Finish.");
        }

        /// <inheritdoc />
        public void Activate()
        {
            // Activating a sleeping tab with no control or controller only logs an error and
            // returns.
            if (_areResourcesReleased)
            {
                Log.Error("[OptionWindowAx.Activate]"
                    + " Resources shall be created before tab activation.");

                return;
            }

            // Focus moves to the hosted grid only when this host window itself has focus.
            if (Focused && _optionWindowControl != null)
            {
                Win32.SetFocus(_optionWindowControl.Handle);
            }
            _optionWindowController.UpdateCellSubscription();
            // Selecting this window's group makes its pricing contexts current in the shared
            // manager before the consumer subscribes.
            _optionPricingContextHolderManager.SelectGroup(_optionPricingContextHolderGroupId);
            _contextHolderConsumerAx.Subscribe();
        }

        /// <inheritdoc />
        public void Deactivate()
        {
            // Like Activate, this does nothing while the resources are released.
            if (_areResourcesReleased)
            {
                Log.Error("[OptionWindowAx.Deactivate]"
                    + " Resources shall be released after tab deactivation.");

                return;
            }

            _optionWindowController.UpdateCellSubscription();
        }

        public OptionViewPreferences InstancePreferences { get; private set; }

        public IEditableColumnStorage ColumnStorage => _columnStorage;

        /// <inheritdoc />
        public void ShowSymbolEntryControl()
        {
            // An empty string opens the symbol entry with no starting text.
            _optionWindowController.ShowSymbolEntryControl(string.Empty);
        }

        #endregion

        #region Overrides of DeferredWindowAx

        /// <summary>
        /// The order written here must match deserializeVersion1: version byte, columns, title,
        /// preferences as a counted byte array, then the pending launch symbol.
        /// </summary>
        protected override void Serialize(IBitWriter writer)
        {
            // The base data is written first so the base Deserialize can read its part before this
            // class reads its own.
            base.Serialize(writer);
            writer.WriteByte(SERIALIZATION_VERSION);
            SerializationUtils.Serialize(writer, _columnStorage);
            _titleManager.Serialize(writer);
            writer.WriteCountedByteArray(InstancePreferences.Serialize());
            writer.WriteString(_launchInfoSymbol);
            Log.Info("[OptionWindowAx.Serialize] Finish.");
        }

        /// <summary>
        /// Only the column storage and group are created here. The control and controller are built
        /// later, by createResources when the window wakes, so the archived launch symbol is kept
        /// in a field for now.
        /// </summary>
        protected override void Deserialize(IBitReader reader)
        {
            base.Deserialize(reader);
            // The group is created before the column storage and archive are read, so later
            // creation of the calculation-context manager has a valid id.
            _optionPricingContextHolderGroupId = _optionPricingContextHolderManager.CreateGroup();
            createColumnStorage();
            deserialize(reader);
            ChangeTitle(_titleManager.TitleData.ShortViewTitle,
                _titleManager.TitleData.LongViewTitle);
            Log.Info("[OptionWindowAx.Deserialize] Finish.");
        }

        /// <summary>
        /// releaseResources does nothing if the window is already asleep;
        /// unsubscribeFromPreferences sets InstancePreferences to null, so nothing may read the
        /// preferences after dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Log.Info("[OptionWindowAx.Dispose] Disposing Ax control started.");
                releaseColumnStorage();
                releaseResources();
                unsubscribeFromPreferences();
                Log.Info("[OptionWindowAx.Dispose] Disposing Ax control finished.");
            }

            base.Dispose(disposing);
        }

        protected override string InheritorName
        {
            [DebuggerStepThrough]
            get { return "QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper.OptionWindowAx"; }
        }

        /// <summary>
        /// COM failures during setup are wrapped in an ApplicationException that keeps the original
        /// as the inner exception.
        /// </summary>
        protected override void Initialize(ILaunchInfoAx launchInfoAx)
        {
            Log.Info("[OptionWindowAx.Initialize] Start. LaunchInfo: {0}.",
                launchInfoAx.LaunchInfoAxToString());
            try
            {
                _initialLaunchInfo = new LaunchInfoAx(launchInfoAx);
                // The pricing-context manager must already be set, because the group is needed
                // before createResources builds the calculation-context manager.
                _optionPricingContextHolderGroupId =
                    _optionPricingContextHolderManager.CreateGroup();
                // The column storage is created before the controller exists, so it starts with a
                // null controller. SetController links the two once createResources has run.
                createColumnStorage();
                createResources();
                _columnStorage.SetController(_optionWindowController);
            }
            catch (COMException ex)
            {
                Log.Error(ex, "[OptionWindowAx.Initialize] {0}",
                    "Failed to initialize launch info.");
                throw new ApplicationException("Failed to initialize launch info.", ex);
            }
            // The base initialization runs only after the local resources are built, and is
            // skipped if the COM failure above was rethrown.
            base.Initialize(launchInfoAx);
            Log.Info("[OptionWindowAx.Initialize] Finish.");
        }

        protected override void CompleteInitialization()
        {
            Log.Info("[OptionWindowAx.CompleteInitialization] Start.");
            base.CompleteInitialization();
            
            // A missing earlier initialization is only logged; the steps below still run.
            if (!IsInitialized)
            {
                Log.Error("[OptionWindowAx.CompleteInitialization] {0}",
                    "Option window was not properly initialized before.");
            }

            showHostedControl();
            // Subscribing loads the instance preferences and applies them at once, so the grid
            // shows its colors when it first appears.
            subscribeToPreferences();

            // A fresh window takes its default layout from the launch symbol. A restored window
            // keeps the layout and symbol read from its archives.
            if (!IsRestoredFromArchive)
            {
                var symbol = _initialLaunchInfo.GetSymbolFromLaunchInfo();
                _initialLaunchInfo = null;
                _optionWindowController.SetupDefaultLayout(symbol);
            }

            if (Focused && _optionWindowControl != null)
            {
                Win32.SetFocus(_optionWindowControl.Handle);
            }

            Log.Info("[OptionWindowAx.CompleteInitialization] Finish.");
        }

        protected override void OnPreClose()
        {
            // A sleeping window has no controller or group work to undo, so only the base close
            // runs.
            if (_areResourcesReleased)
            {
                base.OnPreClose();
                return;
            }

            if (_optionPricingContextHolderManager == null)
            {
                Log.Error("[OptionWindowAx.OnPreClose] Option pricing context holder manager"
                    + " is null.");
            }
            else
            {
                // Removing the group drops this window's pricing contexts from the shared manager
                // before the controller removes its own calculation contexts.
                _optionPricingContextHolderManager.RemoveGroup(_optionPricingContextHolderGroupId);
            }

            _optionWindowController.RemoveOptionValueCalculationContexts();

            base.OnPreClose();
        }

        protected override void OnDocumentIdChanged(long oldDocumentId,
            long newDocumentId)
        {
            // The base runs first, so the DocumentId property already holds the new value that is
            // passed to the controller.
            base.OnDocumentIdChanged(oldDocumentId, newDocumentId);
            if (_areResourcesReleased)
            {
                return;
            }
            _optionWindowController.SetZallaBexDocumentId(DocumentId);
        }

        protected override void OnWindowFrameChanged()
        {
            // The old subscription is removed under the old name before the name is rebuilt. For
            // example, moving to frame 3 switches to "OptionsWindowGroup3".
            InstancePreferences.Unsubscribe(_preferenceGroupName);
            _preferenceGroupName = getPreferenceGroupName();
            InstancePreferences.Subscribe(_preferenceGroupName);
        }

        protected override void FillLaunchInfo(ILaunchInfoAx launchInfoAx)
        {
            Log.Info("[OptionWindowAx.FillLaunchInfo] Start.");
            base.FillLaunchInfo(launchInfoAx);
            try
            {
                // A sleeping window has no controller to ask, so the launch info keeps whatever
                // the base filled in.
                if (!_areResourcesReleased)
                {
                    var symbol = _optionWindowController.GetSymbolForLaunchInfo();
                    // An empty symbol leaves both ProposedSymbol and Text as the base set them.
                    if (!string.IsNullOrEmpty(symbol))
                    {
                        launchInfoAx.ProposedSymbol = symbol;
                        launchInfoAx.Text = symbol;
                    }
                }
            }
            catch (COMException ex)
            {
                Log.Error(ex, "[OptionWindowAx.FillLaunchInfo] {0}",
                    "Failed to fill launch info.");
                throw new ApplicationException("Failed to fill launch info.", ex);
            }

            Log.Info("[OptionWindowAx.FillLaunchInfo] Finish. LaunchInfo: {0}.",
                launchInfoAx.LaunchInfoAxToString());
        }

        protected override void UpdateLaunchInfo(ILaunchInfoAx launchInfoAx)
        {
            Log.Info("[OptionWindowAx.UpdateLaunchInfo] Start. LaunchInfo: {0}.",
                launchInfoAx.LaunchInfoAxToString());
            base.UpdateLaunchInfo(launchInfoAx);
            try
            {
                // The symbol is read even for a sleeping window, so it can be applied on wake.
                var symbol = launchInfoAx.GetFullSymbolFromLaunchInfo();
                // A sleeping window, or an empty symbol, only updates the pending field. An empty
                // value clears it, so the next wake calls Resolve instead.
                if (_areResourcesReleased || string.IsNullOrEmpty(symbol))
                {
                    _launchInfoSymbol = symbol;
                }
                else
                {
                    _optionWindowController.SetProposedSymbol(symbol);
                }
            }
            catch (COMException ex)
            {
                Log.Error(ex, "[OptionWindowAx.UpdateLaunchInfo] {0}",
                    "Failed to update launch info.");
                throw new ApplicationException("Failed to update launch info.", ex);
            }
            Log.Info("[OptionWindowAx.UpdateLaunchInfo] Finish.");
        }

        /// <summary>
        /// The order differs by direction. On sleep the base is told first and then the resources
        /// are torn down. On wake the resources are rebuilt before the base is told, and are then
        /// wired and shown.
        /// </summary>
        protected override bool OnSleepingStateChanged(bool toEnter)
        {
            if (toEnter)
            {
                base.OnSleepingStateChanged(true);
                releaseResources();
            }
            else
            {
                createResources();
                base.OnSleepingStateChanged(false);
                // createResources built a new controller, so the column storage must be linked to
                // it again.
                _columnStorage.SetController(_optionWindowController);
                // A symbol saved during sleep or restored from the archive is applied now; if
                // there is none, the controller resolves on its own.
                applyLaunchInfoSymbol();
                applyPreferences();
                showHostedControl();
            }

            // Always reports success to the caller.
            return true;
        }

        protected override Size GetFitSize()
        {
            // With no control, for example while asleep, the current window size is returned
            // instead.
            if (_optionWindowControl == null)
            {
                Log.Error("[OptionWindowAx.GetFitSize] Resources shall be created before"
                    + " getting fit size.");
                return Size;
            }

            return _optionWindowControl.GetFitSize();
        }

        #endregion

        #region Initialize and Release resources

        #region Common

        private void createResources()
        {
            // The flag is cleared first, while the control and controller are still being built.
            // The control must exist first, because createOptionWindowController checks for it.
            _areResourcesReleased = false;
            createOptionWindowControl();
            createOptionWindowController();
        }

        private void createColumnStorage()
        {
            // _optionWindowController is null whenever this runs from Initialize or Deserialize;
            // the controller is linked later through SetController.
            _columnStorage = new OptionWindowColumnStorage(_optionWindowController);
            _columnStorage.ColumnsChanged += onColumnsChanged;
        }

        private void releaseColumnStorage()
        {
            // The null check lets Dispose run safely when no storage was created.
            if (_columnStorage != null)
            {
                _columnStorage.ColumnsChanged -= onColumnsChanged;
                _columnStorage.Dispose();
                _columnStorage = null;
            }
        }

        /// <summary>
        /// Any column change marks the window state as changed, so the host can store the new
        /// layout.
        /// </summary>
        private void onColumnsChanged(object sender, EventArgs e)
        {
            OnStateChanged();
        }

        private void releaseResources()
        {
            // Calling this twice, for example on sleep and then on dispose, is harmless.
            if (_areResourcesReleased)
            {
                return;
            }

            // The controller was built with the control, so it is released first, while the
            // control still exists.
            releaseOptionWindowController();
            releaseOptionWindowControl();
            _areResourcesReleased = true;
        }

        #endregion

        #region Deferred Serialize and Deserialize

        /// <summary>
        /// Writes only the controller's state, after its own version byte. This assumes a live
        /// controller.
        /// </summary>
        protected override void DeferredSerialize(IBitWriter writer)
        {
            Log.Debug("[OptionWindowAx.DeferredSerialize] Start.");
            QUAREVIAUtils.VerifyArgumentNotNull(writer, nameof(writer));
            base.DeferredSerialize(writer);
            // The deferred version byte follows the base data and is checked by
            // deferredDeserialize.
            writer.WriteByte(DEFERRED_SERIALIZATION_VERSION);
            SerializationUtils.Serialize(writer, _optionWindowController);
            Log.Debug("[OptionWindowAx.DeferredSerialize] Finish." +
                " Version: {0}", DEFERRED_SERIALIZATION_VERSION);
        }

        protected override void DeferredDeserialize(IBitReader reader)
        {
            Log.Debug("[OptionWindowAx.DeferredDeserialize] Start.");
            QUAREVIAUtils.VerifyArgumentNotNull(reader, nameof(reader));
            base.DeferredDeserialize(reader);
            deferredDeserialize(reader);
            Log.Debug("[OptionWindowAx.DeferredDeserialize] Finish.");
        }

        #endregion

        #region Initialize and Release OptionWindowControl, OptionWindowController

        private void createOptionWindowControl()
        {
            // Verify fails if a control still exists, so createResources must not run twice
            // without a release in between.
            QUAREVIAUtils.Verify(_optionWindowControl == null,
                "OptionWindowControl should not be created.");
            SuspendLayout();
            // The control starts hidden and is made visible by showHostedControl once
            // initialization or wake-up is done.
            _optionWindowControl = new OptionWindowControl(
                _contextHolderConsumerAx, _components.MetricReporter)
            {
                Visible = false,
                Name = InheritorName,
                Location = new Point(0, 0),
                Size = new Size(20, 20),
                Dock = DockStyle.Fill,
                TabIndex = 0
            };
            Controls.Add(_optionWindowControl);
            // The maximum size is widened after the control has been added, and then both bounds
            // are forwarded to the host through ChangeMinMaxSize.
            _optionWindowControl.MaximumSize = new Size(int.MaxValue, int.MaxValue);
            ChangeMinMaxSize(_optionWindowControl.MinimumSize, _optionWindowControl.MaximumSize);
            ResumeLayout();
        }

        private void createOptionWindowController()
        {
            QUAREVIAUtils.Verify(_optionWindowController == null,
                "OptionWindowController should not be created.");
            QUAREVIAUtils.VerifyNotNull(_optionWindowControl, "OptionWindowControl is not created.");

            // Each controller gets a new calculation-context manager bound to this window's group.
            // It is released together with the controller.
            _optionValueCalculationContextManager = OptionValueCalculationContextManager.Create(
                _optionPricingContextHolderManager, _optionPricingContextHolderGroupId);

            _optionWindowController = new OptionWindowController(
                _components.CdpAdapter,
                _components.RefreshingManager,
                _components.DataflowTracker,
                _components.ColumnManager.ColumnMetaDataProvider,
                _components.TimeZoneManager,
                _components.IniFile,
                _components.PreferenceManager,
                _components.AoObjectsFactory,
                _components.RtdLinkBuilder,
                DocumentId,
                BrandingHelper.Instance,
                _optionValueCalculationContextManager,
                _optionPricingContextHolderManager,
                _contextHolderConsumerAx,
                _components.ExpressionResolutionManager,
                _optionWindowControl);
            // Each handler added here is removed in releaseOptionWindowController, so a released
            // controller keeps no link back to this window.
            _optionWindowController.TitleChanged += onTitleChanged;
            _optionWindowController.CommodityChanged += onCommodityChanged;
            _optionWindowController.SelectedSymbolChanged += onSelectedSymbolChanged;
            _optionWindowController.AddColumnsDialogRequested += onAddColumnsDialogRequested;
            _optionWindowController.WhatIfDialogRequested += onWhatIfDialogRequested;
            _optionWindowController.OptionPreferencesDialogRequested +=
                onOptionPreferencesDialogRequested;
            _optionWindowController.PreferencesDialogRequested += onPreferencesDialogRequested;
            // The controller is started only after all its events are wired, so no event is
            // missed.
            _optionWindowController.Start();
        }

        private void applyLaunchInfoSymbol()
        {
            // Nothing pending means the controller resolves its symbol itself. Otherwise the
            // pending symbol is proposed once and then cleared.
            if (string.IsNullOrEmpty(_launchInfoSymbol))
            {
                _optionWindowController.Resolve();
            }
            else
            {
                _optionWindowController.SetProposedSymbol(_launchInfoSymbol);
                _launchInfoSymbol = string.Empty;
            }
        }

        private void releaseOptionWindowControl()
        {
            SuspendLayout();
            Controls.Remove(_optionWindowControl);
            // The control is removed from Controls before it is disposed, inside one suspended
            // layout pass.
            DisposeUtility.Dispose(ref _optionWindowControl);
            ResumeLayout();
        }

        private void releaseOptionWindowController()
        {
            _optionWindowController.TitleChanged -= onTitleChanged;
            _optionWindowController.CommodityChanged -= onCommodityChanged;
            _optionWindowController.SelectedSymbolChanged -= onSelectedSymbolChanged;
            _optionWindowController.AddColumnsDialogRequested -= onAddColumnsDialogRequested;
            _optionWindowController.WhatIfDialogRequested -= onWhatIfDialogRequested;
            _optionWindowController.OptionPreferencesDialogRequested -=
                onOptionPreferencesDialogRequested;
            _optionWindowController.PreferencesDialogRequested -= onPreferencesDialogRequested;
            // The storage may already be null during Dispose, because releaseColumnStorage runs
            // before releaseResources there.
            _columnStorage?.SetController(null);
            _optionWindowController.Release();
            _optionWindowController = null;
            _optionValueCalculationContextManager.Release();
            _optionValueCalculationContextManager = null;
        }

        #endregion

        #region Subscription and applying preferences

        private void subscribeToPreferences()
        {
            // Loading happens before the Updated handler is attached, so the handler does not fire
            // for this first load; applyPreferences applies it directly instead.
            InstancePreferences.LoadAndSubscribe(_preferenceGroupName);
            InstancePreferences.Updated += onInstancePreferencesUpdated;
            applyPreferences();
        }

        private void unsubscribeFromPreferences()
        {
            // A second Dispose finds the preferences already null and returns.
            if (InstancePreferences == null)
            {
                return;
            }
            InstancePreferences.Unsubscribe(_preferenceGroupName);
            InstancePreferences.Updated -= onInstancePreferencesUpdated;
            InstancePreferences = null;
        }

        private void onInstancePreferencesUpdated(object sender, EventArgs e)
        {
            // Updates that arrive while asleep are ignored; OnSleepingStateChanged applies the
            // current values again on wake.
            if (_areResourcesReleased)
            {
                return;
            }
            applyPreferences();
            OnStateChanged();
        }

        /// <summary>
        /// Preferences need both the control and the controller, so nothing is applied while they
        /// are released.
        /// </summary>
        private void applyPreferences()
        {
            if (_areResourcesReleased)
            {
                return;
            }
            applyPreferencesToControl();
            applyPreferencesToController();
        }

        private void applyPreferencesToControl()
        {
            // Grid colors, contrast and font size come from the instance preferences; three of the
            // style's arguments are passed as null.
            var gridStyle = new OptionGridStyle(InstancePreferences.HeaderBackColor,
                InstancePreferences.HeaderTextColor, InstancePreferences.HeaderDividerColor,
                InstancePreferences.TextColor, InstancePreferences.RowColumnDividerColor,
                null, InstancePreferences.OddRowBackColor,
                InstancePreferences.EvenRowBackColor, null,
                null, InstancePreferences.UseHighContrast,
                InstancePreferences.FontSize);
            _optionWindowControl.SetStyle(gridStyle);
        }

        private void applyPreferencesToController()
        {
            // Each coloring color goes to the controller only when its Use flag is on; otherwise
            // Color.Empty is sent. For example, with UseStaleBackColoring off, staleBackColor is
            // Color.Empty even if StaleBackColor is set.
            var yesterdayForeColor = InstancePreferences.UseYesterdayForeColoring
                ? InstancePreferences.YesterdayForeColor
                : Color.Empty;
            var yesterdayBackColor = InstancePreferences.UseYesterdayBackColoring
                ? InstancePreferences.YesterdayBackColor
                : Color.Empty;
            var oldForeColor = InstancePreferences.UseOldForeColoring
                ? InstancePreferences.OldForeColor
                : Color.Empty;
            var oldBackColor = InstancePreferences.UseOldBackColoring
                ? InstancePreferences.OldBackColor
                : Color.Empty;
            var staleForeColor = InstancePreferences.UseStaleForeColoring
                ? InstancePreferences.StaleForeColor
                : Color.Empty;
            var staleBackColor = InstancePreferences.UseStaleBackColoring
                ? InstancePreferences.StaleBackColor
                : Color.Empty;
            var atTheMoneyBackColor = InstancePreferences.UseAtTheMoneyBackColoring
                ? InstancePreferences.AtTheMoneyBackColor
                : Color.Empty;
            var optionPreferenceSettings =
                new OptionPreferenceSettings(yesterdayForeColor, yesterdayBackColor, oldForeColor,
                    oldBackColor, staleForeColor, staleBackColor, atTheMoneyBackColor,
                    InstancePreferences.UseForePriceColoring,
                    InstancePreferences.UseBackPriceColoring);
            _optionWindowController.SetOptionPreferenceSettings(optionPreferenceSettings);
        }

        private string getPreferenceGroupName()
        {
            // For example, FrameNumber 2 gives "OptionsWindowGroup2".
            return $"OptionsWindowGroup{FrameNumber}";
        }

        #endregion

        #region Handle OptionWindowController event

        private void onAddColumnsDialogRequested(object sender, EventArgs e)
        {
            // The column manager shows its own dialog, with no callback from the host.
            _components.ColumnManager.ShowDialog();
        }

        private void onWhatIfDialogRequested(object sender, EventArgs e)
        {
            // The dialog is opened through the host callback, so it cannot open before SetCallback
            // or after ResetCallback.
            if (_optionWindowAxCallback == null)
            {
                Log.Error("[OptionWindowAx.onWhatIfDialogRequested] Option window callback is not set.");
                return;
            }
            _optionWindowAxCallback.OpenWhatIfDialog();
        }

        private void onOptionPreferencesDialogRequested(object sender, EventArgs e)
        {
            if (_optionWindowAxCallback == null)
            {
                Log.Error("[OptionWindowAx.onOptionPreferencesDialogRequested]"
                    + " Option window callback is not set.");
                return;
            }
            _optionWindowAxCallback.OpenOptionPreferencesDialog();
        }

        private void onPreferencesDialogRequested(object sender, EventArgs e)
        {
            ShowPreferences();
        }

        #endregion

        private void showHostedControl()
        {
            // Does nothing while the control does not exist, for example while the window is
            // asleep.
            if (_optionWindowControl == null)
            {
                return;
            }
            _optionWindowControl.Visible = true;
        }

        private void onTitleChanged(object sender, DataEventArgs<TitleData> e)
        {
            // Events are ignored after release, and UpdateTitleData returns false when nothing
            // changed, so the host title changes only on a real update.
            if (!_areResourcesReleased
                && _titleManager.UpdateTitleData(e.Data, string.Empty, "{0}"))
            {
                ChangeTitle(_titleManager.TitleData.ShortViewTitle,
                    _titleManager.TitleData.LongViewTitle);
            }
        }

        private void onCommodityChanged(object sender, DataEventArgs<string> e)
        {
            if (!_areResourcesReleased)
            {
                // The new commodity is passed to this window's pricing-context group in the shared
                // manager.
                _optionPricingContextHolderManager.SetCommodity(_optionPricingContextHolderGroupId,
                    e.Data);
            }
        }

        private void onSelectedSymbolChanged(object sender, EventArgs e)
        {
            // A change of the selected symbol tells the host that the launch info changed, and the
            // host can then call FillLaunchInfo.
            OnLaunchInfoChanged();
        }

        #region Serialization and Deserialization

        private void deserialize(IBitReader archive)
        {
            // The version byte decides how the rest of the archive is read; only version 1 is
            // handled.
            byte version = archive.ReadByte();
            Log.Info("[OptionWindowAx.deserialize] Deserialize version: {0}.", version);

            switch (version)
            {
                case 1:
                    deserializeVersion1(archive);
                    break;
                default:
                    // An unknown version fails through Verify and leaves the archive unread.
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.",
                        version, typeof(OptionWindowAx));
                    break;
            }
        }

        private void deserializeVersion1(IBitReader archive)
        {
            // The column storage must already exist, which the Deserialize order makes sure of.
            SerializationUtils.Deserialize(archive, _columnStorage);
            _titleManager.Deserialize(archive);
            
            // The preference bytes were written as one counted array, so they are read back as one
            // block and passed to the preferences.
            InstancePreferences.Deserialize(archive.ReadCountedByteArray(), true);

            _launchInfoSymbol = archive.ReadString();

            // When global colors are on, the archived instance values are replaced by the global
            // option-view preferences and saved.
            if (UseGlobalColors)
            {
                var globalOptionViewPreferences =
                    new GlobalOptionViewPreferences(_components.PreferenceManager);
                globalOptionViewPreferences.Load();
                InstancePreferences.CopyFrom(globalOptionViewPreferences);
                InstancePreferences.Save();
            }
        }

        private void deferredDeserialize(IBitReader archive)
        {
            byte version = archive.ReadByte();
            Log.Info("[OptionWindowAx.deferredDeserialize] Deserialize version: {0}.", version);

            switch (version)
            {
                case 1:
                    // The controller restores its own state from the deferred archive, so it must
                    // exist by the time this runs.
                    SerializationUtils.Deserialize(archive, _optionWindowController);
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.",
                        version, typeof(OptionWindowAx));
                    break;
            }
        }

        #endregion

        #endregion
    }
}
