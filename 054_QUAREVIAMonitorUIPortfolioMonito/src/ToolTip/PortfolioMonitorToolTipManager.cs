/*
 * Shows delayed tooltips over the portfolio grid. The constructor starts a controller that raises
 * a content request whenever a tooltip is due. Each request is hit-tested and handed to the
 * builder, which Initialize creates. Initialize therefore has to run before any request or setter
 * call. An optional order tooltip manager supplies extra text through a callback and is reset each
 * time a tooltip closes.
 */
using System;

using QUAREVIA.Framework.UI.Controls.ToolTip;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.ToolTip {
    internal sealed class PortfolioMonitorToolTipManager : GridControlExtension, IDisposable {
        private const int TOOL_TIP_DELAY = 750;

        private PortfolioMonitorToolTipBuilder _toolTipBuilder;

        private ToolTipController _toolTipController;
        private SimpleToolTip _toolTip;

        private IOrderTooltipManager _orderTooltipManager;

        public PortfolioMonitorToolTipManager(GridControl gridControl) : base(gridControl) {
            _toolTip = CreateToolTip();

            _toolTipController = CreateToolTipController(gridControl, _toolTip);
            _toolTipController.ContentRequested += onToolTipControllerContentRequested;
            _toolTipController.ToolTipClosed += onToolTipClosed;
            _toolTipController.Start();
        }

        public void SetMetadataProvider(IMetadataProvider metadataProvider) {
            _toolTipBuilder.SetMetadataProvider(metadataProvider);
        }
        /// <summary>
        /// Takes ownership of the given manager: any previous one is disposed before it is
        /// replaced. Null is accepted, in which case the callback yields an empty string.
        /// </summary>
        public void SetOrderTooltipManager(IOrderTooltipManager orderTooltipManager) {
            if (_orderTooltipManager != null) {
                _orderTooltipManager.Dispose();
                _orderTooltipManager = null;
            }

            _orderTooltipManager = orderTooltipManager;
            _toolTipBuilder.SetOrderTooltipTextGetter(getOrderTooltipText);
        }

        public override void Initialize() {
            base.Initialize();

            _toolTipBuilder = new PortfolioMonitorToolTipBuilder(DataSource, GridControl.TooltipStyle, GridControl.GridStyle);
        }

        public static ToolTipController CreateToolTipController(System.Windows.Forms.Control control, SimpleToolTip toolTip) {
            ToolTipController toolTipController = new ToolTipController(control, toolTip);

            toolTipController.IsToolTipTextUpdated = true;
            toolTipController.Duration = int.MaxValue;
            toolTipController.Delay = TOOL_TIP_DELAY;

            return toolTipController;
        }
        public static SimpleToolTip CreateToolTip() {
            return new SimpleToolTip {
                Padding = new System.Windows.Forms.Padding(6, 2, 8, 4)
            };
        }

        /// <summary>
        /// Each resource is null-checked and then cleared, so a second call does nothing. The
        /// controller is stopped and unhooked first, so no event reaches the handlers while the
        /// other resources are being released.
        /// </summary>
        public void Dispose() {
            if (_toolTipController != null) {
                _toolTipController.Stop();
                _toolTipController.ContentRequested -= onToolTipControllerContentRequested;
                _toolTipController.ToolTipClosed -= onToolTipClosed;

                _toolTipController.Dispose();
                _toolTipController = null;
            }

            if (_toolTipBuilder != null) {
                _toolTipBuilder.Dispose();
                _toolTipBuilder = null;
            }

            if (_toolTip != null) {
                _toolTip.Dispose();
                _toolTip = null;
            }

            if (_orderTooltipManager != null) {
                _orderTooltipManager.Dispose();
                _orderTooltipManager = null;
            }
        }

        /// <summary>
        /// RefreshData fills e.Content and returns false when there is nothing to show, which
        /// cancels the tooltip. A row drag also cancels it, and is checked first so the builder is
        /// not called in that case.
        /// </summary>
        private void onToolTipControllerContentRequested(object sender, ContentRequestedEventArgs e) {
            var gridHI = GridView.CalcHitInfo(e.CursorPosition);
            var viewAreaInfo = GridControl.ViewAreaInfoProvider.GetViewAreaInfo(e.CursorPosition);

            if (GridView.IsDraggingRows() ||
                !_toolTipBuilder.RefreshData(gridHI, viewAreaInfo, e.Content)) {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Does nothing until an order tooltip manager has been set.
        /// </summary>
        private void onToolTipClosed(object sender, System.EventArgs eventArgs) {
            if (_orderTooltipManager != null) {
                _orderTooltipManager.Reset();
            }
        }

        /// <summary>
        /// Reads the field at call time, so a later SetOrderTooltipManager or Dispose takes effect
        /// without registering the getter with the builder again.
        /// </summary>
        private string getOrderTooltipText(
            IPortfolioMonitorColumn column, 
            IPortfolioMonitorRow row, 
            IPortfolioMonitorCell cell) {

            if (_orderTooltipManager == null) {
                return string.Empty;
            }

            return _orderTooltipManager.GetTooltipText(column, row, cell);
        }
    }
}
