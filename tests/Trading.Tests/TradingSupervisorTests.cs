/*
 * Tests a TradingSupervisor built by reflection over its single public constructor. SetUp creates
 * one Moq mock per parameter type, keyed by type in _services, with ServiceDefaults so unset
 * members answer nested fakes, Empty values or Available observer states. It then configures the
 * enablements, symbol supervisor, utility and adapter, builds the supervisor, and adds _symbolId
 * both to the list the symbol supervisor returns and to the supervisor. Each test calls one order
 * operation and verifies what reached _orderManagementProvider, which the adapter mock exposes.
 * Because the mocks live in _services, createSupervisor can build a second supervisor over the
 * same services, as the serialization test does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Moq;
using NUnit.Framework;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

namespace Trading.Tests
{
    /// <summary>
    /// The portfolio monitor's trading supervisor (072) built through its public constructor, as
    /// the monitor's trading controller builds it, with the 029 adapter and the other services
    /// faked. Orders reach 029's order management provider.
    /// </summary>
    [TestFixture]
    public class TradingSupervisorTests
    {
        /// <summary>
        /// GetSymbolSpecification answers this symbol for _symbolId, so it is the symbol every
        /// verified call must carry.
        /// </summary>
        private const string SYMBOL = "F.US.EPZ26";
        /// <summary>
        /// The utility returns this size for SYMBOL under the account's gateway id; the market buy
        /// test expects exactly this size.
        /// </summary>
        private const decimal DEFAULT_ORDER_SIZE = 3;

        /// <summary>
        /// The enablements mock reports this account unless a test sets another.
        /// </summary>
        private readonly AccountId _account = new AccountId(7);
        /// <summary>
        /// One mock per constructor parameter type; two parameters of the same type would share one
        /// mock, since the later entry overwrites the earlier.
        /// </summary>
        private Dictionary<Type, Mock> _services;
        private Mock<IOrderManagementProvider> _orderManagementProvider;
        private SymbolId _symbolId;
        /// <summary>
        /// GetSymbolIds returns this same list instance, so later Add and Clear calls are seen
        /// through the mock.
        /// </summary>
        private List<SymbolId> _symbolIds;
        private TradingSupervisor _supervisor;

        [SetUp]
        public void SetUp()
        {
            // The client starts with its brand set; the price calculators read it.
            BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
            _symbolId = new SymbolId();
            _services = new Dictionary<Type, Mock>();
            // Single throws if TradingSupervisor has more than one public constructor.
            foreach (var parameter in typeof(TradingSupervisor).GetConstructors().Single().GetParameters())
            {
                // MakeGenericType turns each parameter type T into Mock<T>, so fakes are made
                // without naming the types.
                var mock = (Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(parameter.ParameterType));
                mock.DefaultValueProvider = new ServiceDefaults();
                _services[parameter.ParameterType] = mock;
            }

            // Every enablement is on and every symbol is enabled, so a test switches off only the
            // one it checks.
            var enablements = service<ITradingEnablementsHolder>();
            enablements.Setup(h => h.IsTradingEnabled).Returns(true);
            enablements.Setup(h => h.IsOrderPlacementEnabled).Returns(true);
            enablements.Setup(h => h.IsOrderModificationEnabled).Returns(true);
            enablements.Setup(h => h.IsOrderCancellationEnabled).Returns(true);
            enablements.Setup(h => h.HasTradingColumns).Returns(true);
            enablements.Setup(h => h.AccountId).Returns(_account);
            enablements.Setup(h => h.IsSymbolEnabled(It.IsAny<SymbolId>())).Returns(true);

            var symbolSupervisor = service<ISymbolSupervisor>();
            _symbolIds = new List<SymbolId>();
            symbolSupervisor.Setup(s => s.GetSymbolIds()).Returns(_symbolIds);
            // _symbolId maps to a resolved specification for SYMBOL; other ids fall back to the
            // default value provider.
            symbolSupervisor.Setup(s => s.GetSymbolSpecification(_symbolId))
                .Returns(SymbolSpecification.CreateInState(SYMBOL, ResolveState.Resolved, null, null, 0, false));

            var utility = service<IOrdPosTrkUtility>();
            utility.Setup(u => u.GetAdjustedFirstDefaultOrderSize(SYMBOL, _account.GatewayAccountId)).Returns(DEFAULT_ORDER_SIZE);
            // All orders can be cancelled or modified unless a test overrides this for a specific
            // order.
            utility.Setup(u => u.CanOrderBeCancelled(It.IsAny<IOrderState>())).Returns(true);
            utility.Setup(u => u.CanOrderBeModified(It.IsAny<IOrderState>())).Returns(true);
            utility.Setup(u => u.CanOrderPriceBeModified(It.IsAny<IOrderState>())).Returns(true);

            // Not in _services: the supervisor reaches it only through the adapter's
            // OrderManagementProvider property.
            _orderManagementProvider = new Mock<IOrderManagementProvider>();
            service<IOrdPosTrkAdapter>().Setup(a => a.OrderManagementProvider).Returns(_orderManagementProvider.Object);

            // createSupervisor also runs OnTradingAccountChanged, so the account is set before the
            // symbol is added.
            _supervisor = createSupervisor();
            // The account is chosen first, then the monitor's symbol is added.
            _symbolIds.Add(_symbolId);
            _supervisor.AddSymbol(_symbolId);
        }

        [Test]
        public void BuyMarketLabelPlacesAMarketBuyOfTheDefaultSize()
        {
            TradingEntityId buyMarket = _supervisor.AddTradingEntity(TradingEntityType.BuyMarketLabel);

            _supervisor.PlaceMarketOrder(buyMarket, _symbolId, false);

            _orderManagementProvider.Verify(p => p.PlaceOrder(
                It.Is<OrderPlacementData>(o => o.Type == OrderType.Market && o.Side == OrderSide.Buy
                    && o.Size == DEFAULT_ORDER_SIZE && o.Symbol == SYMBOL && o.AccountId == _account),
                It.IsAny<IEnumerable<PositionQuantityData>>()), Times.Once());
        }

        [Test]
        public void CancelTopReachesTheProviderAsCancelTopOrder()
        {
            // Placed size 5 with nothing filled.
            IOrderState order = limitOrder(100.25, 5, 0);

            _supervisor.CancelOrder(_symbolId, order, OrderCancellationType.CancelTop);

            // CancelTop must arrive as a plain Cancel instruction tagged with the CancelTopOrder
            // interface id.
            _orderManagementProvider.Verify(p => p.CancelOrder(order, CancelOrderInstruction.Cancel,
                OrderCancellationInterfaceId.CancelTopOrder), Times.Once());
        }

        [Test]
        public void ModifySendsOnlyTheChangedPrice()
        {
            // Placed size is 7 + 3 = 10.
            IOrderState order = limitOrder(100.25, 7, 3);

            // 10 is the order's full size (7 remaining + 3 filled), so only the price is sent.
            _supervisor.ModifyOrder(_symbolId, order, 100.5, 10, OrderModificationType.ChangePrice);

            // A null Size means the size is left unchanged.
            _orderManagementProvider.Verify(p => p.ModifyOrder(SYMBOL,
                It.Is<OrderModificationData>(d => d.Price == 100.5 && d.Size == null
                    && d.OrderModificationInterfaceId == OrderModificationInterfaceId.ChangePrice),
                order, It.IsAny<IEnumerable<PositionQuantityData>>()), Times.Once());
        }

        [Test]
        public void ModifyThatChangesNothingIsRefused()
        {
            IOrderState order = limitOrder(100.25, 7, 3);

            // Price 100.25 and size 10 both equal the order's own values, so nothing would change;
            // the call must throw and send nothing.
            Assert.Catch(() => _supervisor.ModifyOrder(_symbolId, order, 100.25, 10, OrderModificationType.ChangeSize));

            _orderManagementProvider.Verify(p => p.ModifyOrder(It.IsAny<string>(), It.IsAny<OrderModificationData>(),
                It.IsAny<IOrderState>(), It.IsAny<IEnumerable<PositionQuantityData>>()), Times.Never());
        }

        [Test]
        public void ModifyToZeroSizeIsRefused()
        {
            IOrderState order = limitOrder(100.25, 7, 3);

            // A new size of 0 must throw rather than reach the provider.
            Assert.Catch(() => _supervisor.ModifyOrder(_symbolId, order, 100.25, 0, OrderModificationType.ChangeSize));

            _orderManagementProvider.Verify(p => p.ModifyOrder(It.IsAny<string>(), It.IsAny<OrderModificationData>(),
                It.IsAny<IOrderState>(), It.IsAny<IEnumerable<PositionQuantityData>>()), Times.Never());
        }

        [Test]
        public void AccountChangeRegistersTheSymbolWithTheNewAccount()
        {
            var enablements = service<ITradingEnablementsHolder>();
            // The connection must be established and the symbol resolved before
            // OnTradingConnectionStatusChanged, so the symbol is prepared under account 7 first.
            enablements.Setup(h => h.IsConnectionEstablished).Returns(true);
            service<ISymbolSupervisor>().Setup(s => s.GetResolvedSymbolIds()).Returns(_symbolIds);
            _supervisor.OnTradingConnectionStatusChanged();
            var newAccount = new AccountId(8);
            // Switching the reported account to 8 and then calling OnTradingAccountChanged must
            // prepare SYMBOL once under 8.
            enablements.Setup(h => h.AccountId).Returns(newAccount);

            _supervisor.OnTradingAccountChanged();

            _orderManagementProvider.Verify(p => p.PrepareTradingOnSymbol(SYMBOL, newAccount, It.IsAny<int>()), Times.Once());
        }

        [Test]
        public void CancelOfAnOrderThatCannotBeCancelledSendsNothing()
        {
            IOrderState order = limitOrder(100.25, 5, 0);
            // Moq tries later setups first, so this order-specific false overrides the earlier
            // setup for this order only.
            service<IOrdPosTrkUtility>().Setup(u => u.CanOrderBeCancelled(order)).Returns(false);

            // The refusal is logged by the supervisor, not thrown to the monitor.
            _supervisor.CancelOrder(_symbolId, order, OrderCancellationType.CancelAll);

            _orderManagementProvider.Verify(p => p.CancelOrder(It.IsAny<IOrderState>(), It.IsAny<CancelOrderInstruction>(),
                It.IsAny<OrderCancellationInterfaceId>()), Times.Never());
        }

        [Test]
        public void MarketOrderIsRefusedWhilePlacementIsDisabled()
        {
            // Set after SetUp, so placement is disabled only when the order is placed.
            service<ITradingEnablementsHolder>().Setup(h => h.IsOrderPlacementEnabled).Returns(false);
            TradingEntityId sellMarket = _supervisor.AddTradingEntity(TradingEntityType.SellMarketLabel);

            Assert.Catch(() => _supervisor.PlaceMarketOrder(sellMarket, _symbolId, false));

            _orderManagementProvider.Verify(p => p.PlaceOrder(It.IsAny<OrderPlacementData>(),
                It.IsAny<IEnumerable<PositionQuantityData>>()), Times.Never());
        }

        [Test]
        public void SpeculationTypeChosenForASymbolGoesWithItsOrders()
        {
            // Speculation type is required for every symbol, so the choice made for _symbolId has
            // to reach the order.
            service<IContractRootSettingsProvider>().Setup(p => p.IsOrderSpeculationTypeRequired(It.IsAny<string>())).Returns(true);
            TradingEntityId sellMarket = _supervisor.AddTradingEntity(TradingEntityType.SellMarketLabel);
            // The monitor's Hedge value must arrive as the adapter contract's Hedge on the placed
            // order.
            _supervisor.SetOrderSpeculationType(_symbolId, QUAREVIA.Monitor.Domain.Data.OrderSpeculationType.Hedge);

            _supervisor.PlaceMarketOrder(sellMarket, _symbolId, false);

            _orderManagementProvider.Verify(p => p.PlaceOrder(
                It.Is<OrderPlacementData>(o => o.Side == OrderSide.Sell
                    && o.OrderSpeculationType == QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSpeculationType.Hedge),
                It.IsAny<IEnumerable<PositionQuantityData>>()), Times.Once());
        }

        /// <summary>
        /// Unset members of the fake services answer with fakes, and every feed reports itself
        /// available.
        /// </summary>
        private sealed class ServiceDefaults : LookupOrFallbackDefaultValueProvider
        {
            public ServiceDefaults()
            {
                // Any ObserverState a fake returns is Available, so each feed counts as usable.
                Register(typeof(ObserverState), (type, mock) => new ObserverState(ObserverStatus.Available, string.Empty));
            }

            /// <summary>
            /// Reached for types without a registration; interfaces get a new mock that shares this
            /// provider, so fakes returned by fakes follow the same rules.
            /// </summary>
            protected override object GetFallbackDefaultValue(Type type, Mock mock)
            {
                if (type.IsInterface)
                {
                    var inner = (Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(type));
                    inner.DefaultValueProvider = this;
                    return inner.Object;
                }
                // Data types of the feeds answer with their own Empty value.
                var empty = type.GetField("Empty", BindingFlags.Public | BindingFlags.Static);
                // The field's type must equal the requested type, so an unrelated static named
                // Empty is not returned.
                if (empty != null && empty.FieldType == type)
                {
                    return empty.GetValue(null);
                }
                var emptyProperty = type.GetProperty("Empty", BindingFlags.Public | BindingFlags.Static);
                if (emptyProperty != null && emptyProperty.PropertyType == type)
                {
                    return emptyProperty.GetValue(null);
                }
                // Anything else gets Moq's usual default.
                return base.GetFallbackDefaultValue(type, mock);
            }
        }

        [Test]
        public void SavedMonitorReadsBackWithItsSpeculationTypeChoice()
        {
            service<IContractRootSettingsProvider>().Setup(p => p.IsOrderSpeculationTypeRequired(It.IsAny<string>())).Returns(true);
            _supervisor.AddTradingEntity(TradingEntityType.BuyMarketLabel);
            _supervisor.SetOrderSpeculationType(_symbolId, QUAREVIA.Monitor.Domain.Data.OrderSpeculationType.Arbitrage);
            var writer = new BitWriter();
            _supervisor.Serialize(writer);

            // A monitor opened from the saved workspace takes its symbols' speculation types and its columns
            // from the archive, and saves them again unchanged.
            _symbolIds.Clear();
            // Reuses the same service mocks, so the restored supervisor sees the same enablements
            // and settings as the first.
            TradingSupervisor restored = createSupervisor();
            restored.Deserialize(new BitReader(writer.Bytes));
            var rewriter = new BitWriter();
            restored.Serialize(rewriter);

            // The second save must match the first byte for byte.
            CollectionAssert.AreEqual(writer.Bytes, rewriter.Bytes);
        }

        private TradingSupervisor createSupervisor()
        {
            var constructor = typeof(TradingSupervisor).GetConstructors().Single();
            var supervisor = (TradingSupervisor)constructor.Invoke(
                constructor.GetParameters().Select(parameter => _services[parameter.ParameterType].Object).ToArray());
            // Run once at build time so the supervisor takes the account from the enablements
            // before any symbol is added.
            supervisor.OnTradingAccountChanged();
            return supervisor;
        }

        private Mock<T> service<T>() where T : class
        {
            // Throws if T is not one of the constructor's parameter types.
            return (Mock<T>)_services[typeof(T)];
        }

        private IOrderState limitOrder(double price, decimal remainSize, decimal fillSize)
        {
            // The placed size is remainSize + fillSize, so ModifyOrder sees the full size compare
            // with the requested size.
            var placed = new LimitOrderPlacementData("C1", OrderSide.Buy, SYMBOL, _account, remainSize + fillSize, 0, price,
                OrderPlacementInterfaceId.QuareviaMonitor, OrderDuration.Day, default(ExecuteInstructions), default(AggressiveFlag),
                string.Empty, default(QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSpeculationType),
                default(QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFillEffect), ExtendedOrderSide.Default, string.Empty);
            var order = new Mock<IOrderState>();
            order.Setup(o => o.Type).Returns(OrderType.Limit);
            order.Setup(o => o.PlacedOrder).Returns(placed);
            order.Setup(o => o.RemainSize).Returns(remainSize);
            order.Setup(o => o.FillSize).Returns(fillSize);
            return order.Object;
        }
    }
}
