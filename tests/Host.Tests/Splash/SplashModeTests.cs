using System;
using System.Diagnostics;
using System.IO;
using NUnit.Framework;

namespace Host.Tests.Splash
{
    /// <summary>
    /// The host stand-in's splash mode (<c>QUAREVIA.HostStandIn.exe /splash</c>) run as a child
    /// process under Mono, as a user starts it: the splash screen program it starts logs the host's
    /// messages, and ends when the host stops it. What both did is read from their logs in the
    /// stand-in's data folder (only what this run appended).
    /// </summary>
    [TestFixture]
    public class SplashModeTests
    {
        private static readonly TimeSpan TIMEOUT = TimeSpan.FromSeconds(120);

        private string _logDirectory;
        private string _win32Directory;

        [SetUp]
        public void SetUp()
        {
            _logDirectory = Path.Combine(TestContext.CurrentContext.TestDirectory, "HostStandIn", "Log");
            _win32Directory = Path.Combine(Path.GetTempPath(), "Host.Tests.Splash." + Guid.NewGuid().ToString("N"));
        }

        [TearDown]
        public void TearDown()
        {
            if (Directory.Exists(_win32Directory))
            {
                Directory.Delete(_win32Directory, true);
            }
        }

        [Test]
        public void SplashShowsTheHostsStartUpStepsAndEndsWhenStopped()
        {
            string hostLogFile = Path.Combine(_logDirectory, "QUAREVIA.HostStandIn.exe.log");
            string splashLogFile = Path.Combine(_logDirectory, "QUAREVIA.Application.Client.SplashScreen.exe.log");
            long hostLogStart = length(hostLogFile);
            long splashLogStart = length(splashLogFile);

            var startInfo = new ProcessStartInfo("mono",
                "\"" + Path.Combine(TestContext.CurrentContext.TestDirectory, "QUAREVIA.HostStandIn.exe") + "\" /splash")
            {
                UseShellExecute = false
            };
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            // The Win32 stand-in's folder of windows and mutexes is the test's own.
            startInfo.EnvironmentVariables["QUAREVIA_WIN32_DIR"] = _win32Directory;
            int hostId;
            using (Process host = Process.Start(startInfo))
            {
                hostId = host.Id;
                if (!host.WaitForExit((int)TIMEOUT.TotalMilliseconds))
                {
                    host.Kill();
                    Assert.Fail("the host ends after the splash");
                }
                Assert.AreEqual(0, host.ExitCode);
            }

            string splashLog = read(splashLogFile, splashLogStart);
            StringAssert.Contains("SplashScreen started with following parameter: " + hostId + ", ", splashLog);
            StringAssert.Contains("wParam=" + hostId + ",", splashLog, "messages come from the host's process id");
            StringAssert.Contains("ShowCopyrightYear message received: " + DateTime.Now.Year, splashLog);
            StringAssert.Contains("ShowCurrentStatus message received: Connecting", splashLog);
            StringAssert.Contains("ShowCurrentStatus message received: Logging on", splashLog);
            StringAssert.Contains("ShowCurrentStatus message received: Loading workspace", splashLog);
            StringAssert.Contains("StopSplash message received", splashLog);
            StringAssert.Contains("[SupervisorMessageProcessor]: Stop", splashLog, "the splash window closes");
            StringAssert.Contains("[SplashScreenHostSide.Stop] Splash ended (exit code 0)", read(hostLogFile, hostLogStart),
                "the splash ends when stopped, before the host ends");
        }

        private static long length(string file)
        {
            return File.Exists(file) ? new FileInfo(file).Length : 0;
        }

        private static string read(string file, long start)
        {
            if (!File.Exists(file))
            {
                return string.Empty;
            }

            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var reader = new StreamReader(stream))
            {
                stream.Seek(start, SeekOrigin.Begin);
                return reader.ReadToEnd();
            }
        }
    }
}
