using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.Utility
{
    /// <summary>
    /// Finding, activating and placing the client's forms and windows, and window-message helpers
    /// for forms that limit their resizing.
    /// </summary>
    public static class FormUtil
    {
        /// <summary>WM_COPYDATA.</summary>
        public const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// Marker value the client writes into a window's owner slot to recognise its own
        /// subclassed windows.
        /// </summary>
        public const int QUAREVIA_MAGIC = 0x51564941;

        private const int WM_GETMINMAXINFO = 0x0024;
        private const int WM_NCHITTEST = 0x0084;

        // Hit-test codes of WM_NCHITTEST.
        private const int HTBORDER = 18;
        private const int HTLEFT = 10;
        private const int HTRIGHT = 11;
        private const int HTTOP = 12;
        private const int HTTOPLEFT = 13;
        private const int HTTOPRIGHT = 14;
        private const int HTBOTTOM = 15;
        private const int HTBOTTOMLEFT = 16;
        private const int HTBOTTOMRIGHT = 17;

        /// <summary>
        /// Activates the form of <paramref name="handle"/> and brings it to the front.
        /// </summary>
        public static void ActivateForm(IntPtr handle)
        {
            var form = Control.FromHandle(handle) as Form;
            if (form == null)
            {
                Log.Debug("[FormUtil.ActivateForm] Handle {0} is not a form of this process.", handle);
                return;
            }

            if (form.WindowState == FormWindowState.Minimized)
            {
                form.WindowState = FormWindowState.Normal;
            }
            form.BringToFront();
            form.Activate();
        }

        /// <summary>
        /// Returns the form that contains <paramref name="control"/>; when the control is not on a
        /// form (e.g. it is hosted in a native window), the active form of the application.
        /// </summary>
        public static Form FindForm(Control control)
        {
            Form form = control != null ? control.FindForm() : null;
            return form ?? FindActiveForm();
        }

        /// <summary>
        /// Returns the active form of the application, or the last opened visible form when none is
        /// active; null when no form is open.
        /// </summary>
        public static Form FindActiveForm()
        {
            Form active = Form.ActiveForm;
            if (active != null)
            {
                return active;
            }

            return Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible);
        }

        /// <summary>
        /// Returns the handle of the main window of this process (zero when it has none).
        /// </summary>
        public static IntPtr FindMainWindow()
        {
            using (Process process = Process.GetCurrentProcess())
            {
                IntPtr handle = process.MainWindowHandle;
                if (handle == IntPtr.Zero)
                {
                    Form form = FindActiveForm();
                    handle = form != null ? form.Handle : IntPtr.Zero;
                }
                return handle;
            }
        }

        /// <summary>
        /// Returns the handle of the main window of the client process <paramref name="processId"/>
        /// (zero when the process is gone or has no window).
        /// </summary>
        public static IntPtr FindMainQuareviaWindow(int processId)
        {
            try
            {
                using (Process process = Process.GetProcessById(processId))
                {
                    return process.MainWindowHandle;
                }
            }
            catch (ArgumentException ex)
            {
                Log.Warn(ex, "[FormUtil.FindMainQuareviaWindow] Process {0} is not running.", processId);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns <paramref name="location"/> when it lies on a screen's working area; otherwise
        /// the nearest point of the working area of the screen closest to it, so that a dialog is
        /// never placed off screen.
        /// </summary>
        public static Point AdjustDialogScreenLocation(Point location)
        {
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromPoint(location);
            Rectangle area = screen.WorkingArea;
            if (area.Contains(location))
            {
                return location;
            }

            return new Point(
                Math.Max(area.Left, Math.Min(location.X, area.Right - 1)),
                Math.Max(area.Top, Math.Min(location.Y, area.Bottom - 1)));
        }

        /// <summary>
        /// Rewrites the result of a WM_NCHITTEST that the default handler has processed so that
        /// the left and right edges and corners do not offer horizontal resizing.
        /// </summary>
        public static void DisableHorizontalResizingOfWindow(ref Message message)
        {
            if (message.Msg != WM_NCHITTEST)
            {
                return;
            }

            switch (message.Result.ToInt32())
            {
                case HTLEFT:
                case HTRIGHT:
                    message.Result = new IntPtr(HTBORDER);
                    break;
                case HTTOPLEFT:
                case HTTOPRIGHT:
                    message.Result = new IntPtr(HTTOP);
                    break;
                case HTBOTTOMLEFT:
                case HTBOTTOMRIGHT:
                    message.Result = new IntPtr(HTBOTTOM);
                    break;
            }
        }

        /// <summary>
        /// Answers a WM_GETMINMAXINFO so that the window's width can only be
        /// <paramref name="width"/> while its height stays free.
        /// </summary>
        public static void DisableHorizontalSizeTrackingOfWindow(ref Message message, int width)
        {
            if (message.Msg != WM_GETMINMAXINFO || message.LParam == IntPtr.Zero)
            {
                return;
            }

            var info = (MINMAXINFO)Marshal.PtrToStructure(message.LParam, typeof(MINMAXINFO));
            info.ptMinTrackSize.x = width;
            info.ptMaxTrackSize.x = width;
            Marshal.StructureToPtr(info, message.LParam, false);
            message.Result = IntPtr.Zero;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MINMAXINFO
        {
            public Win32.POINT ptReserved;
            public Win32.POINT ptMaxSize;
            public Win32.POINT ptMaxPosition;
            public Win32.POINT ptMinTrackSize;
            public Win32.POINT ptMaxTrackSize;
        }
    }
}
