using System;
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using ORILib;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.ComponentsFactoryContract;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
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
    /// over the host's order manager (the provider accessor and component factory the host registers),
    /// and read through 029's providers the way the trading components read them.
    /// </summary>
    [TestFixture]
    public class OrdPosTrkAdapterTests
    {
        private const string Configuration =
            "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
            "  <component name=\"TradingLogger\" type=\"QUAREVIA.Market.Service.TradingComponents.TradingLogger.TradingLogger, QUAREVIA.Market.Service.TradingComponents\" />" +
            "  <component name=\"OrdPosTrkUtility\" type=\"QUAREVIA.Market.Service.OrdPosTrkAdapter.OrdPosTrkUtility, QUAREVIA.Market.Service.OrdPosTrkAdapter\" />" +
            "  <component name=\"OrdPosTrkAdapter\" type=\"QUAREVIA.Market.Service.OrdPosTrkAdapter.OrdPosTrkAdapter, QUAREVIA.Market.Service.OrdPosTrkAdapter\" />" +
            "  <component name=\"AggregatingPositionProvider\" type=\"QUAREVIA.Market.Service.TradingComponents.AggregatingPositionProvider.AggregatingPositionProvider, QUAREVIA.Market.Service.TradingComponents\" />" +
            "  <component name=\"WorkingOrderProvider\" type=\"QUAREVIA.Market.Service.TradingComponents.OrderProvider.WorkingOrderProvider, QUAREVIA.Market.Service.TradingComponents\" />" +
            "</configuration>";

        private const string Symbol = "F.US.EPZ6";

        private HostOrderManager _host;
        private ComponentManager _manager;
        private IOrdPosTrkAdapter _adapter;

        [SetUp]
        public void SetUp()
        {
            _host = new HostOrderManager();
            _host.AddAccount(101, 7, "Account 7");
            _manager = new ComponentManager(Configuration, null, new[]
            {
                new ExternalComponent(new[] { typeof(IOptProviderAccessor) }, _host),
                new ExternalComponent(new[] { typeof(IComponentsFactory) }, _host)
            });
            _manager.Startup();
            _adapter = _manager.GetInstance<IOrdPosTrkAdapter>();
        }

        [TearDown]
        public void TearDown()
        {
            _manager.Shutdown();
        }

        [Test]
        public void OrderReportedByTheHost_ReachesTheOrdersStatusObserverConverted()
        {
            var observer = _adapter.OrderNotificationProvider.SubscribeOnOrdersStatus(Symbol,
                AccountCollection.FromAccount(new AccountId(7)));
            var states = new List<ObserverStatus>();
            observer.StateChanged += (s, e) => states.Add(e.Data.Status);

            // The host got a filter for today's orders of the account in every status.
            var filter = _host.OrderFilters.Single();
            Assert.AreEqual(Symbol, filter.Symbol);
            Assert.AreEqual(7, filter.accounts[0].AcctID.gwacctid);
            Assert.AreEqual(eOMOrderStatFilter.eOM_OS_Filter_Any, filter.ostat);
            var range = (IOMBusinessDateRange) filter.BDRange;
            Assert.AreEqual(DateTime.Today, range.startdt);
            Assert.AreEqual(DateTime.Today, range.enddt);

            var order = new HostObjects.OrderStatus
            {
                OrderID = "G-1",
                ostat = eOMOrderStat.eOM_OS_PartFill,
                fillSize = 2m,
                remainsz = 3m,
                PlaceOrder = new HostObjects.PlaceLimitOrder
                {
                    Account = new HostObjects.Account { AcctID = new HostObjects.AcctId { gwacctid = 7 } },
                    Symbol = Symbol,
                    poguid = "C-1",
                    side = eOMOrderSide.eOM_OS_Sell,
                    size = 5m,
                    limitprice = 4512.25
                }
            };
            _host.Consumers<IOrderEventConsumer>().Single().NotifyOrderStatusUpdate(1,
                new HostObjects.OrderStatusBatch().Add(order, EOrderStatusUpdate.eOM_StatusUpdate_Filled));

            CollectionAssert.AreEqual(new[] { ObserverStatus.Ready }, states);
            var update = observer.GetLast().Single();
            Assert.AreEqual(OrderStatusUpdate.Filled, update.Second);
            var state = update.First;
            Assert.AreEqual("G-1", state.GatewayOrderId);
            Assert.AreEqual(OrderStatus.PartFill, state.Status);
            Assert.AreEqual(OrderSide.Sell, state.Side);
            Assert.AreEqual(OrderType.Limit, state.Type);
            Assert.AreEqual(new AccountId(7), state.AccountId);
            Assert.AreEqual(3m, state.RemainSize);
        }

        [Test]
        public void PositionReportedByTheHost_KeepsTheSummaryWhenOnlyTheLegsChange()
        {
            var observer = _adapter.PositionProvider.Subscribe(Symbol, new AccountId(7), PositionTrackingType.Net,
                OrderSide.Buy, PositionTrackingDay.Today, true, true, false);

            // The host filters on the order-placement account the gateway account maps to.
            var positionFilter = _host.PositionFilters.Single();
            Assert.AreEqual(101, positionFilter.AccountID);
            Assert.AreEqual(Symbol, positionFilter.FullSymbol);
            Assert.AreEqual(eOMOrderSide.eOM_OS_Buy, positionFilter.PositionSide);
            Assert.AreEqual(13u, positionFilter.flags);

            var consumer = _host.Consumers<ORILib.IPositionConsumer>().Single();
            var summary = new HostObjects.NetPosition
            {
                Summary = new sNetOpenPosition { Quantity = 6m, AveragePrice = 4510.5, OTE = int.MinValue }
            };
            consumer.UpdatePosition(1, summary, 1u);
            Assert.AreEqual(ObserverStatus.Ready, observer.GetState().Status);

            var legs = new HostObjects.NetPosition();
            legs.Legs.Add(new sNetOpenPositionDetail
            {
                ContractName = "F.US.EPZ6", PositionDay = EPositionTrackingDay.ePT_Day_Today,
                PositionSide = eOMOrderSide.eOM_OS_Buy, Quantity = 4m, AveragePrice = 4511.0
            });
            legs.Legs.Add(new sNetOpenPositionDetail
            {
                ContractName = "F.US.EPZ6", PositionDay = EPositionTrackingDay.ePT_Day_Yesterday,
                PositionSide = eOMOrderSide.eOM_OS_Buy, Quantity = 2m, AveragePrice = 4509.5
            });
            CompositePositionData changed = null;
            observer.LastChanged += (s, e) => changed = e.Data;
            consumer.UpdatePosition(2, legs, 8u);

            Assert.AreSame(observer.GetLast(), changed);
            Assert.AreEqual(6m, changed.PositionData.Quantity);
            Assert.AreEqual(4510.5, changed.PositionData.AveragePrice);
            Assert.IsNull(changed.PositionData.Ote);
            CollectionAssert.AreEqual(new[] { 4m, 2m }, changed.LegsPositionData.Select(l => l.Quantity));
        }

        [Test]
        public void OrderWorkedByTheHost_IsAWorkingOrderOfTheTradingComponentsUntilTheHostReportsItFilled()
        {
            var observer = _manager.GetInstance<IWorkingOrderProvider>().Subscribe(
                new OrderFilterData(Symbol, new AccountId(7), OrderStatusFilter.Working));

            // The working orders query goes to the host newest change first, and finds no order yet.
            var query = _host.Queries.Single();
            var sortItem = query.Value.Sort.list[0];
            Assert.AreEqual(eOMSortCriteria.sortCriteriaSignificantChangeTime, sortItem.criteria);
            Assert.AreEqual(eOMSortOrder.eOM_SO_Descending, sortItem.order);
            query.Key.ProcessQueryResponse(new HostObjects.EmptyQueryResponse());

            var order = new HostObjects.OrderStatus
            {
                OrderID = "G-2",
                ostat = eOMOrderStat.eOM_OS_Acked,
                remainsz = 5m,
                PlaceOrder = new HostObjects.PlaceLimitOrder
                {
                    Account = new HostObjects.Account { AcctID = new HostObjects.AcctId { gwacctid = 7 } },
                    Symbol = Symbol,
                    poguid = "C-2",
                    side = eOMOrderSide.eOM_OS_Buy,
                    size = 5m,
                    limitprice = 4500.0
                }
            };
            var orderEvents = _host.Consumers<IOrderEventConsumer>().Single();
            orderEvents.NotifyOrderStatusUpdate(1,
                new HostObjects.OrderStatusBatch().Add(order, EOrderStatusUpdate.eOM_StatusUpdate_Success));

            Assert.AreEqual(ObserverStatus.Ready, observer.GetState().Status);
            var working = observer.GetLast().Single().First;
            Assert.AreEqual("G-2", working.GatewayOrderId);
            Assert.AreEqual(OrderStatus.Acked, working.Status);

            order.ostat = eOMOrderStat.eOM_OS_Filled;
            order.fillSize = 5m;
            order.remainsz = 0m;
            IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>> changed = null;
            observer.LastChanged += (s, e) => changed = e.Data;
            orderEvents.NotifyOrderStatusUpdate(2,
                new HostObjects.OrderStatusBatch().Add(order, EOrderStatusUpdate.eOM_StatusUpdate_Filled));

            // Filled is final: the order leaves the working orders.
            Assert.IsNotNull(changed);
            CollectionAssert.IsEmpty(observer.GetLast());
        }

        [Test]
        public void DetailedPositionOfTheTradingComponents_IsServedFromTheHostsGrossPositions()
        {
            var observer = _manager.GetInstance<IAggregatingPositionProvider>().Subscribe(Symbol, new AccountId(7),
                PositionTrackingType.Detailed, true, false, false);

            // One gross position of each side, of any day.
            CollectionAssert.AreEqual(new[] { eOMOrderSide.eOM_OS_Buy, eOMOrderSide.eOM_OS_Sell },
                _host.PositionFilters.Select(f => f.PositionSide));
            Assert.IsTrue(_host.PositionFilters.All(f => f.TrackingType == EPositionTracking.ePT_Gross &&
                f.PositionDay == EPositionTrackingDay.ePT_Day_Anytime));
            Assert.AreNotEqual(ObserverStatus.Unavailable, observer.GetState().Status);

            var consumers = _host.Consumers<ORILib.IPositionConsumer>().ToList();
            consumers[0].UpdatePosition(1, new HostObjects.NetPosition
            {
                Summary = new sNetOpenPosition { Quantity = 6m, AveragePrice = 4510.5, OTE = int.MinValue }
            }, 1u);
            consumers[1].UpdatePosition(1, new HostObjects.NetPosition
            {
                Summary = new sNetOpenPosition { Quantity = -2m, AveragePrice = 4512.0, OTE = int.MinValue }
            }, 1u);

            Assert.AreEqual(ObserverStatus.Receiving, observer.GetState().Status);
            var quantity = observer.GetLast().PositionQuantityData;
            Assert.AreEqual(6m, quantity.Long);
            Assert.AreEqual(-2m, quantity.Short);
        }

        [Test]
        public void GatewayConnection_FollowsTheHostsLinks()
        {
            _host.State = EConnectionState.Read;
            var observer = _adapter.GatewayConnectionProvider.Subscribe();
            Assert.AreEqual(ObserverStatus.Available, observer.GetState().Status);
            Assert.AreEqual(ConnectionStatus.Quotes, observer.GetLast().Status);
            Assert.IsFalse(observer.GetLast().Status.Contains(ConnectionStatus.LogonComplete));

            ConnectionState changed = null;
            observer.LastChanged += (s, e) => changed = e.Data;
            _host.Consumers<IGatewayConnectionConsumer>().Single().UpdateState(
                EConnectionState.Read | EConnectionState.Order | EConnectionState.RealtimeData, "up", "127.0.0.1", 1, 0);

            Assert.AreEqual(ConnectionStatus.Quotes | ConnectionStatus.Trading | ConnectionStatus.Data, changed.Status);
            // The trading components count the order link as the logon.
            Assert.IsTrue(changed.Status.Contains(ConnectionStatus.LogonComplete));
        }
    }
}
