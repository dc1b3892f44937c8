/*
 * Starts a component manager from an inline configuration that sets up the configurator and the
 * framework's tracker, after pointing the static domain log directory at a fresh temp folder, then
 * reports checkpoints and looks at which timings logs appear there. SetUp swaps the directory
 * before Startup, and TearDown shuts the manager down before restoring the directory and deleting
 * the folder. One test reports the initialization checkpoints and reads the single line they
 * produce; the other reports refresh checkpoints, a section the configuration leaves out, and
 * expects no file.
 */
using System;
using System.IO;
using NUnit.Framework;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;

namespace Monitor.Tests
{
    /// <summary>
    /// 010's data-flow tracker configurator, created by the component manager from its line of the
    /// components configuration: the sections it names are tracked by the framework's tracker, and a
    /// completed monitor initialization is written to its timings log.
    /// </summary>
    [TestFixture]
    public class DataflowTrackerConfiguratorTests
    {
        /// <summary>
        /// Only the Initialization section is listed, which is why the refresh test expects no log;
        /// adding a section here changes that test's outcome.
        /// </summary>
        private const string Configuration =
            "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
            "  <component name=\"DataflowTrackerConfigurator\" type=\"QUAREVIA.Monitor.Service.Components.DataflowTrackerConfigurator.DataflowTrackerConfigurator, QUAREVIA.Monitor.Service.Components\">" +
            "    <section name=\"Initialization\" />" +
            "  </component>" +
            "  <component name=\"DataflowTracker\" type=\"QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker.DataflowTrackerImpl, QUAREVIA.Framework\" />" +
            "</configuration>";

        private string _logDirectory;
        /// <summary>
        /// DomainEnvironment.LogDirectory is static and outlives this fixture, so its old value is
        /// kept here and put back in TearDown.
        /// </summary>
        private string _previousLogDirectory;
        private ComponentManager _manager;

        [SetUp]
        public void SetUp()
        {
            _previousLogDirectory = DomainEnvironment.LogDirectory;
            // A GUID in N format (32 hex digits, no dashes) gives each test its own folder, so
            // files left by another test can neither satisfy nor break the assertions.
            _logDirectory = Path.Combine(Path.GetTempPath(), "Monitor.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_logDirectory);
            // Set before the manager is created and started, so the tracker built in Startup
            // writes into the temp folder.
            DomainEnvironment.LogDirectory = _logDirectory;
            _manager = new ComponentManager(Configuration, null, new ExternalComponent[0]);
            _manager.Startup();
        }

        [TearDown]
        public void TearDown()
        {
            // The manager is shut down before the folder is deleted; Directory.Delete with true
            // also removes the log files inside.
            _manager.Shutdown();
            DomainEnvironment.LogDirectory = _previousLogDirectory;
            Directory.Delete(_logDirectory, true);
        }

        [Test]
        public void MonitorInitialization_IsWrittenToItsTimingsLog()
        {
            IDataflowTracker tracker = _manager.GetInstance<IDataflowTracker>();
            object monitor = new object();

            // The same monitor object is passed with each of the five checkpoints, reported in
            // this order, and the test expects them to produce exactly one log line.
            tracker.ReportCheckpoint(monitor, DataflowCheckpoint.MonitorInitializing);
            tracker.ReportCheckpoint(monitor, DataflowCheckpoint.LaunchInfoParsing);
            tracker.ReportCheckpoint(monitor, DataflowCheckpoint.PortfolioXmlLoading);
            tracker.ReportCheckpoint(monitor, DataflowCheckpoint.PortfolioSettingsApplied);
            tracker.ReportCheckpoint(monitor, DataflowCheckpoint.PortfolioSettingsXmlParsing);

            // ReadAllLines throws if the file is missing, so this line also checks that the log
            // was created.
            string[] lines = File.ReadAllLines(Path.Combine(_logDirectory, "TimingsMonitorInitialization.log"));
            Assert.AreEqual(1, lines.Length);
            // The line is tab-separated: seven columns, with the description text in the last one.
            string[] columns = lines[0].Split('\t');
            Assert.AreEqual(7, columns.Length);
            Assert.AreEqual("Initialized with LaunchInfo", columns[6]);
        }

        [Test]
        public void SectionsNotConfigured_AreNotTracked()
        {
            IDataflowTracker tracker = _manager.GetInstance<IDataflowTracker>();
            object refresh = new object();

            tracker.ReportCheckpoint(refresh, DataflowCheckpoint.RefreshingStart);
            tracker.ReportCheckpoint(refresh, DataflowCheckpoint.RefreshingEnd);

            Assert.IsFalse(File.Exists(Path.Combine(_logDirectory, "TimingsMonitorRefresh.log")));
        }
    }
}
