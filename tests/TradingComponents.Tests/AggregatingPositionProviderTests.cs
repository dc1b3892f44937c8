using System;
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

namespace TradingComponents.Tests
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;

    /// <summary>
    /// 024's aggregating position provider, created by the component manager from its line of the
    /// components configuration over the adapter's position provider, and read the way the
    /// monitor's position columns read it.
    /// </summary>
    [TestFixture]
    public class AggregatingPositionProviderTests
    {
        private const string Configuration =
            "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
            "  <component name=\"AggregatingPositionProvider\" type=\"QUAREVIA.Market.Service.TradingComponents.AggregatingPositionProvider.AggregatingPositionProvider, QUAREVIA.Market.Service.TradingComponents\" />" +
            "</configuration>";

        private PositionProvider _positions;
        private ComponentManager _manager;
        private IAggregatingPositionProvider _provider;

        [SetUp]
        public void SetUp()
        {
            _positions = new PositionProvider();
            _manager = new ComponentManager(Configuration, null,
                new[] { new ExternalComponent(new[] { typeof(IOrdPosTrkAdapter) }, new OrdPosTrkAdapter(_positions)) });
            _manager.Startup();
            _provider = _manager.GetInstance<IAggregatingPositionProvider>();
        }

        [TearDown]
        public void TearDown()
        {
            _manager.Shutdown();
        }

        [Test]
        public void NoSide_SumsTheSellAndBuyCoverParts()
        {
            _positions.Parts[OrderSide.Sell] = position(10m, 100.0);
            _positions.Parts[OrderSide.BuyCover] = position(-4m, 110.0);

            IObserver<PositionData> observer = _provider.Subscribe("F.US.EPZ6", new AccountId(7),
                PositionTrackingType.ByAccountAndOrderSide, OrderSide.None, PositionTrackingDay.Today, false, false);
            try
            {
                CollectionAssert.AreEquivalent(new[] { OrderSide.Sell, OrderSide.BuyCover }, _positions.Requested);
                Assert.AreEqual(ObserverStatus.Active, observer.GetState().Status);
                PositionData last = observer.GetLast();
                Assert.AreEqual(6m, last.Quantity);
                // Weighted by quantity: (10 * 100 - 4 * 110) / 6.
                Assert.AreEqual(560.0 / 6.0, last.AveragePrice.Value, 1e-9);
            }
            finally
            {
                observer.Release();
            }
        }

        [Test]
        public void NoSide_OnAnotherDay_IsRefused()
        {
            // A request without a side must be for today's position.
            Assert.Throws<OrdPosTrkException>(() => _provider.Subscribe("F.US.EPZ6", new AccountId(7),
                PositionTrackingType.ByAccountAndOrderSide, OrderSide.None, PositionTrackingDay.Yesterday, false, false));
            Assert.IsEmpty(_positions.Requested);
        }

        private static CompositePositionData position(decimal quantity, double averagePrice)
        {
            return new CompositePositionData(
                new PositionData(quantity, 0.0, averagePrice, null, 2, false, false, true, false, false, false),
                new List<LegPositionData>());
        }

        /// <summary>
        /// Position feed of the order manager: the part of each side, always active.
        /// </summary>
        private sealed class PositionProvider : IPositionProvider
        {
            public readonly Dictionary<OrderSide, CompositePositionData> Parts = new Dictionary<OrderSide, CompositePositionData>();

            public readonly List<OrderSide> Requested = new List<OrderSide>();

            public IObserver<CompositePositionData> Subscribe(string contract, AccountId accountId,
                PositionTrackingType positionTrackingType, OrderSide orderSide, PositionTrackingDay positionTrackingDay,
                bool isPreferredSymbol, bool needQuoteUpdates, bool needOutrightClearingPositions)
            {
                Requested.Add(orderSide);
                return new ConstantObserver<CompositePositionData>(Parts[orderSide], new ObserverState(ObserverStatus.Active, string.Empty));
            }
        }

        /// <summary>
        /// The adapter as the aggregating provider sees it: only its position provider.
        /// </summary>
        private sealed class OrdPosTrkAdapter : IOrdPosTrkAdapter
        {
            private readonly IPositionProvider _positionProvider;

            public OrdPosTrkAdapter(IPositionProvider positionProvider)
            {
                _positionProvider = positionProvider;
            }

            public IPositionProvider PositionProvider => _positionProvider;
            public ITradingPreferencesProvider TradingPreferencesProvider => throw new NotSupportedException();
            public IOrderPlaceInQueueProvider OrderPlaceInQueueProvider => throw new NotSupportedException();
            public IOrderQueryProvider OrderQueryProvider => throw new NotSupportedException();
            public IOrderNotificationProvider OrderNotificationProvider => throw new NotSupportedException();
            public IAccountProvider AccountProvider => throw new NotSupportedException();
            public IGatewayConnectionProvider GatewayConnectionProvider => throw new NotSupportedException();
            public IOrderManagementProvider OrderManagementProvider => throw new NotSupportedException();
            public IAstiEnablementsProvider AstiEnablementsProvider => throw new NotSupportedException();
            public IPositionManager PositionManager => throw new NotSupportedException();
            public IInstrumentEnablementProvider InstrumentEnablementProvider => throw new NotSupportedException();
            public ISyntheticStrategyProvider SyntheticStrategyProvider => throw new NotSupportedException();
            public ITcaMetricListProvider TcaMetricListProvider => throw new NotSupportedException();
            public ITcaMetricValueProvider TcaMetricValueProvider => throw new NotSupportedException();
            public ICurrentTradingDayChangeProvider CurrentTradingDayChangeProvider => throw new NotSupportedException();
        }
    }
}
