using System;
using System.Collections.Generic;
using System.Linq;
using Moq;
using NUnit.Framework;
using QUAREVIA.Framework.Core.PortfolioContract;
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
        private IPortfolioMonitorController _controller;

        [SetUp]
        public void SetUp()
        {
            // The client starts with its brand set; the DOM depth settings read it.
            BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
            var host = new StudyEngine.Tests.FakeHost();
            host.AddDefinition(StudyTypeId.BarStudyTypeId, "Close");
            var cdp = new StudyEngine.Tests.FakeCdpAdapter();
            // DefaultValue.Mock makes GridControl return a mock itself, which the SortingData
            // setup and Mock.Get in the drag-drop test rely on.
            _control = new Mock<IPortfolioMonitorControl> { DefaultValue = DefaultValue.Mock };
            // The grid keeps rows in the order they were added.
            _control.Setup(control => control.GridControl.SortingData).Returns(new SortingData(SortingType.LastUsed, SortOrder.None));
            _portfolioManager = new Mock<IPortfolioManager> { DefaultValue = DefaultValue.Mock };

            // The performance limits leave room for the new instruments.
            _performanceNotifier = new Mock<IMonitorPerformanceNotifier> { DefaultValue = DefaultValue.Mock };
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
            // The factory is called by reflection so each parameter is filled by type through
            // argumentFor, and a new parameter needs no change here unless the test must control
            // it.
            var method = typeof(ControllerFactory).GetMethod(nameof(ControllerFactory.CreatePortfolioMonitorController));
            object[] arguments = method.GetParameters().Select(parameter => argumentFor(parameter.ParameterType, given)).ToArray();
            // The null target means the factory method is static.
            _controller = (IPortfolioMonitorController)method.Invoke(null, arguments);
        }

        [TearDown]
        public void TearDown()
        {
            _controller?.Dispose();
        }

        [Test]
        public void AddedSymbols_BecomeRowsOfTheControlsDataSource()
        {
            // The data source is taken before AddSymbols and still receives the rows, so the
            // controller fills the instance it handed to the control.
            IPortfolioMonitorDataSource dataSource = dataSourceHandedToControl();

            _controller.AddSymbols("EP", "NQ");

            // Rows follow the AddSymbols order because of the unsorted sorting data set up in
            // SetUp.
            CollectionAssert.AreEqual(new[] { "EP", "NQ" },
                dataSource.Rows.Select(row => row.SymbolSpecification.ProposedSymbol).ToArray());
        }

        [Test]
        public void SymbolsBeyondThePerformanceLimit_AddNoRowWhenTheUserDeclines()
        {
            IPortfolioMonitorDataSource dataSource = dataSourceHandedToControl();
            // The limit check is refused and the confirmation declined; with both, neither symbol
            // may become a row.
            _performanceNotifier.Setup(notifier => notifier.AreNewInstrumentsAllowed(It.IsAny<int>(), It.IsAny<int>())).Returns(false);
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

            // The drop target rows[2] is itself among the dragged rows; the count check shows no
            // row is lost or duplicated.
            Mock.Get(_control.Object.GridControl).Raise(grid => grid.DragDropRowsCompleted += null,
                new DragDropPortfolioMonitorRowsEventArgs(rows[2], new[] { rows[1], rows[2] }));

            Assert.AreEqual(3, dataSource.Rows.Count);
        }

        [Test]
        public void AContextWithoutCaptions_IsReadBackFromItsArchive()
        {
            var writer = new BitWriter();
            // Built from parameters and an id only, so the archive holds no captions; reading it
            // back must still restore the id.
            new VisualParametersContext(new VisualParameters(), "EP").Serialize(writer);

            var context = new VisualParametersContext();
            context.Deserialize(new BitReader(writer.Bytes));

            Assert.AreEqual("EP", context.Id);
        }

        private IPortfolioMonitorDataSource dataSourceHandedToControl()
        {
            // Single requires that Initialize was called on the control exactly once, and its
            // first argument is the data source.
            IInvocation initialize = _control.Invocations.Single(invocation => invocation.Method.Name == nameof(IPortfolioMonitorControl.Initialize));
            return (IPortfolioMonitorDataSource)initialize.Arguments[0];
        }

        /// <summary>
        /// Supplies a factory argument by type: a given object, a recursive Moq double for any
        /// other interface, the default for value types, and null for other classes.
        /// </summary>
        private static object argumentFor(Type type, IDictionary<Type, object> given)
        {
            object value;
            if (given.TryGetValue(type, out value))
                return value;
            if (type.IsInterface)
            {
                // The non-generic Mock base is used because the interface type is known only at
                // run time.
                var mock = (Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(type));
                mock.DefaultValue = DefaultValue.Mock;
                return mock.Object;
            }
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }
}
