/*
 * One test opens the portfolio monitor's trading preview page through a host started on a fresh
 * temporary directory. It walks every control under the page and collects the captions of visible
 * columns from each grid's main view. The check is a subset, so extra columns and column order
 * don't matter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using NUnit.Framework;
using QUAREVIA.HostStandIn;

namespace Host.Tests.Monitor
{
    /// <summary>
    /// The portfolio monitor's columns (054 over 082's column filters) as the host shows them: the
    /// trading preview page lays its trading columns out in the grid's band groups.
    /// </summary>
    [TestFixture]
    public class MonitorColumnTests
    {
        private string _dataDirectory;
        private HostApplication _host;

        [SetUp]
        public void SetUp()
        {
            _dataDirectory = Path.Combine(Path.GetTempPath(), "Host.Tests." + Guid.NewGuid().ToString("N"));
            _host = new HostApplication(_dataDirectory);
            _host.Start();
        }

        [TearDown]
        public void TearDown()
        {
            _host.Dispose();
            Directory.Delete(_dataDirectory, true);
        }

        [Test]
        public void TradingPreviewPageShowsItsTradingColumns()
        {
            // The using disposes the page even when an assertion fails; the Close inside runs only
            // when the assertion passes.
            using (Form page = _host.Open("PortfolioMonitorTradingPreviewPage"))
            {
                page.Show();
                Application.DoEvents();
                // OfType<ColumnView> skips main views of any other kind, and hidden columns are
                // dropped before their captions are taken.
                var captions = all(page).OfType<GridControl>().Select(g => g.MainView).OfType<ColumnView>()
                    .SelectMany(v => v.Columns.Cast<GridColumn>()).Where(c => c.Visible).Select(c => c.Caption).ToList();
                CollectionAssert.IsSubsetOf(new[] { "Buy", "Bid", "Ask", "Sell" }, captions);
                page.Close();
            }
        }

        /// <summary>
        /// Depth-first in pre-order: each child comes before its own descendants. The root itself
        /// isn't yielded.
        /// </summary>
        private static IEnumerable<Control> all(Control root)
        {
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (Control descendant in all(child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
