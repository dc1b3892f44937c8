using NUnit.Framework;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;
using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;

namespace TradingComponents.Tests
{
    /// <summary>
    /// 024's price calculator factory, created by the component manager from its line of the
    /// components configuration, and used the way the monitor's price calculators use it: tick
    /// sizes in, origin price in, prices and distances out.
    /// </summary>
    [TestFixture]
    public class PriceCalculatorTests
    {
        private const string Configuration =
            "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
            "  <component name=\"PriceCalculatorFactory\" type=\"QUAREVIA.Market.Service.TradingComponents.PriceProvider.PriceCalculatorFactory, QUAREVIA.Market.Service.TradingComponents\" />" +
            "</configuration>";

        private ComponentManager _manager;
        private IPriceCalculator _calculator;

        [SetUp]
        public void SetUp()
        {
            _manager = new ComponentManager(Configuration, null, null);
            _manager.Startup();
            _calculator = _manager.GetInstance<IPriceCalculatorFactory>().Create();

            // Half ticks up to 100, whole ticks above; given out of order, as a feed may.
            _calculator.SetTickSizeData(new[]
            {
                new TickSizeData(TickSizeType.PriceDependent, 100, null, null, null, 1.0, 10.0),
                new TickSizeData(TickSizeType.PriceDependent, 0, 100, null, null, 0.5, 5.0)
            });
        }

        [TearDown]
        public void TearDown()
        {
            _manager.Shutdown();
        }

        [Test]
        public void PriceDependentTicks_DistanceWalksAcrossTheBandBound()
        {
            _calculator.UpdateOriginPrice(99.1);

            // 99.1 rounds to 99; two half ticks reach 100, two whole ticks 102.
            Assert.AreEqual(99.5, _calculator.GetPrice(1));
            Assert.AreEqual(102.0, _calculator.GetPrice(4));
            Assert.AreEqual(98.0, _calculator.GetPrice(-2));
            Assert.AreEqual(4, _calculator.GetDistance(102.0));
            Assert.AreEqual(-2, _calculator.GetDistance(98.0));
        }

        [Test]
        public void InvalidTickSizes_GiveNoPrice()
        {
            // Overlapping bands are refused, so nothing can be computed.
            _calculator.SetTickSizeData(new[]
            {
                new TickSizeData(TickSizeType.PriceDependent, 0, 100, null, null, 0.5, 5.0),
                new TickSizeData(TickSizeType.PriceDependent, 50, 150, null, null, 1.0, 10.0)
            });
            _calculator.UpdateOriginPrice(99.0);

            Assert.IsNull(_calculator.GetPrice(1));
            Assert.IsNull(_calculator.RoundToNearest(99.2));
        }
    }
}
