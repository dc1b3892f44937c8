using System;
using System.IO;
using NUnit.Framework;
using QUAREVIA.ICSupportTools.Common;

namespace Host.Tests
{
    /// <summary>
    /// The tests' own copy of the client installation in bin/ (the quarevia.exe placeholder,
    /// roaming.ini and the host stand-in's folders HostStandIn/, with its Log and Temp folders, which
    /// are empty in bin/ and so made anew), made before the tests of an assembly run: the support tools find the
    /// client's folders and quarevia.ini through the path finder in the copy, so the tests leave bin/
    /// as the build laid it. An assembly's set-up fixture derives from it (SupportTools.Tests links it).
    /// </summary>
    public abstract class ClientInstallationCopy
    {
        /// <summary>The copy's bin folder.</summary>
        public static string BinDirectory { get; private set; }

        [OneTimeSetUp]
        public void SetUp()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            BinDirectory = Path.Combine(Path.GetTempPath(), "ClientInstallation." + Guid.NewGuid().ToString("N"));
            string hostDirectory = Path.Combine(bin, "HostStandIn");
            foreach (string file in Directory.GetFiles(hostDirectory, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(BinDirectory, "HostStandIn", file.Substring(hostDirectory.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }

            Directory.CreateDirectory(Path.Combine(BinDirectory, "HostStandIn", "Log"));
            Directory.CreateDirectory(Path.Combine(BinDirectory, "HostStandIn", "Temp"));
            File.Copy(Path.Combine(bin, "quarevia.exe"), Path.Combine(BinDirectory, "quarevia.exe"));
            File.Copy(Path.Combine(bin, "roaming.ini"), Path.Combine(BinDirectory, "roaming.ini"));
            ICUtil.InitializePathFinder(BinDirectory);
        }

        [OneTimeTearDown]
        public void TearDown()
        {
            Directory.Delete(BinDirectory, true);
        }
    }
}
