/*
 * Shows a preview of the portfolio monitor's trading display that follows preferences saved under
 * the "TRADING_PREVIEW_GROUP_NAME" owner. MonitorPreferencePage writes to that group as the user
 * edits. OnInitialize creates its own manager for the trading preview instance id. It loads and
 * subscribes the instance, shared and system-wide sets, and seeds the control by calling each
 * Updated handler once. Each handler copies its preference set into the preview control's style.
 * Two interface methods let the host push a trading color, which goes into the style only, and a
 * button gradient style, which is saved to the preview group.
 */
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Interop.Components.Preferences;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.UI.Accessories.Preferences;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Monitor.Service.MonitorController;
using QUAREVIA.Monitor.UI.Domain.Preferences;
using QUAREVIA.Monitor.UI.PortfolioMonitor;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Preview;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper {
    /// <summary>
    /// Also exposes IPortfolioMonitorTradingPreviewAx, so that the host can change trading colors
    /// and the button style from outside.
    /// </summary>
    public sealed class PortfolioMonitorTradingPreviewPage : PreferencePage<TradingDisplayPreferencesPreviewControl>, IPortfolioMonitorTradingPreviewAx {
        #region Private Readonly Fields

        /// <summary>
        /// Supplies the preference manager, and the trading preferences provider read in
        /// OnInitialize.
        /// </summary>
        private readonly MonitorPreferencesManagerComponent _monitorPreferenceComponents = ComponentManagerAx.ComponentManagerInstance.CreateObject<MonitorPreferencesManagerComponent>();

        #endregion

        #region Private Fields

        /// <summary>
        /// Created and owned by this page, and disposed in OnDispose. It stays null if OnInitialize
        /// fails before creating it.
        /// </summary>
        private MonitorPreferencesManager _monitorPreferencesManager;

        #endregion

        #region Constructors

        public PortfolioMonitorTradingPreviewPage()
          : base(createPreferencesControl()) {
            BackColor = Color.FromArgb(233, 233, 233);
            Text = "PortfolioMonitorTradingPreviewPage";
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The uint is converted with the framework ColorConverter and written into the control's
        /// style only. Nothing is saved, so the color does not reach the stored preview
        /// preferences.
        /// </summary>
        void IPortfolioMonitorTradingPreviewAx.SetTradingColor(GlobalTradingColorAx tradingColorAx, uint colorValue) {
            Color color = QUAREVIA.Framework.Core.Utility.ColorConverter.ConvertToColor(colorValue);
            MonitorPreferencesManager.SynchronizeTradingPreferencesToStyle(HostedControl.MonitorControlStyle, color, tradingColorAx);
        }

        /// <summary>
        /// Saves under the preview group owner, which is the same group the page's
        /// SystemWidePreferences were loaded and subscribed with.
        /// </summary>
        void IPortfolioMonitorTradingPreviewAx.SetControlGradientStyle(ControlGradientStyleAx controlGradientStyleAx) {
            Log.Info("[IPortfolioMonitorTradingPreviewAx.SetControlGradientStyle] New button style - {0}.", controlGradientStyleAx);

            _monitorPreferencesManager.SystemWidePreferences.QUAREVIAButtonStyle = controlGradientStyleAxToQuareviaButtonStyle(controlGradientStyleAx);
            _monitorPreferencesManager.SystemWidePreferences.Save(PreferenceApplyingStyle.Owner, "TRADING_PREVIEW_GROUP_NAME");
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Each preference set is loaded and subscribed before its Updated handler is attached. The
        /// three handlers are then run once by hand, so the control starts from the loaded values
        /// without waiting for an update.
        /// </summary>
        protected override void OnInitialize() {
            base.OnInitialize();

            try {
                initializeLayout();

                _monitorPreferencesManager = new MonitorPreferencesManager(_monitorPreferenceComponents.PreferenceManager, false, TRADING_PREVIEW_INSTANCE_ID,
                    TRADING_PREVIEW_INSTANCE_ID, TRADING_PREVIEW_INSTANCE_ID);

                _monitorPreferencesManager.InstancePreferences.LoadAndSubscribe("TRADING_PREVIEW_GROUP_NAME");
                _monitorPreferencesManager.InstancePreferences.Updated += onInstancePreferencesUpdated;

                _monitorPreferencesManager.SharedPreferences.LoadAndSubscribe("TRADING_PREVIEW_GROUP_NAME");
                _monitorPreferencesManager.SharedPreferences.Updated += onSharedPreferencesUpdated;

                _monitorPreferencesManager.SystemWidePreferences.LoadAndSubscribe("TRADING_PREVIEW_GROUP_NAME");
                _monitorPreferencesManager.SystemWidePreferences.Updated += onSystemWidePreferencesUpdated;

                // Trading colors come from the order/position tracking adapter's provider, not
                // from the preview group's preferences.
                MonitorPreferencesManager.SynchronizeTradingPreferencesToStyle(HostedControl.MonitorControlStyle, _monitorPreferenceComponents.OrdPosTrkAdapter.TradingPreferencesProvider);

                // Initialize controls.
                onInstancePreferencesUpdated(this, EventArgs.Empty);
                onSharedPreferencesUpdated(this, EventArgs.Empty);
                onSystemWidePreferencesUpdated(this, EventArgs.Empty);
            } catch (Exception e) {
                Log.Error(e, "[PortfolioMonitorTradingPreviewPage.OnInitialize] Initialization is failed!");
                Visible = false;
            }
        }

        /// <summary>
        /// OnInitialize may have failed before creating the manager. In that case the field
        /// is still null here.
        /// </summary>
        protected override void OnDispose() {
            if (_monitorPreferencesManager != null) {
                _monitorPreferencesManager.InstancePreferences.Updated -= onInstancePreferencesUpdated;
                _monitorPreferencesManager.SharedPreferences.Updated -= onSharedPreferencesUpdated;
                _monitorPreferencesManager.SystemWidePreferences.Updated -= onSystemWidePreferencesUpdated;

                DisposeUtility.Dispose(ref _monitorPreferencesManager);
            }

            base.OnDispose();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Unlike the display page, the control fills the page and scrolling is off.
        /// </summary>
        private void initializeLayout() {
            SuspendLayout();

            HostedControl.Dock = DockStyle.Fill;
            HostedControl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            HostedControl.Location = new Point(0, 0);
            HostedControl.Size = DefaultSize;

            Size = DefaultSize;
            AutoScroll = false;

            ResumeLayout(false);
        }

        /// <summary>
        /// Static because it runs inside the base constructor call. The preview controller is built
        /// from the shared ControllerFactory instance.
        /// </summary>
        private static TradingDisplayPreferencesPreviewControl createPreferencesControl() {
            var tradingDisplayPreferencesPreviewControl = new TradingDisplayPreferencesPreviewControl();
            tradingDisplayPreferencesPreviewControl.Initialize(new PortfolioMonitorTradingPreviewController(ControllerFactory.Instance));
            return tradingDisplayPreferencesPreviewControl;
        }

        private void onInstancePreferencesUpdated(object sender, EventArgs e) {
            _monitorPreferencesManager.InstancePreferences.CopyToStyle(HostedControl.MonitorControlStyle);
        }

        /// <summary>
        /// The cast requires the preview control to be a PortfolioMonitorControl. Trade buttons are
        /// shown only when fast click is enabled in the shared preferences.
        /// </summary>
        private void onSharedPreferencesUpdated(object sender, EventArgs e) {
            _monitorPreferencesManager.SharedPreferences.CopyToStyle(HostedControl.MonitorControlStyle);

            ((PortfolioMonitorControl)HostedControl.PreviewControl).GridControl.AreTradeButtonsVisible = _monitorPreferencesManager.SharedPreferences.IsFastClickEnabled;
        }

        private void onSystemWidePreferencesUpdated(object sender, EventArgs e) {
            HostedControl.MonitorControlStyle.ButtonStyle = ButtonStyleUtils.QuareviaButtonStyleToAppearanceStyle(_monitorPreferencesManager.SystemWidePreferences.QUAREVIAButtonStyle);
        }

        /// <summary>
        /// Maps None to Classic, Frost to Balanced and Classic to Subdued. Any other value is
        /// logged and falls back to Classic.
        /// </summary>
        private static QUAREVIAButtonStyle controlGradientStyleAxToQuareviaButtonStyle(ControlGradientStyleAx controlGradientStyleAx) {
            switch (controlGradientStyleAx) {
                case ControlGradientStyleAx.None:
                    return QUAREVIAButtonStyle.Classic;
                case ControlGradientStyleAx.Frost:
                    return QUAREVIAButtonStyle.Balanced;
                case ControlGradientStyleAx.Classic:
                    return QUAREVIAButtonStyle.Subdued;
                default:
                    Log.Error("[PortfolioMonitorTradingPreviewPage.controlGradientStyleAxToQuareviaButtonStyle] Not supported button style '{0}'.", controlGradientStyleAx);
                    return QUAREVIAButtonStyle.Classic;
            }
        }

        #endregion
    }
}
