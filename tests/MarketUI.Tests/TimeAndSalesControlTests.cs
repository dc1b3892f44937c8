using System;
using System.Data;
using NUnit.Framework;
using QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids;
using QUAREVIA.Market.UI.SymbolGroupTS.Controls;

namespace MarketUI.Tests
{
    /// <summary>
    /// The time-and-sales control (132) fills its grid from the trades handed to it: the newest on
    /// top, at most the configured number of rows, the volume shown in the volume column.
    /// </summary>
    [TestFixture]
    public class TimeAndSalesControlTests
    {
        [Test]
        public void TradesFillTheGridNewestFirstUpToTheCap()
        {
            using (var control = new SymbolGroupTSControl())
            {
                SymbolGroupTSProperties properties = control.GetProperties();
                properties.MaxItemsCount = 2;
                // An interval of 0 moves the trades into the grid at once.
                properties.UpdateGridInterval = 0;
                properties.ShowTradesFromTop = true;
                control.SetProperties(properties);

                var time = new DateTime(2026, 12, 11, 14, 30, 0);
                control.AddTrades(new[]
                {
                    new TradeInfo { Contract = "F.US.EPZ6", DisplayPrice = "6012.25", DisplayVolume = "3", Time = time, Side = TradeSide.Bid },
                    new TradeInfo { Contract = "F.US.ENQZ6", DisplayPrice = "21450.50", DisplayVolume = "1", Time = time.AddSeconds(1), Side = TradeSide.Ask },
                    new TradeInfo { Contract = "F.US.YMZ6", DisplayPrice = "44120", DisplayVolume = "7", Time = time.AddSeconds(2), Side = TradeSide.Unknown },
                });

                // The oldest trade is dropped by the cap of two.
                Assert.AreEqual(2, control.GetTradesCount());

                var grid = (BaseGrid)control.Controls[0];
                int firstRow = grid.Model.Rows.HeaderCount + 1;
                var top = (DataRowView)grid.GetObjectDisplayedInRow(firstRow);
                var next = (DataRowView)grid.GetObjectDisplayedInRow(firstRow + 1);
                Assert.AreEqual("F.US.YMZ6", top["Contract"]);
                Assert.AreEqual("7", top["Volume"]);
                Assert.AreEqual("F.US.ENQZ6", next["Contract"]);
                Assert.AreEqual("21450.50", next["DisplayPrice"]);
                Assert.IsNull(grid.GetObjectDisplayedInRow(firstRow + 2));

                control.ClearTrades();
                Assert.AreEqual(0, control.GetTradesCount());
            }
        }
    }
}
