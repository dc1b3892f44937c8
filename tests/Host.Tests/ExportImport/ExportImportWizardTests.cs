/*
 * Drives the export/import wizard through the host's DialogHostWindow. ShowDialogComponent runs a
 * modal loop. A handler on Application.Idle, attached before the dialog opens and removed in
 * finally, finds the visible wizard form and acts on its current page through reflection. forward
 * fills each page it knows as a user would and then invokes the wizard's SwitchPage with Forward;
 * the finish and error pages close the wizard instead. Each test gets a fresh host over a new temp
 * data directory, which TearDown deletes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.HostStandIn;

namespace Host.Tests.ExportImport
{
    /// <summary>
    /// The export/import wizard (027's ImpExpWizardDialogAx over 085's forms) as the host opens it:
    /// modal over the host's window, with the host's store of pages behind it. The user picks
    /// "export pages and components", names the PAC file, picks a page and goes on to the end.
    /// </summary>
    [TestFixture]
    public class ExportImportWizardTests
    {
        /// <summary>
        /// Lets reflection reach public and non-public instance members of the wizard's forms and
        /// pages.
        /// </summary>
        private const BindingFlags ANY_INSTANCE = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// Identifies the page selected for export and looked up in the host's store.
        /// </summary>
        private static readonly Guid EnergyFuturesPage = new Guid("6F1E2C0A-3B1D-4C55-9A61-0B8D2E7A4C11");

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
        public void ExportOfAPageThroughTheWizardWritesItsPacWithItsDependencies()
        {
            // The PAC file goes under the data directory, so TearDown deletes it along with the
            // directory.
            string pacFile = Path.Combine(_dataDirectory, "Temp", "EnergyDesk.pac");
            var window = (DialogHostWindow)_host.Open("ImpExpWizardDialogAx");
            var pagesSeen = new List<string>();
            string failure = null;
            // Checked inside step; once passed, the wizard is closed so the modal loop ends.
            DateTime deadline = DateTime.Now.AddSeconds(60);

            // Runs in the wizard's modal loop: each new page is filled as the user does and left.
            EventHandler step = (sender, e) =>
            {
                // Idle also fires before the wizard form is shown; those calls do nothing.
                Form wizard = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Visible && form.GetType().Name == "ExportImportEntryForm");
                if (wizard == null)
                {
                    return;
                }

                // Any other visible form, such as a message box, counts as a failure and is closed
                // so the modal loop can go on and end.
                Form other = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Visible && form != wizard && form != window);
                if (other != null || DateTime.Now > deadline)
                {
                    failure = other != null ? "unexpected window: " + other.Text : "the wizard didn't end";
                    (other ?? wizard).Close();
                    return;
                }

                object page = wizard.GetType().GetProperty("CurrentPageControl").GetValue(wizard, null);
                string pageName = page.GetType().Name;
                // Idle fires many times while a page is shown; a page already handled is skipped,
                // so forward runs once per page.
                if (pagesSeen.Count > 0 && pagesSeen[pagesSeen.Count - 1] == pageName)
                {
                    return;
                }

                pagesSeen.Add(pageName);
                try
                {
                    // An exception is recorded and the wizard closed, so the modal loop returns
                    // and the assertion below reports it.
                    forward(wizard, page, pageName, pacFile);
                }
                catch (Exception ex)
                {
                    failure = ex.ToString();
                    wizard.Close();
                }
            };

            Application.Idle += step;
            try
            {
                // Blocks until the wizard closes; step runs from the loop's idle events meanwhile.
                window.ShowDialogComponent();
            }
            finally
            {
                // Detached before the window closes so step no longer runs in later idle events.
                Application.Idle -= step;
                window.Close();
                window.Dispose();
            }

            // The message lists the pages reached, in order.
            Assert.IsNull(failure, failure + " after " + string.Join(", ", pagesSeen));
            // Reaching FinishPageControl shows the wizard ran to its end.
            CollectionAssert.Contains(pagesSeen, "FinishPageControl", string.Join(", ", pagesSeen));
            Assert.IsTrue(File.Exists(pacFile), "PAC file written");

            // The page goes with the toolbar and formula it uses, and the formula's code.
            CollectionAssert.AreEquivalent(new[] { "Energy Futures", "Spread Toolbar", "Momentum Formula", "Smoothing Code" },
                _host.DIOFacade.GetImportPacComponents(pacFile).Select(component => component.Name).ToArray());
        }

        [Test]
        public void PackageInformationPageOffersNextBackAndCancel()
        {
            var window = (DialogHostWindow)_host.Open("ImpExpWizardDialogAx");
            string[] buttons = null;
            EventHandler step = (sender, e) =>
            {
                Form wizard = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Visible && form.GetType().Name == "ExportImportEntryForm");
                object page = wizard == null ? null : wizard.GetType().GetProperty("CurrentPageControl").GetValue(wizard, null);
                // Once the buttons are read, later idle calls do nothing.
                if (page == null || buttons != null)
                {
                    return;
                }
                // Pages before the package information page are moved past with no PAC path, which
                // only that page would use.
                if (page.GetType().Name != "SpecifyPacInformationPageControl")
                {
                    forward(wizard, page, page.GetType().Name, null);
                    return;
                }
                // Private fields of the wizard form; fieldOf also searches base types, where these
                // may be declared.
                var names = new[] { "_previousPageButton", "_nextPageButton", "_finishButton", "_cancelButton" };
                // Keeps the names of visible buttons in the order of names.
                buttons = names.Where(name => ((Control)fieldOf(wizard, name)).Visible).ToArray();
                wizard.Close();
            };

            Application.Idle += step;
            try
            {
                window.ShowDialogComponent();
            }
            finally
            {
                Application.Idle -= step;
                window.Close();
                window.Dispose();
            }

            // No Finish on this page.
            CollectionAssert.AreEqual(new[] { "_previousPageButton", "_nextPageButton", "_cancelButton" }, buttons);
        }

        [Test]
        public void WizardOpenedAgainStartsAtItsFirstPage()
        {
            var window = (DialogHostWindow)_host.Open("ImpExpWizardDialogAx");
            // Switched between the two ShowDialogComponent calls, so step knows which opening it
            // is in.
            bool reopened = false;
            string firstPage = null;
            // The first opening goes on from the first page and is closed on the next one.
            EventHandler step = (sender, e) =>
            {
                Form wizard = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Visible && form.GetType().Name == "ExportImportEntryForm");
                object page = wizard == null ? null : wizard.GetType().GetProperty("CurrentPageControl").GetValue(wizard, null);
                if (page == null)
                {
                    return;
                }
                if (reopened)
                {
                    // Keeps the first page seen after reopening; later idle calls can't overwrite
                    // it.
                    firstPage = firstPage ?? page.GetType().Name;
                    wizard.Close();
                }
                else if (page.GetType().Name == "ExportImportEntryPageControl")
                {
                    // In the first opening only the entry page is moved past; the next page
                    // reached closes the wizard.
                    forward(wizard, page, page.GetType().Name, null);
                }
                else
                {
                    wizard.Close();
                }
            };

            Application.Idle += step;
            try
            {
                window.ShowDialogComponent();
                reopened = true;
                // The second opening reuses the same window.
                window.ShowDialogComponent();
            }
            finally
            {
                Application.Idle -= step;
                window.Close();
                window.Dispose();
            }

            Assert.AreEqual("ExportImportEntryPageControl", firstPage);
        }

        /// <summary>
        /// Type.GetField with NonPublic does not return private fields declared on base classes, so
        /// each type up the chain is searched with DeclaredOnly. Returns null when no type declares
        /// the name.
        /// </summary>
        private static object fieldOf(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo found = type.GetField(name, ANY_INSTANCE | BindingFlags.DeclaredOnly);
                if (found != null)
                {
                    return found.GetValue(target);
                }
            }
            return null;
        }

        /// <summary>
        /// Fills the page as the user does and goes on (closes the wizard on its last page).
        /// </summary>
        private void forward(Form wizard, object page, string pageName, string pacFile)
        {
            // Pages not listed are moved forward without being filled.
            switch (pageName)
            {
                case "ExportImportEntryPageControl":
                    // Checks the entry page's export radio button through its Checked property.
                    object exportSelected = field(page, "_selectPagesAndComponentsToExportRadioButton");
                    exportSelected.GetType().GetProperty("Checked").SetValue(exportSelected, true, null);
                    break;
                case "SpecifyPacInformationPageControl":
                    // The page's path and creator are set through its properties.
                    page.GetType().GetProperty("PacFilePath", ANY_INSTANCE).SetValue(page, pacFile, null);
                    page.GetType().GetProperty("CreatorName", ANY_INSTANCE).SetValue(page, "host test", null);
                    break;
                case "SelectComponentsToIncludePageControl":
                    // Builds a list of the page assembly's item type and passes the page's id with
                    // its info from the host's store; SelectComponents receives that list.
                    Type itemType = page.GetType().Assembly.GetType("QUAREVIA.ICSupportTools.ExportImport.ComponentDataItem");
                    var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                    items.Add(Activator.CreateInstance(itemType, EnergyFuturesPage, _host.DIOFacade.GetGeneralInfo(EnergyFuturesPage), false, true));
                    page.GetType().GetMethod("SelectComponents", ANY_INSTANCE).Invoke(page, new object[] { items });
                    break;
                // The last page closes the wizard and returns without switching.
                case "FinishPageControl":
                    wizard.Close();
                    return;
                // Closes, then throws with the page's error details; step's catch records the
                // message.
                case "ExportImportErrorPageControl":
                    wizard.Close();
                    throw new InvalidOperationException("The wizard failed: " + field(page, "_errorDetails"));
            }

            // The direction enum is parsed from SwitchPage's parameter type, so the test needs no
            // reference to that type.
            MethodInfo switchPage = wizard.GetType().GetMethod("SwitchPage");
            switchPage.Invoke(wizard, new[] { Enum.Parse(switchPage.GetParameters()[0].ParameterType, "Forward") });
        }

        /// <summary>
        /// Unlike fieldOf, searches only the object's runtime type, so a private field declared on
        /// a base class is not found.
        /// </summary>
        private static object field(object target, string name)
        {
            return target.GetType().GetField(name, ANY_INSTANCE).GetValue(target);
        }
    }
}
