using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using NUnit.Framework;
using QUAREVIA.Framework.Interop.Components.LaunchInfo;
using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.Framework.UI.Controls.InformationBar;
using QUAREVIA.HostStandIn;
using QUAREVIA.ImsServer;
using QUAREVIA.SymbolSearch.Client;

namespace Host.Tests.SymbolSearch
{
    /// <summary>
    /// The symbol search window (071 over 003) as the host creates it: it searches through the IMS
    /// connection (070) at the IMS stand-in on 127.0.0.1, with the entitlements the host hands it
    /// (Config/Entitlements.ini: CME enabled, COMEX not) and the enablements the host's data provider
    /// serves; a chosen symbol opens a view through the host's application object, unlocked with the
    /// key the host handed the window.
    /// </summary>
    [TestFixture]
    public class SymbolSearchWindowTests
    {
        /// <summary>
        /// Upper bound for every waitUntil condition; past it the test fails with "waited too
        /// long".
        /// </summary>
        private static readonly TimeSpan WAIT = TimeSpan.FromSeconds(20);

        /// <summary>
        /// Unique temporary directory for the fixture: it holds Config for the host and the failing
        /// data file of the retry test, and it is deleted after both host and server are disposed.
        /// </summary>
        private string _dataDirectory;
        /// <summary>
        /// Shared by all tests; the retry test replaces its private _data field for a while, so
        /// later tests rely on the finally block restoring it.
        /// </summary>
        private ImsServer _server;
        private HostApplication _host;
        /// <summary>
        /// The window of the current test, set in OpenWindow and closed in CloseWindow.
        /// </summary>
        private HostWindow _window;

        [OneTimeSetUp]
        public void StartImsAndHost()
        {
            // The port argument is 0; the configuration below reads the real port from
            // _server.Port, so the server has to be started before the file is written.
            _server = new ImsServer(Path.Combine(TestContext.CurrentContext.TestDirectory, "ImsData.xml"), 0);
            _server.Start();

            // The services the window takes from the component manager: the enablements over the
            // host's data provider, and the IMS connection to the stand-in's port.
            _dataDirectory = Path.Combine(Path.GetTempPath(), "Host.Tests." + Guid.NewGuid().ToString("N"));
            // Config must exist before the file is written, and the file before the host is
            // created over this directory.
            Directory.CreateDirectory(Path.Combine(_dataDirectory, "Config"));
            File.WriteAllText(Path.Combine(_dataDirectory, "Config", "ComponentConfiguration.xml"),
                "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
                "<component name=\"CdpConnectionFactory\" type=\"QUAREVIA.Framework.Service.CdpClient.CdpManager.AdoProvider.AdoConnectionFactory, QUAREVIA.Framework.Service.CdpClient\"/>" +
                "<component name=\"CdpAdapter\" type=\"QUAREVIA.Framework.Service.CdpClient.CdpAdapter, QUAREVIA.Framework.Service.CdpClient\"/>" +
                "<component name=\"EnablementManager\" type=\"QUAREVIA.Framework.Service.Enablements.EnablementManager, QUAREVIA.Framework.Service.Enablements\"/>" +
                "<component name=\"TCP Socket to IMS\" type=\"QUAREVIA.Framework.Core.Unicaster.UnicasterImpl, QUAREVIA.Framework\">" +
                "<argument name=\"host\" value=\"127.0.0.1\"/><argument name=\"port\" value=\"" + _server.Port + "\"/>" +
                "<argument name=\"reconnect-interval-ms\" value=\"200\"/></component>" +
                "<component name=\"SessionManager\" type=\"QUAREVIA.Market.Client.ImsConnection.SessionManagerImsImpl, QUAREVIA.Market.Client.ImsConnection\"/>" +
                "<component name=\"MessageProcessor\" type=\"QUAREVIA.Framework.Core.MessageProcessor.MessageProcessorImpl, QUAREVIA.Framework\"/>" +
                "<component name=\"ImsDataAccess\" type=\"QUAREVIA.Market.Client.ImsConnection.ImsDataAccess, QUAREVIA.Market.Client.ImsConnection\">" +
                "<argument name=\"ims-command-timeout-seconds\" value=\"5\"/></component>" +
                "</configuration>");

            // Created only after the configuration file exists, so Start finds the IMS components.
            _host = new HostApplication(_dataDirectory);
            _host.Start();
        }

        [OneTimeTearDown]
        public void StopHostAndIms()
        {
            // Torn down in reverse order of setup; the directory goes last, once nothing that was
            // started over it is still running.
            _host.Dispose();
            _server.Dispose();
            Directory.Delete(_dataDirectory, true);
        }

        [SetUp]
        public void OpenWindow()
        {
            // Cleared first, so that if OpenComponent throws, CloseWindow sees null instead of the
            // previous test's window and does not close it a second time.
            _window = null;
            _window = _host.OpenComponent("SymbolSearchWindowAx");
            _window.Show();
            // Lets the newly shown window handle its pending messages before the test starts
            // driving it.
            Application.DoEvents();
        }

        [TearDown]
        public void CloseWindow()
        {
            // Skips a window that failed to open or is already disposed; the retry test calls this
            // method itself before reopening.
            if (_window != null && !_window.IsDisposed)
            {
                _window.Close();
                try
                {
                    _window.Dispose();
                }
                catch (ArgumentException ex) when (ex.ParamName == "o")
                {
                    // A window that opened a view releases the host's application object with
                    // Marshal.FinalReleaseComObject, which throws for the stand-in's managed
                    // application object (no COM here); the rest of the window is disposed.
                }
            }
        }

        #region Runs

        [Test]
        public void APrefixHandedByTheHostIsSearchedAtTheIms()
        {
            // Another window hands the symbol search its text as "SearchToken=<text>".
            _window.Component.UpdateLaunchInfo(new LaunchInfoAx { Text = "SearchToken=EP" });

            GridView results = waitForResults();
            CollectionAssert.AreEqual(new[] { "EPZ23", "EPH24", "EPM24" },
                Enumerable.Range(0, results.RowCount).Select(row => Convert.ToString(results.GetDataRow(row)["Symbol"])));
            Assert.AreEqual("E-mini S&P 500, Mar 24", results.GetDataRow(1)["Description"]);
        }

        /// <summary>
        /// Selecting the first row and clicking "Display Chart" should produce exactly one view
        /// request, made of the view name and the symbol joined by a space.
        /// </summary>
        [Test]
        public void AChosenSymbolOpensTheViewInTheHostAndBecomesTheWindowsSymbol()
        {
            _window.Component.UpdateLaunchInfo(new LaunchInfoAx { Text = "SearchToken=EPH" });
            GridView results = waitForResults();
            results.SelectRow(0);

            grid().ContextMenuStrip.Items.OfType<ToolStripMenuItem>().Single(item => item.Text == "Display Chart").PerformClick();

            // Waits for any request at all, then checks that the full list is exactly that one
            // entry.
            waitUntil(() => _host.AutomationApplication.RequestedViews.Length > 0);
            CollectionAssert.AreEqual(new[] { "dtIntradayHistoricalChartView F.US.EPH24" }, _host.AutomationApplication.RequestedViews);
            var launchInfo = new LaunchInfoAx();
            // FillLaunchInfo reports the symbol the window now holds as ProposedSymbol.
            _window.Component.FillLaunchInfo(launchInfo);
            Assert.AreEqual("F.US.EPH24", launchInfo.ProposedSymbol);
        }

        #endregion

        #region Rules

        /// <summary>
        /// A GCE row belongs to COMEX, which the entitlements leave disabled; a double click shows
        /// one alert that names the exchange, and no view is requested.
        /// </summary>
        [Test]
        public void ADoubleClickOnASymbolOfAnExchangeNotEnabledShowsTheHostsAlertInsteadOfAView()
        {
            // The host is shared by the whole fixture, so views requested by earlier tests are
            // counted first and only the difference is checked.
            int viewsBefore = _host.AutomationApplication.RequestedViews.Length;
            _window.Component.UpdateLaunchInfo(new LaunchInfoAx { Text = "SearchToken=GCE" });
            GridView results = waitForResults();

            results.SelectRow(0);
            doubleClickRow(results, 0);

            waitUntil(() => hostSide().Alerts.Length > 0);
            CollectionAssert.AreEqual(new[] { "COMEX" }, hostSide().Alerts);
            Assert.AreEqual(viewsBefore, _host.AutomationApplication.RequestedViews.Length);
        }

        /// <summary>
        /// The same disabled symbol through the menu sends nothing and also raises no alert.
        /// </summary>
        [Test]
        public void ACommandOnASymbolOfAnExchangeNotEnabledIsNotSent()
        {
            int viewsBefore = _host.AutomationApplication.RequestedViews.Length;
            _window.Component.UpdateLaunchInfo(new LaunchInfoAx { Text = "SearchToken=GCE" });
            GridView results = waitForResults();
            results.SelectRow(0);

            grid().ContextMenuStrip.Items.OfType<ToolStripMenuItem>().Single(item => item.Text == "Display Chart").PerformClick();
            // Nothing is expected to happen, so there is no condition to wait for; a fixed second
            // of pumping gives any request time to appear.
            pump(TimeSpan.FromSeconds(1));

            Assert.AreEqual(viewsBefore, _host.AutomationApplication.RequestedViews.Length);
            CollectionAssert.IsEmpty(hostSide().Alerts);
        }

        [Test]
        public void SearchConditionsThatFailWhileConnectedAreAskedForAgainOnlyFromTheRetryLink()
        {
            // Two categories with one id: the client can't take the search conditions the IMS sends.
            string failingDataFile = Path.Combine(_dataDirectory, "ImsData.xml");
            // Replace acts on every "<filter " in the file, putting a second category with id 1
            // before each one, so the served conditions hold two categories with one id.
            File.WriteAllText(failingDataFile, File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "ImsData.xml"))
                .Replace("<filter ", "<category id=\"1\" name=\"Futures again\" searchable=\"1\" /><filter "));
            FieldInfo data = typeof(ImsServer).GetField("_data", BindingFlags.Instance | BindingFlags.NonPublic);
            // Saved so the working data can be served again, both later in this test and in the
            // finally block.
            object servedData = data.GetValue(_server);
            data.SetValue(_server, new ImsData(failingDataFile));
            try
            {
                // Reopened so the new window asks for its search conditions from the failing data.
                CloseWindow();
                OpenWindow();
                InformationBar bar = descendants((Control)_window.Component).OfType<InformationBar>().Single(control => control.Name == "mainInformationBar");
                Control mainPanel = descendants((Control)_window.Component).Single(control => control.Name == "mainPanel");
                // The information bar shows this message once the conditions fail to load.
                waitUntil(() => bar.CurrentMessage == "Failed to retrieve search conditions. Retry");

                // The IMS answers again, but nothing asks it until the link is clicked.
                data.SetValue(_server, servedData);
                // A second of pumping with working data; the panel must still be disabled, so the
                // window has not asked the IMS again on its own.
                pump(TimeSpan.FromSeconds(1));
                Assert.IsFalse(mainPanel.Enabled);

                LinkLabel label = descendants(bar).OfType<LinkLabel>().Single();
                // OnLinkClicked is protected, so it is invoked by reflection with the label's
                // first link, as a user click would invoke it.
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(label, new object[] { new LinkLabelLinkClickedEventArgs(label.Links[0]) });
                // Only after the link is clicked do the conditions load and the panel become
                // enabled.
                waitUntil(() => mainPanel.Enabled);
            }
            finally
            {
                // Runs even when an assertion fails, so the tests that follow are served the
                // normal data.
                data.SetValue(_server, servedData);
            }
        }

        #endregion

        private SymbolSearchHostSide hostSide()
        {
            return (SymbolSearchHostSide)_window.HostSide;
        }

        private GridControl grid()
        {
            // Single throws unless the window holds exactly one grid.
            return descendants((Control)_window.Component).OfType<GridControl>().Single();
        }

        private GridView waitForResults()
        {
            // The view is fetched once; waitUntil then polls its RowCount while pumping messages.
            var view = (GridView)grid().MainView;
            waitUntil(() => view.RowCount > 0);
            return view;
        }

        /// <summary>
        /// A double click of the user on the row: the pointer over it, then the grid's double click.
        /// </summary>
        private void doubleClickRow(GridView view, int rowHandle)
        {
            GridControl control = grid();
            // Scans y from the top of the grid at x = 20 for the first point whose hit info lies
            // inside the given row; First throws if the row is not visible.
            Point point = Enumerable.Range(0, control.Height).Select(y => new Point(20, y))
                .First(p => view.CalcHitInfo(p).RowHandle == rowHandle && view.CalcHitInfo(p).InRow);
            Cursor.Position = control.PointToScreen(point);
            // OnDoubleClick is protected on Control, so it is invoked by reflection to raise the
            // grid's DoubleClick event.
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Depth-first: each child is yielded before its own descendants, and then its siblings
        /// follow.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control descendant in descendants(child))
                {
                    yield return descendant;
                }
            }
        }

        private static void waitUntil(Func<bool> condition)
        {
            DateTime end = DateTime.UtcNow + WAIT;
            while (!condition())
            {
                // Fails once the current time is no longer earlier than end.
                Assert.Less(DateTime.UtcNow, end, "waited too long");
                pump(TimeSpan.FromMilliseconds(50));
            }
        }

        /// <summary>
        /// A do-while loop, so DoEvents runs at least once even for a zero interval; 50 ms runs
        /// about five rounds of 10 ms sleeps.
        /// </summary>
        private static void pump(TimeSpan time)
        {
            DateTime end = DateTime.UtcNow + time;
            do
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            while (DateTime.UtcNow < end);
        }
    }
}
