/*
 * Tests an OrderManager wired entirely to Moq fakes. createOrderManager builds an adapter whose
 * gateway reports a chosen connection status and whose order query provider records each filter it
 * is asked with and answers with the given orders. It also sets up an account manager with one
 * default account and an expression resolution manager that answers a fixed request id for SYMBOL.
 * Each test calls Start, may call RequestOrderCollection, then checks the shown orders and the
 * recorded filters. The first test also raises ExpressionResolved before checking the orders, and
 * _queriedFilters is shared between the query callback and the assertions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Moq;
using NUnit.Framework;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingAccountManager;
using QUAREVIA.Trading.AlgoOrderMonitor.Model;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

namespace Trading.Tests
{
    /// <summary>
    /// The algo order monitor's order model (002 OrderManager with its order provider factory and
    /// 024's order collection provider) fed through the 029 interfaces, as the order manager of
    /// the host feeds it.
    /// </summary>
    [TestFixture]
    public class AlgoOrderMonitorTests
    {
        /// <summary>
        /// Every created order carries SYMBOL, and the resolution mock answers PlaceRequest only
        /// for it; DIALECT_SYMBOL is what the resolved data reports, so the assertions can tell a
        /// resolved order from an unresolved one.
        /// </summary>
        private const string SYMBOL = "F.US.EPZ26";
        private const string DIALECT_SYMBOL = "EP Z6";
        /// <summary>
        /// PlaceRequest(SYMBOL) returns this id, and the raised ExpressionResolved event carries
        /// the same id.
        /// </summary>
        private const uint RESOLUTION_REQUEST_ID = 5;

        /// <summary>
        /// The account manager mock returns this account both as the default and as the whole
        /// account list, and every created order belongs to it.
        /// </summary>
        private static readonly AccountData _defaultAccount =
            new AccountData(new AccountId(7), "Account 7", "FCM", "7", "FCM", false);

        private Mock<IOrderQueryProvider> _orderQueryProvider;
        /// <summary>
        /// Filters passed to the query provider's Subscribe, in call order; createOrderManager
        /// replaces the list, so each test starts with it empty.
        /// </summary>
        private List<OrderFilterData> _queriedFilters;
        /// <summary>
        /// Kept as a field so a test can raise ExpressionResolved on it after the manager has
        /// started.
        /// </summary>
        private Mock<IExpressionResolutionManager> _expressionResolutionManager;

        [Test]
        public void LoggedOnMonitorListsTheOrdersOfTheDefaultAccount()
        {
            var orders = new[] { createOrder("C1"), createOrder("C2") };
            OrderManager orderManager = createOrderManager(ConnectionStatus.LoggedOn, orders);

            // Start runs before RequestOrderCollection, so the requested count of 20 applies to a
            // manager already subscribed to the gateway status.
            orderManager.Start();
            orderManager.RequestOrderCollection(20);

            // The orders are shown once their symbol has its dialect name.
            Assert.IsTrue(orderManager.CanRequestOrderCollection);
            // The query mock has already returned two orders, yet nothing is shown before the
            // symbol resolves.
            CollectionAssert.IsEmpty(orderManager.GetOrderCollection());
            var resolved = new Mock<IResolvedExpressionData>();
            resolved.Setup(d => d.ProposedExpression).Returns(SYMBOL);
            resolved.Setup(d => d.LaunchSymbol).Returns(DIALECT_SYMBOL);
            resolved.Setup(d => d.ExpressionType).Returns(ExpressionDataType.Future);
            // The event carries the same id PlaceRequest returned, with data mapping SYMBOL to
            // DIALECT_SYMBOL as a future.
            _expressionResolutionManager.Raise(m => m.ExpressionResolved += null, new ResolvedExpressionArgs(RESOLUTION_REQUEST_ID, resolved.Object));

            IOrderState[] shownOrders = orderManager.GetOrderCollection().ToArray();
            CollectionAssert.AreEquivalent(new[] { "C1", "C2" }, shownOrders.Select(order => order.Id.ClientOrderId));
            Assert.IsTrue(shownOrders.All(order => order.Symbol == DIALECT_SYMBOL));
            // The first filter queried must name exactly the default account, and the manager's
            // own filter must hold that single account too.
            OrderFilterData query = _queriedFilters.First();
            CollectionAssert.AreEqual(new[] { _defaultAccount.AccountId }, query.AccountCollection.AccountIds);
            Assert.AreEqual(_defaultAccount.AccountId, orderManager.GetOrderFilterData().AccountCollection.AccountIds.Single());
        }

        [Test]
        public void WithoutTradingPermissionNoOrdersAreRequested()
        {
            // Connected but not LoggedOn: the test expects no query at all, so _queriedFilters
            // stays empty.
            OrderManager orderManager = createOrderManager(ConnectionStatus.Connected, new[] { createOrder("C1") });

            orderManager.Start();

            Assert.IsFalse(orderManager.CanRequestOrderCollection);
            CollectionAssert.IsEmpty(orderManager.GetOrderCollection());
            CollectionAssert.IsEmpty(_queriedFilters);
        }

        [Test]
        public void OrderCountMustBePositive()
        {
            OrderManager orderManager = createOrderManager(ConnectionStatus.LoggedOn, new IOrderState[0]);
            orderManager.Start();

            // A count of 0 must throw, and the failed request must not reach the query provider.
            Assert.Catch<Exception>(() => orderManager.RequestOrderCollection(0));
            CollectionAssert.IsEmpty(_queriedFilters);
        }

        private OrderManager createOrderManager(ConnectionStatus gatewayStatus, IOrderState[] orders)
        {
            // A new list per manager, so filters from an earlier call are not counted.
            _queriedFilters = new List<OrderFilterData>();

            var adapter = new Mock<IOrdPosTrkAdapter>();
            var gateway = new Mock<IGatewayConnectionProvider>();
            // Returns takes a lambda, so each Subscribe gets a fresh observer with the fixed
            // status and an Ok state.
            gateway.Setup(g => g.Subscribe()).Returns(() => new ConstantObserver<ConnectionState>(
                new ConnectionState(gatewayStatus, string.Empty), new ObserverState(ObserverStatus.Ok, string.Empty)));
            adapter.Setup(a => a.GatewayConnectionProvider).Returns(gateway.Object);
            adapter.Setup(a => a.AccountProvider).Returns(new Mock<IAccountProvider>().Object);
            adapter.Setup(a => a.AstiEnablementsProvider).Returns(new Mock<IAstiEnablementsProvider>().Object);

            var notifications = new Mock<IOrderNotificationProvider>();
            // Notifications answer an empty update list in the Ready state, so the orders come
            // only from the query provider.
            notifications.Setup(n => n.SubscribeOnOrdersStatus(It.IsAny<OrderFilterData>())).Returns(() =>
                new ConstantObserver<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>>(
                    new TypedPair<IOrderState, OrderStatusUpdate>[0], new ObserverState(ObserverStatus.Ready, string.Empty)));
            adapter.Setup(a => a.OrderNotificationProvider).Returns(notifications.Object);

            var tradingDay = new Mock<ICurrentTradingDayChangeProvider>();
            // The trading day observer stays Pending with no value, so no trading day change is
            // reported.
            tradingDay.Setup(t => t.Subscribe(It.IsAny<IEnumerable<AccountId>>())).Returns(() =>
                new ConstantObserver<AccountId>(new ObserverState(ObserverStatus.Pending, string.Empty)));
            adapter.Setup(a => a.CurrentTradingDayChangeProvider).Returns(tradingDay.Object);

            _orderQueryProvider = new Mock<IOrderQueryProvider>();
            // The callback records the filter before answering, which lets the tests count queries
            // and inspect the account list.
            _orderQueryProvider.Setup(q => q.Subscribe(It.IsAny<OrderFilterData>(), It.IsAny<SortingCriterion>(), It.IsAny<SortingOrder>()))
                .Returns((OrderFilterData filter, SortingCriterion criterion, SortingOrder order) =>
                {
                    _queriedFilters.Add(filter);
                    return new ConstantObserver<IEnumerable<IOrderState>>(orders, new ObserverState(ObserverStatus.Ready, string.Empty));
                });
            adapter.Setup(a => a.OrderQueryProvider).Returns(_orderQueryProvider.Object);

            var utility = new Mock<IOrdPosTrkUtility>();
            // An order matches when the filter covers all accounts or lists the order's account;
            // here every order uses the default account.
            utility.Setup(u => u.DoesOrderMatchFilter(It.IsAny<IAccountProvider>(), It.IsAny<IAstiEnablementsProvider>(),
                    It.IsAny<IOrderState>(), It.IsAny<OrderFilterData>()))
                .Returns((IAccountProvider a, IAstiEnablementsProvider e, IOrderState order, OrderFilterData filter) =>
                    filter.AccountCollection.AreAllAccounts || filter.AccountCollection.AccountIds.Contains(order.AccountId));

            var accounts = new Mock<ITradingAccountManager>();
            accounts.Setup(m => m.GetDefaultAccount()).Returns(_defaultAccount);
            accounts.Setup(m => m.GetAllAccounts()).Returns(new[] { _defaultAccount });

            _expressionResolutionManager = new Mock<IExpressionResolutionManager>();
            // Only SYMBOL is set up; the loose mock answers 0 for any other symbol.
            _expressionResolutionManager.Setup(m => m.PlaceRequest(SYMBOL)).Returns(RESOLUTION_REQUEST_ID);

            return new OrderManager(adapter.Object, utility.Object, accounts.Object, _expressionResolutionManager.Object);
        }

        private static IOrderState createOrder(string clientOrderId)
        {
            var order = new Mock<IOrderState>();
            // The id pairs the default account's gateway id with the client order id, which the
            // first test reads back as ClientOrderId.
            order.Setup(o => o.Id).Returns(new UniqueOrderId(_defaultAccount.AccountId.GatewayAccountId, clientOrderId));
            order.Setup(o => o.AccountId).Returns(_defaultAccount.AccountId);
            // A buy market order of size 1 on SYMBOL for the default account, reusing the client
            // order id.
            order.Setup(o => o.PlacedOrder).Returns(new MarketOrderPlacementData(clientOrderId, OrderSide.Buy, SYMBOL,
                _defaultAccount.AccountId, 1m, OrderPlacementInterfaceId.Undefined, OrderDuration.Day, default(ExecuteInstructions),
                AggressiveFlag.Undefined, "VWAP", OrderSpeculationType.Undefined, OrderFillEffect.Undefined, ExtendedOrderSide.Undefined, string.Empty));
            order.Setup(o => o.Symbol).Returns(SYMBOL);
            order.Setup(o => o.Side).Returns(OrderSide.Buy);
            order.Setup(o => o.Status).Returns(OrderStatus.Working);
            order.Setup(o => o.PlaceTime).Returns(new DateTime(2026, 12, 13, 9, 30, 0));
            order.Setup(o => o.TimeLast).Returns(new DateTime(2026, 12, 13, 9, 30, 0));
            return order.Object;
        }
    }
}
