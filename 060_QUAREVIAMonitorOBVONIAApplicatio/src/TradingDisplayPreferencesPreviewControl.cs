using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.Domain.Preferences;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper {
    /// <summary>
    /// Hosts the trading preview of PortfolioMonitorTradingPreviewPage: the preview control its
    /// controller makes, filling the page. The style the page edits is the preview's own, so each
    /// edit shows at once.
    /// </summary>
    public sealed class TradingDisplayPreferencesPreviewControl : UserControl {
        #region Private Fields

        private IPreferencesPreviewController _previewController;

        #endregion

        #region Public Properties

        /// <summary>
        /// The preview monitor control; null until Initialize.
        /// </summary>
        public MonitorControlBase PreviewControl {
            get { return _previewController == null ? null : _previewController.PreviewControl; }
        }

        /// <summary>
        /// The style of the preview control.
        /// </summary>
        public MonitorControlStyle MonitorControlStyle {
            get { return PreviewControl.Style; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Attaches the preview; may be called only once.
        /// </summary>
        public void Initialize(IPreferencesPreviewController previewController) {
            QUAREVIAUtils.VerifyArgumentNotNull(previewController, "previewController");
            QUAREVIAUtils.Verify(_previewController == null, "Preview can be initialized only once!");

            _previewController = previewController;
            MonitorControlBase previewControl = previewController.PreviewControl;
            previewControl.Dock = DockStyle.Fill;
            Controls.Add(previewControl);
        }

        #endregion
    }
}
