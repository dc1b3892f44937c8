/*
 * Shows the preview controller's monitor control docked in a form, then checks that its TreeList
 * has columns and nodes and a first node with at least one non-empty cell. Tests run in an STA
 * apartment, as WinForms controls need. saveScreenshot runs only when MONITOR_UI_SHOTS names a
 * directory.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using NUnit.Framework;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.Domain.Preferences;
using QUAREVIA.Monitor.UI.InstrumentMonitor.Preview;

namespace Monitor.UI.Tests
{
    /// <summary>
    /// The instrument monitor grid shown the way the preferences preview shows it: the monitor
    /// control over the sample virtual table, in a form on screen.
    /// </summary>
    [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
    public class InstrumentMonitorGridTests
    {
        [Test]
        public void PreviewGrid_ShowsTheStudyRowsOfTheVirtualTableWithTheirCells()
        {
            IPreferencesPreviewController controller = new InstrumentMonitorPreviewController();
            MonitorControlBase control = controller.PreviewControl;
            using (var form = new Form { Width = 640, Height = 320, Text = "Instrument monitor" })
            {
                control.Dock = DockStyle.Fill;
                form.Controls.Add(control);
                form.Show();
                // Twenty rounds of message pumping give the control time to lay out and fill
                // before it is captured and inspected.
                for (int i = 0; i < 20; i++)
                    Application.DoEvents();
                saveScreenshot("instrument_monitor.png");

                // Single requires exactly one TreeList anywhere in the control's tree.
                TreeList grid = allControls(control).OfType<TreeList>().Single();
                Assert.That(grid.Columns.Count, Is.GreaterThan(0));
                Assert.That(grid.Nodes.Count, Is.GreaterThan(0));
                TreeListNode studyRow = grid.Nodes[0];
                // The check passes if any column's value in the first node, converted to a string,
                // is non-empty.
                Assert.IsTrue(grid.Columns.Cast<DevExpress.XtraTreeList.Columns.TreeListColumn>()
                    .Any(column => !string.IsNullOrEmpty(Convert.ToString(studyRow.GetValue(column)))));
            }
        }

        /// <summary>
        /// Yields every descendant depth-first, each control before its own children.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> allControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in allControls(child))
                    yield return grandChild;
            }
        }

        private static void saveScreenshot(string name)
        {
            var dir = Environment.GetEnvironmentVariable("MONITOR_UI_SHOTS");
            if (string.IsNullOrEmpty(dir))
                return;
            // Runs the external import command on the whole root window, writes the file under
            // that directory, and waits for the command to finish before the test goes on.
            using (var process = Process.Start("import", "-window root " + System.IO.Path.Combine(dir, name)))
                process.WaitForExit();
        }
    }
}
