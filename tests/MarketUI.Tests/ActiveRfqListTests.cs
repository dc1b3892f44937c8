/*
 * Fills an ActiveRfqListControl's Data table with three RFQs whose expirations fall out of order,
 * sets a UTC+2 time zone, and reads back what the grid inside the control shows. Toggling
 * SortedDescending reorders the rows by expiration. One cell is then checked for both its local
 * time text and its back colour, the latter tied to the bid side.
 */
using System;
using System.Data;
using System.Drawing;
using NUnit.Framework;
using QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids;
using QUAREVIA.Market.UI.ActiveRfq;
using Syncfusion.Windows.Forms.Grid;

namespace MarketUI.Tests
{
    /// <summary>
    /// The active RFQ list (101) shows the RFQs put into its table, sorted by expiration, with the
    /// expiration in the chosen time zone and bid RFQs coloured.
    /// </summary>
    [TestFixture]
    public class ActiveRfqListTests
    {
        [Test]
        public void ListSortsByExpirationAndShowsItInTheChosenTimeZone()
        {
            using (var control = new ActiveRfqListControl())
            {
                // A UTC midnight base gives expirations at 10:00 (bid), 12:00 (ask) and 11:00
                // (cross), added out of order.
                var day = new DateTime(2026, 12, 11, 0, 0, 0, DateTimeKind.Utc);
                // The values follow the table's column order, with a null first and the side
                // stored as its int value.
                control.Data.Rows.Add(null, "5", "F.US.EPZ6", day.AddHours(10), (int)RfqSide.Bid);
                control.Data.Rows.Add(null, "10", "F.US.ENQZ6", day.AddHours(12), (int)RfqSide.Ask);
                control.Data.Rows.Add(null, "2", "F.US.YMZ6", day.AddHours(11), (int)RfqSide.Cross);
                // A fixed +2 hour zone with no daylight saving, so 10:00 UTC must show as
                // 12:00:00.
                control.SetTimeZone(TimeZoneInfo.CreateCustomTimeZone("UTC+2", TimeSpan.FromHours(2), "UTC+2", "UTC+2"));

                // The grid is taken as the control's first child.
                var grid = (BaseGrid)control.Controls[0];
                // Data rows start right after the header rows, one index past HeaderCount.
                int firstRow = grid.Model.Rows.HeaderCount + 1;

                // Descending by expiration: 12:00 ENQZ6, then 11:00 YMZ6, then 10:00 EPZ6;
                // ascending reverses this order.
                control.SortedDescending = true;
                Assert.AreEqual(new[] { "F.US.ENQZ6", "F.US.YMZ6", "F.US.EPZ6" }, symbolsShown(grid, firstRow));
                control.SortedDescending = false;
                Assert.AreEqual(new[] { "F.US.EPZ6", "F.US.YMZ6", "F.US.ENQZ6" }, symbolsShown(grid, firstRow));

                // Columns: Size, Symbol, Expiration, Time Left, Action.
                var style = new GridStyleInfo();
                // Column 3 of the first row, in ascending order, is the expiration of EPZ6, the
                // bid at 10:00 UTC, which shows as "12:00:00" in UTC+2 with the bid's back colour.
                Assert.IsTrue(grid.Model.GetCellInfo(firstRow, 3, style));
                Assert.AreEqual("12:00:00", style.CellValue);
                Assert.AreEqual(Color.FromArgb(204, 102, 102), style.BackColor);
            }
        }

        /// <summary>
        /// Reads the Symbol field of the data row behind each of the first three displayed rows.
        /// </summary>
        private static string[] symbolsShown(BaseGrid grid, int firstRow)
        {
            var symbols = new string[3];
            for (int i = 0; i < symbols.Length; i++)
            {
                symbols[i] = (string)((DataRowView)grid.GetObjectDisplayedInRow(firstRow + i))["Symbol"];
            }
            return symbols;
        }
    }
}
