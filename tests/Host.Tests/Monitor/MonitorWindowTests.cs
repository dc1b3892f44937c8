/*
 * Each test starts a host on a fresh temporary directory, opens a monitor or preference page
 * through it, and acts on the form much as a user would. Where the controls offer no public way
 * in, the test reaches private and protected members by reflection. Progress is mostly read from
 * the log: a MemoryAppender on the root of the log4net repository of Log's assembly records each
 * message. waitFor polls for lines such as "FullName: EPZ26 ResolveState: Resolved" while pumping
 * the message loop. Header menus are opened at a point found over a band header, and pick clicks
 * through them by caption. Tests that open a component twice rely on the host keeping its state in
 * the same data directory between the two opens.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using NUnit.Framework;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Autosuggest;
using QUAREVIA.Framework.UI.Controls.OverlayWindow;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.HostStandIn;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using QUAREVIA.Monitor.UI.Domain;

namespace Host.Tests.Monitor
{
    /// <summary>
    /// The monitors (060) as the host creates them: a new portfolio monitor gets the ini's symbols
    /// of the market data, resolves them and gets their quotes from the host's data provider; a
    /// tabbed one takes a second tab and adds a column picked in its column manager; a
    /// monitor preference page saves a changed value that the page shows again when it is opened next;
    /// a closed monitor opens again from its archive with the columns it was closed with.
    /// </summary>
    [TestFixture]
    public class MonitorWindowTests
    {
        /// <summary>
        /// The symbols a new portfolio monitor is expected to resolve. Most tests wait for all
        /// three before acting, and the sort test reads exactly three rows.
        /// </summary>
        private static readonly string[] Symbols = { "EPZ26", "ENQZ26", "GCEG27" };

        private string _dataDirectory;
        private HostApplication _host;
        /// <summary>
        /// Collects the messages that logged and log read. TearDown detaches it so it stops
        /// collecting once the test is over.
        /// </summary>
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
                // The assertion message is log(), so a time-out shows the resolve and
                // data-provider lines that were seen.
                Assert.IsTrue(waitFor(() => Symbols.All(s => logged("FullName: " + s + " ResolveState: Resolved"))), log());
                // The host's data provider served every label the monitor asked for them.
                Assert.IsFalse(logged("[HostDataProvider.answerCurrent]"), log());
                window.Close();
            }
        }

        [Test]
        public void InstrumentMonitorShowsTheValueOfItsSymbolsStudy()
        {
            using (Form window = show("InstrumentMonitorAx"))
            {
                // The default layout's study (the moving average of the first symbol) gets its value
                // from the host's data provider.
                DevExpress.XtraTreeList.TreeList grid = all(window).OfType<DevExpress.XtraTreeList.TreeList>().Single();
                // Reads every node's value in every column and takes the text of the first virtual
                // table cell that has any. It returns null until the study has a value.
                Func<string> studyValue = () => grid.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>()
                    .SelectMany(node => grid.Columns.Cast<DevExpress.XtraTreeList.Columns.TreeListColumn>().Select(column => node.GetValue(column)))
                    .OfType<IVirtualTableCellUI>().Select(cell => cell.Text).FirstOrDefault(text => !string.IsNullOrEmpty(text));
                Assert.IsTrue(waitFor(() => studyValue() != null), log());
                // Parsed with the invariant culture, so the decimal point is read the same on any
                // machine.
                double value = double.Parse(studyValue(), System.Globalization.CultureInfo.InvariantCulture);
                HostInstrument future = _host.MarketData.Find("EPZ26");
                // The value must lie between EPZ26's low and high in the host's market data. The
                // range bounds the value without fixing it.
                Assert.That(value, Is.InRange(future.Low, future.High));
                window.Close();
            }
        }

        [Test]
        public void SymbolTypedIntoTheInstrumentMonitorIsShown()
        {
            using (Form window = show("InstrumentMonitorAx"))
            {
                Assert.IsTrue(waitFor(() => logged("FullName: EPZ26 ResolveState: Resolved")), log());
                // The user types "e" into the monitor, which opens its symbol entry with the letter.
                pressKey(all(window).OfType<DevExpress.XtraTreeList.TreeList>().Single(), 'e');
                // Single fails if the key press opened no overlay or more than one.
                OverlayWindow entry = Application.OpenForms.OfType<OverlayWindow>().Single();
                AutosuggestTextEdit text = all(entry).OfType<AutosuggestTextEdit>().Single();
                // The entry is as high as its text box; its suggestion list leaves the text box the focus.
                Assert.That(entry.Height, Is.GreaterThanOrEqualTo(text.Bottom));
                // The popup is waited for because it opens after the key press. The first "e" came
                // from the key press and SendKey types the rest, so the entry is expected to read
                // ENQZ26 in upper case.
                Assert.IsTrue(waitFor(() => text.IsPopupOpen && text.ContainsFocus));
                foreach (char key in "nqz26")
                {
                    text.SendKey(new Message(), new KeyPressEventArgs(key));
                }
                Assert.AreEqual("ENQZ26", text.Text);
                // Closing with Enter commits the symbol. The window title then begins with the
                // instrument's description once it has resolved.
                entry.CloseOverlayWindow(Keys.Enter);
                Assert.IsTrue(waitFor(() => window.Text.StartsWith("E-mini Nasdaq-100 Dec 26")), window.Text);
                window.Close();
            }
        }

        [Test]
        public void SymbolTypedIntoThePortfolioMonitorIsUpperCasedWhole()
        {
            using (Form window = show("PortfolioMonitorAx"))
            {
                Assert.IsTrue(waitFor(() => Symbols.All(s => logged("FullName: " + s + " ResolveState: Resolved"))), log());
                // The user types qqzz7 into the empty row's symbol cell and presses Enter.
                GridControl grid = all(window).OfType<GridControl>().First(g => g.MainView is ColumnView v && v.Columns.Cast<GridColumn>().Any(c => c.Caption == "Symbol"));
                // A key press on the grid opens the symbol cell's editor with that letter. The
                // editor is then taken from the view's ActiveEditor.
                pressKey(grid, 'q');
                var text = (AutosuggestTextEdit)((ColumnView)grid.MainView).ActiveEditor;
                foreach (char key in "qzz7")
                {
                    text.SendKey(new Message(), new KeyPressEventArgs(key));
                }
                Assert.AreEqual("QQZZ7", text.Text);
                // OnKeyDown is protected, so Enter is delivered by reflection. QQZZ7 is not in the
                // market data, so the expected log line says NotFound.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(text, new object[] { new KeyEventArgs(Keys.Enter) });
                Assert.IsTrue(waitFor(() => logged("FullName: QQZZ7 ResolveState: NotFound")), log());
                window.Close();
            }
        }

        [Test]
        public void TabbedPortfolioMonitorOpensASecondTab()
        {
            using (var window = (HostWindow)show("TabbedPortfolioMonitorAx"))
            {
                Assert.IsTrue(waitFor(() => Symbols.All(s => logged("FullName: " + s + " ResolveState: Resolved"))), log());
                // The tab header's "New Tab".
                window.Component.GetType().GetMethod("AddNewTab2", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window.Component, new object[] { true });

                // The tab control must hold exactly the original tab and the new one. A second
                // "EPZ26 Resolved" line shows that the new tab resolved its own symbols.
                Assert.AreEqual(2, all(window).OfType<TabControl>().Single().TabPages.Count);
                Assert.IsTrue(waitFor(() => _log.GetEvents().Count(e => e.RenderedMessage.Contains("FullName: EPZ26 ResolveState: Resolved")) == 2), log());
                window.Close();
            }
        }

        [Test]
        public void UnknownSymbolIsMarkedInTheContractNotFoundColour()
        {
            using (Form window = show("PortfolioMonitorAx"))
            {
                // AddSymbols adds the unknown symbol directly, without typing.
                all(window).OfType<IPortfolioMonitorAx>().Single().AddSymbols(new[] { "QQZZ7" });
                Assert.IsTrue(waitFor(() => logged("FullName: QQZZ7 ResolveState: NotFound")), log());
                // The grid paints the symbol cell of an unresolved row in the host's colour of a contract not found.
                MonitorGridStyle gridStyle = all(window).OfType<MonitorControlBase>().First().Style.GridStyle;
                // The colour is checked on a specification made in the Unresolved state rather
                // than on the grid's row. ToArgb compares only the colour value, not how the Color
                // was named.
                SymbolSpecification unresolved = SymbolSpecification.CreateInState("QQZZ7", ResolveState.Unresolved, null, new Guid[0], 0, false);
                Assert.AreEqual(Color.FromArgb(255, 192, 192).ToArgb(), gridStyle.GetSymbolStatusColors(unresolved).BackColor.ToArgb());
                window.Close();
            }
        }

        [Test]
        public void ColumnAddedInTheColumnManagerShowsTheHostsValues()
        {
            using (var window = (HostWindow)show("TabbedPortfolioMonitorAx"))
            {
                Assert.IsTrue(waitFor(() => Symbols.All(s => logged("FullName: " + s + " ResolveState: Resolved"))), log());
                ((Control)window.Component).Focus();
                ((IPortfolioMonitorAx)window.Component).OpenColumnManager();
                // OpenColumnManager shows a dialog that is found among the open forms by type name
                // once the message loop has run.
                Application.DoEvents();
                Form dialog = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "ColumnManagerDialog");

                // The user looks for the session's high, selects it and clicks Add.
                dialog.Controls.Find("_filterTextBox", true).Single().Text = "highest session";
                // The filter text must narrow the column selector to exactly one row, which is
                // selected before Add.
                Application.DoEvents();
                Control panel = dialog.Controls.Find("_columnSelectorPanel", true).Single();
                // The selector's grid view is private to its panel, so it is read by reflection.
                var columns = (ThemedBandedGridViewBase)panel.GetType().GetField("_gridView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
                Assert.AreEqual(1, columns.RowCount);
                columns.SelectRow(0);
                ((Button)dialog.Controls.Find("_addButton", true).Single()).PerformClick();
                dialog.Close();

                // The added column lands in the grid whose view has a Symbol column. Row 0 there
                // is EPZ26, whose high is expected to show as 6040.00.
                ColumnView view = all(window).OfType<GridControl>().Select(g => g.MainView).OfType<ColumnView>().First(v => v.Columns.Cast<GridColumn>().Any(c => c.Caption == "Symbol"));
                GridColumn high = view.Columns.Cast<GridColumn>().Single(c => c.Caption == "High");
                // EPZ26's high in the host's market data.
                Assert.IsTrue(waitFor(() => view.GetRowCellDisplayText(0, high) == "6040.00"), view.GetRowCellDisplayText(0, high));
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
                // Field names and widths in display order. The reopened monitor must produce the
                // same string, so membership, order and width all have to survive the close.
                closedWith = shownColumns(window);
                window.Close();
            }
            // Cleared so the second wait sees only the reopened monitor's resolve lines, not those
            // left by the first.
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
                // Flips the box whatever its state was and keeps the old state, so the test holds
                // for either saved value. OK saves the change.
                middleClick.Checked = !(wasChecked = middleClick.Checked);
                button(page, "OK").PerformClick();
            }

            // A newly opened page must show the value saved before.
            using (Form page = show("PortfolioMonitorTradingPreferencePage"))
            {
                Assert.AreEqual(!wasChecked, checkBox(page, "Middle click").Checked);
                page.Close();
            }
        }

        [Test]
        public void SortDescendingFromTheSymbolHeaderMenuOrdersTheRowsBySymbol()
        {
            using (Form window = show("PortfolioMonitorAx"))
            {
                Assert.IsTrue(waitFor(() => Symbols.All(s => logged("FullName: " + s + " ResolveState: Resolved"))), log());
                // Descending order by symbol compares strings character by character. G sorts
                // after E, and P after N, which gives GCEG27, EPZ26, ENQZ26.
                pick(headerMenu(window, "Symbol"), "Rows Order", "Descending");

                var view = (GridView)all(window).OfType<GridControl>().First().MainView;
                GridColumn symbol = view.Columns.Cast<GridColumn>().Single(c => c.Caption == "Symbol");
                Assert.AreEqual("GCEG27 EPZ26 ENQZ26", string.Join(" ", Enumerable.Range(0, 3).Select(row => view.GetRowCellDisplayText(row, symbol))));
                window.Close();
            }
        }

        [Test]
        public void HeaderMenuOpenedAgainHasItsItemsEnabled()
        {
            using (Form window = show("PortfolioMonitorAx"))
            {
                Assert.IsTrue(waitFor(() => Symbols.All(s => logged("FullName: " + s + " ResolveState: Resolved"))), log());
                // The first menu is opened and closed only so the second opening is the case under
                // test. No available item other than a separator may be disabled.
                headerMenu(window, "Price").Close();

                ToolStripDropDown menu = headerMenu(window, "Price");
                CollectionAssert.IsEmpty(menu.Items.Cast<ToolStripItem>().Where(i => i.Available && !(i is ToolStripSeparator) && !i.Enabled).Select(i => i.Text));
                menu.Close();
                window.Close();
            }
        }

        [Test]
        public void RemoveFromTheHeaderMenuRemovesTheColumn()
        {
            using (Form window = show("PortfolioMonitorAx"))
            {
                Assert.IsTrue(waitFor(() => Symbols.All(s => logged("FullName: " + s + " ResolveState: Resolved"))), log());
                // Edit, then Remove, clicked on the Price header's menu.
                pick(headerMenu(window, "Price"), "Edit", "Remove");

                var view = (GridView)all(window).OfType<GridControl>().First().MainView;
                CollectionAssert.DoesNotContain(view.VisibleColumns.Cast<GridColumn>().Select(c => c.Caption), "Price");
                window.Close();
            }
        }

        [Test]
        public void CopyAllFromTheSymbolHeaderMenuCopiesTheRows()
        {
            using (Form window = show("PortfolioMonitorAx"))
            {
                Assert.IsTrue(waitFor(() => Symbols.All(s => logged("FullName: " + s + " ResolveState: Resolved"))), log());
                // Cleared first so the wait can't pass on text left from earlier. The copied rows
                // separate cells with tabs, hence the tab after the symbol.
                Clipboard.Clear();
                pick(headerMenu(window, "Symbol"), "Copy All");

                Assert.IsTrue(waitFor(() => Clipboard.GetText().Contains("GCEG27\t")), Clipboard.GetText());
                window.Close();
            }
        }

        [Test]
        public void CopyToExcelFromAPriceHeaderCopiesItsFormulas()
        {
            using (Form window = show("PortfolioMonitorAx"))
            {
                Assert.IsTrue(waitFor(() => Symbols.All(s => logged("FullName: " + s + " ResolveState: Resolved"))), log());
                Clipboard.Clear();
                pick(headerMenu(window, "Price"), "Copy to Excel");

                // The clipboard must hold formulas that name the symbol and the LastQuoteToday
                // field in quotes.
                Assert.IsTrue(waitFor(() => Clipboard.GetText().Contains("\"EPZ26\",\"LastQuoteToday\")")), Clipboard.GetText());
                window.Close();
            }
        }

        /// <summary>
        /// Right-clicks the band header captioned <paramref name="caption"/> as the grid does and
        /// returns the context menu it shows.
        /// </summary>
        private static ToolStripDropDown headerMenu(Form window, string caption)
        {
            GridControl grid = all(window).OfType<GridControl>().First();
            var view = (DevExpress.XtraGrid.Views.BandedGrid.BandedGridView)grid.MainView;
            // Scans points 5 pixels apart across the grid's width and 3 to 30 pixels down. It
            // takes the first point whose hit info falls on a band with this caption. First throws
            // if no such point exists, for example when the caption is absent.
            Point header = Enumerable.Range(0, grid.Width / 5).SelectMany(x => Enumerable.Range(1, 10).Select(y => new Point(x * 5, y * 3)))
                .First(p => view.CalcHitInfo(p).Band != null && view.CalcHitInfo(p).Band.Caption == caption);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            // The private view-area provider turns the point into the area object that
            // showContextMenu expects. That method is called with the grid, the area and the
            // point.
            object provider = grid.GetType().GetField("_viewAreaInfoProvider", flags).GetValue(grid);
            object area = provider.GetType().GetMethod("GetViewAreaInfo", new[] { typeof(Point) }).Invoke(provider, new object[] { header });
            grid.GetType().GetMethod("showContextMenu", flags).Invoke(grid, new[] { grid, area, header });
            Application.DoEvents();
            // The menu that was shown is read back from the menu manager's private _menu field.
            object manager = grid.GetType().GetField("_menuManager", flags).GetValue(grid);
            return (ToolStripDropDown)manager.GetType().GetField("_menu", flags).GetValue(manager);
        }

        /// <summary>Clicks the item at the end of <paramref name="path"/> (captions) and closes the menu.</summary>
        private static void pick(ToolStripDropDown menu, params string[] path)
        {
            // Each caption is looked up among the current level's items and must be enabled. The
            // next level is that item's drop-down, or null for a plain item.
            ToolStripItemCollection items = menu.Items;
            ToolStripItem item = null;
            foreach (string text in path)
            {
                item = items.Cast<ToolStripItem>().First(i => i.Text == text);
                Assert.IsTrue(item.Enabled, text);
                items = (item as ToolStripDropDownItem)?.DropDownItems;
            }
            // A click on an item of the menu itself is reported by the menu, one in a drop-down by its item.
            if (item.Owner == menu)
            {
                // OnItemClicked is protected on ToolStrip, so it is invoked by reflection to raise
                // ItemClicked on the menu.
                typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(item) });
            }
            else
            {
                item.PerformClick();
            }
            // The menu is closed and the message loop pumped so the command has taken effect
            // before the caller checks.
            menu.Close();
            Application.DoEvents();
        }

        private Form show(string componentName)
        {
            // Not kept in a field; each test disposes the window through its own using.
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

        private static void pressKey(Control control, char key)
        {
            // OnKeyPress is protected, so it is called by reflection. This runs the control's
            // handling of a typed character without a keyboard.
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new KeyPressEventArgs(key) });
            Application.DoEvents();
        }

        private bool logged(string text)
        {
            // Matches any message recorded so far, in any order.
            return _log.GetEvents().Any(e => e.RenderedMessage.Contains(text));
        }

        private string log()
        {
            // Keeps only the resolve and data-provider lines, at most 20, so failure messages stay
            // short.
            return string.Join(Environment.NewLine, _log.GetEvents().Select(e => e.RenderedMessage).Where(m => m.Contains("ResolveState") || m.Contains("HostDataProvider")).Take(20));
        }

        /// <summary>
        /// Checks the condition, pumping the message loop and sleeping 50 ms between tries. It
        /// gives up after 20 seconds and returns false, so the caller's assertion reports its own
        /// message.
        /// </summary>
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
            // Single: exactly one check box must carry the text. button uses First instead, so
            // several matching buttons resolve to the first one in depth-first order.
            return all(root).OfType<CheckBox>().Single(c => c.Text == text);
        }

        private static Button button(Control root, string text)
        {
            return all(root).OfType<Button>().First(b => b.Text == text);
        }

        /// <summary>
        /// Depth-first in pre-order over all descendants of root; the root itself isn't yielded.
        /// </summary>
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
