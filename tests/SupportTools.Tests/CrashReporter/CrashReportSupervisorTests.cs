namespace SupportTools.Tests.CrashReporter
{
    using System;
    using System.IO;

    using CECenter;

    using NUnit.Framework;

    using QUAREVIA.CustomerExperience.Common;
    using QUAREVIA.ICSupportTools.Common;
    using QUAREVIA.ICSupportTools.CrashReporter;

    /// <summary>
    /// The crash reporter's start as its Main does it, against the center stand-in (stubs/CECenter)
    /// with its shipped data on the port of the client's CE agent configuration
    /// (bin/HostStandIn/Public/CustomerExperienceAgent): the host stand-in's client 4711 is known
    /// there with the crash report dialog allowed, and the crash dump collector's default
    /// configuration names the client's log folder.
    /// </summary>
    [TestFixture]
    public class CrashReportSupervisorTests
    {
        [Test]
        public void UserWhoDeclinedCeIsOfferedTheCrashDumpInTheLogFolder()
        {
            string centerDirectory = Path.Combine(Path.GetTempPath(), "crash-center-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(centerDirectory);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CECenterData")))
            {
                File.Copy(file, Path.Combine(centerDirectory, Path.GetFileName(file)));
            }

            string dump = Path.Combine(ICUtil.GetZallabexLogPath(), "strc_quarevia_" + Guid.NewGuid().ToString("N") + ".dmp");
            File.WriteAllBytes(dump, new byte[] { 1, 2, 3 });
            bool? permission = ICUtil.GetUserPermissionToRunCeAgent();
            ICUtil.SetUserPermissionToRunCeAgent(false);
            try
            {
                using (var server = new CenterServer(centerDirectory))
                {
                    server.Start(ICUtil.GetCeAgentLaunchInfo(@"$(ZALLABEXPathFinder.public)\CustomerExperienceAgent\ComponentConfiguration.xml").CenterPort);
                    CrashReporterContext.Initialize();
                    CEEnvironment.Initialize(CrashReporterContext.SerialNumber, CrashReporterContext.TempPath);
                    AgentContext.Initialize(CrashReporterContext.ZallabexLogPath, CrashReporterContext.TempPath,
                        ICUtil.GetZallabexCustomerExperienceArtifactPath(), AgentDataOperationMode.Full);
                    var supervisor = new CrashReportSupervisor();

                    CrashReportDialogPermission dialogPermission = supervisor.GetCrashReportDialogPermission();
                    Assert.IsTrue(dialogPermission.Allowed, dialogPermission.ToString());
                    CollectionAssert.Contains(supervisor.DetectCrashDumps(), Path.GetFullPath(dump));
                }
            }
            finally
            {
                ICUtil.SetUserPermissionToRunCeAgent(permission);
                File.Delete(dump);
                CrashReporterContext.Deinitialize();
                Directory.Delete(centerDirectory, true);
            }
        }
    }
}
