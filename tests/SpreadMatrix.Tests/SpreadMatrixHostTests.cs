using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using ORILib;
using QUAREVIA.HostStandIn;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using OrderSide = QUAREVIA.Market.Model.SpreadMatrixContract.OrderSide;

namespace SpreadMatrix.Tests
{
    /// <summary>
    /// The spread matrix (040 over 133) as the host stand-in opens it (SpreadMatrix of
    /// Config/Components.ini) for the commodity EP of its market data, driven by the host's spread
    /// matrix controller.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class SpreadMatrixHostTests
    {
        private string _dataDirectory;
        private HostApplication _host;
        private SpreadMatrixHostWindow _window;

        [SetUp]
        public void OpenSpreadMatrix()
        {
            // Each test gets its own temporary directory, which Close deletes together with
            // everything in it.
            _dataDirectory = Path.Combine(Path.GetTempPath(), "SpreadMatrix.Tests." + Guid.NewGuid().ToString("N"));
            _host = new HostApplication(_dataDirectory);
            _host.Start();
            // The quotes move when the test moves them.
            _host.MarketData.Dispose();
            _window = (SpreadMatrixHostWindow)_host.Open("SpreadMatrix");
            _window.Show();
            // The model is set after the window is shown, so messages are pumped until it appears.
            pumpUntil(() => _window.SpreadMatrix.Model != null);
        }

        [TearDown]
        public void Close()
        {
            _window.Dispose();
            _host.Dispose();
            // The directory is deleted last, after both the window and the host are disposed.
            Directory.Delete(_dataDirectory, true);
        }

        [Test]
        public void SpreadMatrix_ShowsTheCommoditysSpreadsPricedFromTheirLegs_AndFollowsThem()
        {
            ISpreadMatrixModel model = _window.SpreadMatrix.Model;
            IContractInfo[] contracts = model.Contracts["EP"].ToArray();
            CollectionAssert.AreEqual(new[] { "EPZ6", "EPH7", "EPM7", "EPU7" }, contracts.Select(c => c.RowContract).ToArray());

            // The spread's cell listens to its quotes.
            IQuoteDispatcher spread = model.GetSpread(new SpreadIdentity(contracts[1], contracts[2])).SyntheticQuoteDispatcher;
            spread.BestBidAskPriceChanged += (sender, e) => { };
            pumpUntil(() => spread.IsSymbolResolved);
            spread.AdjustSubscription();
            // The market data uses two-digit years ("EPH27"), while the matrix uses "EPH7"; these
            // are the legs of the spread of contracts[1] and contracts[2].
            HostInstrument march = _host.MarketData.Find("EPH27"), june = _host.MarketData.Find("EPM27");
            // Two ticks check that the spread follows its legs, not that it matches them only
            // once.
            for (int tick = 0; tick < 2; tick++)
            {
                _host.MarketData.Tick();
                // The spread bid is March bid minus June ask, and the ask is March ask minus June
                // bid. For example, 100.50/100.75 and 101.00/101.25 give a bid of -0.75 and an ask
                // of -0.25.
                pumpUntil(() => spread.BidPrice == march.Bid - june.Ask);
                Assert.AreEqual(march.Bid - june.Ask, spread.BidPrice, "tick {0}", tick);
                Assert.AreEqual(march.Ask - june.Bid, spread.AskPrice, "tick {0}", tick);
            }
        }

        [Test]
        public void SpreadOfElectronicLegs_IsTheTypeAndHasThePermissionsItsCellEnablesItsButtonsFor()
        {
            ISpreadMatrixModel model = _window.SpreadMatrix.Model;
            IContractInfo[] contracts = model.Contracts["EP"].ToArray();
            ITradingEntity spread = model.GetSpread(new SpreadIdentity(contracts[1], contracts[2]));
            // Permissions arrive asynchronously, and None means they have not arrived yet.
            pumpUntil(() => spread.SyntheticQuoteDispatcher.TradingPermissions != TradingPermissions.None);

            // 133's spread cell enables its Sell/Buy buttons only for a MixedSpread whose
            // dispatcher keeps the permissions it is given.
            Assert.AreEqual(InstrumentTypes.MixedSpread, spread.InstrumentType);
            Assert.AreEqual(TradingPermissions.All, spread.SyntheticQuoteDispatcher.TradingPermissions);
        }

        [Test]
        public void LimitOrderOfASpreadCellsRouting_ReachesTheHostsOrderManagerAsItsLegs()
        {
            HostInstrument march = _host.MarketData.Find("EPH27"), june = _host.MarketData.Find("EPM27");
            // Prices are read before the tick, because Tick moves them and the limit leg is
            // expected at this March ask.
            double spreadAsk = march.Ask - june.Bid, marchAsk = march.Ask;
            // The order manager starts with the orders of its ini.
            int before = _host.OrderManager.Orders.Count;

            ITradeRouting routing = _window.SpreadMatrix.Model.GetTradeRouting();
            ILimitExecutionPattern pattern = routing.GetLimitExecutionPattern();
            pattern.ResetToDefault(2);
            routing.PlaceLimitOrder("SPREAD(EPH7-EPM7,,,1:1)", 1, OrderSide.Buy, spreadAsk, pattern.Serialize(), OrderFillEffect.Automatic);
            // The limit leg at the spread's ask fills; its other leg is then sold at market.
            _host.MarketData.Tick();
            // pumpUntil does not fail when it times out; the count checks that follow do.
            pumpUntil(() => _host.OrderManager.Orders.Count == before + 2);

            IOMOrderStatus[] orders = _host.OrderManager.Orders.Skip(before).ToArray();
            // The expected order is the March limit buy first, then the June market sell.
            Assert.AreEqual(new[] { "EPH27", "EPM27" }, orders.Select(o => o.PlaceOrder.Symbol).ToArray());
            Assert.AreEqual(new[] { eOMOrderSide.eOM_OS_Buy, eOMOrderSide.eOM_OS_Sell }, orders.Select(o => o.PlaceOrder.side).ToArray());
            Assert.AreEqual(marchAsk, ((IOMPlaceLimitOrder)orders[0].PlaceOrder).limitprice, 1e-9);
            Assert.IsInstanceOf<IOMPlaceMarketOrder>(orders[1].PlaceOrder);
        }

        private static void pumpUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            // After 15 s the loop gives up without failing, and the caller's assertions report the
            // problem.
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(15))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
