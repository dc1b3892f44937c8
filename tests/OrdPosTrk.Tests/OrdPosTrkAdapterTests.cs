/*
 * Starts the order and position tracking adapter and the trading components from a configuration
 * string, with the host's order manager and component factory supplied from outside, and checks
 * what reaches their observers. Market data and order manager settings are read from the Config
 * folder of the host's default data directory, and placements are written to a temporary trading
 * log. Each test subscribes an observer for symbol EPZ26 and account 7, places, cancels or logs on
 * through the host, and reads the observer's state right after the call. SetUp creates the host
 * objects before the manager starts, and TearDown shuts the manager down before disposing the
 * host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NUnit.Framework;
using ORILib;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.ComponentsFactoryContract;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.HostStandIn;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;
using OrderStatus = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderStatus;

namespace OrdPosTrk.Tests
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;

    /// <summary>
    /// 128's adapter, created by the component manager from its lines of the components configuration
    /// over the host stand-in's order manager and component factory (registered as the host registers
    /// them), and read through 029's providers the way the trading components read them. Orders are
    /// worked by the stand-in against its market data (Config/MarketData.csv, quotes held still).
    /// </summary>
    [TestFixture]
    public class OrdPosTrkAdapterTests
    {
        /// <summary>
        /// Five components come from this configuration; the order manager accessor and the
        /// component factory they need are added as external components in SetUp.
        /// </summary>
        private const string Configuration =
            "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
            "  <component name=\"TradingLogger\" type=\"QUAREVIA.Market.Service.TradingComponents.TradingLogger.TradingLogger, QUAREVIA.Market.Service.TradingComponents\" />" +
            "  <component name=\"OrdPosTrkUtility\" type=\"QUAREVIA.Market.Service.OrdPosTrkAdapter.OrdPosTrkUtility, QUAREVIA.Market.Service.OrdPosTrkAdapter\" />" +
            "  <component name=\"OrdPosTrkAdapter\" type=\"QUAREVIA.Market.Service.OrdPosTrkAdapter.OrdPosTrkAdapter, QUAREVIA.Market.Service.OrdPosTrkAdapter\" />" +
            "  <component name=\"AggregatingPositionProvider\" type=\"QUAREVIA.Market.Service.TradingComponents.AggregatingPositionProvider.AggregatingPositionProvider, QUAREVIA.Market.Service.TradingComponents\" />" +
            "  <component name=\"WorkingOrderProvider\" type=\"QUAREVIA.Market.Service.TradingComponents.OrderProvider.WorkingOrderProvider, QUAREVIA.Market.Service.TradingComponents\" />" +
            "</configuration>";

        private const string Symbol = "EPZ26";
        /// <summary>
        /// Every order and subscription in these tests uses account 7.
        /// </summary>
        private static readonly AccountId Account = new AccountId(7);

        private string _tradingLog;
        private HostMarketData _marketData;
        private HostOrderManager _host;
        private ComponentManager _manager;
        private IOrdPosTrkAdapter _adapter;

        [SetUp]
        public void SetUp()
        {
            string config = Path.Combine(HostApplication.DefaultDataDirectory, "Config");
            // A fresh temporary file serves as the trading log, so tests can search it for client
            // ids and TearDown can delete it.
            _tradingLog = Path.GetTempFileName();
            _marketData = new HostMarketData(Path.Combine(config, "MarketData.csv"));
            // The order manager works orders against the same market data object that the tests
            // query for bid and ask.
            _host = new HostOrderManager(Path.Combine(config, "OrderManager.ini"), _marketData, null);
            // The host object is registered as IOptProviderAccessor, and the factory built over
            // the same host, market data and log file as IComponentsFactory.
            _manager = new ComponentManager(Configuration, null, new[]
            {
                new ExternalComponent(new[] { typeof(IOptProviderAccessor) }, _host),
                new ExternalComponent(new[] { typeof(IComponentsFactory) }, new HostComponentsFactory(_host, _marketData, _tradingLog, "OBVONIA.RTD"))
            });
            _manager.Startup();
            _adapter = _manager.GetInstance<IOrdPosTrkAdapter>();
        }

        [TearDown]
        public void TearDown()
        {
            // The manager is shut down before the host it uses is disposed; the log file is
            // deleted last.
            _manager.Shutdown();
            _host.Dispose();
            File.Delete(_tradingLog);
        }

        [Test]
        public void OrderPlacedThroughTheAdapter_IsFilledByTheHostAndReachesTheOrdersStatusObserverConverted()
        {
            // Subscribes to order status changes for the symbol, filtered to the single test
            // account.
            var observer = _adapter.OrderNotificationProvider.SubscribeOnOrdersStatus(Symbol, AccountCollection.FromAccount(Account));
            var updates = new List<TypedPair<IOrderState, OrderStatusUpdate>>();
            observer.LastChanged += (s, e) => updates.AddRange(e.Data);

            // A sell limit at the bid is marketable: the host fills it at its limit.
            double bid = _marketData.Find(Symbol).Bid;
            // The observer is checked right after PlaceOrder with no wait, so the fill has to
            // reach it before PlaceOrder returns.
            _adapter.OrderManagementProvider.PlaceOrder(limit("C-1", OrderSide.Sell, 5m, bid), new PositionQuantityData[0]);

            Assert.AreEqual(ObserverStatus.Ready, observer.GetState().Status);
            var last = observer.GetLast().Last();
            Assert.AreEqual(OrderStatusUpdate.Filled, last.Second);
            // The gateway order id of the converted state equals the OrderID of the last order the
            // host recorded.
            Assert.AreEqual(_host.Orders.Last().OrderID, last.First.GatewayOrderId);
            Assert.AreEqual(OrderStatus.Filled, last.First.Status);
            Assert.AreEqual(OrderSide.Sell, last.First.Side);
            Assert.AreEqual(OrderType.Limit, last.First.Type);
            Assert.AreEqual(Account, last.First.AccountId);
            // A complete fill leaves nothing remaining.
            Assert.AreEqual(0m, last.First.RemainSize);
            // The placement went to the host's trading log.
            StringAssert.Contains("C-1", File.ReadAllText(_tradingLog));
        }

        [Test]
        public void FillOfTheHost_ReachesThePositionObserverOfTheAccount()
        {
            // Net position for today's trades of the account, subscribed before any order, so it
            // starts flat at quantity 0.
            var observer = _adapter.PositionProvider.Subscribe(Symbol, Account, PositionTrackingType.Net,
                OrderSide.Buy, PositionTrackingDay.Today, true, true, false);
            Assert.AreEqual(ObserverStatus.Ready, observer.GetState().Status);
            Assert.AreEqual(0m, observer.GetLast().PositionData.Quantity);

            // The ask is read before the order; a market buy of 3 is expected to fill at that ask
            // and become the average price.
            double ask = _marketData.Find(Symbol).Ask;
            _adapter.OrderManagementProvider.PlaceOrder(market("C-2", OrderSide.Buy, 3m), new PositionQuantityData[0]);

            Assert.AreEqual(3m, observer.GetLast().PositionData.Quantity);
            Assert.AreEqual(ask, observer.GetLast().PositionData.AveragePrice);
        }

        [Test]
        public void OrderWorkedByTheHost_IsAWorkingOrderOfTheTradingComponentsUntilItIsCancelled()
        {
            // The working order provider comes from the manager, not from the adapter, so this
            // exercises the trading components layer on top of the adapter.
            var observer = _manager.GetInstance<IWorkingOrderProvider>().Subscribe(
                new OrderFilterData(Symbol, Account, OrderStatusFilter.Working));
            Assert.AreEqual(ObserverStatus.Ready, observer.GetState().Status);
            CollectionAssert.IsEmpty(observer.GetLast());

            // A buy limit well below the ask rests.
            double ask = _marketData.Find(Symbol).Ask;
            // Ten below the ask does not cross the market, so the order rests as working with all
            // 2 lots remaining.
            _adapter.OrderManagementProvider.PlaceOrder(limit("C-3", OrderSide.Buy, 2m, ask - 10), new PositionQuantityData[0]);
            // Single also asserts there is exactly one working order.
            var working = observer.GetLast().Single().First;
            Assert.AreEqual(OrderStatus.Working, working.Status);
            Assert.AreEqual(2m, working.RemainSize);

            // A normal cancel is sent through the GUI interface id, using the order state taken
            // from the observer.
            _adapter.OrderManagementProvider.CancelOrder(working, CancelOrderInstruction.Normal, OrderCancellationInterfaceId.GUI);

            // Cancelled is final: the order leaves the working orders.
            CollectionAssert.IsEmpty(observer.GetLast());
            // The host's own record of the order shows it cancelled as well.
            Assert.AreEqual(eOMOrderStat.eOM_OS_Cancelled, _host.Orders.Last().ostat);
        }

        [Test]
        public void DetailedPositionOfTheTradingComponents_IsServedFromTheHostsGrossPositions()
        {
            // Detailed tracking keeps longs and shorts apart instead of netting them.
            var observer = _manager.GetInstance<IAggregatingPositionProvider>().Subscribe(Symbol, Account,
                PositionTrackingType.Detailed, true, false, false);

            _adapter.OrderManagementProvider.PlaceOrder(market("C-4", OrderSide.Buy, 6m), new PositionQuantityData[0]);
            // Buying 6 and then selling 2 gives long 6 and short -2 rather than a net 4.
            _adapter.OrderManagementProvider.PlaceOrder(market("C-5", OrderSide.Sell, 2m), new PositionQuantityData[0]);

            // After data has arrived this observer reports Receiving, unlike the Ready state of
            // the other providers.
            Assert.AreEqual(ObserverStatus.Receiving, observer.GetState().Status);
            var quantity = observer.GetLast().PositionQuantityData;
            Assert.AreEqual(6m, quantity.Long);
            Assert.AreEqual(-2m, quantity.Short);
        }

        [Test]
        public void GatewayConnection_FollowsTheHostsLinks()
        {
            // Leaves the host with a read-only link, so the first state reports quotes without
            // logon complete.
            _host.SetConnectionState(EConnectionState.Read, "quotes only");
            var observer = _adapter.GatewayConnectionProvider.Subscribe();
            Assert.AreEqual(ObserverStatus.Available, observer.GetState().Status);
            Assert.AreEqual(ConnectionStatus.Quotes, observer.GetLast().Status);
            Assert.IsFalse(observer.GetLast().Status.Contains(ConnectionStatus.LogonComplete));

            ConnectionState changed = null;
            observer.LastChanged += (s, e) => changed = e.Data;
            // Logon raises LastChanged synchronously, so changed holds the new state on the next
            // line.
            _host.Logon();

            // After logon the quotes, trading and data links are all up together.
            Assert.AreEqual(ConnectionStatus.Quotes | ConnectionStatus.Trading | ConnectionStatus.Data, changed.Status);
            // The trading components count the order link as the logon.
            Assert.IsTrue(changed.Status.Contains(ConnectionStatus.LogonComplete));
        }

        [Test]
        public void AdapterStoppedAndStartedAgain_PlacesOrdersOfTheAccount()
        {
            // One order is placed before the stop, so the restarted adapter comes back after
            // having been used.
            _adapter.OrderManagementProvider.PlaceOrder(market("C-6", OrderSide.Buy, 1m), new PositionQuantityData[0]);
            ((IRunnableComponent)_adapter).Stop();
            ((IRunnableComponent)_adapter).Start();

            _adapter.OrderManagementProvider.PlaceOrder(market("C-7", OrderSide.Buy, 1m), new PositionQuantityData[0]);

            // Only the order placed after the restart is checked in the log.
            StringAssert.Contains("C-7", File.ReadAllText(_tradingLog));
        }

        /// <summary>
        /// Builds a day limit order for the test symbol and account with every optional flag at
        /// None or Unknown and empty text fields.
        /// </summary>
        private static LimitOrderPlacementData limit(string clientId, OrderSide side, decimal size, double price)
        {
            return new LimitOrderPlacementData(clientId, side, Symbol, Account, size, 0m, price, OrderPlacementInterfaceId.User,
                OrderDuration.Day, ExecuteInstructions.None, AggressiveFlag.Unknown, string.Empty,
                OrderSpeculationType.Speculative, OrderFillEffect.Unknown, ExtendedOrderSide.Unknown, string.Empty);
        }

        /// <summary>
        /// Same as limit, without a price, for market orders.
        /// </summary>
        private static MarketOrderPlacementData market(string clientId, OrderSide side, decimal size)
        {
            return new MarketOrderPlacementData(clientId, side, Symbol, Account, size, OrderPlacementInterfaceId.User,
                OrderDuration.Day, ExecuteInstructions.None, AggressiveFlag.Unknown, string.Empty,
                OrderSpeculationType.Speculative, OrderFillEffect.Unknown, ExtendedOrderSide.Unknown, string.Empty);
        }
    }
}
