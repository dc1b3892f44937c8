/*
 * Checks how MonitorGridStyle picks cell colours from the system-wide colours set in SetUp. With
 * IsPriceColoringUsed on, net change colours follow the sign; with it off, they fall back to a
 * default BasicColors. In ByAggressiveSide mode, trade colours use the aggressive side's colour
 * and fall back to the tick direction when the side is Undefined. Assign, Reset and
 * GetCellStatusBackColor are checked against the values they copy or restore.
 */
using System.Drawing;
using NUnit.Framework;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Interop.ComponentsContract.Preferences;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using QUAREVIA.Monitor.UI.Domain;

namespace Monitor.UI.Tests
{
    /// <summary>
    /// The monitor grid style picks the colors a cell is painted in from the monitor's data:
    /// the sign of the net change, the last trade's tick and aggressive side, the cell status.
    /// </summary>
    [TestFixture]
    public class MonitorGridStyleTests
    {
        private MonitorGridStyle _style;

        [SetUp]
        public void SetUp()
        {
            _style = new MonitorGridStyle();
            // The system-wide preferences hand these colors in.
            _style.SystemWideColorsStyle.SetValue(SystemWideColors.MonitorPriceDownForeColor, Color.Red);
            _style.SystemWideColorsStyle.SetValue(SystemWideColors.MonitorPriceUpForeColor, Color.Green);
            _style.SystemWideColorsStyle.SetValue(SystemWideColors.MonitorPriceUnchBackColor, Color.Gray);
            _style.SystemWideColorsStyle.SetValue(SystemWideColors.MonitorAggressiveBidBackColor, Color.Blue);
            // Each slot gets its own colour, so every assertion can tell which slot was picked.
            _style.SystemWideColorsStyle.SetValue(SystemWideColors.MonitorTickDownBackColor, Color.Orange);
        }

        [Test]
        public void NetChangeColors_FollowTheSignOfTheNetChange()
        {
            _style.IsPriceColoringUsed = true;

            Assert.AreEqual(Color.Red, _style.GetNetChangeColors(NetChangeType.Negative).ForeColor);
            Assert.AreEqual(Color.Green, _style.GetNetChangeColors(NetChangeType.Positive).ForeColor);
            // A flat change colours the background grey rather than the text.
            Assert.AreEqual(Color.Gray, _style.GetNetChangeColors(NetChangeType.Flat).BackColor);
        }

        [Test]
        public void NetChangeColors_AreNotAppliedWithPriceColoringOff()
        {
            _style.IsPriceColoringUsed = false;

            var colors = _style.GetNetChangeColors(NetChangeType.Positive);

            // Both sides equal a new BasicColors, so no price colour shows through.
            Assert.AreEqual(new QUAREVIA.Framework.UI.Controls.Types.BasicColors().ForeColor, colors.ForeColor);
            Assert.AreEqual(new QUAREVIA.Framework.UI.Controls.Types.BasicColors().BackColor, colors.BackColor);
        }

        [Test]
        public void TradeColors_BySideFallBackToTheTickSignWhenTheSideIsUnknown()
        {
            _style.IsTradeColoringUsed = true;
            _style.TradeColoringMode = TradeColoringMode.ByAggressiveSide;

            // Both hints tick down, and only the first has an aggressive side. Buy maps to the
            // aggressive bid colour (Blue), and Undefined falls back to the tick-down colour
            // (Orange).
            var bySide = _style.GetTradeChangeColors(new PriceDisplayHint { AggressiveTradeSide = TradeSide.Buy, TradeChangeType = TradeChangeType.Down });
            var bySign = _style.GetTradeChangeColors(new PriceDisplayHint { AggressiveTradeSide = TradeSide.Undefined, TradeChangeType = TradeChangeType.Down });

            Assert.AreEqual(Color.Blue, bySide.BackColor);
            Assert.AreEqual(Color.Orange, bySign.BackColor);
        }

        [Test]
        public void Assign_CopiesTheTableAndThermometerBorderColors()
        {
            // The other style carries its own border colours, and Assign must bring both of them
            // over.
            var other = new MonitorGridStyle { TableBorderColor = Color.Navy, ThermometerBorderColor = Color.Olive };

            _style.Assign(other);

            Assert.AreEqual(Color.Navy, _style.TableBorderColor);
            Assert.AreEqual(Color.Olive, _style.ThermometerBorderColor);
        }

        [Test]
        public void Reset_TurnsTradeColoringBackToItsDefaults()
        {
            _style.IsTradeColoringUsed = true;
            _style.TradeColoringMode = TradeColoringMode.ByAggressiveSide;

            // Reset restores the class's default constants, whatever was set before.
            _style.Reset();

            Assert.AreEqual(MonitorGridStyle.DEFAULT_IS_TRADE_COLORING_USED, _style.IsTradeColoringUsed);
            Assert.AreEqual(MonitorGridStyle.DEFAULT_TRADE_COLORING_MODE, _style.TradeColoringMode);
        }

        [Test]
        public void CellStatusBackColor_MarksDataInProgressAndLeavesOtherStatusesAlone()
        {
            Assert.AreEqual(_style.CellWithDataInProgessBackColor, _style.GetCellStatusBackColor(MonitorCellStatus.DataInProgress));
            // A status other than DataInProgress, here HasData, is expected to give Color.Empty.
            Assert.AreEqual(Color.Empty, _style.GetCellStatusBackColor(MonitorCellStatus.HasData));
        }
    }
}
