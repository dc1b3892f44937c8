/*
 * Opens trading windows by name through HostApplication.Open and drives them the way a user would,
 * against the host's order manager and market data. The fixture runs in a single-threaded
 * apartment for the Windows Forms controls, and one host serves both tests. Each test shows its
 * window, finds controls with a depth-first search, and uses waitUntil to pump messages until the
 * host's asynchronous updates appear. The algo order monitor test cancels the orders of account 7
 * and waits for a grid row to change state. The quoteboard test reads private button and panel
 * maps by reflection, clicks sell, and waits for a filled order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using NUnit.Framework;
using ORILib;
using QUAREVIA.HostStandIn;
using QUAREVIA.Trading.FxQuoteboard.UI;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.BuySellButton;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.OrderSizePanel;

namespace Host.Tests.Trading
{
    /// <summary>
    /// The trading windows the host stand-in creates by name (Config/Components.ini) over its order
    /// manager and market data.
    /// </summary>
    [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
    public class TradingWindowTests
    {
        private string _dataDirectory;
        private HostApplication _host;

        [OneTimeSetUp]
        public void StartHost()
        {
            _dataDirectory = Path.Combine(Path.GetTempPath(), "Host.Tests." + Guid.NewGuid().ToString("N"));
            _host = new HostApplication(_dataDirectory);
            _host.Start();
        }

        [OneTimeTearDown]
        public void StopHost()
        {
            // The host is disposed before its temporary directory is deleted recursively.
            _host.Dispose();
            Directory.Delete(_dataDirectory, true);
        }

        [Test]
        public void AlgoOrderMonitor_ListsTheAlgoOrdersOfTheTradingAccount_AndACancelledOrderChangesItsState()
        {
            // The using block disposes the window even when an assertion fails before Close is
            // reached.
            using (Form window = _host.Open("AlgoOrderMonitorAx"))
            {
                window.Show();
                GridView view = (GridView)find<GridControl>(window).MainView;
                // Single finds the column by its caption, and fails if there is no such column or
                // more than one.
                GridColumn state = view.Columns.Cast<GridColumn>().Single(c => c.Caption == "State");
                GridColumn algo = view.Columns.Cast<GridColumn>().Single(c => c.Caption == "Algo");

                // A new window trades in account 7, which holds the TWAP and iceberg orders of Config/OrderManager.ini.
                Func<string[]> algos = () => Enumerable.Range(0, view.RowCount).Select(r => view.GetRowCellDisplayText(r, algo)).OrderBy(a => a).ToArray();
                waitUntil(() => algos().SequenceEqual(new[] { "Iceberg", "TWAP" }), () => "algos: " + string.Join(", ", algos()));

                // The account is identified only by gateway account ID 7, the account the new
                // window trades in.
                IOMAccount account = new HostOrderObjects.Account { AcctID = new HostOrderObjects.AcctId { gwacctid = 7 } };
                // Cancels the EUR/USD orders of that account on any side; the remaining arguments
                // are defaults, and the call must return true.
                Assert.IsTrue(_host.OrderManager.CancelAllOrders(true, "EUR/USD", account, null, eOMOrderSide.eOM_OS_Unknown,
                    default(AlgoIdStruct), EUILevel.eullOperator, default(eOMParkedFlag), default(CancelAllOrdersInterfaceType)));

                // Single expects exactly one TWAP row, and that row's index is then watched for
                // the state change.
                int row = Enumerable.Range(0, view.RowCount).Single(r => view.GetRowCellDisplayText(r, algo) == "TWAP");
                // The state changes asynchronously, so the test polls until the cell shows
                // "Canceled" and otherwise reports the text it last saw.
                waitUntil(() => view.GetRowCellDisplayText(row, state) == "Canceled", () => "state: " + view.GetRowCellDisplayText(row, state));
                window.Close();
            }
        }

        [Test]
        public void FxQuoteboard_SellPlacesAMarketSellOrder_ThatTheHostFills()
        {
            using (Form window = _host.Open("TabbedFxQuoteboardAx"))
            {
                window.Show();
                // The card of the launch symbol ([FXQB] LastUsedSymbol, EUR/USD as shipped), its sell button once it shows the ask.
                var board = find<FxQuoteboardControl>(window);
                // This is a lambda, so every call reads the private map again, and First takes the
                // button of the first card in the map's enumeration.
                Func<HostBuySellButton> sell = () => ((Dictionary<int, IBuySellButton>)typeof(FxQuoteboardControl)
                    .GetField("_sellButtonsMap", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(board)).Values.Cast<HostBuySellButton>().First();
                // The button is usable once it shows a price, which is when the card has received
                // its quote.
                waitUntil(() => !string.IsNullOrEmpty(sell().Price), () => "sell button: " + sell().Symbol);
                string symbol = sell().Symbol;
                // A new window shows the whole card, down to its order size (which the host paints in the board's grid).
                HostOrderSizePanel orderSize = ((Dictionary<int, IOrderSizePanel>)typeof(FxQuoteboardControl)
                    .GetField("_orderSizePanelsMap", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(board)).Values.Cast<HostOrderSizePanel>().First();
                // The panel's bounds are relative to the grid, so they go to screen coordinates
                // through the grid and back to the window's client coordinates, letting Contains
                // compare within one frame.
                Rectangle shown = window.RectangleToClient(find<GridControl>(board).RectangleToScreen(orderSize.Bounds));
                Assert.IsTrue(window.ClientRectangle.Contains(shown), "order size at {0} in a frame of {1}", shown, window.ClientSize);

                // A press followed by a release makes one click, and the sell order is expected
                // only after both.
                sell().OnMouseLeftButtonDown();
                sell().OnMouseLeftButtonUp();

                // The test succeeds once any order on the card's symbol is both a sell and filled,
                // and the host's fill arrives asynchronously.
                waitUntil(() => _host.OrderManager.Orders.Any(o => o.PlaceOrder.Symbol == symbol && o.PlaceOrder.side == eOMOrderSide.eOM_OS_Sell
                    && o.ostat == eOMOrderStat.eOM_OS_Filled), () => "no filled sell order of " + symbol);
                window.Close();
            }
        }

        /// <summary>
        /// Depth-first search: a control of type T returns itself; otherwise each child is searched
        /// in order and the first match is returned, or null when the subtree has none.
        /// </summary>
        private static T find<T>(Control control) where T : Control
        {
            return control as T ?? control.Controls.Cast<Control>().Select(find<T>).FirstOrDefault(c => c != null);
        }

        /// <summary>Pumps the host's application thread until the condition holds (10 seconds at most).</summary>
        private static void waitUntil(Func<bool> condition, Func<string> seen)
        {
            // Each pass runs queued messages, then sleeps 20 ms, so the condition is checked about
            // every 20 ms until 10 seconds have passed.
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }

            // The condition is checked once more after the loop, so a condition met on the last
            // pass still passes. seen() is evaluated on success as well as on failure.
            Assert.IsTrue(condition(), seen());
        }
    }
}
