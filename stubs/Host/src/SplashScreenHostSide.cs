// Stand-in for the native host application (not part of this code and not rebuilt): the host's side
// of the splash screen program (QUAREVIA.Application.Client.SplashScreen.exe).

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The splash screen as the host drives it: while the host holds its named mutex it starts the
    /// splash program with its own process id and its config and log folders, finds the splash
    /// window and sends it the host's WM_COPYDATA messages (site, copyright, version, time zone,
    /// news service, advertisement, the start-up status), and at the end tells it to stop.
    /// </summary>
    /// <remarks>
    /// Under Mono the splash program is started through the Windows API stand-in's Win32Start.exe,
    /// so that the host's mutex exists in it and the host's messages reach its window. The splash's
    /// answer SystemReady is not waited for. When the settings say so, the news service stand-in
    /// (NewsService.exe) is started for the splash's headlines and ended with it.
    /// </remarks>
    public sealed class SplashScreenHostSide : IDisposable
    {
        private const string MUTEX_NAME = "{0C4A92A9-4F26-4f52-B620-9279285AB239}";
        private const string SPLASH_PROGRAM = "QUAREVIA.Application.Client.SplashScreen.exe";
        private const string STARTER_PROGRAM = "Win32Start.exe";
        private const string NEWS_SERVICE_PROGRAM = "NewsService.exe";
        private const string LOG_CONFIG_FILE = "Log4NetConfig.xml";
        private const string HOST_SECTION = "HostStandIn";

        // The client's mark on the splash window: its owner value (GWL_HWNDPARENT).
        private const long SPLASH_WINDOW_MARK = 0x51564941;

        // The host's message types (dwData of WM_COPYDATA).
        private const int STOP_SPLASH = 2;
        private const int SHOW_CURRENT_STATUS = 3;
        private const int SHOW_NEWS = 4;
        private const int SHOW_CURRENT_HOST = 5;
        private const int SHOW_COPYRIGHT_YEAR = 6;
        private const int SHOW_VERSION = 7;
        private const int UPDATE_TIME_ZONE = 8;
        private const int SHOW_MESSAGE_TO_HOLD_SHIFT = 9;
        private const int SHOW_ADVERTISEMENT = 10;

        private static readonly TimeSpan WINDOW_TIMEOUT = TimeSpan.FromSeconds(60);
        private static readonly TimeSpan EXIT_TIMEOUT = TimeSpan.FromSeconds(15);

        private readonly int _processId = Process.GetCurrentProcess().Id;
        private readonly int _stepMilliseconds;
        private IntPtr _mutex;
        private Process _splash;
        private Process _newsService;
        private IntPtr _window;

        private SplashScreenHostSide(int stepMilliseconds)
        {
            _stepMilliseconds = stepMilliseconds;
        }

        /// <summary>
        /// Holds the host's mutex, starts the splash program for the host's folders, waits for its
        /// window and sends it what the host shows on it before the start-up steps.
        /// </summary>
        public static SplashScreenHostSide Start(HostApplication host)
        {
            QUAREVIAUtils.EnsureArgumentNotNull(host, "host");
            HostIniFile iniFile = host.IniFile;
            var splash = new SplashScreenHostSide(int.Parse(iniFile.GetValue(HOST_SECTION, "SplashStepMilliseconds", "0")));
            try
            {
                splash._mutex = HostNativeMethods.CreateMutexW(IntPtr.Zero, true, MUTEX_NAME);
                QUAREVIAUtils.Verify(splash._mutex != IntPtr.Zero, "The mutex {0} can't be created.", MUTEX_NAME);

                string binDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string logConfigFile = Path.Combine(host.ConfigDirectory, LOG_CONFIG_FILE);
                if (!File.Exists(logConfigFile))
                {
                    File.Copy(Path.Combine(binDirectory, LOG_CONFIG_FILE), logConfigFile);
                }

                string news = iniFile.GetValue(HOST_SECTION, "SplashNews", string.Empty);
                if (iniFile.GetValue(HOST_SECTION, "StartNewsService", "0") == "1")
                {
                    splash._newsService = startMono(Path.Combine(binDirectory, NEWS_SERVICE_PROGRAM), news.Substring(news.LastIndexOf(':') + 1));
                }

                splash._splash = startMono(Path.Combine(binDirectory, STARTER_PROGRAM),
                    Path.Combine(binDirectory, SPLASH_PROGRAM), splash._processId.ToString(), host.ConfigDirectory, host.LogDirectory);
                Log.Info("[SplashScreenHostSide.Start] Splash started (process {0}).", splash._splash.Id);

                splash._window = splash.findWindow();
                if (splash._window == IntPtr.Zero)
                {
                    Log.Error("[SplashScreenHostSide.Start] The splash window was not found; the start goes on without it.");
                    return splash;
                }

                Version version = Assembly.GetExecutingAssembly().GetName().Version;
                DateTime buildDate = File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location);
                splash.send(SHOW_CURRENT_HOST, iniFile.GetValue(HOST_SECTION, "SplashSiteName", Environment.MachineName));
                splash.send(SHOW_COPYRIGHT_YEAR, DateTime.Now.Year);
                splash.send(SHOW_VERSION, version + "|" + buildDate.ToShortDateString());
                splash.send(UPDATE_TIME_ZONE, (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes);
                splash.send(SHOW_MESSAGE_TO_HOLD_SHIFT, iniFile.GetValue(HOST_SECTION, "SplashHoldShift", "0") == "1" ? 1 : 0);
                if (!string.IsNullOrEmpty(news))
                {
                    splash.send(SHOW_NEWS, news);
                }
                string advertisement = iniFile.GetValue(HOST_SECTION, "SplashAdvertisementUrl", string.Empty);
                if (!string.IsNullOrEmpty(advertisement))
                {
                    splash.send(SHOW_ADVERTISEMENT, advertisement);
                }
                return splash;
            }
            catch
            {
                splash.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Shows a start-up step on the splash; the step then takes the time the settings give it.
        /// </summary>
        public void ShowStatus(string status)
        {
            send(SHOW_CURRENT_STATUS, status);
            Thread.Sleep(_stepMilliseconds);
        }

        /// <summary>
        /// Tells the splash to stop and waits for it to end.
        /// </summary>
        public void Stop()
        {
            if (_window == IntPtr.Zero)
            {
                return;
            }

            send(STOP_SPLASH, new byte[0]);
            if (_splash.WaitForExit((int)EXIT_TIMEOUT.TotalMilliseconds))
            {
                Log.Info("[SplashScreenHostSide.Stop] Splash ended (exit code {0}).", _splash.ExitCode);
            }
            else
            {
                Log.Error("[SplashScreenHostSide.Stop] Splash did not end when stopped.");
            }
        }

        /// <summary>
        /// Ends what is left of the splash and the news service, and gives up the mutex.
        /// </summary>
        public void Dispose()
        {
            foreach (Process process in new[] { _splash, _newsService }.Where(p => p != null))
            {
                if (!process.HasExited)
                {
                    process.Kill();
                }
                process.Dispose();
            }
            _splash = _newsService = null;

            if (_mutex != IntPtr.Zero)
            {
                HostNativeMethods.CloseHandle(_mutex);
                _mutex = IntPtr.Zero;
            }
        }

        /// <summary>
        /// The window of the splash process with the client's mark, once it is shown; none when the
        /// splash ends or the time is up first.
        /// </summary>
        private IntPtr findWindow()
        {
            DateTime end = DateTime.UtcNow + WINDOW_TIMEOUT;
            IntPtr found = IntPtr.Zero;
            while (found == IntPtr.Zero && !_splash.HasExited && DateTime.UtcNow < end)
            {
                Thread.Sleep(200);
                HostNativeMethods.EnumWindows((hwnd, lParam) =>
                {
                    uint processId;
                    HostNativeMethods.GetWindowThreadProcessId(hwnd, out processId);
                    if (processId == _splash.Id && HostNativeMethods.GetWindowLong(hwnd, HostNativeMethods.GWL_HWNDPARENT).ToInt64() == SPLASH_WINDOW_MARK)
                    {
                        found = hwnd;
                        return false;
                    }
                    return true;
                }, IntPtr.Zero);
            }
            return found;
        }

        private void send(int messageType, string text)
        {
            send(messageType, Encoding.Unicode.GetBytes(text + "\0"));
        }

        private void send(int messageType, int value)
        {
            send(messageType, BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Sends the message to the splash window, from the host's process id.
        /// </summary>
        private void send(int messageType, byte[] data)
        {
            if (_window == IntPtr.Zero)
            {
                return;
            }

            var copyData = new HostNativeMethods.COPYDATASTRUCT { dwData = (IntPtr)messageType, cbData = data.Length, lpData = Marshal.AllocHGlobal(Math.Max(data.Length, 1)) };
            try
            {
                Marshal.Copy(data, 0, copyData.lpData, data.Length);
                HostNativeMethods.SendMessage(_window, HostNativeMethods.WM_COPYDATA, (IntPtr)_processId, ref copyData);
            }
            finally
            {
                Marshal.FreeHGlobal(copyData.lpData);
            }
        }

        /// <summary>
        /// Starts a program under the host's own Mono runtime.
        /// </summary>
        private static Process startMono(params string[] arguments)
        {
            var startInfo = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName,
                string.Join(" ", arguments.Select(argument => "\"" + argument + "\"")))
            {
                UseShellExecute = false
            };
            return Process.Start(startInfo);
        }
    }
}
