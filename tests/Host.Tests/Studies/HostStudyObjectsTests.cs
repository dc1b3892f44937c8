/*
 * Builds a StudyFactory the way a monitor's controller does and checks that a study manager
 * survives a save and a read-back. SetUp opens market data and a data provider from the Config
 * folder of HostApplication.DefaultDataDirectory. It starts a component manager from the inline
 * configuration, with a HostSystemMessageSender supplied as a ready-made ISystemMessageSender, and
 * gives the factory that manager's ICdpAdapter and a HostAoObjectsFactory. The test builds a bar
 * chart on a symbol, adds a moving average under its root study, writes the manager into a
 * BitWriter, and reads a new manager from those bytes. TearDown releases everything SetUp created.
 */
using System;
using System.IO;
using System.Linq;
using NUnit.Framework;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.HostStandIn;
using QUAREVIA.Market.Service.StudyEngine;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace Host.Tests.Studies
{
    /// <summary>
    /// 025's study factory over the host stand-in's AO objects factory, as a monitor's controller
    /// uses it: the default bar build specification, the bar chart on a symbol, a study manager with
    /// a study added, and the study manager saved when the window closes and read back when it opens.
    /// </summary>
    [TestFixture]
    public class HostStudyObjectsTests
    {
        /// <summary>
        /// Lists two components by assembly-qualified type name, and the ICdpAdapter that SetUp
        /// asks for is resolved through them.
        /// </summary>
        private const string Configuration =
            "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
            "  <component name=\"CdpConnectionFactory\" type=\"QUAREVIA.Framework.Service.CdpClient.CdpManager.AdoProvider.AdoConnectionFactory, QUAREVIA.Framework.Service.CdpClient\" />" +
            "  <component name=\"CdpAdapter\" type=\"QUAREVIA.Framework.Service.CdpClient.CdpAdapter, QUAREVIA.Framework.Service.CdpClient\" />" +
            "</configuration>";

        /// <summary>
        /// These are rebuilt for every test by SetUp, and all but the study factory are released
        /// again in TearDown.
        /// </summary>
        private HostMarketData _marketData;
        private HostDataProvider _provider;
        private ComponentManager _manager;
        private IStudyFactory _studyFactory;

        [SetUp]
        public void SetUp()
        {
            string config = Path.Combine(HostApplication.DefaultDataDirectory, "Config");
            _marketData = new HostMarketData(Path.Combine(config, "MarketData.csv"));
            _provider = new HostDataProvider(Path.Combine(config, "CdpData.ini"), _marketData);
            // The ExternalComponent pairs an existing HostSystemMessageSender instance with the
            // ISystemMessageSender interface, so the manager hands out that instance for the
            // interface.
            _manager = new ComponentManager(Configuration, null,
                new[] { new ExternalComponent(new[] { typeof(ISystemMessageSender) }, new HostSystemMessageSender()) });
            // The manager is started here, before the adapter is requested from it two lines
            // below.
            _manager.Startup();
            // Guid.ToString("N") gives 32 hex digits with no hyphens, so each SetUp passes a
            // distinct value to the automation application.
            var aoObjects = new HostAoObjectsFactory(new HostAutomationApplication(Guid.NewGuid().ToString("N")), config);
            _studyFactory = new StudyFactory(_manager.GetInstance<ICdpAdapter>(), aoObjects);
        }

        [TearDown]
        public void TearDown()
        {
            // Teardown runs in reverse order of creation: the manager first, then the provider,
            // and last the market data the provider was built over.
            _manager.Shutdown();
            _provider.Dispose();
            _marketData.Dispose();
        }

        [Test]
        public void StudyManager_OfTheBarChart_IsSavedAndReadBackWithItsStudies()
        {
            // The default specification is what gives the "5 min Bar" part of the captions checked
            // below.
            IBarBuildSpecification barBuildSpecification = _studyFactory.CreateDefaultBarBuildSpecification();
            IChartSpecification chart = _studyFactory.CreateChartSpecification(StudyTypeId.BarStudyTypeId, barBuildSpecification, "EPZ26");
            // Passing true puts the symbol in front of the caption, whereas the false call at the
            // end of the test leaves it out.
            Assert.AreEqual("EPZ26 5 min Bar", chart.GetShortCaption(true));

            var register = _studyFactory.CreateStudyEngineObjectObserverRegister<IStudyCurve>();
            var archive = new BitWriter();
            Guid averageId;
            // Disposing the manager at the end of this block means the second block can only work
            // from the archived bytes.
            using (IStudyManager studyManager = _studyFactory.CreateStudyManager(chart, "EPZ26", register))
            {
                Assert.AreEqual(StudyTypeId.BarStudyTypeId, studyManager.RootStudy.TypeId);
                IStudy average = studyManager.AddStudy(studyManager.RootStudy, StudyTypeId.MaStudyTypeId);
                averageId = average.InstanceId;
                // The archive is written while the manager is still open, so it holds both the
                // root study and the added average.
                _studyFactory.SerializeStudyManager(archive, studyManager);
            }

            // The reader runs over the same byte array the writer filled, so the restored manager
            // comes back with a symbol, a root study and its child studies.
            using (IStudyManager restored = _studyFactory.DeserializeStudyManager(new BitReader(archive.Bytes)))
            {
                Assert.AreEqual("EPZ26", restored.Symbol);
                Assert.AreEqual(StudyTypeId.BarStudyTypeId, restored.RootStudy.TypeId);
                // Single requires exactly one moving-average study in the restored manager; none,
                // or more than one, makes the test fail here.
                IStudy average = restored.Studies.Single(study => study.TypeId == StudyTypeId.MaStudyTypeId);
                Assert.AreEqual(averageId, average.InstanceId);
                // AreSame checks that the restored average points at the restored root object
                // itself, so the parent link is rebuilt on read and not kept as a separate copy.
                Assert.AreSame(restored.RootStudy, average.UnderlyingStudy);
                Assert.AreEqual("5 min Bar", restored.BuildChartSpecification().GetShortCaption(false));
            }
        }
    }
}
