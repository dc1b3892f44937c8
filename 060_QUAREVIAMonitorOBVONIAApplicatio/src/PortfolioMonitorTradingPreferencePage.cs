/*
 * Keeps the shared trading settings of the monitors in step with a trading preferences control.
 * OnInitialize takes a MonitorPreferencesManager from the register by InstanceId, copies eight
 * shared values into the control and listens for edits. Each edit marks the page modified and
 * pushes four of the values into a separate preview manager. OnApply writes all eight values back
 * and saves them, and OnDispose unsubscribes and returns the manager to the register. OnApply
 * depends on OnInitialize having run first.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Interop.Components.Preferences;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences;
using QUAREVIA.Monitor.UI.Domain.Preferences;
using System.Drawing;
using QUAREVIA.Framework.Core.PreferencesContract;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    public sealed class PortfolioMonitorTradingPreferencePage : PreferencePage<TradingDisplayPreferencesControl>
    {
        /// <summary>
        /// Taken from the register in OnInitialize and released in OnDispose. It is null before
        /// initialization and after disposal.
        /// </summary>
        private MonitorPreferencesManager _monitorPreferencesManager;
        /// <summary>
        /// A separate manager that uses the trading preview instance id for both id arguments and
        /// an empty Guid. It receives only the values the preview shows.
        /// </summary>
        private MonitorPreferencesManager _tradingPreviewMonitorPreferencesManager;
        /// <summary>
        /// As a C# field initializer, this runs before the base constructor, so the component
        /// exists before any page method can use it.
        /// </summary>
        private readonly MonitorPreferencesManagerComponent _monitorPreferenceComponents = ComponentManagerAx.ComponentManagerInstance.CreateObject<MonitorPreferencesManagerComponent>();

        public PortfolioMonitorTradingPreferencePage()
            : base(new TradingDisplayPreferencesControl())
        {
            BackColor = Color.FromArgb(233, 233, 233);
            Text = "PortfolioMonitorTradingPreferencePage";
        }

        protected override void OnDispose()
        {
            // Unsubscribing first means no edit event can reach notifyTradingPreview while the
            // page is being torn down.
            HostedControl.TradingDisplayPreferencesModified -= onPreferencesControlTradingDisplayPreferencesModified;

            // The register entry is released only when Get succeeded. If initialization never ran
            // or failed before that call, there is nothing to hand back.
            if (_monitorPreferencesManager != null)
            {
                _monitorPreferenceComponents.MonitorPreferencesManagerRegister.Release(InstanceId);
                _monitorPreferencesManager = null;
            }
            base.OnDispose();
        }

        /// <summary>
        /// Copies all eight control values into the shared preferences, then saves them once.
        /// _monitorPreferencesManager must already have been set by OnInitialize.
        /// </summary>
        protected override void OnApply()
        {
            base.OnApply();
            _monitorPreferencesManager.SharedPreferences.AreDifferentForEachTabAccountsAllowed = HostedControl.AreDifferentAccountsForEachTabAllowed;
            _monitorPreferencesManager.SharedPreferences.ToShowHighLowIndication = HostedControl.ToShowHighLowIndication;
            _monitorPreferencesManager.SharedPreferences.HighLowMode = HostedControl.HighLowModeValue;
            _monitorPreferencesManager.SharedPreferences.ToShowAverageFillPriceIndication = HostedControl.ToShowAverageFillPriceIndication;
            _monitorPreferencesManager.SharedPreferences.IsFastClickEnabled = HostedControl.IsFastClickEnabled;
            _monitorPreferencesManager.SharedPreferences.IsMiddleClickEnabled = HostedControl.IsMiddleClickEnabled;
            _monitorPreferencesManager.SharedPreferences.IsSweepModeEnabled = HostedControl.IsSweepModeEnabled;
            _monitorPreferencesManager.SharedPreferences.ToRequestImpliedVolume = HostedControl.ToRequestImpliedVolume;

            _monitorPreferencesManager.SharedPreferences.Save();
        }

        /// <summary>
        /// The base initialization runs first. Any failure inside the try block hides the page
        /// instead of propagating, and fields assigned before the failure keep their values.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            try
            {
                initializeLayout();
                HostedControl.TradingDisplayPreferencesModified += onPreferencesControlTradingDisplayPreferencesModified;
                _monitorPreferencesManager = _monitorPreferenceComponents.MonitorPreferencesManagerRegister.Get(InstanceId);
                _tradingPreviewMonitorPreferencesManager = new MonitorPreferencesManager(_monitorPreferenceComponents.PreferenceManager, false, PreferencePage<TradingDisplayPreferencesControl>.TRADING_PREVIEW_INSTANCE_ID, PreferencePage<TradingDisplayPreferencesControl>.TRADING_PREVIEW_INSTANCE_ID, default(Guid));
                
                HostedControl.AreDifferentAccountsForEachTabAllowed = _monitorPreferencesManager.SharedPreferences.AreDifferentForEachTabAccountsAllowed;
                HostedControl.ToShowHighLowIndication = _monitorPreferencesManager.SharedPreferences.ToShowHighLowIndication;
                // A stored HighLowMode of 0 is not copied, so the control keeps its own default.
                // OnApply then writes that default back, so a stored 0 is replaced on the next
                // apply.
                if (_monitorPreferencesManager.SharedPreferences.HighLowMode != 0)
                {
                    HostedControl.HighLowModeValue = _monitorPreferencesManager.SharedPreferences.HighLowMode;
                }
                HostedControl.ToShowAverageFillPriceIndication = _monitorPreferencesManager.SharedPreferences.ToShowAverageFillPriceIndication;
                HostedControl.IsFastClickEnabled = _monitorPreferencesManager.SharedPreferences.IsFastClickEnabled;
                HostedControl.IsMiddleClickEnabled = _monitorPreferencesManager.SharedPreferences.IsMiddleClickEnabled;
                HostedControl.IsSweepModeEnabled = _monitorPreferencesManager.SharedPreferences.IsSweepModeEnabled;
                HostedControl.ToRequestImpliedVolume = _monitorPreferencesManager.SharedPreferences.ToRequestImpliedVolume;
            }
            catch (Exception e)
            {
                Log.Error(e, "Initialization of Monitor Preferences Page is failed!");
                Visible = false;
            }
        }

        private void onPreferencesControlTradingDisplayPreferencesModified(object sender, EventArgs e)
        {
            // SetModified marks the page as changed so the host can offer to apply it. The preview
            // is then updated straight away, without waiting for apply.
            SetModified();
            notifyTradingPreview();
        }

        /// <summary>
        /// The changes are batched between SuspendLayout and ResumeLayout(false), so no layout pass
        /// is forced at the end. The control fills the page, and AutoScroll adds scroll bars when
        /// the control's contents are larger than the page.
        /// </summary>
        private void initializeLayout()
        {
            SuspendLayout();
            HostedControl.Dock = System.Windows.Forms.DockStyle.Fill;
            HostedControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            HostedControl.Location = new System.Drawing.Point(0, 0);
            HostedControl.Size = DefaultSize;
            Size = DefaultSize;
            AutoScroll = true;
            ResumeLayout(false);
        }

        /// <summary>
        /// Only high/low indication, high/low mode, average fill price and fast click reach the
        /// preview. They are saved with DirectWhenClone under the literal group name string, not
        /// the shared manager's normal Save.
        /// </summary>
        private void notifyTradingPreview()
        {
            _tradingPreviewMonitorPreferencesManager.SharedPreferences.ToShowHighLowIndication = HostedControl.ToShowHighLowIndication;
            _tradingPreviewMonitorPreferencesManager.SharedPreferences.HighLowMode = HostedControl.HighLowModeValue;
            _tradingPreviewMonitorPreferencesManager.SharedPreferences.ToShowAverageFillPriceIndication = HostedControl.ToShowAverageFillPriceIndication;
            _tradingPreviewMonitorPreferencesManager.SharedPreferences.IsFastClickEnabled = HostedControl.IsFastClickEnabled;

            _tradingPreviewMonitorPreferencesManager.SharedPreferences.Save(PreferenceApplyingStyle.DirectWhenClone, "TRADING_PREVIEW_GROUP_NAME");
        }

    }
}
