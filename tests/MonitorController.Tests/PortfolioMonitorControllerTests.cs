/*
 * Tests the portfolio and instrument monitor controllers as ControllerFactory builds them, driving
 * them through Moq doubles of their controls. Results are read from the data source or virtual
 * table that each controller passes to its control's Initialize. SetUp builds a new portfolio
 * monitor controller for every test by invoking the factory method through reflection, and
 * argumentFor fills each parameter from a dictionary keyed by type. A type missing from the
 * dictionary gets a default Moq mock if it is an interface, a default value if it is a value type,
 * and null otherwise. Instrument monitors are built the same way in createInstrumentMonitor, but
 * their study managers are proxies whose HostStudyManagerArchive interceptor replaces Save and
 * Load. That lets a layout saved by one monitor be restored by another whose study definitions
 * have changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutomationLib;
using Moq;
using NUnit.Framework;
using QUAREVIA.Framework.Core.PortfolioContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Market.Service.StudyEngine;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Service.MonitorController;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;

namespace MonitorController.Tests
{
    /// <summary>
    /// 143's portfolio monitor controller, built through ControllerFactory as the portfolio monitor
    /// ActiveX control builds it, over the study engine (025) and the test market data feed; the
    /// window side and the trading services are Moq doubles.
    /// </summary>
    [TestFixture]
    public class PortfolioMonitorControllerTests
    {
        private Mock<IPortfolioMonitorControl> _control;
        private Mock<IPortfolioManager> _portfolioManager;
        private Mock<IMonitorPerformanceNotifier> _performanceNotifier;
        /// <summary>
        /// Disposed in TearDown; instrument monitors built by the layout test are disposed by that
        /// test itself.
        /// </summary>
        private IPortfolioMonitorController _controller;

        [SetUp]
        public void SetUp()
        {
            // The client starts with its brand set; the DOM depth settings read it.
            BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
            // The fake host knows a bar study with the single output Close, and the same object
            // also serves as the IAoObjectsFactory below.
            var host = new StudyEngine.Tests.FakeHost();
            host.AddDefinition(StudyTypeId.BarStudyTypeId, "Close");
            var cdp = new StudyEngine.Tests.FakeCdpAdapter();
            // With DefaultValue.Mock, any member that has no setup, such as GridControl, returns a
            // further mock rather than null.
            _control = new Mock<IPortfolioMonitorControl> { DefaultValue = DefaultValue.Mock };
            // The grid keeps rows in the order they were added.
            _control.Setup(control => control.GridControl.SortingData).Returns(new SortingData(SortingType.LastUsed, SortOrder.None));
            _portfolioManager = new Mock<IPortfolioManager> { DefaultValue = DefaultValue.Mock };

            // The performance limits leave room for the new instruments.
            _performanceNotifier = new Mock<IMonitorPerformanceNotifier> { DefaultValue = DefaultValue.Mock };
            // New instruments are allowed by default; the performance-limit test overrides this
            // with false, since Moq uses the latest matching setup.
            _performanceNotifier.Setup(notifier => notifier.AreNewInstrumentsAllowed(It.IsAny<int>(), It.IsAny<int>())).Returns(true);

            var given = new Dictionary<Type, object>
            {
                { typeof(IPortfolioMonitorControl), _control.Object },
                { typeof(IPortfolioManager), _portfolioManager.Object },
                { typeof(ICdpAdapter), cdp },
                { typeof(IStudyFactory), new StudyFactory(cdp, host) },
                { typeof(IAoObjectsFactory), host },
                { typeof(IMonitorPerformanceNotifier), _performanceNotifier.Object },
            };
            var method = typeof(ControllerFactory).GetMethod(nameof(ControllerFactory.CreatePortfolioMonitorController));
            // Arguments are matched by parameter type, so neither the order nor the number of the
            // factory's parameters is written into the test.
            object[] arguments = method.GetParameters().Select(parameter => argumentFor(parameter.ParameterType, given)).ToArray();
            _controller = (IPortfolioMonitorController)method.Invoke(null, arguments);
        }

        [TearDown]
        public void TearDown()
        {
            // The null check covers a SetUp that failed before the controller was assigned.
            _controller?.Dispose();
        }

        [Test]
        public void AddedSymbols_BecomeRowsOfTheControlsDataSource()
        {
            // The data source is the object the factory handed to the control's Initialize, and
            // rows added later appear in it.
            IPortfolioMonitorDataSource dataSource = dataSourceHandedToControl();

            _controller.AddSymbols("EP", "NQ");

            // The rows keep the order of AddSymbols because SetUp gives the grid LastUsed sorting
            // with no sort order.
            CollectionAssert.AreEqual(new[] { "EP", "NQ" },
                dataSource.Rows.Select(row => row.SymbolSpecification.ProposedSymbol).ToArray());
        }

        [Test]
        public void SymbolsBeyondThePerformanceLimit_AddNoRowWhenTheUserDeclines()
        {
            IPortfolioMonitorDataSource dataSource = dataSourceHandedToControl();
            _performanceNotifier.Setup(notifier => notifier.AreNewInstrumentsAllowed(It.IsAny<int>(), It.IsAny<int>())).Returns(false);
            // No row is added only when the limit refuses and the user also declines the
            // confirmation.
            _control.Setup(control => control.Confirm(It.IsAny<string>(), It.IsAny<string>())).Returns(false);

            _controller.AddSymbols("EP", "NQ");

            Assert.AreEqual(0, dataSource.Rows.Count);
        }

        [Test]
        public void RowsDroppedOntoOneOfThemselves_AreMovedWithoutError()
        {
            IPortfolioMonitorDataSource dataSource = dataSourceHandedToControl();
            _controller.AddSymbols("EP", "NQ", "ES");
            var rows = dataSource.Rows.ToArray();

            // Mock.Get reaches the mocked grid so its DragDropRowsCompleted event can be raised;
            // the target, rows[2], is also one of the dragged rows, and the count must stay 3.
            Mock.Get(_control.Object.GridControl).Raise(grid => grid.DragDropRowsCompleted += null,
                new DragDropPortfolioMonitorRowsEventArgs(rows[2], new[] { rows[1], rows[2] }));

            Assert.AreEqual(3, dataSource.Rows.Count);
        }

        [Test]
        public void AContextWithoutCaptions_IsReadBackFromItsArchive()
        {
            var writer = new BitWriter();
            // The context is written with default visual parameters and the id "EP", and only the
            // id is compared after reading it back.
            new VisualParametersContext(new VisualParameters(), "EP").Serialize(writer);

            var context = new VisualParametersContext();
            context.Deserialize(new BitReader(writer.Bytes));

            Assert.AreEqual("EP", context.Id);
        }

        [Test]
        public void ALayoutWhoseParentRowIsGone_StillRestoresTheOtherParentsAndCollapsedStates()
        {
            // The default layout's moving average with the outputs MA, Sig, Ext and Lo: Sig is
            // moved under MA and Lo under Ext, and Ext is collapsed.
            var saved = createInstrumentMonitor(true, "MA", "Sig", "Ext", "Lo");
            // The flat list is MA, Sig, Ext, Lo here, so rows[1] is dropped onto rows[0] and
            // rows[3] onto rows[2], which is then collapsed.
            IVirtualTableRowUI[] rows = saved.Table.FlatRowsList.ToArray();
            saved.Control.Raise(control => control.RowsDropped += null, new DataEventArgs<RowsDragDropInfo>(new RowsDragDropInfo(new[] { rows[1] }, rows[0], 0)));
            saved.Control.Raise(control => control.RowsDropped += null, new DataEventArgs<RowsDragDropInfo>(new RowsDragDropInfo(new[] { rows[3] }, rows[2], 0)));
            saved.Control.Raise(control => control.CollapsedChanged += null, new DataEventArgs<IVirtualTableRowUI>(rows[2]));
            var writer = new BitWriter();
            // Serializing saves the study managers too, which the archive interceptor turns into
            // index bytes.
            saved.Controller.Serialize(writer);

            // It is restored where the moving average has no MA output any more.
            var restored = createInstrumentMonitor(false, "Sig", "Ext", "Lo");
            // The restored monitor gets no default view, only this archive, and its study managers
            // load with outputs taken from the new definitions, which have no MA.
            restored.Controller.Deserialize(new BitReader(writer.Bytes));

            IVirtualTableRowUI ext = restored.Table.FlatRowsList.Single(row => row.ShortCaption.StartsWith("Ext"));
            // Lo must still sit under Ext and Ext must stay collapsed, even though Sig's parent,
            // MA, no longer exists.
            Assert.AreSame(ext, restored.Table.FlatRowsList.Single(row => row.ShortCaption.StartsWith("Lo")).ParentRow);
            Assert.IsTrue(ext.IsCollapsed);
            saved.Controller.Dispose();
            restored.Controller.Dispose();
        }

        private IPortfolioMonitorDataSource dataSourceHandedToControl()
        {
            // Single requires the factory to have called Initialize exactly once.
            IInvocation initialize = _control.Invocations.Single(invocation => invocation.Method.Name == nameof(IPortfolioMonitorControl.Initialize));
            return (IPortfolioMonitorDataSource)initialize.Arguments[0];
        }

        /// <summary>
        /// An instrument monitor, built through ControllerFactory as the instrument monitor ActiveX
        /// control builds it, whose moving average has the given outputs; a new one opens the
        /// default layout on EP, else it waits for its archive.
        /// </summary>
        private static (IInstrumentMonitorController Controller, IVirtualTableUI Table, Mock<IInstrumentMonitorControl> Control) createInstrumentMonitor(
            bool isNew, params string[] movingAverageOutputs)
        {
            var host = new StudyEngine.Tests.FakeHost();
            host.AddDefinition(StudyTypeId.BarStudyTypeId, "Close");
            // The moving average's output names come from the caller, which is how the restored
            // monitor lacks MA.
            host.AddDefinition(StudyTypeId.MaStudyTypeId, movingAverageOutputs);
            var cdp = new StudyEngine.Tests.FakeCdpAdapter();
            // The host's study objects, whose study managers are kept in an archive; its
            // subscriptions are Moq doubles.
            var aoFactory = new Mock<IAoObjectsFactory> { DefaultValue = DefaultValue.Mock };
            aoFactory.Setup(factory => factory.GetQuareviaStudyDefenitionManager()).Returns(host.DefinitionManager);
            // The setup takes a lambda, so every call builds a new Castle DynamicProxy over a
            // fresh host manager, and only Save and Load are changed by the interceptor.
            aoFactory.Setup(factory => factory.CreateQuareviaStudyManager()).Returns(() =>
                new Castle.DynamicProxy.ProxyGenerator().CreateInterfaceProxyWithTarget<ICQGStudyManager>(host.CreateQuareviaStudyManager(), new HostStudyManagerArchive(host)));
            aoFactory.Setup(factory => factory.CreateQuareviaStudy(It.IsAny<Guid>())).Returns((Guid typeId) => host.CreateQuareviaStudy(typeId));
            aoFactory.Setup(factory => factory.CreateQuareviaBarBuildSpec()).Returns(() => host.CreateQuareviaBarBuildSpec());
            var studyFactory = new StudyFactory(cdp, aoFactory.Object);
            var control = new Mock<IInstrumentMonitorControl> { DefaultValue = DefaultValue.Mock };

            var given = new Dictionary<Type, object>
            {
                { typeof(IInstrumentMonitorControl), control.Object },
                { typeof(ICdpAdapter), cdp },
                { typeof(IStudyFactory), studyFactory },
                { typeof(IAoObjectsFactory), aoFactory.Object },
            };
            var method = typeof(ControllerFactory).GetMethod(nameof(ControllerFactory.CreateInstrumentMonitorController));
            var controller = (IInstrumentMonitorController)method.Invoke(null, method.GetParameters().Select(parameter => argumentFor(parameter.ParameterType, given)).ToArray());
            // A new monitor opens the default view on EP with an empty Guid and the default bar
            // build specification.
            if (isNew)
            {
                controller.SetupDefaultView("EP", new DefaultViewSettings(Guid.Empty, studyFactory.CreateDefaultBarBuildSpecification()));
            }
            IInvocation initialize = control.Invocations.Single(invocation => invocation.Method.Name == nameof(IInstrumentMonitorControl.Initialize));
            // The virtual table is the first argument the controller passed to the control's
            // Initialize.
            return (controller, (IVirtualTableUI)initialize.Arguments[0], control);
        }

        /// <summary>
        /// Saves the host's study managers as the host does: Save keeps the manager and writes its
        /// number, Load takes its studies back with their outputs read again from the host's
        /// definitions, so an output that a definition no longer has is gone.
        /// </summary>
        private sealed class HostStudyManagerArchive : Castle.DynamicProxy.IInterceptor
        {
            /// <summary>
            /// Static, so it is shared by every archive: a manager saved through one monitor's
            /// proxy can be loaded through another's. It is never cleared, so indexes keep growing
            /// over a run.
            /// </summary>
            private static readonly List<StudyEngine.Tests.FakeStudyManager> _saved = new List<StudyEngine.Tests.FakeStudyManager>();
            private readonly StudyEngine.Tests.FakeHost _host;

            public HostStudyManagerArchive(StudyEngine.Tests.FakeHost host)
            {
                _host = host;
            }

            public void Intercept(Castle.DynamicProxy.IInvocation invocation)
            {
                // The host manager that the proxy wraps.
                var manager = (StudyEngine.Tests.FakeStudyManager)invocation.InvocationTarget;
                if (invocation.Method.Name == nameof(ICQGStudyManager.Save))
                {
                    _saved.Add(manager);
                    // The manager is kept, and its index replaces the first argument as four
                    // bytes: the first manager saved gives the bytes of 0. Proceed is not called,
                    // so the host's own Save never runs.
                    invocation.Arguments[0] = BitConverter.GetBytes(_saved.Count - 1);
                    return;
                }
                if (invocation.Method.Name != nameof(ICQGStudyManager.Load))
                {
                    // Calls other than Save and Load pass to the host manager unchanged.
                    invocation.Proceed();
                    return;
                }

                // The first four bytes give the index of the saved manager, whose symbol, bar
                // build specification and studies are copied onto the loading manager.
                StudyEngine.Tests.FakeStudyManager source = _saved[BitConverter.ToInt32((byte[])invocation.Arguments[0], 0)];
                manager.SetBaseSymbol(source.Symbol);
                manager.SetBarBuildSpec((ICQGBarBuildSpec)source.BarBuildSpec);
                foreach (StudyEngine.Tests.FakeStudy study in source.StudyList)
                {
                    var definition = (ICQGStudyDefinition)_host.DefinitionManager.GetStudyDefinitionByGUID(study.GetStudyDefinition().GUID);
                    var outputs = (ICQGCollection)definition.GetOutputDefinitions();
                    // Each study's first curve is rebuilt with the outputs its definition has now,
                    // looked up by GUID: once MA is dropped, the curve gets only Sig, Ext and Lo.
                    study.Curves[0] = new StudyEngine.Tests.FakeCurve(study, study.Curves[0].Name,
                        Enumerable.Range(0, outputs.Count).Select(i => ((ICQGOutputDefinition)outputs[i]).Name).ToArray());
                    manager.StudyList.Add(study);
                }
            }
        }

        private static object argumentFor(Type type, IDictionary<Type, object> given)
        {
            object value;
            // An exact type match in the dictionary wins over every default.
            if (given.TryGetValue(type, out value))
                return value;
            if (type.IsInterface)
            {
                var mock = (Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(type));
                mock.DefaultValue = DefaultValue.Mock;
                return mock.Object;
            }
            // Classes without a given value get null; value types get their default, such as 0 for
            // an int.
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }
}
