using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using NUnit.Framework;
using QUAREVIA.Market.UI.Accessories.Preferences;
using QUAREVIA.HostStandIn;

namespace Host.Tests.OptionWindow
{
    /// <summary>
    /// The option window (120 over 033) as the host opens it: with the host's callback, pricing
    /// context holder manager and holder handed in before Initialize, a new window shows the chain of
    /// the stand-in's underlying (EPZ26) from the host's data provider, and its archive brings its
    /// layout back when it is opened again; its option preferences open in the host.
    /// </summary>
    [TestFixture]
    public class OptionWindowTests
    {
        private const string ComponentName = "TabbedOptionWindowAx";

        private string _dataDirectory;
        private HostApplication _host;

        [SetUp]
        public void SetUp()
        {
            _dataDirectory = Path.Combine(Path.GetTempPath(), "Host.Tests." + Guid.NewGuid().ToString("N"));
            _host = new HostApplication(_dataDirectory);
            _host.Start();
            // A new window: no archive of an earlier run.
            string archives = Path.Combine(_host.PrivateDirectory, "Archives");
            if (Directory.Exists(archives))
            {
                Directory.Delete(archives, true);
            }
        }

        [TearDown]
        public void TearDown()
        {
            _host.Dispose();
            Directory.Delete(_dataDirectory, true);
        }

        [Test]
        public void NewWindow_ShowsTheStrikesOfTheUnderlyingWithTheEnginesValues()
        {
            HostWindow window = open();
            try
            {
                ColumnView view = waitForChain(window);

                CollectionAssert.AreEqual(new[] { "5900", "5950", "6000", "6050", "6100" },
                    Enumerable.Range(0, view.RowCount).Select(row => view.GetRowCellDisplayText(row, strikeColumn(view))).ToArray());
                // Every call and put cell has its value (bid, ask, delta, implied volatility); the
                // window asks for the values of the cells it shows.
                waitFor(() => Enumerable.Range(0, view.RowCount).All(row => view.Columns.Cast<GridColumn>()
                    .All(column => !string.IsNullOrEmpty(view.GetRowCellDisplayText(row, column)))), "the option values");
            }
            finally
            {
                window.Close();
            }
        }

        [Test]
        public void NewWindow_IsTitledWithItsSeriesAndModel()
        {
            HostWindow window = open();
            try
            {
                // The host's data provider names the commodity, description and underlying of the series' options.
                waitFor(() => window.Text.StartsWith("EPZ26, December, 2026 - E-mini S&P 500 Dec 26 (EPZ26) - Model: Black",
                    StringComparison.Ordinal), "the series' title");
            }
            finally
            {
                window.Close();
            }
        }

        [Test]
        public void NewWindow_OpensLargeEnoughForEveryStrikeWithItsCallAndPutColumns()
        {
            HostWindow window = _host.OpenComponent(ComponentName);
            window.Show();
            try
            {
                var view = (GridView)waitForChain(window);
                GridControl grid = find<GridControl>(window);
                var viewInfo = (GridViewInfo)view.GetViewInfo();

                // Once its chain is in, the frame fits every row and every column without scrolling.
                waitFor(() => grid.Height >= viewInfo.CalcRealViewHeight(new Rectangle(0, 0, grid.Width, int.MaxValue))
                    && viewInfo.ViewRects.Client.Width >= viewInfo.ViewRects.IndicatorWidth + view.VisibleColumns.Cast<GridColumn>().Sum(c => c.Width)
                    && view.TopRowIndex == 0,
                    "a frame that fits the chain");
            }
            finally
            {
                window.Close();
            }
        }

        [Test]
        public void ReopenedWindow_HasTheLayoutItWasClosedWith()
        {
            HostWindow window = open();
            ColumnView view = waitForChain(window);
            GridColumn column = view.Columns.Cast<GridColumn>().First(c => c != strikeColumn(view));
            string fieldName = column.FieldName;
            column.Width = 123;
            window.Close();

            HostWindow reopened = open();
            try
            {
                Assert.AreEqual(123, waitForChain(reopened).Columns.ColumnByFieldName(fieldName).Width);
            }
            finally
            {
                reopened.Close();
            }
        }

        [Test]
        public void OptionPreferences_OpenWithOneFontSizeButtonPerSize()
        {
            // What the host's callback opens when the window asks for its option preferences.
            using (Form preferences = _host.Open("OptionViewPreferencePage"))
            {
                FontSizeSelector selector = find<FontSizeSelector>(preferences);

                int sizes = Enum.GetValues(typeof(FontSize)).Cast<FontSize>().Distinct().Count();
                Assert.AreEqual(sizes, selector.Controls.OfType<RadioButton>().Count());
            }
        }

        private HostWindow open()
        {
            HostWindow window = _host.OpenComponent(ComponentName);
            window.ClientSize = new System.Drawing.Size(1100, 400);
            window.Show();
            Application.DoEvents();
            return window;
        }

        /// <summary>The grid's view once it shows the rows of a chain.</summary>
        private static ColumnView waitForChain(Control window)
        {
            ColumnView view = null;
            waitFor(() =>
            {
                GridControl grid = find<GridControl>(window);
                view = grid == null ? null : grid.MainView as ColumnView;
                return view != null && view.RowCount > 0;
            }, "the option chain");
            return view;
        }

        private static GridColumn strikeColumn(ColumnView view)
        {
            // The strike column is the one the chain is sorted by.
            return view.Columns.Cast<GridColumn>().Single(column => column.SortOrder == ColumnSortOrder.Ascending);
        }

        private static T find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? find<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static void waitFor(Func<bool> condition, string what)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(20);
            while (!condition())
            {
                Assert.IsTrue(DateTime.UtcNow < end, "timed out waiting for " + what);
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    }
}
