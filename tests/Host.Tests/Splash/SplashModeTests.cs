/*
 * Starts the host executable with /splash as a Mono child process, with its data and Win32 folders
 * pointed at fresh temp directories through environment variables. After the host exits, the test
 * reads both programs' logs. The host's process id links the two logs: it must appear as the
 * splash screen's start parameter and as wParam in its messages. SetUp only chooses the folder
 * names; TearDown deletes whichever of them exist.
 */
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
    /// test's own data folder of the stand-in.
    /// </summary>
    [TestFixture]
    public class SplashModeTests
    {
        /// <summary>
        /// Bounds the host's whole run, splash included, and is converted to milliseconds for
        /// WaitForExit.
        /// </summary>
        private static readonly TimeSpan TIMEOUT = TimeSpan.FromSeconds(120);

        private string _dataDirectory;
        private string _win32Directory;

        [SetUp]
        public void SetUp()
        {
            _dataDirectory = Path.Combine(Path.GetTempPath(), "Host.Tests." + Guid.NewGuid().ToString("N"));
            // GUID-named folders keep each run's logs, windows and mutexes apart from any other
            // run's.
            _win32Directory = Path.Combine(Path.GetTempPath(), "Host.Tests.Splash." + Guid.NewGuid().ToString("N"));
        }

        [TearDown]
        public void TearDown()
        {
            foreach (string directory in new[] { _dataDirectory, _win32Directory })
            {
                if (Directory.Exists(directory))
                {
                    Directory.Delete(directory, true);
                }
            }
        }

        [Test]
        public void SplashShowsTheHostsStartUpStepsAndEndsWhenStopped()
        {
            string hostLogFile = Path.Combine(_dataDirectory, "Log", "QUAREVIA.HostStandIn.exe.log");
            string splashLogFile = Path.Combine(_dataDirectory, "Log", "QUAREVIA.Application.Client.SplashScreen.exe.log");

            // The executable path is quoted so a test directory containing spaces stays one
            // argument; UseShellExecute must be false for EnvironmentVariables to apply.
            var startInfo = new ProcessStartInfo("mono",
                "\"" + Path.Combine(TestContext.CurrentContext.TestDirectory, "QUAREVIA.HostStandIn.exe") + "\" /splash")
            {
                UseShellExecute = false
            };
            // MONO_IOMAP=all makes Mono tolerate differences in path case and separators.
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            startInfo.EnvironmentVariables["QUAREVIA_HOST_DATA_DIR"] = _dataDirectory;
            // The Win32 stand-in's folder of windows and mutexes is the test's own.
            startInfo.EnvironmentVariables["QUAREVIA_WIN32_DIR"] = _win32Directory;
            int hostId;
            using (Process host = Process.Start(startInfo))
            {
                // The id is kept in a local because the log assertions use it after the process
                // object is disposed.
                hostId = host.Id;
                // On timeout the host is killed before the test fails, so it does not outlive the
                // test.
                if (!host.WaitForExit((int)TIMEOUT.TotalMilliseconds))
                {
                    host.Kill();
                    Assert.Fail("the host ends after the splash");
                }
                // A nonzero exit code fails the test before any log is read.
                Assert.AreEqual(0, host.ExitCode);
            }

            string splashLog = read(splashLogFile);
            StringAssert.Contains("SplashScreen started with following parameter: " + hostId + ", ", splashLog);
            StringAssert.Contains("wParam=" + hostId + ",", splashLog, "messages come from the host's process id");
            StringAssert.Contains("ShowCopyrightYear message received: " + DateTime.Now.Year, splashLog);
            StringAssert.Contains("ShowCurrentStatus message received: Connecting", splashLog);
            StringAssert.Contains("ShowCurrentStatus message received: Logging on", splashLog);
            StringAssert.Contains("ShowCurrentStatus message received: Loading workspace", splashLog);
            StringAssert.Contains("StopSplash message received", splashLog);
            StringAssert.Contains("[SupervisorMessageProcessor]: Stop", splashLog, "the splash window closes");
            StringAssert.Contains("[SplashScreenHostSide.Stop] Splash ended (exit code 0)", read(hostLogFile),
                "the splash ends when stopped, before the host ends");
        }

        /// <summary>
        /// A missing log yields an empty string, so the Contains checks fail with their own
        /// messages instead of a file-not-found exception. FileShare.ReadWrite | FileShare.Delete
        /// lets the file be opened while another process still holds it for writing.
        /// </summary>
        private static string read(string file)
        {
            if (!File.Exists(file))
            {
                return string.Empty;
            }

            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
