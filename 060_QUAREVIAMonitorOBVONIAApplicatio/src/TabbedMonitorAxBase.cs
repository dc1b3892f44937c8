/*
 * Provides a generic tab container for monitor windows that acts as a single IMonitorAx. Column,
 * study and dialog calls are forwarded to the selected tab, and notifications are broadcast to
 * every tab. It holds one callback and gives each tab its own RCW clone of it, releasing the
 * callback on reset. At construction it loads and subscribes to system-wide preferences, which
 * drive tab appearance, and monitor shared preferences, which drive the tab sleeping timeout.
 * Dispose unsubscribes from both. It also moves focus to the selected tab on activation and copies
 * tab titles into the tabs' custom names.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Interop.Components.Preferences;
using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Market.UI.Accessories.Preferences;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using System.Linq;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// TMonitorAx must be a WindowAx tab with a public parameterless constructor that also supports
    /// focus, subscription and the monitor interface.
    /// </summary>
    abstract internal class TabbedMonitorAxBase<TMonitorAx> : TabbedWindowAx<TMonitorAx, IMonitorAx>, IMonitorAx
        where TMonitorAx : WindowAx, IMonitorAx, ITabWindowAx, IFocusable, ISubscribable, new()
    {
        /// <summary>
        /// The parameterless path turns tab coloring off.
        /// </summary>
        protected TabbedMonitorAxBase()
            : this(false)
        {           
        }
        /// <summary>
        /// A new Guid for each container, returned as IMonitorAx.GroupName and handed to tabs by
        /// derived classes. It is not restored from anywhere in this class.
        /// </summary>
        protected string _tabContainerGroupName = Guid.NewGuid().ToString();

        private const byte VERSION_OF_MOVEMENT_TO_TABBED_VIEW = 4;  // new tabbed view supports tab sleeping.
        /// <summary>
        /// Converts the stored sleeping timeout from minutes to seconds.
        /// </summary>
        private const int SECONDS_MULTIPLIER = 60;

        /// <summary>
        /// The container keeps the original callback. Tabs receive clones of it, never this
        /// reference itself.
        /// </summary>
        private IMonitorAxCallback _monitorAxCallback;
        private SystemWidePreferencesConsumer _systemWidePreferences;

        /// <summary>
        /// This runs after the base constructor. Both preference sets are loaded and applied here,
        /// so tab appearance and TabSleepingTimeout are set before construction finishes.
        /// </summary>
        protected TabbedMonitorAxBase(bool isTabColoringSupported):base(isTabColoringSupported)
        {
            initializeSystemWidePreferences();
            initializeMonitorSharedPreferences();
        }

        /// <summary>
        /// Becomes null after Dispose releases it.
        /// </summary>
        protected MonitorsSharedPreferences MonitorSharedPreferences { get; private set; }
        protected virtual void OnMonitorSharedPreferencesChanged(object sender, EventArgs e)
        {
            applyMonitorSharedPreferences();
        }
        /// <summary>
        /// On any WM_ACTIVATE message with a selected tab, focus is moved to that tab before the
        /// base handles the message.
        /// </summary>
        protected override void WndProc(ref Message m) 
        {
            if ((m.Msg == (int)WM.ACTIVATE) && HasSelectedTabView)
            {
                Log.Info("[TabbedMonitorAxBase.WndProc] Setting focus to SelectedTabView of type {0}.", SelectedTabView.GetType().Name);
                SelectedTabView.SetFocus();
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Sealed, so derived monitors cannot change the version.
        /// </summary>
        protected override sealed byte VersionOfMovementToTabbedView
        {
            [DebuggerStepThrough]
            get { return VERSION_OF_MOVEMENT_TO_TABBED_VIEW; }
        }

        protected override bool IsTabRenamingSupported
        {
            get { return true; }
        }

        /// <summary>
        /// The base setup runs first. The tab then gets its own RCW clone of the callback, so
        /// releasing one tab's reference does not affect the others.
        /// </summary>
        protected override void SetTabViewCallback(IMonitorAx tabView)
        {
            base.SetTabViewCallback(tabView);
            tabView.SetCallback(RcwProxy.CloneRcw(_monitorAxCallback));
        }

        /// <summary>
        /// This reverses the order of SetTabViewCallback: the tab drops its callback before the
        /// base teardown runs.
        /// </summary>
        protected override void ResetTabViewCallback(IMonitorAx tabView)
        {
            tabView.ResetCallback();
            base.ResetTabViewCallback(tabView);
        }

        protected override void OnSelectedTabViewChanged(TMonitorAx deselectedTabView, TMonitorAx selectedTabView)
        {
            base.OnSelectedTabViewChanged(deselectedTabView, selectedTabView);
            // Upon tab switch, the monitor forces an enabled grid field to be the first non enabled one.
            // This action does not cause the callback on selection change to be invoked.
            // The UI framework is still unaware of the change and keeps assuming the previous enabled field selection.
            // As a result on next tab switch, the onSelectionChanged callback notification is missed, because it contains a selection that was already known.
            // Without actual changes to the grid front end, the back end still has a mismatch of states.
            // For selected field mentioned above, we transfer messages about all of the column grid columns.
            // However those messages are sent to all monitors.
            if (!IsTabSleeping(selectedTabView))
            {
                _monitorAxCallback.OnColumnSelectionChanged();
            }
        }

        /// <summary>
        /// Renaming a tab copies the new title into that tab's custom name.
        /// </summary>
        protected override void OnTabTitleChanged(TMonitorAx tabToRename, string newTabName)
        {
            tabToRename.SetCustomName(newTabName);
        }

        /// <summary>
        /// Both release methods check for null, so a second Dispose does not unsubscribe twice.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                releaseSystemWidePreferences();
                releaseMonitorSharedPreferences();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Each tab gets its own sleeping strategy object wrapping that tab.
        /// </summary>
        protected override ITabViewSleepingStrategy CreateSleepingStrategy(TMonitorAx tabViewAx)
		{
            return new MonitorTabViewSleepingStrategy(tabViewAx);
        }
  
        /// <summary>
        /// The base sets the title first. An out-of-range index is logged and replaced by 0, so
        /// index 3 with 3 tabs renames the first tab.
        /// </summary>
        protected override void SetTabTitle(int index, string title)
        {
            base.SetTabTitle(index, title);

            var totalTabs = TabViews.Count();
            if (index < 0 || index >= totalTabs)
            {
                Log.Error("Invalid tab index: {0}, total tabs: {1} ", index, totalTabs);
                index = 0;
            }

            TabViews.ElementAt(index).SetCustomName(title);
        }

        /// <summary>
        /// This and the forwarding members below act on the selected tab only.
        /// </summary>
        void IMonitorAx.ChangeOrCreateColumn(Guid guid)
        {
            SelectedTabView.ChangeOrCreateColumn(guid);
        }

        Guid IMonitorAx.GetCurrentlySelectedColumn()
        {
            return SelectedTabView.GetCurrentlySelectedColumn();
        }

        /// <summary>
        /// The value follows the selection, so it changes whenever another tab is selected.
        /// </summary>
        Guid IMonitorAx.PreferenceInstanceId
        {
            [DebuggerStepThrough]
            get { return SelectedTabView.PreferenceInstanceId; }
        }

        String IMonitorAx.GroupName
        {
            [DebuggerStepThrough]
            get { return _tabContainerGroupName; }
        }

        void IMonitorAx.OpenVisualParametersDialog()
        {
            SelectedTabView.OpenVisualParametersDialog();
        }

        /// <summary>
        /// The callback is stored, then every existing tab gets a fresh clone. Tabs added later get
        /// their clone through SetTabViewCallback.
        /// </summary>
        void IMonitorAx.SetCallback(IMonitorAxCallback callback)
        {
            _monitorAxCallback = callback;

            foreach (var tabView in TabViews)
            {
                tabView.SetCallback(RcwProxy.CloneRcw(_monitorAxCallback));
            }
        }

        void IMonitorAx.ResetCallback()
        {
            // Setting callbacks for the child windows titles increases the RCW reference count.
            // Due to this, if we don’t release RCW completely, evokation of the window dispose method on the not released RCW could cause the application crash.
            int newRefCount = RcwProxy.Release(_monitorAxCallback);
            // A count other than 0 is only logged. The field is still cleared and every tab is
            // reset.
            if (newRefCount != 0)
            {
                Log.Warn("[TabbedMonitorAxBase.ResetCallback] Rcw was not released, the new value of the reference count of the RCW {0}.", newRefCount);
            }

            _monitorAxCallback = null;

            foreach (var tabView in TabViews)
            {
                tabView.ResetCallback();
            }
        }

        void IMonitorAx.AddChart(Object chartObject)
        {
            SelectedTabView.AddChart(chartObject);
        }

        void IMonitorAx.AddStudy(String symbol, Object studyObject, Object barBuildSpecObject, bool useGlobalRecalculationMode)
        {
            SelectedTabView.AddStudy(symbol, studyObject, barBuildSpecObject, useGlobalRecalculationMode);
        }
        void IMonitorAx.AddStudy(Guid studyTypeId)
        {
            SelectedTabView.AddStudy(studyTypeId);
        }
        /// <summary>
        /// This and the other notifications below are passed to every tab, not only the selected
        /// one.
        /// </summary>
        void IMonitorAx.OnQFormulaDisplayFormatChanged()
        {
            foreach (var tabView in TabViews)
            {
                tabView.OnQFormulaDisplayFormatChanged();
            }
        }
        void IMonitorAx.RemoveStudy(Guid studyTypeId)
        {
            SelectedTabView.RemoveStudy(studyTypeId);
        }
        void IMonitorAx.OnGlobalRecalculationModeChanged()
        {
            foreach (var tabView in TabViews)
            {
                tabView.OnGlobalRecalculationModeChanged();
            }
        }
        void IMonitorAx.OnSyntheticStrategyColorChanged()
        {
            foreach (var tabView in TabViews)
            {
                tabView.OnSyntheticStrategyColorChanged();
            }
        }

        /// <summary>
        /// The preferences are loaded and applied once straight away. Later changes arrive through
        /// Updated.
        /// </summary>
        private void initializeMonitorSharedPreferences()
        {
            var preferenceManager = ComponentManagerAx.ComponentManagerInstance.CreateObject<PreferencesManagerComponent>();
            MonitorSharedPreferences = new MonitorsSharedPreferences(preferenceManager.PreferenceManager);
            MonitorSharedPreferences.LoadAndSubscribe();
            applyMonitorSharedPreferences();
            MonitorSharedPreferences.Updated += OnMonitorSharedPreferencesChanged;
        }

        /// <summary>
        /// Returns at once if already released, so calling it twice is harmless.
        /// </summary>
        private void releaseMonitorSharedPreferences()
        {
            if (MonitorSharedPreferences == null) return;
            MonitorSharedPreferences.Unsubscribe();
            MonitorSharedPreferences.Updated -= OnMonitorSharedPreferencesChanged;
            MonitorSharedPreferences = null;
        }

        /// <summary>
        /// Same order as the monitor shared preferences: load, apply once, then subscribe to
        /// Updated.
        /// </summary>
        private void initializeSystemWidePreferences()
        {
            var preferenceManager = ComponentManagerAx.ComponentManagerInstance.CreateObject<PreferencesManagerComponent>();
            _systemWidePreferences = new SystemWidePreferencesConsumer(preferenceManager.PreferenceManager);
            _systemWidePreferences.LoadAndSubscribe();
            applySystemWidePreferences();
            _systemWidePreferences.Updated += onSystemWidePreferencesUpdated;
        }

        private void releaseSystemWidePreferences()
        {
            if (_systemWidePreferences == null) return;
            _systemWidePreferences.Unsubscribe();
            _systemWidePreferences.Updated -= onSystemWidePreferencesUpdated;
            _systemWidePreferences = null;
        }

        private void onSystemWidePreferencesUpdated(object sender, EventArgs e)
        {
            applySystemWidePreferences();
        }

        /// <summary>
        /// Maps the stored button style to an AppearanceStyle and applies it to the tab control.
        /// </summary>
        private void applySystemWidePreferences()
        {
            AppearanceStyle style = ButtonStyleUtils.QuareviaButtonStyleToAppearanceStyle(_systemWidePreferences.QUAREVIAButtonStyle);
            TabControlProperties.Appearance = style;
        }
        
        /// <summary>
        /// The stored value is in minutes and is converted to seconds. For example, 5 becomes 300,
        /// and any negative value such as -1 becomes 0.
        /// </summary>
        private void applyMonitorSharedPreferences()
        {
            // Saved in minutes
            TabSleepingTimeout = MonitorSharedPreferences.SleepingTimeout < 0 ? 0 : MonitorSharedPreferences.SleepingTimeout * SECONDS_MULTIPLIER;
        }
    }
}
