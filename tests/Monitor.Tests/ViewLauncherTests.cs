/*
 * Runs ViewLauncher against HostObjects, whose GetQuareviaApplication returns a HostApplication
 * that records the LaunchView arguments and returns its single DomView. The IDetailedDomView the
 * launcher returns passes colour settings and an events handler down to that DomView, where the
 * test reads them back. The success test then raises the closed event through the registered
 * handler and expects one Closing event and a cleared handler. The failure test makes LaunchView
 * throw and expects a null view rather than an exception.
 */
using System;
using System.Drawing;
using AutomationLib;
using NUnit.Framework;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.UI.Accessories;
using QUAREVIA.Market.UI.AccessoriesContract;

namespace Monitor.Tests
{
    /// <summary>
    /// 136's view launcher over the host application's automation objects, as the monitor opens the
    /// detailed DOM beside a row: the launched host view is wrapped, takes the monitor's DOM colours
    /// as COLORREF values and tells when the user closes it.
    /// </summary>
    [TestFixture]
    public class ViewLauncherTests
    {
        /// <summary>
        /// Event id passed to the registered handler's OnEvent so that it reports the view as
        /// closed.
        /// </summary>
        private const int ObjectEventClosed = 107;

        [Test]
        public void DetailedDom_IsLaunchedColouredAndReportsItsClosing()
        {
            var host = new HostApplication();
            var launcher = new ViewLauncher(new HostObjects(host));

            // 42 is the source document id, and it must reach LaunchView unchanged.
            IDetailedDomView view = launcher.LaunchDetailedDomView(42);

            Assert.AreEqual(42, host.SourceDocumentId);
            Assert.AreEqual(DocType.quareviaDocTypeDetailedDom, host.ViewType);
            view.SetColorSettings(new DetailedDomColorSettings
            {
                VolumeAskBackgroundColor = Color.FromArgb(0x11, 0x22, 0x33),
                DomBidBackgroundColor = Color.Blue
            });
            // Colours are converted to COLORREF, which keeps red in the low byte: FromArgb(0x11,
            // 0x22, 0x33) gives 0x332211, and Color.Blue (0, 0, 255) gives 0xFF0000.
            Assert.AreEqual(0x332211u, host.DomView.Colors.GetColor(EDetailedDomColors.quareviaVolumeAskBackColor));
            Assert.AreEqual(0xFF0000u, host.DomView.Colors.GetColor(EDetailedDomColors.quareviaDOMBidBackColor));

            int closings = 0;
            view.Closing += (sender, e) => closings++;
            // Raises the closed event, with an empty second argument, on the handler the view
            // registered through SetEventsHandler.
            host.DomView.Handler.OnEvent(ObjectEventClosed, string.Empty);

            Assert.AreEqual(1, closings);
            // On closing, the view hands SetEventsHandler a null, which detaches it from the host
            // view.
            Assert.IsNull(host.DomView.Handler);
        }

        [Test]
        public void FailedLaunch_GivesNoView()
        {
            // Fails makes LaunchView throw InvalidOperationException.
            var host = new HostApplication { Fails = true };
            var launcher = new ViewLauncher(new HostObjects(host));

            // The launcher is expected to absorb the failure and return null.
            Assert.IsNull(launcher.LaunchDetailedDomView(42));
        }

        /// <summary>
        /// A host DOM view that keeps the colour settings and events handler it receives in public
        /// fields. Its layout queries return zero and its other setters do nothing.
        /// </summary>
        private sealed class DomView : ICQGDetailedDOMView
        {
            public ICQGDetailedDOMViewColorSettings Colors;
            public ICQGObjectEvents Handler;

            public void SetColorSettings(ICQGDetailedDOMViewColorSettings colorSettings) => Colors = colorSettings;
            public void SetEventsHandler(ICQGObjectEvents handler) => Handler = handler;
            public int IsVerticalLayout() => 0;
            public int IsInPage() => 0;
            public int GetHeightForVerticalLayout() => 0;
            public int GetWidthForHorizontalLayout() => 0;
            public void GetWindowRect(out int x, out int y, out int cx, out int cy) { x = y = cx = cy = 0; }
            public void SetAccount(int gatewayAccountId, string subAccount) { }
            public void SetPrice(double price) { }
            public void SetSymbol(string symbol) { }
            public void Close() { }
        }

        private sealed class HostApplication : ICQGApplication
        {
            /// <summary>
            /// A single DomView, returned by every successful launch, so the test can read what the
            /// launcher set on it.
            /// </summary>
            public readonly DomView DomView = new DomView();
            public bool Fails;
            public long SourceDocumentId;
            public DocType ViewType;

            /// <summary>
            /// Records the document id and view type, ignores the command, and returns the view.
            /// With Fails set nothing is recorded.
            /// </summary>
            public object LaunchView(long sourceDocumentId, DocType viewType, int command)
            {
                if (Fails)
                {
                    throw new InvalidOperationException("The host refused the view.");
                }
                SourceDocumentId = sourceDocumentId;
                ViewType = viewType;
                return DomView;
            }

            public void UnlockObject(string key) => throw new NotSupportedException();
            public DocType DoubleClickViewType => throw new NotSupportedException();
            public DocType PreferredTRIViewType => throw new NotSupportedException();
            public object AddNewView(int viewType, int showCommand) => throw new NotSupportedException();
            public object ActivateOrAddNewView(DocType viewType, string symbol) => throw new NotSupportedException();
            public object ActivateOrCreateViewOnDoubleClick(string symbol) => throw new NotSupportedException();
            public void LaunchPreferredTRIView(long sourceDocumentId) => throw new NotSupportedException();
            public void LaunchHelp(int helpId) => throw new NotSupportedException();
            public void LaunchSavePageAsDialog() => throw new NotSupportedException();
            public void GetDefaultDlgParent(int dialogKind, out int windowHandle) => throw new NotSupportedException();
        }

        /// <summary>The host's object factory: its application object only.</summary>
        private sealed class HostObjects : IAoObjectsFactory
        {
            private readonly ICQGApplication _application;

            public HostObjects(ICQGApplication application)
            {
                _application = application;
            }

            /// <summary>
            /// Returns the application given to the constructor; every other factory member throws
            /// NotSupportedException.
            /// </summary>
            public ICQGApplication GetQuareviaApplication() => _application;
            public IQUAREVIAAlertManager GetQuareviaAlertManager() => throw new NotSupportedException();
            public ICQGStudyDefinitionManager GetQuareviaStudyDefenitionManager() => throw new NotSupportedException();
            public ICQGSymbolSessionAssociationManager GetSymbolSessionAssociationManager() => throw new NotSupportedException();
            public ICQGStudyManager CreateQuareviaStudyManager() => throw new NotSupportedException();
            public ICQGStudy CreateQuareviaStudy(Guid studyTypeId) => throw new NotSupportedException();
            public ICQGBarBuildSpec CreateQuareviaBarBuildSpec() => throw new NotSupportedException();
            public ICQGSubscriptionManager CreateQuareviaSubscriptionManager() => throw new NotSupportedException();
            public ICQGAddStudyDialog CreateQuareviaAddStudyDialog() => throw new NotSupportedException();
            public ICQGRemoveStudyDialog CreateQuareviaRemoveStudyDialog() => throw new NotSupportedException();
            public IQUAREVIAModifyStudyDialog CreateQuareviaModifyStudyDialog() => throw new NotSupportedException();
            public IQUAREVIAChartModifyDialog CreateQuareviaChartModifyDialog() => throw new NotSupportedException();
            public IQUAREVIAConditionDialog CreateQuareviaConditionDialog() => throw new NotSupportedException();
            public IQUAREVIAFormulaDialog CreateQuareviaFormulaDialog() => throw new NotSupportedException();
            public ICQGMarkItShapePicker CreateQuareviaMarkItShapePicker() => throw new NotSupportedException();
            public ICQGMarkItShapeDrawer CreateQuareviaMarkItShapeDrawer() => throw new NotSupportedException();
        }
    }
}
