// Stand-in for the native host application (not part of this code and not rebuilt): the host's spread
// matrix window, which creates the spread matrix's .NET side (part 040 over 133), hands it the host's
// spread matrix controller and the expression to show, and lists what the controller is asked to do
// and the orders of the host's order manager.

extern alias SpreadMatrixWrapper;

using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using ORILib;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.BrandingContract;

using SpreadMatrixAxControl = SpreadMatrixWrapper::QUAREVIA.Application.IC.SpreadMatrixWrapper.SpreadMatrixAxControl;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's spread matrix window: its Trade button (the matrix's trading mode), the spread
    /// matrix control of the expression, and under it the requests of its controller (orders,
    /// views, messages) and the host's orders with their state; its trading view of a contract is
    /// its order ticket.
    /// </summary>
    public sealed class SpreadMatrixHostWindow : Form
    {
        private readonly SpreadMatrixAxControl _spreadMatrix;
        private readonly HostSpreadMatrixController _controller;
        private readonly HostOrderManager _orderManager;
        private readonly ListBox _requests = new ListBox { Dock = DockStyle.Bottom, Height = 90, IntegralHeight = false };
        private readonly ListBox _orders = new ListBox { Dock = DockStyle.Bottom, Height = 90, IntegralHeight = false };
        private readonly Timer _ordersTimer = new Timer { Interval = 500 };
        private readonly CheckBox _trade = new CheckBox { Text = "Trade", Dock = DockStyle.Top, Appearance = Appearance.Button, Height = 24 };

        /// <summary>
        /// Hands the created spread matrix its trading context and the controller, and has it show
        /// the expression.
        /// </summary>
        internal SpreadMatrixHostWindow(string componentName, SpreadMatrixAxControl spreadMatrix, HostSpreadMatrixController controller,
            HostTradingContextManager tradingContext, HostOrderManager orderManager, string expression)
        {
            _spreadMatrix = QUAREVIAUtils.EnsureArgumentNotNull(spreadMatrix, "spreadMatrix");
            _controller = QUAREVIAUtils.EnsureArgumentNotNull(controller, "controller");
            _orderManager = QUAREVIAUtils.EnsureArgumentNotNull(orderManager, "orderManager");

            Text = string.Format("{0} - {1} - {2}", BrandingHelper.Instance.ProductName, componentName, expression);
            ClientSize = new Size(900, 620);
            _spreadMatrix.Dock = DockStyle.Fill;
            Controls.Add(_spreadMatrix);
            Controls.Add(_requests);
            Controls.Add(_orders);
            Controls.Add(_trade);
            _trade.CheckedChanged += (sender, e) => _spreadMatrix.SwitchTradingMode();

            _controller.Requested += onRequested;
            _controller.ViewLaunched += onViewLaunched;
            _spreadMatrix.SetTradingContextManager(tradingContext);
            _spreadMatrix.InitializeFactory(_controller);
            _spreadMatrix.ShowSpreadExpression(expression);

            _ordersTimer.Tick += (sender, e) => showOrders();
            _ordersTimer.Start();
        }

        /// <summary>
        /// The window of a created spread matrix's .NET side with a controller the host creates
        /// for it and the expression; null for another component.
        /// </summary>
        public static SpreadMatrixHostWindow Open(string componentName, object component, Func<HostSpreadMatrixController> createController,
            HostTradingContextManager tradingContext, HostOrderManager orderManager, string expression)
        {
            var spreadMatrix = component as SpreadMatrixAxControl;
            return spreadMatrix == null ? null
                : new SpreadMatrixHostWindow(componentName, spreadMatrix, createController(), tradingContext, orderManager, expression);
        }

        /// <summary>The spread matrix's .NET side.</summary>
        public SpreadMatrixAxControl SpreadMatrix
        {
            get { return _spreadMatrix; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _ordersTimer.Dispose();
                _controller.Requested -= onRequested;
                _controller.ViewLaunched -= onViewLaunched;
                _spreadMatrix.Dispose();
                _controller.Dispose();
            }

            base.Dispose(disposing);
        }

        private void onRequested(object sender, DataEventArgs<string> e)
        {
            _requests.Items.Add(e.Data);
            _requests.TopIndex = _requests.Items.Count - 1;
        }

        /// <summary>The host's trading view of a contract or spread is its order ticket.</summary>
        private void onViewLaunched(object sender, HostLaunchViewEventArgs e)
        {
            if (e.ViewType == SpreadMatrixLib.ELaunchViewType.VT_TRADING)
            {
                new HostOrderTicketWindow(_controller, e.Symbol, e.Price).Show(this);
            }
        }

        /// <summary>The host's orders, newest first: id, side, size, symbol, price, state and fills.</summary>
        private void showOrders()
        {
            string[] lines = _orderManager.Orders.Reverse().Select(o => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5} filled {6} @ {7}",
                o.OrderID, o.PlaceOrder.side == eOMOrderSide.eOM_OS_Buy ? "Buy" : "Sell", o.PlaceOrder.size, o.PlaceOrder.Symbol,
                o.PlaceOrder is IOMPlaceLimitOrder ? ((IOMPlaceLimitOrder)o.PlaceOrder).limitprice.ToString(CultureInfo.InvariantCulture) + " LMT" : "MKT",
                o.ostat, o.fillSize, o.averageFillPrice)).ToArray();
            if (!lines.SequenceEqual(_orders.Items.Cast<string>()))
            {
                _orders.Items.Clear();
                _orders.Items.AddRange(lines);
            }
        }
    }
}
