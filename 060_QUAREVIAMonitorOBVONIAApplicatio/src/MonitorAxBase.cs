using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.TitleManager;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Interop.Components.Preferences;
using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.Framework.Interop.ComponentsContract.LaunchInfo;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.ExternalCommands;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.UI.Domain;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// Base of the monitor windows the host embeds (instrument and portfolio monitors). It gets
    /// its components from the component manager, creates the monitor control and its controller,
    /// keeps the monitor preferences applied to both, queues the commands that come from outside
    /// until the controller exists, and keeps the controller's state in the deferred archive.
    /// </summary>
    /// <typeparam name="TComponents">Components the monitor's controller is built from.</typeparam>
    /// <typeparam name="TController">Controller of the monitor.</typeparam>
    /// <typeparam name="TControl">Control that shows the monitor.</typeparam>
    public abstract class MonitorAxBase<TComponents, TController, TControl> : DeferredWindowAx, IMonitorAx, ITabWindowAx, IFocusable, ISubscribable
        where TComponents : MonitorAxComponentsBase
        where TController : class, IMonitorController
        where TControl : MonitorControlBase, new()
    {
        private readonly ExternalCommandContainer _commands;
        private readonly Dictionary<ContextHolderType, AxContextHolderBase<TController>> _contextHolders =
            new Dictionary<ContextHolderType, AxContextHolderBase<TController>>();
        private IMonitorAxCallback _monitorAxCallback;
        private string _proposedSymbol;
        private bool _isSubscribed;

        /// <summary>
        /// Gets the components and the monitor preferences; the control and the controller are
        /// created later, when the window is initialized or woken up.
        /// </summary>
        protected MonitorAxBase()
        {
            MonitorComponents = ComponentManagerAx.ComponentManagerInstance.CreateObject<TComponents>();
            var preferencesComponent = ComponentManagerAx.ComponentManagerInstance.CreateObject<PreferencesManagerComponent>();
            _commands = new ExternalCommandContainer(PreProcessCommandCollection, MonitorComponents);
            // A new monitor starts from the global style; a restored one reads its own preferences
            // from the deferred archive.
            MonitorPreferencesManager = new MonitorPreferencesManager(preferencesComponent.PreferenceManager, true);
            AreResourcesReleased = true;
            ToNotifyAboutViewModification = true;
            Size = DefaultSize;
        }

        /// <summary>
        /// Group of the tab container that holds this window; its instance preferences are shared
        /// within the group.
        /// </summary>
        internal string TabGroupName { get; set; }

        /// <summary>
        /// Components the controller is built from.
        /// </summary>
        protected TComponents MonitorComponents { get; private set; }

        /// <summary>
        /// Controller of the monitor; null while the resources are released.
        /// </summary>
        protected TController MonitorController { get; private set; }

        /// <summary>
        /// Control that shows the monitor; null while the resources are released.
        /// </summary>
        protected TControl MonitorControl { get; private set; }

        /// <summary>
        /// Titles of the window, as the controller supplies them.
        /// </summary>
        protected TitleManager TitleManager { get; } = new TitleManager();

        /// <summary>
        /// Preferences of this monitor.
        /// </summary>
        internal MonitorPreferencesManager MonitorPreferencesManager { get; private set; }

        /// <summary>
        /// Whether the control and the controller are released (not created yet, asleep or
        /// disposed).
        /// </summary>
        protected bool AreResourcesReleased { get; private set; }

        /// <summary>
        /// Whether changes of the view are to be remembered (off while the view is set up from an
        /// archive).
        /// </summary>
        protected bool ToNotifyAboutViewModification { get; private set; }

        /// <summary>
        /// Version of the inheritor's deferred archive from which the controller's state is kept
        /// there.
        /// </summary>
        protected abstract byte VersionOfMovementToDeferredArchive { get; }

        /// <summary>
        /// Size of a new window.
        /// </summary>
        protected abstract Size DefaultSize { get; }

        /// <summary>
        /// Creates the controller of the monitor for the control.
        /// </summary>
        protected abstract TController CreateMonitorController(TComponents monitorComponents, TControl monitorControl);

        /// <summary>
        /// Symbol last used in a monitor of this kind.
        /// </summary>
        protected abstract string GetLastUsedSymbol();

        /// <summary>
        /// Remembers the symbol last used in a monitor of this kind.
        /// </summary>
        protected abstract void SetLastUsedSymbol(string symbol);

        #region ITabWindowAx

        /// <summary>
        /// Title of the window's tab.
        /// </summary>
        public string TabTitle
        {
            get { return Text; }
        }

        /// <summary>
        /// Tooltip of the window's tab: its full title.
        /// </summary>
        public IList<Pair<FontStyle, string>> TabTooltip
        {
            get { return new List<Pair<FontStyle, string>> { new Pair<FontStyle, string>(FontStyle.Regular, LongName ?? Text) }; }
        }

        /// <summary>
        /// Called when the window's tab becomes the selected one.
        /// </summary>
        public virtual void Activate()
        {
            Log.Info("[{0}.Activate] Resources released: {1}.", InheritorName, AreResourcesReleased);
        }

        /// <summary>
        /// Called when another tab is selected.
        /// </summary>
        public virtual void Deactivate()
        {
            Log.Info("[{0}.Deactivate] Resources released: {1}.", InheritorName, AreResourcesReleased);
        }

        #endregion

        #region IFocusable

        /// <summary>
        /// Moves the input focus to the monitor control.
        /// </summary>
        public void SetFocus()
        {
            if (MonitorControl != null)
            {
                MonitorControl.Focus();
            }
        }

        #endregion

        #region ISubscribable

        /// <summary>
        /// Whether the controller and the preferences are subscribed.
        /// </summary>
        public bool IsSubscribed
        {
            get { return _isSubscribed; }
        }

        /// <summary>
        /// Subscribes the controller to its data and the window to its preferences (a tab wakes up).
        /// </summary>
        public void Subscribe()
        {
            if (_isSubscribed)
            {
                return;
            }
            _isSubscribed = true;
            SubscribeToPreferences();
            if (MonitorController != null && !MonitorController.IsSubscribed)
            {
                MonitorController.Subscribe();
            }
        }

        /// <summary>
        /// Releases the subscriptions made by <see cref="Subscribe"/> (a tab goes to sleep).
        /// </summary>
        public void Unsubscribe()
        {
            if (!_isSubscribed)
            {
                return;
            }
            _isSubscribed = false;
            if (MonitorController != null && MonitorController.IsSubscribed)
            {
                MonitorController.Unsubscribe();
            }
            UnsubscribeFromPreferences();
        }

        #endregion

        #region IMonitorAx

        /// <summary>
        /// Sets the host's callback.
        /// </summary>
        public void SetCallback(IMonitorAxCallback callback)
        {
            _monitorAxCallback = QUAREVIAUtils.EnsureArgumentNotNull(callback, "callback");
        }

        /// <summary>
        /// Releases the host's callback.
        /// </summary>
        void IMonitorAx.ResetCallback()
        {
            RcwProxy.Release(_monitorAxCallback);
            _monitorAxCallback = null;
        }

        /// <summary>
        /// Adds a chart given as an application study manager object.
        /// </summary>
        public void AddChart(object chartObject)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(chartObject, "chartObject");
            IStudyManager studyManager = MonitorComponents.StudyFactory.CreateStudyManager((ICQGStudyManager)chartObject);
            ProcessCommand(new MergeStudyManagerCommand(GetInitialSymbol(), studyManager, MonitorComponents.StudyFactory, true));
        }

        /// <summary>
        /// Adds a study given as application study and bar build specification objects.
        /// </summary>
        public void AddStudy(string symbol, object studyObject, object barBuildSpecObject, bool useGlobalRecalculationMode)
        {
            IStudyManager studyManager = MonitorComponents.StudyFactory.CreateStudyManagerFromPath((ICQGStudy)studyObject, (ICQGBarBuildSpec)barBuildSpecObject);
            ProcessCommand(new MergeStudyManagerCommand(symbol, studyManager, MonitorComponents.StudyFactory, useGlobalRecalculationMode));
        }

        /// <summary>
        /// Adds a study of the type to the monitor.
        /// </summary>
        public void AddStudy(Guid studyTypeId)
        {
            if (!AreResourcesReleased)
            {
                MonitorController.AddStudy(studyTypeId);
            }
        }

        /// <summary>
        /// Removes the studies of the type from the monitor.
        /// </summary>
        public void RemoveStudy(Guid studyTypeId)
        {
            if (!AreResourcesReleased)
            {
                MonitorController.RemoveStudy(studyTypeId);
            }
        }

        /// <summary>
        /// Redraws formulas after the display format of formulas changed.
        /// </summary>
        public void OnQFormulaDisplayFormatChanged()
        {
            if (!AreResourcesReleased)
            {
                MonitorController.OnQFormulaDisplayFormatChanged();
            }
        }

        /// <summary>
        /// Applies the application's recalculation mode to the studies that use it.
        /// </summary>
        public void OnGlobalRecalculationModeChanged()
        {
            if (_monitorAxCallback == null)
            {
                return;
            }
            var recalculationMode = RecalculationModeConverter.ConvertToRecalculationMode(_monitorAxCallback.GetGlobalRecalculationInfo());
            ProcessCommand(new ChangeRecalculationModeCommand(recalculationMode));
        }

        /// <summary>
        /// Changes the chart of the selected column, or creates one.
        /// </summary>
        public void ChangeOrCreateColumn(Guid chartType)
        {
            if (!AreResourcesReleased)
            {
                MonitorController.ChangeOrCreateChart(chartType);
            }
        }

        /// <summary>
        /// Chart type of the selected column.
        /// </summary>
        public Guid GetCurrentlySelectedColumn()
        {
            return AreResourcesReleased ? Guid.Empty : MonitorController.GetSelectedColumnChartType();
        }

        /// <summary>
        /// Id of this monitor's instance preferences.
        /// </summary>
        public Guid PreferenceInstanceId
        {
            get { return MonitorPreferencesManager.InstancePreferences.InstanceId; }
        }

        /// <summary>
        /// Group of the window.
        /// </summary>
        public string GroupName
        {
            get { return TabGroupName; }
        }

        /// <summary>
        /// Opens the visual parameters dialog of the monitor.
        /// </summary>
        public void OpenVisualParametersDialog()
        {
            showContextHolderDialog(ContextHolderType.VisualParametersContextHolder);
        }

        /// <summary>
        /// Redraws synthetic strategies after their color changed.
        /// </summary>
        public void OnSyntheticStrategyColorChanged()
        {
            if (!AreResourcesReleased)
            {
                MonitorController.OnSyntheticStrategyColorChanged();
            }
        }

        #endregion

        /// <summary>
        /// Symbol a new layout starts with: the one proposed at launch, else the last used.
        /// </summary>
        protected string GetInitialSymbol()
        {
            return string.IsNullOrEmpty(_proposedSymbol) ? GetLastUsedSymbol() : _proposedSymbol;
        }

        /// <summary>
        /// Sets up the default analytics layout for the initial symbol.
        /// </summary>
        protected void SetupAnalyticsLayout()
        {
            string symbol = GetInitialSymbol();
            var settings = new DefaultViewSettings(Guid.Empty, MonitorComponents.StudyFactory.CreateDefaultBarBuildSpecification());
            MonitorController.SetupDefaultView(symbol, settings);
            SetLastUsedSymbol(symbol);
        }

        /// <summary>
        /// Runs the command at once when the controller exists, else keeps it for later.
        /// </summary>
        protected void ProcessCommand(ExternalCommandBase command)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(command, "command");
            _commands.Add(command);
            if (!AreResourcesReleased)
            {
                _commands.ExecuteAllCommands(MonitorController);
            }
        }

        /// <summary>
        /// Lets an inheritor reorder, merge or drop the queued commands.
        /// </summary>
        protected virtual void PreProcessCommandCollection(IList<ExternalCommandBase> commands)
        {
        }

        /// <summary>
        /// Handles a command of the control that the controller left unhandled.
        /// </summary>
        protected virtual void ProcessCommand(MonitorCommand command)
        {
            switch (command)
            {
                case MonitorCommand.OpenVisualParametersDialog:
                    OpenVisualParametersDialog();
                    break;
                case MonitorCommand.OpenFilteringParametersDialog:
                    showContextHolderDialog(ContextHolderType.FilteringParametersContextHolder);
                    break;
                case MonitorCommand.OpenColumnManagerDialog:
                    showContextHolderDialog(ContextHolderType.ColumnStorageContextHolder);
                    break;
                case MonitorCommand.OpenPortfolioDialog:
                    if (_monitorAxCallback != null)
                    {
                        _monitorAxCallback.ShowPortfolioDialog();
                    }
                    break;
                case MonitorCommand.Preferences:
                    ShowPreferences();
                    break;
                default:
                    Log.Warn("[{0}.ProcessCommand] Command {1} is not handled.", InheritorName, command);
                    break;
            }
        }

        /// <summary>
        /// Creates the holder of the given context type: the visual and filtering parameters
        /// holders work on the visual parameters managers; other types have none here.
        /// </summary>
        protected virtual AxContextHolderBase<TController> CreateContextHolder(ContextHolderType contextHolderType, bool force)
        {
            switch (contextHolderType)
            {
                case ContextHolderType.VisualParametersContextHolder:
                    return new AxVisualParametersContextHolder<TController>(
                        MonitorComponents.VisualParametersManagerProvider.GetManager(ParametersManagerType.VisualParametersManager));
                case ContextHolderType.FilteringParametersContextHolder:
                    return new AxFilteringParametersContextHolder<TController>(
                        MonitorComponents.VisualParametersManagerProvider.GetManager(ParametersManagerType.FilteringParametersManager));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Called when the data layout of the controller changed.
        /// </summary>
        protected virtual void OnDataLayoutChanged()
        {
            if (_monitorAxCallback != null)
            {
                _monitorAxCallback.OnColumnSelectionChanged();
            }
        }

        /// <summary>
        /// Called when parameters of a context holder were modified.
        /// </summary>
        protected virtual void OnVisualParametersChanged(object sender, EventArgs e)
        {
            if (_monitorAxCallback != null)
            {
                _monitorAxCallback.VisualParametersContextChanged(sender is AxVisualParametersContextHolder<TController>);
            }
        }

        /// <summary>
        /// Called after the control and the controller were created.
        /// </summary>
        protected virtual void OnAfterCreateResources()
        {
        }

        /// <summary>
        /// Called before the control and the controller are released.
        /// </summary>
        protected virtual void OnBeforeReleaseResources()
        {
        }

        /// <summary>
        /// Applies the preferences to the control's style.
        /// </summary>
        protected virtual void ApplyPreferencesToControl()
        {
            MonitorControlStyle style = MonitorControl.Style;
            using (style.Edit(true))
            {
                MonitorPreferencesManager.InstancePreferences.CopyToStyle(style);
                MonitorPreferencesManager.SharedPreferences.CopyToStyle(style);
                MonitorPreferencesManager.SynchronizeSystemWidePreferencesToStyle(style);
            }
        }

        /// <summary>
        /// Applies the instance preferences to the controller.
        /// </summary>
        protected virtual void ApplyInstancePreferencesToController()
        {
            MonitorController.AreIndicatorParametersShown = MonitorPreferencesManager.InstancePreferences.AreIndicatorParametersShown;
            MonitorController.SetQuoteMode(MonitorPreferencesManager.InstancePreferences.QuoteMode);
        }

        /// <summary>
        /// Applies the preferences shared by all monitors to the controller.
        /// </summary>
        protected virtual void ApplySharedPreferencesToController()
        {
            MonitorController.SetHighLowMode(MonitorPreferencesManager.SharedPreferences.HighLowMode);
            // Cells off screen sleep after the shared sleeping timeout (saved in minutes; 0 never).
            int sleepingTimeout = MonitorPreferencesManager.SharedPreferences.SleepingTimeout;
            MonitorController.EnableCellSleeping(sleepingTimeout < 0 ? 0 : sleepingTimeout * 60);
        }

        /// <summary>
        /// Applies the system wide preferences to the controller.
        /// </summary>
        protected virtual void ApplySystemWidePreferencesToController()
        {
        }

        /// <summary>
        /// Subscribes to the preferences of this monitor.
        /// </summary>
        protected virtual void SubscribeToPreferences()
        {
            MonitorPreferencesManager.Subscribe(getPageGroupName(), TabGroupName ?? getPageGroupName());
            MonitorPreferencesManager.InstancePreferences.Updated += onInstancePreferencesUpdated;
            MonitorPreferencesManager.SharedPreferences.Updated += onSharedPreferencesUpdated;
            MonitorPreferencesManager.SystemWidePreferences.Updated += onSystemWidePreferencesUpdated;
        }

        /// <summary>
        /// Releases the subscriptions made by <see cref="SubscribeToPreferences"/>.
        /// </summary>
        protected virtual void UnsubscribeFromPreferences()
        {
            MonitorPreferencesManager.SystemWidePreferences.Updated -= onSystemWidePreferencesUpdated;
            MonitorPreferencesManager.SharedPreferences.Updated -= onSharedPreferencesUpdated;
            MonitorPreferencesManager.InstancePreferences.Updated -= onInstancePreferencesUpdated;
            MonitorPreferencesManager.Unsubscribe();
        }

        /// <summary>
        /// Keeps the symbol proposed at launch for the initial layout and creates the control and
        /// the controller of the new window (a tabbed window applies its tabs' watch-list state
        /// before it completes them); a restored window creates them when the base wakes it up
        /// (OnSleepingStateChanged).
        /// </summary>
        protected override void Initialize(ILaunchInfoAx launchInfoAx)
        {
            base.Initialize(launchInfoAx);
            _proposedSymbol = launchInfoAx.ProposedSymbol;
            createResources();
        }

        /// <summary>
        /// Releases the control and the controller on entering the sleeping state and creates them
        /// again on leaving it.
        /// </summary>
        protected override bool OnSleepingStateChanged(bool toEnter)
        {
            if (toEnter)
            {
                bool changed = base.OnSleepingStateChanged(true);
                releaseResources();
                return changed;
            }
            if (AreResourcesReleased)
            {
                createResources();
            }
            ToNotifyAboutViewModification = false;
            try
            {
                return base.OnSleepingStateChanged(false);
            }
            finally
            {
                ToNotifyAboutViewModification = true;
            }
        }

        /// <summary>
        /// Writes the preferences and the queued commands after the base data.
        /// </summary>
        protected override void DeferredSerialize(IBitWriter writer)
        {
            base.DeferredSerialize(writer);
            MonitorPreferencesManager.Serialize(writer);
            _commands.Serialize(writer);
        }

        /// <summary>
        /// Reads what <see cref="DeferredSerialize"/> wrote.
        /// </summary>
        protected override void DeferredDeserialize(IBitReader reader)
        {
            base.DeferredDeserialize(reader);
            MonitorPreferencesManager.Deserialize(reader, false);
            _commands.Deserialize(reader);
            if (!AreResourcesReleased)
            {
                _commands.ExecuteAllCommands(MonitorController);
            }
        }

        /// <summary>
        /// Releases the resources, the context holders and the preferences.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                releaseResources();
                foreach (var holder in _contextHolders.Values)
                {
                    holder.ParametersModified -= OnVisualParametersChanged;
                    holder.Dispose();
                }
                _contextHolders.Clear();
                MonitorPreferencesManager.Dispose();
            }
            base.Dispose(disposing);
        }

        private void createResources()
        {
            Log.Info("[{0}.createResources] Start.", InheritorName);
            MonitorControl = new TControl { Dock = DockStyle.Fill };
            Controls.Add(MonitorControl);
            MonitorController = CreateMonitorController(MonitorComponents, MonitorControl);
            AreResourcesReleased = false;

            foreach (var holder in _contextHolders.Values)
            {
                holder.SetController(MonitorController);
            }
            MonitorControl.CommandExecutionRequested += onMonitorControlCommandExecutionRequested;
            MonitorController.DataLayoutChanged += onMonitorControllerDataLayoutChanged;
            MonitorController.TitleChanged += onMonitorControllerTitleChanged;

            ApplyPreferencesToControl();
            ApplyInstancePreferencesToController();
            ApplySharedPreferencesToController();
            ApplySystemWidePreferencesToController();
            Subscribe();
            _commands.ExecuteAllCommands(MonitorController);
            OnAfterCreateResources();
            Log.Info("[{0}.createResources] Finish.", InheritorName);
        }

        private void releaseResources()
        {
            if (AreResourcesReleased)
            {
                return;
            }
            Log.Info("[{0}.releaseResources] Start.", InheritorName);
            OnBeforeReleaseResources();
            Unsubscribe();
            MonitorController.TitleChanged -= onMonitorControllerTitleChanged;
            MonitorController.DataLayoutChanged -= onMonitorControllerDataLayoutChanged;
            MonitorControl.CommandExecutionRequested -= onMonitorControlCommandExecutionRequested;
            foreach (var holder in _contextHolders.Values)
            {
                holder.SetController(null);
            }
            AreResourcesReleased = true;
            MonitorController.Dispose();
            MonitorController = null;
            Controls.Remove(MonitorControl);
            MonitorControl.Dispose();
            MonitorControl = null;
            Log.Info("[{0}.releaseResources] Finish.", InheritorName);
        }

        /// <summary>
        /// Holder of the given context type, created on first use; null when the monitor has none
        /// of that type.
        /// </summary>
        protected AxContextHolderBase<TController> GetContextHolder(ContextHolderType contextHolderType)
        {
            AxContextHolderBase<TController> holder;
            if (!_contextHolders.TryGetValue(contextHolderType, out holder))
            {
                holder = CreateContextHolder(contextHolderType, true);
                if (holder == null)
                {
                    return null;
                }
                holder.SetController(MonitorController);
                holder.ParametersModified += OnVisualParametersChanged;
                _contextHolders.Add(contextHolderType, holder);
            }
            return holder;
        }

        private void showContextHolderDialog(ContextHolderType contextHolderType)
        {
            AxContextHolderBase<TController> holder = GetContextHolder(contextHolderType);
            if (holder == null)
            {
                Log.Warn("[{0}.showContextHolderDialog] No context holder of type {1}.", InheritorName, contextHolderType);
                return;
            }
            holder.AttachToDialog();
            holder.ShowDialog();
        }

        private string getPageGroupName()
        {
            return DocumentId.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private void onMonitorControlCommandExecutionRequested(object sender, MonitorCommandEventArgs e)
        {
            if (!e.IsHandled)
            {
                ProcessCommand(e.Command);
            }
        }

        private void onMonitorControllerDataLayoutChanged(object sender, EventArgs e)
        {
            OnDataLayoutChanged();
        }

        private void onMonitorControllerTitleChanged(object sender, EventArgs e)
        {
            var title = MonitorController.RawTitleData;
            if (title != null && TitleManager.UpdateTitleData(title.TitleData, title.InvariantTitlePrefix, title.FormatString))
            {
                ChangeTitle(TitleManager.TitleData.ShortViewTitle, TitleManager.TitleData.LongViewTitle);
            }
        }

        private void onInstancePreferencesUpdated(object sender, EventArgs e)
        {
            if (!AreResourcesReleased)
            {
                ApplyPreferencesToControl();
                ApplyInstancePreferencesToController();
            }
        }

        private void onSharedPreferencesUpdated(object sender, EventArgs e)
        {
            if (!AreResourcesReleased)
            {
                ApplyPreferencesToControl();
                ApplySharedPreferencesToController();
            }
        }

        private void onSystemWidePreferencesUpdated(object sender, EventArgs e)
        {
            if (!AreResourcesReleased)
            {
                ApplyPreferencesToControl();
                ApplySystemWidePreferencesToController();
            }
        }
    }
}
