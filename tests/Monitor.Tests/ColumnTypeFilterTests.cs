using NUnit.Framework;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace Monitor.Tests
{
    /// <summary>
    /// 082's column type filters, as the portfolio monitor's grid sorts its columns by kind: a filter
    /// made of other filters matches the kinds of each of them.
    /// </summary>
    [TestFixture]
    public class ColumnTypeFilterTests
    {
        [Test]
        public void CombinedFilter_MatchesTheKindsOfEachPart()
        {
            ColumnTypeFilter tradingValue = ColumnTypeFilter.TradingValueColumnFilter;

            Assert.IsTrue(tradingValue.Match(ColumnType.NetPosition));
            Assert.IsTrue(tradingValue.Match(ColumnType.SellButton));
            Assert.IsFalse(tradingValue.Match(ColumnType.Bid));
            Assert.IsFalse(new ColumnTypeFilter(new ColumnType[0]).Match(ColumnType.Bid));
        }
    }
}
