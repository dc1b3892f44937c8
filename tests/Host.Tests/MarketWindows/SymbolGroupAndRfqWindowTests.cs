/*
 * Each test starts a host on its own temporary data directory, opens one named component through
 * the host as a form, and drives that form's private controls by reflection. It then checks what
 * the form or the host ended up with. SetUp starts the host before any window opens. TearDown
 * closes the window, disposes the host, then deletes the directory with everything the host wrote
 * there. The open helper keeps the window in a field so that TearDown can close it even when an
 * assertion fails.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.HostStandIn;

namespace Host.Tests.MarketWindows
{
    /// <summary>
    /// The symbol-group editor (097 over 116), the symbol-group time and sales (059 over 132) and
    /// the active RFQ list (101) in the host's windows: groups kept by the host, symbols resolved
    /// from its market data, trades fed from its moving quotes, RFQs from its file.
    /// </summary>
    [TestFixture]
    public class SymbolGroupAndRfqWindowTests
    {
        /// <summary>
        /// A new Guid-named folder for each test, so files the host writes there, such as
        /// SymbolGroups.ini, don't carry over between tests.
        /// </summary>
        private string _dataDirectory;
        private HostApplication _host;
        /// <summary>
        /// Set only by open; it stays null in a test that fails before opening anything, and
        /// TearDown checks for that.
        /// </summary>
        private Form _window;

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
            if (_window != null)
            {
                _window.Close();
                _window.Dispose();
            }
            _host.Dispose();
            Directory.Delete(_dataDirectory, true);
        }

        [Test]
        public void NewGroupTypedInTheEditorIsResolvedAndKeptByTheHost()
        {
            // ShowNewGroup shows the editor as a form of its own. After the message loop runs, the
            // test finds it among the application's open forms by type name; Single fails if there
            // is none or more than one.
            var window = (SymbolGroupHostWindow)open("SymbolGroupFormWrapper");
            window.ShowNewGroup();
            Application.DoEvents();
            Form editor = Application.OpenForms.Cast<Form>().Single(form => form.GetType().Name == "SymbolGroupForm");

            // The editor's controls are private fields, so they are reached through field<T>.
            // Their Text is set directly in place of keystrokes.
            field<Control>(editor, "_comboBoxExGroup").Text = "Mine";
            // The lower-case epz26 is expected to come back as EPZ26. XYZ9 is not in the market
            // data, so its row gets the unknown-symbol description.
            foreach (string symbol in new[] { "epz26", "CLEF27", "XYZ9" })
            {
                field<Control>(editor, "_symbolTextBox").Text = symbol;
                field<Button>(editor, "_buttonAdd").PerformClick();
            }
            Application.DoEvents();
            // Each bound item's ToString plus its Description property, read by reflection, gives
            // a row such as "EPZ26: E-mini S&P 500 Dec 26". The rows are taken before OK is
            // clicked.
            string[] rows = field<BindingSource>(editor, "_bindingSourceSymbols").Cast<object>()
                .Select(s => s + ": " + s.GetType().GetProperty("Description").GetValue(s, null)).ToArray();
            field<Button>(editor, "_buttonOk").PerformClick();

            Assert.AreEqual(new[] { "EPZ26: E-mini S&P 500 Dec 26", "CLEF27: Crude Oil Jan 27", "XYZ9: Unknown symbol." }, rows);
            Assert.IsFalse(editor.Visible);
            // A second HostSymbolGroups reads the same ini file, so the group is checked as saved
            // to the file rather than as held by the editor.
            var kept = new HostSymbolGroups(Path.Combine(_host.PrivateDirectory, "SymbolGroups.ini"), _host.MarketData);
            Assert.AreEqual(new[] { "EPZ26", "CLEF27", "XYZ9" }, kept.GetSymbols("Mine").Select(s => s.Name).ToArray());
        }

        [Test]
        public void TimeAndSalesShowsTheTradesOfTheGroupsInstrumentsAsQuotesMove()
        {
            var window = (SymbolGroupTSHostWindow)open("SymbolGroupTSAxControl");
            window.ShowGroup("Index futures");
            // The trades table is private to the control hosted inside the window's first child.
            // It is reached in two reflection steps: the hostedControl field, then that control's
            // _dataSet.
            DataTable trades = ((DataSet)field<Control>(window.Controls[0], "hostedControl").GetType()
                .GetField("_dataSet", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(field<Control>(window.Controls[0], "hostedControl"))).Tables["Trades"];

            // Each pass moves the host's quotes one step with Tick and pumps the message loop to
            // deliver them. The loop ends when a trade row appears or after 5 seconds.
            var watch = Stopwatch.StartNew();
            while (trades.Rows.Count == 0 && watch.ElapsedMilliseconds < 5000)
            {
                _host.MarketData.Tick();
                Application.DoEvents();
            }

            Assert.That(trades.Rows.Count, Is.GreaterThan(0));
            // Each distinct contract in the table must be one of the group's two instruments;
            // repeated trades of one contract count once.
            CollectionAssert.IsSubsetOf(trades.Rows.Cast<DataRow>().Select(r => (string)r["Contract"]).Distinct(), new[] { "EPZ26", "ENQZ26" });
        }

        [Test]
        public void RfqListShowsTheHostsRfqsAndItsRespondButtonReachesTheHost()
        {
            var window = (ActiveRfqHostWindow)open("ActiveRfqListControl");
            Control grid = window.Controls[0].Controls[0];
            // The binding source's list is a DataView, and it must hold three RFQ rows.
            Assert.AreEqual(3, ((DataView)field<BindingSource>(window.Controls[0], "_bindingSource").List).Count);

            // Columns of 10:20:20:20:15 over 480 pixels, rows of 18 under the header: the second
            // RFQ's Respond button is at (416, 45).
            var click = new MouseEventArgs(MouseButtons.Left, 1, 416, 45, 0);
            // OnMouseDown and OnMouseUp are protected, so they are invoked by reflection. Both use
            // the same point, so the grid sees a press and a release on the same cell.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { click });
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { click });

            StringAssert.StartsWith("Respond to RFQ 1: 10 ENQZ26 (Ask), market ", window.Respond);
        }

        private Form open(string componentName)
        {
            _window = _host.Open(componentName);
            _window.Show();
            Application.DoEvents();
            return _window;
        }

        private static T field<T>(object owner, string name)
        {
            // Reads a private instance field by name. A wrong name gives a null FieldInfo and a
            // NullReferenceException; a wrong T gives an InvalidCastException.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }
    }
}
