/*
 * Builds the display preferences page used by trading. It supplies MonitorPreferencePage with a
 * control that has every content section enabled and a portfolio monitor preview controller.
 */
using QUAREVIA.Monitor.UI.Domain.Preferences;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Preview;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper {
    public sealed class PortfolioMonitorDisplayPageForTrading : MonitorPreferencePage {
        #region Constructors

        public PortfolioMonitorDisplayPageForTrading()
            : base(createPreferencesControl()) {
        }


        #endregion

        #region Private Helpers

        /// <summary>
        /// Static because it runs inside the base constructor call, before the page instance
        /// exists. The control is initialized before the base class receives it.
        /// </summary>
        private static DisplayPreferencesControl createPreferencesControl() {
            var displayPreferencesControl = new DisplayPreferencesControl(DisplayPreferencesContentFlags.AreAllEnabled);
            displayPreferencesControl.Initialize(new PortfolioMonitorPreviewController());
            return displayPreferencesControl;
        }

        #endregion
    }
}
