// Stand-in for the native host application (not part of this code and not rebuilt): its order ticket, the
// trading view the host opens for a contract or spread of the spread matrix ("Place an Order..."), which
// places the order through the host's spread matrix controller with its order manager.

using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;

using SpreadMatrixLib;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's order ticket of a contract or spread: quantity and limit price (the price the
    /// view was opened with; empty for a market order), Buy and Sell.
    /// </summary>
    public sealed class HostOrderTicketWindow : Form
    {
        private readonly HostSpreadMatrixController _controller;
        private readonly string _symbol;
        private readonly NumericUpDown _quantity = new NumericUpDown { Minimum = 1, Maximum = 10000, Value = 1, Width = 80 };
        private readonly TextBox _price = new TextBox { Width = 100 };

        /// <summary>Opens the ticket of the symbol at the price (none: a market order).</summary>
        public HostOrderTicketWindow(HostSpreadMatrixController controller, string symbol, double price)
        {
            _controller = QUAREVIAUtils.EnsureArgumentNotNull(controller, "controller");
            _symbol = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(symbol, "symbol");

            Text = "Order - " + symbol;
            ClientSize = new Size(460, 80);
            _price.Text = price == HostLaunchViewEventArgs.PRICE_NOT_SPECIFIED ? string.Empty : price.ToString(CultureInfo.InvariantCulture);
            var buy = new Button { Text = "Buy", Width = 70 };
            var sell = new Button { Text = "Sell", Width = 70 };
            buy.Click += (sender, e) => place(true);
            sell.Click += (sender, e) => place(false);
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            panel.Controls.AddRange(new Control[]
            {
                new Label { Text = symbol, AutoSize = true }, new Label { Text = "Qty", AutoSize = true }, _quantity,
                new Label { Text = "Limit", AutoSize = true }, _price, buy, sell,
            });
            Controls.Add(panel);
        }

        /// <summary>A limit order at the ticket's price, or a market order without one; the ticket closes.</summary>
        private void place(bool isBuy)
        {
            double price;
            if (double.TryParse(_price.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out price))
            {
                _controller.PlaceLimitOrder(_symbol, _quantity.Value, isBuy, price, null, eOMPositionAction.emAutoDetect);
            }
            else
            {
                _controller.PlaceMarketOrder(_symbol, _quantity.Value, isBuy, eOMPositionAction.emAutoDetect);
            }

            Close();
        }
    }
}
