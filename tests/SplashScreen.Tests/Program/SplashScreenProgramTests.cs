/*
 * Runs the splash program as a child process under mono, launched through Win32Start.exe, with
 * this test playing the host. The test may hold the named mutex. It starts a long-running sleep
 * process as the parent, whose id goes in as the first argument, and it sends WM_COPYDATA messages
 * to the window. The window is found through Win32StandIn.EnumWindows, and each outcome is read
 * from log files in a per-test folder. Every started process is recorded so that TearDown can kill
 * any that survive and release the mutex.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using NewsService;
using NUnit.Framework;

namespace SplashScreen.Tests.Program
{
    /// <summary>
    /// The splash screen program as the host starts it, <c>&lt;host pid&gt; &lt;config folder&gt;
    /// &lt;log folder&gt;</c>, run as a child process under Mono through the Win32 stand-in
    /// (Win32Start.exe), with the test as the host: it holds the host's named mutex or not, and
    /// drives the window with the host's messages. What the program did is read from its log.
    /// </summary>
    [TestFixture]
    public class SplashScreenProgramTests
    {
        private const string MUTEX_NAME = "{0C4A92A9-4F26-4f52-B620-9279285AB239}";
        private const string SPLASH_EXE = "QUAREVIA.Application.Client.SplashScreen.exe";
        /// <summary>
        /// The value the splash stores as its window's owner; waitForSplashWindow compares
        /// GWL_HWNDPARENT against it to tell the splash window from any other.
        /// </summary>
        private const int QUAREVIA_MAGIC = 0x51564941;
        /// <summary>
        /// The upper bound for every wait in these tests: process exits, the window search and log
        /// polling.
        /// </summary>
        private static readonly TimeSpan TIMEOUT = TimeSpan.FromSeconds(60);

        private string _binDirectory;
        private string _workDirectory;
        private string _configDirectory;
        private string _logDirectory;
        private IntPtr _mutex;
        private readonly List<Process> _processes = new List<Process>();

        [OneTimeSetUp]
        public void OneTimeSetUp()
        {
            _binDirectory = TestContext.CurrentContext.TestDirectory;
            _workDirectory = Path.Combine(Path.GetTempPath(), "SplashScreen.Tests." + Guid.NewGuid().ToString("N"));
            // The stand-in's folder of windows and mutexes is the test's own, so that no other
            // program's mutex or window takes part; the children inherit it.
            Environment.SetEnvironmentVariable("QUAREVIA_WIN32_DIR", Path.Combine(_workDirectory, "win32"));
            _configDirectory = Path.Combine(_workDirectory, "config");
            Directory.CreateDirectory(_configDirectory);
            // All tests share this one config folder, so the log configuration is copied once; the
            // log folder is passed separately for each test.
            File.Copy(Path.Combine(_binDirectory, "Log4NetConfig.xml"), Path.Combine(_configDirectory, "Log4NetConfig.xml"));
        }

        [OneTimeTearDown]
        public void OneTimeTearDown()
        {
            Directory.Delete(_workDirectory, true);
        }

        [SetUp]
        public void SetUp()
        {
            // Naming the log folder after the test keeps each test's log apart, so readLog sees
            // only its own program's output.
            _logDirectory = Path.Combine(_workDirectory, "log-" + TestContext.CurrentContext.Test.Name);
            Directory.CreateDirectory(_logDirectory);
        }

        [TearDown]
        public void TearDown()
        {
            // The mutex is released and leftover children are killed so that one test's mutex and
            // processes do not affect the next.
            releaseMutex();
            foreach (Process process in _processes)
            {
                if (!process.HasExited)
                {
                    process.Kill();
                }
            }
            _processes.Clear();
        }

        [Test]
        public void TwoArgumentsEndTheProgramBeforeItLogs()
        {
            holdMutex();
            Process parent = startParent();

            // Only the pid and the config folder are passed, one argument short of the three the
            // other tests give.
            Process splash = startSplash(parent.Id.ToString(), _configDirectory);

            Assert.IsTrue(splash.WaitForExit((int)TIMEOUT.TotalMilliseconds), "the program ends at once");
            Assert.AreEqual(0, splash.ExitCode);
            Assert.IsEmpty(Directory.GetFiles(_configDirectory, "*.log"), "logging is not configured yet, so nothing is written");
        }

        [Test]
        public void NonNumericPidIsLoggedAsBadProcessId()
        {
            holdMutex();

            // "abc" cannot be parsed as a process id, and no parent is started because the id is
            // expected to be rejected first.
            Process splash = startSplash("abc", _configDirectory, _logDirectory);

            Assert.IsTrue(splash.WaitForExit((int)TIMEOUT.TotalMilliseconds), "the program ends");
            string log = readLog();
            StringAssert.Contains("SplashScreen started with following parameter: abc, " + _configDirectory + ", " + _logDirectory, log);
            StringAssert.Contains("ERROR Try to start with bad process id - abc", log);
            StringAssert.DoesNotContain("SupervisorMessageProxy", log, "no window is shown");
        }

        [Test]
        public void PidOfNoProcessIsLoggedAsBadProcessId()
        {
            holdMutex();
            // The id of a process that has already exited names no running process, which gives a
            // numeric but invalid pid.
            Process ended = Process.Start(new ProcessStartInfo("true") { UseShellExecute = false });
            ended.WaitForExit();
            string pid = ended.Id.ToString();

            Process splash = startSplash(pid, _configDirectory, _logDirectory);

            Assert.IsTrue(splash.WaitForExit((int)TIMEOUT.TotalMilliseconds), "the program ends");
            string log = readLog();
            StringAssert.Contains("ERROR Try to start with bad process id - " + pid, log);
            StringAssert.DoesNotContain("SupervisorMessageProxy", log, "no window is shown");
        }

        [Test]
        public void WithoutTheHostsMutexTheProgramEndsSilently()
        {
            // No holdMutex call here: without the mutex held, the program is expected to log its
            // arguments and end with no error and no window.
            Process parent = startParent();

            Process splash = startSplash(parent.Id.ToString(), _configDirectory, _logDirectory);

            Assert.IsTrue(splash.WaitForExit((int)TIMEOUT.TotalMilliseconds), "the program ends");
            string log = readLog();
            StringAssert.Contains("SplashScreen started with following parameter: " + parent.Id, log);
            StringAssert.DoesNotContain("ERROR", log, "it ends without an error");
            StringAssert.DoesNotContain("SupervisorMessageProxy", log, "no window is shown");
        }

        [Test]
        public void WithGoodArgumentsTheWindowStaysUntilTheParentEnds()
        {
            holdMutex();
            Process parent = startParent();

            Process splash = startSplash(parent.Id.ToString(), _configDirectory, _logDirectory);

            IntPtr window = waitForSplashWindow(splash);
            Assert.AreNotEqual(IntPtr.Zero, window, "the splash window is shown; log:\n" + readLog());
            // The window can appear a moment before the controller logs that it is ready.
            var ready = System.Diagnostics.Stopwatch.StartNew();
            // Polls the log every 100 ms for up to TIMEOUT; the assertion after the loop reports a
            // timeout.
            while (!readLog().Contains("[SupervisorMessageProcessor]: SendSystemReady") && ready.Elapsed < TIMEOUT)
                System.Threading.Thread.Sleep(100);
            StringAssert.Contains("[SupervisorMessageProcessor]: SendSystemReady", readLog());
            Assert.IsFalse(splash.HasExited, "the splash stays while its parent runs");

            // Killing the parent is the only trigger; the splash must notice this and end on its
            // own, logging Stop.
            parent.Kill();

            Assert.IsTrue(splash.WaitForExit((int)TIMEOUT.TotalMilliseconds), "the splash ends with its parent");
            StringAssert.Contains("[SupervisorMessageProcessor]: Stop", readLog());
        }

        [Test]
        public void HostMessagesShowTheStatusAndTheNewsServiceHeadlinesAreFetched()
        {
            var newsServer = new NewsServer(Path.Combine(_binDirectory, "NewsHeadlines.txt"));
            // Start is given 0 rather than a fixed port, and the test reads the port actually used
            // from newsServer.Port.
            newsServer.Start(0);
            try
            {
                holdMutex();
                Process parent = startParent();
                Process splash = startSplash(parent.Id.ToString(), _configDirectory, _logDirectory);
                IntPtr window = waitForSplashWindow(splash);
                Assert.AreNotEqual(IntPtr.Zero, window, "the splash window is shown; log:\n" + readLog());

                // Messages come from the parent's process id, as the host sends them.
                sendText(window, parent.Id, 5, "Test Host");
                // Message types 5, 3 and 4 carry the host name, the status text and the news
                // settings, as the log checks below show; the type 4 text joins a value and the
                // server's host:port with a bar.
                sendText(window, parent.Id, 3, "Loading");
                sendText(window, parent.Id, 4, "7|127.0.0.1:" + newsServer.Port);

                Assert.IsTrue(waitFor(() => readLog().Contains("[NewsServiceFacade]: Logout - session closed")),
                    "the headlines of all filters are fetched and the session ends; log:\n" + readLog());
                string log = readLog();
                StringAssert.Contains("ShowCurrentHost message received: Test Host", log);
                StringAssert.Contains("ShowCurrentStatus message received: Loading", log);
                StringAssert.Contains("[NewsServiceFacade]: Login - session opened with 127.0.0.1:" + newsServer.Port, log);
                // At least one CURRENCY headline and no TECHNICAL headlines are expected, which
                // matches the contents of NewsHeadlines.txt.
                Assert.IsTrue(Regex.IsMatch(log, @"GetHeadlines - [1-9]\d* headlines of 'CURRENCY'"), "currency headlines come from the file");
                StringAssert.Contains("GetHeadlines - 0 headlines of 'TECHNICAL'", log, "the file has no technical headlines");

                // A message from any other process is refused.
                sendText(window, Process.GetCurrentProcess().Id, 3, "Intruder");
                // A message sent with the test's own pid must be refused and logged, and its text
                // must never reach the log.
                Assert.IsTrue(waitFor(() => readLog().Contains("Message from an unknown process")));
                StringAssert.DoesNotContain("Intruder", readLog());

                parent.Kill();
                Assert.IsTrue(splash.WaitForExit((int)TIMEOUT.TotalMilliseconds), "the splash ends with its parent");
            }
            finally
            {
                newsServer.Stop();
            }
        }

        private Process startSplash(params string[] arguments)
        {
            // Runs mono with Win32Start.exe as the program and the splash exe as its first
            // argument; each argument is quoted so that folders with spaces stay whole.
            var startInfo = new ProcessStartInfo("mono",
                string.Join(" ", new[] { Path.Combine(_binDirectory, "Win32Start.exe"), Path.Combine(_binDirectory, SPLASH_EXE) }.Concat(arguments).Select(quote)))
            {
                UseShellExecute = false
            };
            // MONO_IOMAP=all makes Mono resolve file paths case-insensitively and accept
            // backslashes, for paths written in Windows style.
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process process = Process.Start(startInfo);
            _processes.Add(process);
            return process;
        }

        private Process startParent()
        {
            Process process = Process.Start(new ProcessStartInfo("sleep", "600") { UseShellExecute = false });
            _processes.Add(process);
            return process;
        }

        private void holdMutex()
        {
            // Creating the mutex with initial ownership makes the test its holder, as the host
            // would be; a zero handle fails the test.
            _mutex = Win32StandIn.CreateMutexW(IntPtr.Zero, true, MUTEX_NAME);
            Assert.AreNotEqual(IntPtr.Zero, _mutex);
        }

        private void releaseMutex()
        {
            if (_mutex != IntPtr.Zero)
            {
                Win32StandIn.CloseHandle(_mutex);
                _mutex = IntPtr.Zero;
            }
        }

        /// <summary>
        /// The splash marks its window with the client's magic owner value; the host finds it so.
        /// </summary>
        private IntPtr waitForSplashWindow(Process splash)
        {
            IntPtr found = IntPtr.Zero;
            waitFor(() =>
            {
                Win32StandIn.EnumWindows((hwnd, lParam) =>
                {
                    uint processId;
                    Win32StandIn.GetWindowThreadProcessId(hwnd, out processId);
                    // The window must belong to the splash process and carry the magic owner
                    // value; returning false stops the enumeration at the first match.
                    if (processId == splash.Id && Win32StandIn.GetWindowLong(hwnd, Win32StandIn.GWL_HWNDPARENT).ToInt64() == QUAREVIA_MAGIC)
                    {
                        found = hwnd;
                        return false;
                    }
                    return true;
                }, IntPtr.Zero);
                // The wait stops early if the splash exits, so a program that never shows a window
                // does not cost the full TIMEOUT; found stays zero in that case.
                return found != IntPtr.Zero || splash.HasExited;
            });
            return found;
        }

        private static void sendText(IntPtr window, int senderProcessId, int messageType, string text)
        {
            // The text is UTF-16 with a terminating null, so cbData counts two bytes per character
            // plus two: "Loading" gives 16 bytes.
            byte[] data = Encoding.Unicode.GetBytes(text + "\0");
            var copyData = new Win32StandIn.COPYDATASTRUCT { dwData = (IntPtr)messageType, cbData = data.Length, lpData = Marshal.AllocHGlobal(data.Length) };
            try
            {
                Marshal.Copy(data, 0, copyData.lpData, data.Length);
                // SendMessage returns only after the window has processed the message, so the
                // buffer can be freed right after it. wParam carries the sender's pid, which the
                // splash checks.
                Win32StandIn.SendMessage(window, Win32StandIn.WM_COPYDATA, (IntPtr)senderProcessId, ref copyData);
            }
            finally
            {
                Marshal.FreeHGlobal(copyData.lpData);
            }
        }

        private string readLog()
        {
            var text = new StringBuilder();
            foreach (string file in Directory.GetFiles(_logDirectory, "*.log"))
            {
                // FileShare.ReadWrite | Delete lets the test read logs that the running splash
                // still holds open for writing.
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var reader = new StreamReader(stream))
                {
                    text.Append(reader.ReadToEnd());
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// Polls every 200 ms until the condition holds or TIMEOUT passes, and returns false on
        /// timeout so that callers can assert with their own message.
        /// </summary>
        private static bool waitFor(Func<bool> condition)
        {
            DateTime end = DateTime.UtcNow + TIMEOUT;
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    return false;
                }
                Thread.Sleep(200);
            }
            return true;
        }

        private static string quote(string argument)
        {
            return "\"" + argument + "\"";
        }
    }
}
