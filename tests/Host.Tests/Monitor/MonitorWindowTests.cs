using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using NUnit.Framework;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.HostStandIn;

namespace Host.Tests.Monitor
{
    /// <summary>
    /// The monitors (060) as the host creates them: a new portfolio monitor gets the ini's symbols
    /// of the market data, resolves them and gets their quotes from the host's data provider; a
    /// monitor preference page saves a changed value that the page shows again when it is opened next;
    /// a closed monitor opens again from its archive with the columns it was closed with.
    /// </summary>
    [TestFixture]
    public class MonitorWindowTests
    {
        private static readonly string[] Symbols = { "EPZ26", "ENQZ26", "GCEG27" };

        private string _dataDirectory;
        private HostApplication _host;
        private MemoryAppender _log;

        [SetUp]
        public void SetUp()
        {
            _dataDirectory = Path.Combine(Path.GetTempPath(), "Host.Tests." + Guid.NewGuid().ToString("N"));
            _host = new HostApplication(_dataDirectory);
            _host.Start();
            _log = new MemoryAppender();
            ((Hierarchy)log4net.LogManager.GetRepository(typeof(Log).Assembly)).Root.AddAppender(_log);
        }

        [TearDown]
        public void TearDown()
        {
            ((Hierarchy)log4net.LogManager.GetRepository(typeof(Log).Assembly)).Root.RemoveAppender(_log);
            _host.Dispose();
            Directory.Delete(_dataDirectory, true);
        }

        [Test]
        public void NewPortfolioMonitorResolvesTheIniSymbolsAndAsksForTheirQuotes()
        {
            using (Form window = show("PortfolioMonitorAx"))
            {
                Assert.IsTrue(waitFor(() => Symbols.All(s => logged("FullName: " + s + " ResolveState: Resolved"))), log());
                // The host's data provider served every label the monitor asked for them.
                Assert.IsFalse(logged("[HostDataProvider.answerCurrent]"), log());
                window.Close();
            }
        }

        [Test]
        public void ReopenedPortfolioMonitorShowsTheColumnsAndSymbolsItWasClosedWith()
        {
            string closedWith;
            using (Form window = show("PortfolioMonitorAx"))
            {
                Assert.IsTrue(waitFor(() => Symbols.All(s => logged("FullName: " + s + " ResolveState: Resolved"))), log());
                closedWith = shownColumns(window);
                window.Close();
            }
            _log.Clear();

            using (Form window = show("PortfolioMonitorAx"))
            {
                Assert.IsTrue(waitFor(() => Symbols.All(s => logged("FullName: " + s + " ResolveState: Resolved"))), log());
                Assert.AreEqual(closedWith, shownColumns(window));
                window.Close();
            }
        }

        [Test]
        public void TradingPreferencePageSavesAValueThatItShowsWhenOpenedAgain()
        {
            bool wasChecked;
            using (Form page = show("PortfolioMonitorTradingPreferencePage"))
            {
                CheckBox middleClick = checkBox(page, "Middle click");
                middleClick.Checked = !(wasChecked = middleClick.Checked);
                button(page, "OK").PerformClick();
            }

            using (Form page = show("PortfolioMonitorTradingPreferencePage"))
            {
                Assert.AreEqual(!wasChecked, checkBox(page, "Middle click").Checked);
                page.Close();
            }
        }

        private Form show(string componentName)
        {
            Form window = _host.Open(componentName);
            window.Show();
            Application.DoEvents();
            return window;
        }

        /// <summary>The shown columns of the monitor's grid, left to right: field and width.</summary>
        private static string shownColumns(Form window)
        {
            var view = (GridView)all(window).OfType<GridControl>().First().MainView;
            return string.Join(", ", view.VisibleColumns.Cast<DevExpress.XtraGrid.Columns.GridColumn>().Select(c => c.FieldName + " " + c.Width));
        }

        private bool logged(string text)
        {
            return _log.GetEvents().Any(e => e.RenderedMessage.Contains(text));
        }

        private string log()
        {
            return string.Join(Environment.NewLine, _log.GetEvents().Select(e => e.RenderedMessage).Where(m => m.Contains("ResolveState") || m.Contains("HostDataProvider")).Take(20));
        }

        private static bool waitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(20))
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return true;
        }

        private static CheckBox checkBox(Control root, string text)
        {
            return all(root).OfType<CheckBox>().Single(c => c.Text == text);
        }

        private static Button button(Control root, string text)
        {
            return all(root).OfType<Button>().First(b => b.Text == text);
        }

        private static System.Collections.Generic.IEnumerable<Control> all(Control root)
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
