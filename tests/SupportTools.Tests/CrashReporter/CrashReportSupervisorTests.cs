namespace SupportTools.Tests.CrashReporter
{
    using System;
    using System.IO;
    using System.Linq;

    using CECenter;

    using NUnit.Framework;

    using QUAREVIA.CustomerExperience.Common;
    using QUAREVIA.ICSupportTools.Common;
    using QUAREVIA.ICSupportTools.CrashReporter;

    /// <summary>
    /// The crash reporter's start as its Main does it, against the center stand-in (stubs/CECenter)
    /// with its shipped data on the port of the client's CE agent configuration
    /// (HostStandIn/Public/CustomerExperienceAgent in the tests' copy of the client installation):
    /// the host stand-in's client 4711 is known there with the crash report dialog allowed, and the
    /// crash dump collector's default configuration names the client's log folder.
    /// </summary>
    [TestFixture]
    public class CrashReportSupervisorTests
    {
        private string _centerDirectory;
        private string _dump;
        private bool? _permission;
        private CenterServer _server;

        [SetUp]
        public void SetUp()
        {
            _centerDirectory = Path.Combine(Path.GetTempPath(), "crash-center-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_centerDirectory);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CECenterData")))
            {
                File.Copy(file, Path.Combine(_centerDirectory, Path.GetFileName(file)));
            }

            _dump = Path.Combine(ICUtil.GetZallabexLogPath(), "strc_quarevia_" + Guid.NewGuid().ToString("N") + ".dmp");
            File.WriteAllBytes(_dump, new byte[] { 1, 2, 3 });
            _permission = ICUtil.GetUserPermissionToRunCeAgent();
            ICUtil.SetUserPermissionToRunCeAgent(false);
            _server = new CenterServer(_centerDirectory);
            _server.Start(ICUtil.GetCeAgentLaunchInfo(@"$(ZALLABEXPathFinder.public)\CustomerExperienceAgent\ComponentConfiguration.xml").CenterPort);
            CrashReporterContext.Initialize();
            CEEnvironment.Initialize(CrashReporterContext.SerialNumber, CrashReporterContext.TempPath);
            AgentContext.Initialize(CrashReporterContext.ZallabexLogPath, CrashReporterContext.TempPath,
                ICUtil.GetZallabexCustomerExperienceArtifactPath(), AgentDataOperationMode.Full);
        }

        [TearDown]
        public void TearDown()
        {
            _server.Dispose();
            ICUtil.SetUserPermissionToRunCeAgent(_permission);
            File.Delete(_dump);
            CrashReporterContext.Deinitialize();
            Directory.Delete(_centerDirectory, true);
        }

        [Test]
        public void UserWhoDeclinedCeIsOfferedTheCrashDumpInTheLogFolder()
        {
            var supervisor = new CrashReportSupervisor();

            CrashReportDialogPermission dialogPermission = supervisor.GetCrashReportDialogPermission();
            Assert.IsTrue(dialogPermission.Allowed, dialogPermission.ToString());
            CollectionAssert.Contains(supervisor.DetectCrashDumps(), Path.GetFullPath(_dump));
        }

        [Test]
        public void SentCrashDumpIsNotOfferedAgain()
        {
            var supervisor = new CrashReportSupervisor();
            Assert.IsTrue(supervisor.CollectCrashDumps().Any());
            supervisor.NotifyCrashReportSuccess();

            CollectionAssert.DoesNotContain(new CrashReportSupervisor().DetectCrashDumps(), Path.GetFullPath(_dump));
        }
    }
}
