// Stand-in for the native host application (not part of this code and not rebuilt): its side of the
// inter-task messages that the support tools post to every window (registered message
// [QUAREVIAInfo] WM_QUAREVIA_INTERTASK of quarevia.ini): it gets ready for the file manager's restore
// of the settings and takes the restored main frame back, imports the PAC queue when the PAC updater
// reports new PACs, starts the PAC updater as its child and then tells its tasks to close when it ends.

using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's window for the inter-task messages. The host keeps the bounds of its windows in
    /// its main frame file (Private/mainfrm.sav, one section per window): it writes the file when
    /// asked to prepare for a restore (then answers READY_TO_RESTORE) and when it ends, and reads
    /// it back when the restore has ended. When the PAC updater reports new PACs, it has 027's
    /// ImportExportAx (ImportExportAx of Config/Components.ini) import the queue. With
    /// [HostStandIn] StartPacUpdater=1 it starts the PAC updater beside it as its child.
    /// </summary>
    internal sealed class InterTaskHostSide : IDisposable
    {
        private const int CQGPC_IT_TERMINATE = 0x1111;
        private const int CQGPC_IT_PREPARE_TO_RESTORE = 0x1193;
        private const int CQGPC_IT_READY_TO_RESTORE = 0x1194;
        private const int CQGPC_IT_RESTORE_ENDED = 0x1195;
        private const int PAC_WAS_UPDATED = 0x11FA;
        private const string MAIN_FRAME_FILE_NAME = "mainfrm.sav";
        private const string WINDOW_SECTION_PREFIX = "Window ";
        private const string BOUNDS_KEY = "Bounds";
        private const string IMPORT_EXPORT_COMPONENT = "ImportExportAx";
        private const string PAC_UPDATER_FILE_NAME = "QUAREVIA.ICSupportTools.PacUpdater.exe";

        private readonly HostApplication _host;
        private readonly string _mainFrameFileName;
        private readonly int _message;
        private readonly Control _window;
        private readonly HostNativeMethods.WindowProcedure _windowProcedure;
        private readonly IntPtr _previousWindowProcedure;
        private Process _pacUpdater;

        /// <summary>
        /// Creates the host's window for the inter-task messages on the calling thread, which runs
        /// the host's message loop, and starts the PAC updater if the ini asks for it.
        /// </summary>
        public InterTaskHostSide(HostApplication host)
        {
            _host = QUAREVIAUtils.EnsureArgumentNotNull(host, "host");
            _mainFrameFileName = Path.Combine(host.PrivateDirectory, MAIN_FRAME_FILE_NAME);
            _message = HostNativeMethods.RegisterWindowMessage(host.IniFile.GetValue("QUAREVIAInfo", "WM_QUAREVIA_INTERTASK", null));
            _window = new Control();
            _window.CreateControl();
            _windowProcedure = receive;
            _previousWindowProcedure = HostNativeMethods.SetWindowLong(_window.Handle, HostNativeMethods.GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(_windowProcedure));
            if (host.IniFile.GetValue("HostStandIn", "StartPacUpdater", "0") == "1")
            {
                startPacUpdater();
            }
        }

        /// <summary>
        /// Saves the main frame and, when it started the PAC updater, tells its tasks to close.
        /// </summary>
        public void Dispose()
        {
            saveMainFrame();
            if (_pacUpdater != null)
            {
                post(CQGPC_IT_TERMINATE);
                _pacUpdater.Dispose();
                _pacUpdater = null;
            }
            // The Windows API stand-in stops calling the procedure before the window goes.
            HostNativeMethods.SetWindowLong(_window.Handle, HostNativeMethods.GWL_WNDPROC, _previousWindowProcedure);
            _window.Dispose();
        }

        /// <summary>
        /// Called by the Windows API stand-in on its own thread: the message is handled on the
        /// host's thread.
        /// </summary>
        private IntPtr receive(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg == _message)
            {
                int message = wParam.ToInt32();
                try
                {
                    _window.BeginInvoke(new MethodInvoker(() => handle(message)));
                }
                catch (InvalidOperationException)
                {
                    // The host is ending: its window is gone.
                }
            }
            return IntPtr.Zero;
        }

        private void handle(int message)
        {
            try
            {
                switch (message)
                {
                    case CQGPC_IT_PREPARE_TO_RESTORE:
                        Log.Info("[InterTaskHostSide.handle] Preparing to restore the settings.");
                        saveMainFrame();
                        post(CQGPC_IT_READY_TO_RESTORE);
                        break;
                    case CQGPC_IT_RESTORE_ENDED:
                        Log.Info("[InterTaskHostSide.handle] Settings restored: reloading the main frame.");
                        loadMainFrame();
                        break;
                    case PAC_WAS_UPDATED:
                        Log.Info("[InterTaskHostSide.handle] PACs updated: importing the PAC queue.");
                        object importExport = _host.createComponent(IMPORT_EXPORT_COMPONENT);
                        importExport.GetType().InvokeMember("ImportPacsFromQueue", BindingFlags.InvokeMethod, null, importExport, null);
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[InterTaskHostSide.handle] Inter-task message 0x{0:X} failed.", message);
            }
        }

        /// <summary>
        /// Posts an inter-task message to every window, with the host's window as its lParam.
        /// </summary>
        private void post(int message)
        {
            if (HostNativeMethods.PostMessage(HostNativeMethods.HWND_BROADCAST, _message, new IntPtr(message), _window.Handle) == 0)
            {
                Log.Warn("[InterTaskHostSide.post] Inter-task message 0x{0:X} was not posted.", message);
            }
        }

        private void saveMainFrame()
        {
            var file = new IniFile(_mainFrameFileName);
            foreach (Form form in Application.OpenForms)
            {
                Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
                file.WriteValue(WINDOW_SECTION_PREFIX + form.Text, BOUNDS_KEY,
                    string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", bounds.X, bounds.Y, bounds.Width, bounds.Height));
            }
        }

        private void loadMainFrame()
        {
            var file = new IniFile(_mainFrameFileName);
            foreach (Form form in Application.OpenForms)
            {
                string bounds = file.ReadValue(WINDOW_SECTION_PREFIX + form.Text, BOUNDS_KEY, null);
                if (!string.IsNullOrEmpty(bounds))
                {
                    string[] values = bounds.Split(',');
                    form.Bounds = new Rectangle(int.Parse(values[0], CultureInfo.InvariantCulture), int.Parse(values[1], CultureInfo.InvariantCulture),
                        int.Parse(values[2], CultureInfo.InvariantCulture), int.Parse(values[3], CultureInfo.InvariantCulture));
                    Log.Info("[InterTaskHostSide.loadMainFrame] '{0}' at {1}.", form.Text, bounds);
                }
            }
        }

        /// <summary>
        /// Starts the PAC updater from the host's folder as the host's child (under Mono, through
        /// the runtime that runs the host).
        /// </summary>
        private void startPacUpdater()
        {
            string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PAC_UPDATER_FILE_NAME);
            bool onMono = Type.GetType("Mono.Runtime") != null;
            var startInfo = new ProcessStartInfo(onMono ? "mono" : fileName, onMono ? "\"" + fileName + "\"" : string.Empty)
            {
                UseShellExecute = false,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            _pacUpdater = Process.Start(startInfo);
            Log.Info("[InterTaskHostSide.startPacUpdater] PAC updater started (process {0}).", _pacUpdater.Id);
        }
    }
}
