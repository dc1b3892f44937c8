/*
 * Opens StackedOrdersPopup over a shown owner form and checks the grid it builds. The popup raises
 * RequestAdditionalOrderInfo for the orders it is given, and the test handler fills in their
 * display strings and marks the event Handled. The grid rows are then read back by column name.
 * Account names come from the Accounts provider set before Show, and every Order belongs to
 * account 17. findGrid walks the popup form's control tree to reach the DevExpress grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using NUnit.Framework;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.UI.Accessories.StackedOrders;
using QUAREVIA.Market.UI.AccessoriesContract;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

namespace Monitor.Tests
{
    /// <summary>
    /// 136's stacked orders popup as the portfolio monitor's stacked orders controller opens it over a
    /// cell: the orders the controller describes (price, size, type, side) listed with their account.
    /// </summary>
    [TestFixture]
    public class StackedOrdersPopupTests
    {
        private static readonly AccountId Account = new AccountId(17);

        private Form _owner;
        private StackedOrdersPopup _popup;

        [SetUp]
        public void SetUp()
        {
            // The owner is placed manually at the origin and shown before the popup is constructed
            // on it.
            _owner = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), Size = new Size(600, 400) };
            _owner.Show();
            _popup = new StackedOrdersPopup(_owner);
            // The popup looks up account names through this provider; GetAccount below sets the
            // name format.
            _popup.SetAccountProvider(new Accounts());
        }

        [TearDown]
        public void TearDown()
        {
            _popup.Close();
            _popup.Dispose();
            _owner.Dispose();
        }

        [Test]
        public void Popup_ListsTheOrdersTheControllerDescribes()
        {
            var buy = new Order(OrderSide.Buy, 3);
            var sell = new Order(OrderSide.Sell, 2);
            var hidden = new Order(OrderSide.Sell, 1);
            _popup.RequestAdditionalOrderInfo += (sender, e) =>
            {
                // Leaving the hidden order's event unhandled is expected to keep it out of the
                // grid, so three orders give two rows.
                if (e.Order == hidden)
                {
                    return;
                }
                e.Price = e.Order == buy ? "4321.25" : "4322.50";
                e.Size = e.Order.RemainSize.ToString();
                e.OrderTypeString = "LMT";
                e.OrderSideString = e.Order.Side == OrderSide.Buy ? "BUY" : "SELL";
                // Icon data is set together with the strings; the Update test sets it as well,
                // even though its handler fills nothing else.
                e.OrderInfoIconData = new OrderInfoIconData();
                e.Handled = true;
            };

            _popup.Show(new Point(100, 100), "EP orders", new IOrderState[] { buy, sell, hidden });
            // Lets the shown form handle its pending messages before its controls are inspected.
            Application.DoEvents();

            Assert.IsTrue(_popup.Visible);
            // The popup form is found by the title passed to Show; Single fails if no form or more
            // than one form carries that title.
            Form form = Application.OpenForms.Cast<Form>().Single(f => f.Text == "EP orders");
            // A point five pixels inside the form's top-left corner must count as inside the
            // popup.
            Assert.IsTrue(_popup.IsPointInView(new Point(form.Left + 5, form.Top + 5)));
            GridView view = (GridView)findGrid(form).MainView;
            Assert.AreEqual(2, view.RowCount);
            // Row order is not asserted, so the buy row is found by its Side text. With exactly
            // two rows the sell row is the other index: buyRow 0 gives sellRow 1, and buyRow 1
            // gives 0.
            int buyRow = Enumerable.Range(0, view.RowCount).Single(i => (string)view.GetRowCellValue(i, "Side") == "BUY");
            int sellRow = 1 - buyRow;
            Assert.AreEqual("SELL", view.GetRowCellValue(sellRow, "Side"));
            Assert.AreEqual("4321.25", view.GetRowCellValue(buyRow, "Price"));
            Assert.AreEqual("3", view.GetRowCellValue(buyRow, "Size"));
            // Built by Accounts.GetAccount from gateway id 17.
            Assert.AreEqual("Account 17", view.GetRowCellValue(buyRow, "AccountName"));
        }

        [Test]
        public void Update_KeepsListingOrdersNotPlacedYet()
        {
            // These orders have no placement data, since Id and PlacedOrder are null in Order. The
            // handler sets only icon data and Handled.
            var orders = new IOrderState[] { new Order(OrderSide.Buy, 3), new Order(OrderSide.Sell, 2) };
            _popup.RequestAdditionalOrderInfo += (sender, e) => { e.OrderInfoIconData = new OrderInfoIconData(); e.Handled = true; };
            _popup.Show(new Point(100, 100), "EP orders", orders);

            // Update with the same title and orders must still list both rows.
            _popup.Update("EP orders", orders);
            Application.DoEvents();

            Form form = Application.OpenForms.Cast<Form>().Single(f => f.Text == "EP orders");
            Assert.AreEqual(2, ((GridView)findGrid(form).MainView).RowCount);
        }

        /// <summary>
        /// Depth-first search: returns the first GridControl found among a control's children or
        /// inside a child's own tree, and null when there is none.
        /// </summary>
        private static GridControl findGrid(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                GridControl grid = child as GridControl ?? findGrid(child);
                if (grid != null)
                {
                    return grid;
                }
            }
            return null;
        }

        /// <summary>
        /// Supplies account names and the single shared Account. The members that throw
        /// NotSupportedException make a test fail if the popup calls them.
        /// </summary>
        private sealed class Accounts : IAccountProvider
        {
            public event EventHandler<EventArgs> AccountsUpdated { add { } remove { } }
            public event EventHandler<QUAREVIA.Framework.Domain.DataContract.Observers.DataEventArgs<AccountId>> AccountConnectionStatusChanged { add { } remove { } }

            /// <summary>
            /// The name is "Account " plus the gateway id, which gives "Account 17" for the shared
            /// Account.
            /// </summary>
            public AccountData GetAccount(AccountId accountId) =>
                new AccountData(accountId, "Account " + accountId.GatewayAccountId, string.Empty, string.Empty, string.Empty, false);

            public AccountConnectionStatus GetAccountConnectionStatus(AccountId accountId) => throw new NotSupportedException();
            public IEnumerable<AccountId> GetAccounts() => new[] { Account };
            public void ConnectAccount(AccountId accountId) => throw new NotSupportedException();
            public bool IsDataValid => true;
        }

        /// <summary>
        /// An order state whose only own values are side and remaining size. Everything else is
        /// fixed, so the test handler tells orders apart by reference.
        /// </summary>
        private sealed class Order : IOrderState
        {
            public Order(OrderSide side, decimal remainSize)
            {
                Side = side;
                RemainSize = remainSize;
            }

            public OrderSide Side { get; }
            public decimal RemainSize { get; }
            public AccountId AccountId => Account;
            public string Symbol => "F.US.EPZ6";
            public UniqueOrderId Id => null;
            public OrderPlacementData PlacedOrder => null;
            public string GatewayOrderId => string.Empty;
            public OrderType Type => default(OrderType);
            public ExtendedOrderSide ExtendedSide => default(ExtendedOrderSide);
            public OrderStatus Status => default(OrderStatus);
            public double AverageFillPrice => 0;
            public int FillCount => 0;
            public decimal FillSize => 0;
            public DateTime PlaceTime => DateTime.MinValue;
            public DateTime LastFillTime => DateTime.MinValue;
            public DateTime TimeLast => DateTime.MinValue;
            public IList<OrderTransaction> Transactions => new List<OrderTransaction>();
            public OrderModificationData ModificationData => null;
            public bool IsAcknowledgeDelayed => false;
            public string ParentGatewayOrderId => string.Empty;
            public bool IsParent => false;
            public string ExchangeOrderId => string.Empty;
        }
    }
}
