/*
 * Drives the spread matrix that a HostApplication opens in its own temporary data directory. The
 * tests check the commodity's contracts, spread quotes derived from the leg quotes, the spread's
 * trading permissions, and how a spread limit order reaches the host's order manager. SetUp must
 * finish before any test reads the model, and TearDown removes everything SetUp created. The last
 * three tests load the wrapper assembly by reflection and reach its resolvers through small fake
 * providers, checking that a failed request reaches the caller's callback once. Every wait goes
 * through pumpUntil, which runs the message loop for at most 15 seconds.
 */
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
            // A fresh GUID-named directory per test keeps runs from sharing host files.
            _dataDirectory = Path.Combine(Path.GetTempPath(), "SpreadMatrix.Tests." + Guid.NewGuid().ToString("N"));
            _host = new HostApplication(_dataDirectory);
            _host.Start();
            // The quotes move when the test moves them.
            _host.MarketData.Dispose();
            // The cast relies on the SpreadMatrix component opening as a SpreadMatrixHostWindow.
            _window = (SpreadMatrixHostWindow)_host.Open("SpreadMatrix");
            _window.Show();
            // The model may only appear after messages are processed, so the tests wait for it
            // here rather than read it straight after Show.
            pumpUntil(() => _window.SpreadMatrix.Model != null);
        }

        [TearDown]
        public void Close()
        {
            _window.Dispose();
            _host.Dispose();
            // The directory is deleted recursively, and only after the window and host that use it
            // are disposed.
            Directory.Delete(_dataDirectory, true);
        }

        [Test]
        public void SpreadMatrix_ShowsTheCommoditysSpreadsPricedFromTheirLegs_AndFollowsThem()
        {
            ISpreadMatrixModel model = _window.SpreadMatrix.Model;
            // The model names contracts as EPH7 and EPM7, while market data names them EPH27 and
            // EPM27; contracts[1] and contracts[2] pair with the march and june instruments used
            // below.
            IContractInfo[] contracts = model.Contracts["EP"].ToArray();
            CollectionAssert.AreEqual(new[] { "EPZ6", "EPH7", "EPM7", "EPU7" }, contracts.Select(c => c.RowContract).ToArray());

            // The spread's cell listens to its quotes.
            IQuoteDispatcher spread = model.GetSpread(new SpreadIdentity(contracts[1], contracts[2])).SyntheticQuoteDispatcher;
            spread.BestBidAskPriceChanged += (sender, e) => { };
            // AdjustSubscription is called only after the symbol resolves and a handler is
            // attached.
            pumpUntil(() => spread.IsSymbolResolved);
            spread.AdjustSubscription();
            HostInstrument march = _host.MarketData.Find("EPH27"), june = _host.MarketData.Find("EPM27");
            // Two ticks check that the spread follows each new leg quote, not only the first one.
            for (int tick = 0; tick < 2; tick++)
            {
                _host.MarketData.Tick();
                // The spread bid is the march bid minus the june ask. For example, a march bid of
                // 100.25 and a june ask of 99.75 give 0.50. The wait uses exact double equality
                // and ends silently on timeout, so the assertions below report the failure.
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
            // The prices are read before any Tick moves them. The spread ask is the march ask
            // minus the june bid, so a buy at that limit prices the march leg at its ask.
            double spreadAsk = march.Ask - june.Bid, marchAsk = march.Ask;
            // The order manager starts with the orders of its ini.
            int before = _host.OrderManager.Orders.Count;

            ITradeRouting routing = _window.SpreadMatrix.Model.GetTradeRouting();
            ILimitExecutionPattern pattern = routing.GetLimitExecutionPattern();
            pattern.ResetToDefault(2);
            // One spread unit is bought at the spread's current ask, using the default pattern
            // serialized just above.
            routing.PlaceLimitOrder("SPREAD(EPH7-EPM7,,,1:1)", 1, OrderSide.Buy, spreadAsk, pattern.Serialize(), OrderFillEffect.Automatic);
            // The limit leg at the spread's ask fills; its other leg is then sold at market.
            _host.MarketData.Tick();
            // Two new orders are expected, one per leg.
            pumpUntil(() => _host.OrderManager.Orders.Count == before + 2);

            // Skip(before) keeps only the orders this test added. The assertions assume the limit
            // leg comes first and the market leg second.
            IOMOrderStatus[] orders = _host.OrderManager.Orders.Skip(before).ToArray();
            Assert.AreEqual(new[] { "EPH27", "EPM27" }, orders.Select(o => o.PlaceOrder.Symbol).ToArray());
            Assert.AreEqual(new[] { eOMOrderSide.eOM_OS_Buy, eOMOrderSide.eOM_OS_Sell }, orders.Select(o => o.PlaceOrder.side).ToArray());
            Assert.AreEqual(marchAsk, ((IOMPlaceLimitOrder)orders[0].PlaceOrder).limitprice, 1e-9);
            Assert.IsInstanceOf<IOMPlaceMarketOrder>(orders[1].PlaceOrder);
        }

        [Test]
        public void CommodityRequestFailedWithoutAReason_StillAnswersItsCaller()
        {
            // 040's commodity resolver over a provider that fails the request with no reason.
            var provider = new FailingCommodityProvider();
            Type argsType;
            var answers = resolveCommodity(provider, out argsType);

            // Consumer was set when the resolver subscribed. RequestId matches what PlaceRequest
            // handed out, so this failure answers that request.
            provider.Consumer.RequestFailed(provider.RequestId, string.Empty);

            Assert.AreEqual(1, answers.Count);
            // The args type is generic over a type found only by reflection, so the outcome is
            // read through its IsResolutionSuccessful field.
            Assert.IsFalse((bool)argsType.GetField("IsResolutionSuccessful").GetValue(answers[0]));
        }

        [Test]
        public void CommodityReplyFromAnotherThreadBeforePlaceRequestReturns_StillAnswersItsCaller()
        {
            // 040's commodity resolver over a provider that fails the request from another thread at once.
            var provider = new FastCommodityProvider();
            Type argsType;
            var answers = resolveCommodity(provider, out argsType);

            // The join makes sure the reply thread has finished before the answers are counted.
            // Reply was set inside PlaceRequest.
            provider.Reply.Join();

            Assert.AreEqual(1, answers.Count);
        }

        [Test]
        public void ExpressionReplyFromAnotherThreadBeforePlaceRequestReturns_StillAnswersItsCaller()
        {
            // 040's spread expression resolver over a provider that fails the request from another thread at once.
            System.Reflection.Assembly wrapper = System.Reflection.Assembly.Load("QUAREVIA.Application.IC.SpreadMatrixWrapper");
            // The closed generic args type is needed to build a callback delegate of the exact
            // type the resolver expects.
            Type argsType = wrapper.GetType("QUAREVIA.Application.IC.SpreadMatrixWrapper.AsyncResolveEventArgs`1").MakeGenericType(typeof(ISpreadExpressionInfo));
            var provider = new FastExpressionProvider();
            object resolver = Activator.CreateInstance(wrapper.GetType("QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers.SpreadExpressionResolver"),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, new object[] { provider }, null);
            var answers = new System.Collections.Generic.List<EventArgs>();
            EventHandler onAnswer = (sender, e) => answers.Add(e);
            // The lambda's method takes a plain EventArgs. CreateDelegate can still bind it to
            // EventHandler<TArgs>, because TArgs derives from EventArgs.
            Delegate callback = Delegate.CreateDelegate(typeof(EventHandler<>).MakeGenericType(argsType), onAnswer.Target, onAnswer.Method);
            // ResolveExpression is invoked through the interface type, looked up by name like the
            // other wrapper types.
            wrapper.GetType("QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers.ISpreadExpressionResolver").GetMethod("ResolveExpression").Invoke(resolver, new object[] { "EPH7-EPM7", callback });

            provider.Reply.Join();

            Assert.AreEqual(1, answers.Count);
        }

        /// <summary>
        /// Asks 040's commodity resolver over the provider for the series of EP and returns the
        /// answers its callback gets.
        /// </summary>
        private static System.Collections.Generic.List<EventArgs> resolveCommodity(SpreadMatrixLib.ICommodityInfoProvider provider, out Type argsType)
        {
            System.Reflection.Assembly wrapper = System.Reflection.Assembly.Load("QUAREVIA.Application.IC.SpreadMatrixWrapper");
            Type infoType = wrapper.GetType("QUAREVIA.Application.IC.SpreadMatrixWrapper.CommodityInfo");
            argsType = wrapper.GetType("QUAREVIA.Application.IC.SpreadMatrixWrapper.AsyncResolveEventArgs`1").MakeGenericType(infoType);
            object resolver = Activator.CreateInstance(wrapper.GetType("QUAREVIA.Application.IC.SpreadMatrixWrapper.CommodityInfoResolver"),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, new object[] { provider }, null);
            // The CommodityInfo arguments are passed as given: EP, EP, false, CalendarSpread.
            object info = Activator.CreateInstance(infoType, "EP", "EP", false, ContractTypes.CalendarSpread);
            var answers = new System.Collections.Generic.List<EventArgs>();
            EventHandler onAnswer = (sender, e) => answers.Add(e);
            Delegate callback = Delegate.CreateDelegate(typeof(EventHandler<>).MakeGenericType(argsType), onAnswer.Target, onAnswer.Method);
            // The callback is invoked with the resolved args and appends them to the same list
            // returned below.
            wrapper.GetType("QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers.ICommodityInfoResolver").GetMethod("ResolveCommoditySeries").Invoke(resolver, new[] { info, callback });
            return answers;
        }

        /// <summary>
        /// Fails every request from a second thread before PlaceRequest returns, so the reply can
        /// reach the resolver before it has the request id.
        /// </summary>
        private sealed class FastExpressionProvider : SpreadMatrixLib.ISpreadExpressionsProvider
        {
            public SpreadMatrixLib.ISpreadExpressionsConsumer Consumer;
            public Thread Reply;

            public void Subscribe(SpreadMatrixLib.ISpreadExpressionsConsumer consumer) { Consumer = consumer; }
            public void Unsubscribe(SpreadMatrixLib.ISpreadExpressionsConsumer consumer) { }
            public void CancelRequest(int requestId) { }
            public int PlaceRequest(string expression, out bool isSynchronous, out SpreadMatrixLib.ISpreadExpression spreadExpression, out string reason)
            {
                isSynchronous = false;
                spreadExpression = null;
                reason = string.Empty;
                // 7 matches the id returned below, so the early failure belongs to this request.
                Reply = new Thread(() => Consumer.RequestFailed(7, "No such spread."));
                Reply.Start();
                // Waiting up to 500 ms normally lets the failure arrive before the return, which
                // is the ordering the test needs.
                Reply.Join(500);
                return 7;
            }
        }

        private sealed class FastCommodityProvider : SpreadMatrixLib.ICommodityInfoProvider
        {
            public SpreadMatrixLib.ICommodityInfoConsumer Consumer;
            public Thread Reply;

            public void Subscribe(SpreadMatrixLib.ICommodityInfoConsumer consumer) { Consumer = consumer; }
            public void Unsubscribe(SpreadMatrixLib.ICommodityInfoConsumer consumer) { }
            public void PlaceRequest(string commodity, out int requestId)
            {
                // The id is written before the reply thread starts, though the resolver only sees
                // it once PlaceRequest returns.
                requestId = 7;
                Reply = new Thread(() => Consumer.RequestFailed(7, "No such commodity."));
                Reply.Start();
                Reply.Join(500);
            }
        }

        /// <summary>
        /// Never replies by itself; the test calls RequestFailed on the stored consumer afterwards.
        /// </summary>
        private sealed class FailingCommodityProvider : SpreadMatrixLib.ICommodityInfoProvider
        {
            public SpreadMatrixLib.ICommodityInfoConsumer Consumer;
            public readonly int RequestId = 7;

            public void Subscribe(SpreadMatrixLib.ICommodityInfoConsumer consumer) { Consumer = consumer; }
            public void Unsubscribe(SpreadMatrixLib.ICommodityInfoConsumer consumer) { }
            public void PlaceRequest(string commodity, out int requestId) { requestId = RequestId; }
        }

        /// <summary>
        /// Returns on success or after 15 seconds without throwing, so callers assert afterwards.
        /// DoEvents lets work posted to this STA thread run between checks.
        /// </summary>
        private static void pumpUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(15))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
