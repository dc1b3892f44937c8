/*
 * Drives the portfolio monitor's column manager and its dialog the way a user would. SetUp
 * registers an ADODB provider that answers the label list with five rows, starts a
 * ComponentManager with the CDP factory, the adapter and the column manager plus host objects for
 * messages, AO objects and preferences kept in a temp file, and then waits until the column
 * metadata is ready. Each test opens the dialog for a MonitorWindow, reads the shown column names
 * out of the grid's private view by reflection, selects, clicks, types or checks, and pumps
 * Application.DoEvents before asserting. TearDown shuts the manager down, unregisters the provider
 * and deletes the preferences file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ADODB;
using NUnit.Framework;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.HostStandIn;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.UI.ColumnManagerDialog;
using QUAREVIA.Market.UI.ColumnManagerDialogContract;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSelector;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSource;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;

namespace ColumnManager.Tests
{
    /// <summary>
    /// The portfolio monitor's column manager (087), made and started by the component manager over the
    /// CDP client (017) whose label list the host's data provider answers, opening its dialog (034) for
    /// a monitor window as the monitor does, and handing the columns the user adds to that window.
    /// </summary>
    [TestFixture]
    public class ColumnManagerDialogTests
    {
        /// <summary>
        /// The same provider name the CDP client tests use; registering under it in SetUp replaces
        /// any earlier answer for this test.
        /// </summary>
        private const string ProviderName = "QUAREVIAOleDBProvider.QUAREVIAOleDBProvider";

        /// <summary>
        /// The CDP components plus PortfolioMonitorColumnManager, which resolves the adapter and
        /// the external components given in SetUp.
        /// </summary>
        private const string Configuration =
            "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
            "  <component name=\"CdpConnectionFactory\" type=\"QUAREVIA.Framework.Service.CdpClient.CdpManager.AdoProvider.AdoConnectionFactory, QUAREVIA.Framework.Service.CdpClient\" />" +
            "  <component name=\"CdpAdapter\" type=\"QUAREVIA.Framework.Service.CdpClient.CdpAdapter, QUAREVIA.Framework.Service.CdpClient\">" +
            "    <argument name=\"RequestTimeout\" value=\"10\" />" +
            "  </component>" +
            "  <component name=\"PortfolioMonitorColumnManager\" type=\"QUAREVIA.Market.Service.ColumnManager.PortfolioMonitorColumnManager, QUAREVIA.Market.Service.ColumnManager\" />" +
            "</configuration>";

        /// <summary>Label list columns, in the order of the label attributes the request names.</summary>
        private static readonly string[] LabelListFields =
        {
            "LabelId", "LabelName", "LabelFullName", "LabelShortName", "IsFastMarketIndicationNeeded",
            "IsNewHighIndicationNeeded", "IsNewLowIndicationNeeded", "IsPriceFormattingPossible", "LabelClass",
            "OutputValueType", "LabelDescription", "IsVolumeFormattingPossible", "LabelCategory", "ConsumerClass"
        };

        /// <summary>
        /// The ConsumerClass given to the four label rows that the dialog is expected to show;
        /// TICKS gets 0 and is asserted to be left out.
        /// </summary>
        private const uint BlotterColumns = 4;

        private string _preferencesFile;
        private ComponentManager _manager;
        private IPortfolioMonitorColumnManager _columnManager;

        [OneTimeSetUp]
        public void InitializeBranding()
        {
            // Guarded by Initialized, so running this one-time setup again in the same process
            // does not initialize branding twice.
            if (!BrandingHelper.Instance.Initialized)
                BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
        }

        [SetUp]
        public void SetUp()
        {
            // The host's data provider: the label list of the market data server.
            ConnectionClass.RegisterProvider(ProviderName, (commandText, recordset) =>
            {
                // Any command other than the label list request gets error code 1, so only that
                // request succeeds.
                if (!commandText.StartsWith("request LabelList", StringComparison.OrdinalIgnoreCase))
                    return new Error("Unknown request: " + commandText, 1);
                foreach (string field in LabelListFields)
                    recordset.Fields.Append(field);
                recordset.AddNew(labelRow("OPEN", "Open", "Open", BlotterColumns));
                recordset.AddNew(labelRow("HIGH", "High", "High", BlotterColumns));
                recordset.AddNew(labelRow("TOTALVOL", "TotalVolume", "Volume", BlotterColumns));
                recordset.AddNew(labelRow("SETTLE", "Settlement", "Settlement", BlotterColumns));
                // The only row with ConsumerClass 0.
                recordset.AddNew(labelRow("TICKS", "TickCount", "Ticks", 0));
                return null;
            });

            // A GUID in the name gives every test its own preferences file; a dialog reopened
            // within one test still reads the same file.
            _preferencesFile = Path.Combine(Path.GetTempPath(), "ColumnManager.Tests." + Guid.NewGuid().ToString("N") + ".xml");
            _manager = new ComponentManager(Configuration, null, new[]
            {
                new ExternalComponent(new[] { typeof(ISystemMessageSender) }, new SilentMessageSender()),
                new ExternalComponent(new[] { typeof(IAoObjectsFactory) }, new HostObjects()),
                new ExternalComponent(new[] { typeof(IPreferenceManager) }, new HostPreferenceManager(_preferencesFile)),
            });
            _manager.Startup();
            _columnManager = _manager.GetInstance<IPortfolioMonitorColumnManager>();
            // The label list arrives without blocking SetUp, so the wait pumps messages until the
            // metadata provider reports it ready.
            waitFor(() => _columnManager.ColumnMetaDataProvider.IsMetaDataReady);
        }

        [TearDown]
        public void TearDown()
        {
            _manager.Shutdown();
            ConnectionClass.RegisterProvider(ProviderName, null);
            // Deleted only after Shutdown, once the manager no longer has the preferences file in
            // use.
            File.Delete(_preferencesFile);
        }

        [Test]
        public void ColumnPickedInTheDialogIsAddedToTheMonitorWindow()
        {
            var window = new MonitorWindow("Portfolio 1");
            ColumnManagerDialog dialog = openDialog(window);

            Assert.IsTrue(dialog.Visible);
            Assert.AreEqual("Portfolio 1: Portfolio 1", dialog.Controls.Find("_contextNameLabel", true).Single().Text, "the window and its tab");
            ThemedBandedGridViewBase gridView = columnGrid(dialog);
            string[] available = shownColumns(dialog);
            // Price, Position and Comments are not label rows, so they reach the list by another
            // path; Open, High, TotalVolume and Settlement are the rows with ConsumerClass 4.
            CollectionAssert.IsSubsetOf(new[] { "Price", "Open", "High", "TotalVolume", "Position", "Comments", "Settlement" }, available);
            CollectionAssert.DoesNotContain(available, "Low", "a table column the label list lacks is left out");
            CollectionAssert.DoesNotContain(available, "TickCount", "a label of another consumer is left out");

            // The user selects High and clicks Add.
            int highRow = Array.IndexOf(available, "High");
            // The selection is cleared first so that only High is picked; its row index works
            // because shownColumns reads rows 0 to RowCount-1 in grid order.
            gridView.ClearSelection();
            gridView.SelectRow(highRow);
            button(dialog, "_addButton").PerformClick();

            // The added column's TypeId is built from the label name, "High", by
            // CreateDataLabelId.
            Assert.AreEqual(new[] { ColumnTypeId.CreateDataLabelId("High") }, window.Columns.Select(c => c.TypeId).ToArray());
            CollectionAssert.IsEmpty(gridView.GetSelectedRows(), "the selection is cleared once the columns are added");
            dialog.Close();
        }

        [Test]
        public void CheckedSubcategoryNarrowsTheColumnsToIt()
        {
            ColumnManagerDialog dialog = openDialog(new MonitorWindow("Portfolio 1"));
            IColumnSourceManager sources = model(dialog).ColumnSourceManager;

            // The user checks the Orders subcategory in the source tree.
            sources.SetCheckedState(sources.SourceItems.Single(item => item.Name == "Orders"), true);
            // Pumps messages so the dialog applies the checked source before the grid is read.
            Application.DoEvents();

            // None of the three Orders columns comes from the label list.
            CollectionAssert.AreEquivalent(new[] { "Position", "WorkingBuy", "WorkingSell" }, shownColumns(dialog));
            Assert.IsTrue(sources.HasSelectedSource);
            dialog.Close();
        }

        [Test]
        public void FilterKeepsTheColumnsWhoseTextsHoldEveryWordInAnyCase()
        {
            ColumnManagerDialog dialog = openDialog(new MonitorWindow("Portfolio 1"));

            // Mixed case checks that matching ignores case; labelRow puts " of the session" into
            // every label row's description, so "session" alone keeps all four label columns and
            // the second word decides which stay.
            dialog.Controls.Find("_filterTextBox", true).Single().Text = "session pRICE";
            Application.DoEvents();

            CollectionAssert.AreEquivalent(new[] { "Open", "High" }, shownColumns(dialog));
            dialog.Close();
        }

        [Test]
        public void OpenedSourcePanelIsOpenAgainTheNextTime()
        {
            ColumnManagerDialog dialog = openDialog(new MonitorWindow("Portfolio 1"));
            Assert.IsTrue(dialog.HiddenElements.HasFlag(ColumnManagerDialogOptionalElements.ColumnSource), "the source panel starts collapsed");

            // The user opens the source panel with the drawer button and closes the dialog.
            button(dialog, "_filterDrawerButton").PerformClick();
            Assert.IsFalse(dialog.HiddenElements.HasFlag(ColumnManagerDialogOptionalElements.ColumnSource));
            dialog.Close();
            // Lets the close finish so the first dialog is gone from Application.OpenForms before
            // openDialog's Single looks for one.
            Application.DoEvents();

            ColumnManagerDialog reopened = openDialog(new MonitorWindow("Portfolio 1"));
            // A new form instance, so the open source panel was remembered beyond the first dialog
            // object.
            Assert.AreNotSame(dialog, reopened);
            Assert.IsFalse(reopened.HiddenElements.HasFlag(ColumnManagerDialogOptionalElements.ColumnSource));
            reopened.Close();
        }

        /// <summary>Attaches the window and opens the dialog, as the monitor's column manager context does.</summary>
        private ColumnManagerDialog openDialog(MonitorWindow window)
        {
            _columnManager.AttachToDialog(window);
            _columnManager.ShowDialog();
            Application.DoEvents();
            // Single fails the test if no column manager dialog, or more than one, is open.
            return Application.OpenForms.OfType<ColumnManagerDialog>().Single();
        }

        private static IColumnManagerDialogModel model(ColumnManagerDialog dialog)
        {
            // Reads the private field _model by reflection; renaming that field breaks this
            // helper.
            return (IColumnManagerDialogModel)typeof(ColumnManagerDialog).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
        }

        private static string[] shownColumns(ColumnManagerDialog dialog)
        {
            ThemedBandedGridViewBase gridView = columnGrid(dialog);
            // Names come in grid row order, so an index into this array is a row index of the
            // grid.
            return Enumerable.Range(0, gridView.RowCount).Select(row => columnItem(gridView, row).Name).ToArray();
        }

        private static object[] labelRow(string id, string name, string shortName, uint consumerClass)
        {
            // The name is used as both name and full name, the description is the name followed by
            // " of the session", and consumerClass is the last of the fourteen values.
            return new object[] { id, name, name, shortName, false, false, false, true, 1u, 2u, name + " of the session", false, "Quotes", consumerClass };
        }

        private static ThemedBandedGridViewBase columnGrid(ColumnManagerDialog dialog)
        {
            Control panel = dialog.Controls.Find("_columnSelectorPanel", true).Single();
            // The grid view is the private field _gridView of the panel's runtime type, read by
            // reflection.
            return (ThemedBandedGridViewBase)panel.GetType().GetField("_gridView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
        }

        private static IColumnItem columnItem(ThemedBandedGridViewBase gridView, int row)
        {
            object gridItem = gridView.GetRow(row);
            // Each grid row object carries its IColumnItem in a ColumnItem property, read by
            // reflection.
            return (IColumnItem)gridItem.GetType().GetProperty("ColumnItem").GetValue(gridItem, null);
        }

        private static Button button(Form dialog, string name)
        {
            // The cast throws if the control with that name is not a Button.
            return (Button)dialog.Controls.Find(name, true).Single();
        }

        private static void waitFor(Func<bool> condition)
        {
            // Pumps messages and sleeps 20 ms between checks for at most 10 seconds; the final
            // check asserts the condition, so a timeout fails with the label-list message.
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.IsTrue(condition(), "the label list has not arrived");
        }
    }
}
