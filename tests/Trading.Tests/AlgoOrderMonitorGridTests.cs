/*
 * Builds the algo order monitor's filter and grid controls against a host order manager read from
 * an ini file, with Moq mocks for every other service the controller takes. The first test picks
 * an account in the ComboBox and checks the filter's change event and account collection. The
 * second shows a form, starts the controller, adds two columns, raises the symbol-resolution and
 * refresh-finished events by hand, pumps messages and reads the grid's display texts. The helpers
 * give the adapter providers that return ConstantObserver values, a utility that filters orders by
 * account, and a study factory whose template holds only a root study.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Moq;
using NUnit.Framework;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingAccountManager;
using QUAREVIA.Trading.AlgoOrderMonitor.Controller;
using QUAREVIA.Trading.AlgoOrderMonitor.UI;
using QUAREVIA.HostStandIn;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

namespace Trading.Tests
{
    /// <summary>
    /// The algo order monitor's grid (002 AlgoOrderMonitorControl driven by its controller, as 064's
    /// window builds them) showing the orders that the order manager receives through 029.
    /// </summary>
    [TestFixture]
    public class AlgoOrderMonitorGridTests
    {
        /// <summary>
        /// The symbol placed for resolution on every order; once resolved, the grid shows
        /// DIALECT_SYMBOL instead.
        /// </summary>
        private const string SYMBOL = "F.US.EPZ26";
        private const string DIALECT_SYMBOL = "EP Z6";
        /// <summary>
        /// Returned by the mocked PlaceRequest and sent back in ResolvedExpressionArgs, so the
        /// controller can match the answer to its request.
        /// </summary>
        private const uint RESOLUTION_REQUEST_ID = 5;

        /// <summary>The host stand-in's order manager data (accounts 7 and 8), as shipped beside the tests.</summary>
        private static readonly string OrderManagerFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HostStandIn", "Config", "OrderManager.ini");

        /// <summary>
        /// The only account the mocked account manager knows, and the owner of every test order.
        /// </summary>
        private static readonly AccountData _defaultAccount =
            new AccountData(new AccountId(7), "Account 7", "FCM", "7", "FCM", false);

        [Test]
        public void AccountSelectorListsTheHostsAccounts_AndTheChosenAccountBecomesTheFilter()
        {
            using (var hostOrders = new HostOrderManager(OrderManagerFile, null, null))
            using (var filter = new AlgoOrderFilterControl(new HostAccountSelectorFactory(hostOrders)))
            {
                // Single throws unless there is exactly one ComboBox named AccountSelector among
                // the filter's direct children.
                var selector = filter.Controls.OfType<ComboBox>().Single(c => c.Name == "AccountSelector");
                int changes = 0;
                filter.FilterDataChanged += (sender, e) => changes++;
                // Before any choice the filter covers all accounts.
                Assert.IsTrue(filter.GetFilterData().AccountCollection.AreAllAccounts);

                // "All accounts", then the host's accounts 7 and 8: the user picks account 8.
                selector.SelectedIndex = 2;

                // One selection raises FilterDataChanged exactly once.
                Assert.AreEqual(1, changes);
                // The filter now holds account 8 alone.
                Assert.AreEqual(AccountCollection.FromAccount(new AccountId(8)), filter.GetFilterData().AccountCollection);
            }
        }

        [Test]
        public void GridShowsARowWithTheOrderTextsForEachDeliveredOrder()
        {
            var refreshingManager = new Mock<IRefreshingManager>();
            var expressionResolutionManager = new Mock<IExpressionResolutionManager>();
            expressionResolutionManager.Setup(m => m.PlaceRequest(SYMBOL)).Returns(RESOLUTION_REQUEST_ID);
            // DefaultValue.Mock makes members not set up return further mocks, so the controller
            // gets no null where it asks for unset metadata.
            var metadata = new Mock<IOrderEntityMetadataProvider> { DefaultValue = DefaultValue.Mock };
            // Two order columns; their captions Sym and Algo are how the test finds them in the
            // grid later.
            metadata.Setup(m => m.OrderEntityData).Returns(new Dictionary<ColumnTypeId, RawColumnData>
            {
                { ColumnTypeId.CreateOrderColumnId(OrderEntityType.Symbol), new RawColumnData("Symbol", "Sym", "Symbol", string.Empty) },
                { ColumnTypeId.CreateOrderColumnId(OrderEntityType.AlgoStrategy), new RawColumnData("AlgoStrategy", "Algo", "Algo strategy", string.Empty) }
            });

            using (var hostOrders = new HostOrderManager(OrderManagerFile, null, null))
            using (var form = new Form { Size = new Size(900, 400) })
            {
                // Built, started and shown in the order 064's window does it.
                var control = new AlgoOrderMonitorControl(new HostAccountSelectorFactory(hostOrders)) { Dock = DockStyle.Fill, Visible = false };
                form.Controls.Add(control);
                // Showing the form creates the control's window handles before the controller
                // starts.
                form.Show();
                var controller = new AlgoOrderMonitorController(refreshingManager.Object,
                    new Mock<IEnablementProvider>().Object, createAdapter(new[] { createOrder("C1"), createOrder("C2") }),
                    createUtility(), new Mock<IOrderGraphics>().Object, createAccounts(),
                    new Mock<IAoObjectsFactory>().Object, createStudyFactory(),
                    metadata.Object, new Mock<ICdpAdapter> { DefaultValue = DefaultValue.Mock }.Object,
                    new Mock<IIniFile>().Object, expressionResolutionManager.Object, null, control);
                controller.Start();
                control.Visible = true;
                // The columns are added from the same metadata keys the mock returns.
                controller.AddColumns(metadata.Object.OrderEntityData.Keys.ToList());

                var resolved = new Mock<IResolvedExpressionData>();
                resolved.Setup(d => d.ProposedExpression).Returns(SYMBOL);
                resolved.Setup(d => d.LaunchSymbol).Returns(DIALECT_SYMBOL);
                resolved.Setup(d => d.ExpressionType).Returns(ExpressionDataType.Future);
                // The raised id matches the one PlaceRequest returned for SYMBOL, so the symbol
                // cells take DIALECT_SYMBOL.
                expressionResolutionManager.Raise(m => m.ExpressionResolved += null, new ResolvedExpressionArgs(RESOLUTION_REQUEST_ID, resolved.Object));
                // The refresh-finished event is raised by hand, as the mocked manager raises
                // nothing itself.
                refreshingManager.Raise(m => m.RefreshFinished += null, EventArgs.Empty);
                // DoEvents runs the UI work queued so far, so the grid holds the rows before it is
                // read.
                Application.DoEvents();

                // The grid is found by a search through nested controls, as it need not be a
                // direct child.
                var view = (GridView)findControl<GridControl>(control).MainView;
                GridColumn symbolColumn = view.VisibleColumns.Single(column => column.Caption == "Sym");
                // Both orders belong to account 7 and the filter covers all accounts, so both pass
                // and give two rows.
                Assert.AreEqual(2, view.RowCount);
                Assert.AreEqual(DIALECT_SYMBOL, view.GetRowCellDisplayText(0, symbolColumn));
                // VWAP is the strategy text given to each order's placement data in createOrder.
                Assert.AreEqual("VWAP", view.GetRowCellDisplayText(1, view.VisibleColumns.Single(column => column.Caption == "Algo")));
                // The controller is disposed before the using blocks close the form and the order
                // manager.
                controller.Dispose();
            }
        }

        /// <summary>
        /// Depth-first search: each child is checked before its own children, and the first match
        /// in Controls order wins; null when there is none.
        /// </summary>
        private static T findControl<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? findControl<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static IStudyFactory createStudyFactory()
        {
            // The order's TCA studies are copied from an empty template: a root study alone.
            var rootStudy = new Mock<IStudy> { DefaultValue = DefaultValue.Mock };
            // SetupProperty makes Tag keep whatever value is assigned, which GetStudyByTag below
            // compares against.
            rootStudy.SetupProperty(study => study.Tag);
            // An empty list of derived studies makes the root the template's only study.
            rootStudy.Setup(study => study.DerivedStudies).Returns(new ReadOnlyCollection<IStudy>(new IStudy[0]));
            var templateStudyManager = new Mock<IStudyManager> { DefaultValue = DefaultValue.Mock };
            templateStudyManager.Setup(manager => manager.RootStudy).Returns(rootStudy.Object);
            templateStudyManager.Setup(manager => manager.Studies).Returns(new ReadOnlyCollection<IStudy>(new[] { rootStudy.Object }));
            // The lookup returns the root study for its current tag and null for any other tag.
            templateStudyManager.Setup(manager => manager.GetStudyByTag(It.IsAny<object>()))
                .Returns((object tag) => Equals(tag, rootStudy.Object.Tag) ? rootStudy.Object : null);
            var studyFactory = new Mock<IStudyFactory> { DefaultValue = DefaultValue.Mock };
            // Any chart specification, name and observer register give the same template manager.
            studyFactory.Setup(factory => factory.CreateStudyManager(It.IsAny<IChartSpecification>(), It.IsAny<string>(),
                    It.IsAny<IStudyEngineObjectObserverRegister<IStudyCurve>>()))
                .Returns(templateStudyManager.Object);
            return studyFactory.Object;
        }

        private static IOrdPosTrkAdapter createAdapter(IOrderState[] orders)
        {
            var adapter = new Mock<IOrdPosTrkAdapter> { DefaultValue = DefaultValue.Mock };
            var gateway = new Mock<IGatewayConnectionProvider>();
            // Returns takes a lambda, so each Subscribe call gets a new observer reporting the
            // gateway as logged on.
            gateway.Setup(g => g.Subscribe()).Returns(() => new ConstantObserver<ConnectionState>(
                new ConnectionState(ConnectionStatus.LoggedOn, string.Empty), new ObserverState(ObserverStatus.Ok, string.Empty)));
            adapter.Setup(a => a.GatewayConnectionProvider).Returns(gateway.Object);

            var notifications = new Mock<IOrderNotificationProvider>();
            // Order status subscriptions report no updates and a Ready state.
            notifications.Setup(n => n.SubscribeOnOrdersStatus(It.IsAny<OrderFilterData>())).Returns(() =>
                new ConstantObserver<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>>(
                    new TypedPair<IOrderState, OrderStatusUpdate>[0], new ObserverState(ObserverStatus.Ready, string.Empty)));
            adapter.Setup(a => a.OrderNotificationProvider).Returns(notifications.Object);

            var tradingDay = new Mock<ICurrentTradingDayChangeProvider>();
            // Trading-day changes stay Pending with no value, so no day change is ever signalled.
            tradingDay.Setup(t => t.Subscribe(It.IsAny<IEnumerable<AccountId>>())).Returns(() =>
                new ConstantObserver<AccountId>(new ObserverState(ObserverStatus.Pending, string.Empty)));
            adapter.Setup(a => a.CurrentTradingDayChangeProvider).Returns(tradingDay.Object);

            var orderQueryProvider = new Mock<IOrderQueryProvider>();
            // Every order query returns the given orders in a Ready state, whatever the filter or
            // sorting.
            orderQueryProvider.Setup(q => q.Subscribe(It.IsAny<OrderFilterData>(), It.IsAny<SortingCriterion>(), It.IsAny<SortingOrder>()))
                .Returns(() => new ConstantObserver<IEnumerable<IOrderState>>(orders, new ObserverState(ObserverStatus.Ready, string.Empty)));
            adapter.Setup(a => a.OrderQueryProvider).Returns(orderQueryProvider.Object);
            return adapter.Object;
        }

        private static IOrdPosTrkUtility createUtility()
        {
            var utility = new Mock<IOrdPosTrkUtility>();
            // An order matches when the filter covers all accounts or lists the order's account.
            utility.Setup(u => u.DoesOrderMatchFilter(It.IsAny<IAccountProvider>(), It.IsAny<IAstiEnablementsProvider>(),
                    It.IsAny<IOrderState>(), It.IsAny<OrderFilterData>()))
                .Returns((IAccountProvider a, IAstiEnablementsProvider e, IOrderState order, OrderFilterData filter) =>
                    filter.AccountCollection.AreAllAccounts || filter.AccountCollection.AccountIds.Contains(order.AccountId));
            return utility.Object;
        }

        private static ITradingAccountManager createAccounts()
        {
            var accounts = new Mock<ITradingAccountManager>();
            accounts.Setup(m => m.GetDefaultAccount()).Returns(_defaultAccount);
            accounts.Setup(m => m.GetAllAccounts()).Returns(new[] { _defaultAccount });
            // GetAccount is set up only for account 7's id.
            accounts.Setup(m => m.GetAccount(_defaultAccount.AccountId)).Returns(_defaultAccount);
            return accounts.Object;
        }

        private static IOrderState createOrder(string clientOrderId)
        {
            var order = new Mock<IOrderState>();
            // The id pairs the gateway account with the client order id, so C1 and C2 are distinct
            // orders.
            order.Setup(o => o.Id).Returns(new UniqueOrderId(_defaultAccount.AccountId.GatewayAccountId, clientOrderId));
            order.Setup(o => o.AccountId).Returns(_defaultAccount.AccountId);
            // VWAP, passed among the placement arguments, is the text the Algo column shows.
            order.Setup(o => o.PlacedOrder).Returns(new MarketOrderPlacementData(clientOrderId, OrderSide.Buy, SYMBOL,
                _defaultAccount.AccountId, 1m, OrderPlacementInterfaceId.Undefined, OrderDuration.Day, default(ExecuteInstructions),
                AggressiveFlag.Undefined, "VWAP", OrderSpeculationType.Undefined, OrderFillEffect.Undefined, ExtendedOrderSide.Undefined, string.Empty));
            order.Setup(o => o.Symbol).Returns(SYMBOL);
            order.Setup(o => o.Side).Returns(OrderSide.Buy);
            order.Setup(o => o.Status).Returns(OrderStatus.Working);
            // Place and last-update times are fixed, so both rows carry the same times.
            order.Setup(o => o.PlaceTime).Returns(new DateTime(2026, 12, 13, 9, 30, 0));
            order.Setup(o => o.TimeLast).Returns(new DateTime(2026, 12, 13, 9, 30, 0));
            return order.Object;
        }
    }
}
