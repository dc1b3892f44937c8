// Stand-in for the Windows API's calls that show, hide, restore or minimize a window and tell
// whether it is minimized (ShowWindow, ShowWindowAsync, AnimateWindow, IsIconic of user32.c): under
// Mono a window is a form of Windows Forms, so libquarevia_win32.so hands them to Handle, which does
// them on the form, on its thread, as Windows Forms does when Windows shows or hides its window.

using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Win32Start
{
    /// <summary>
    /// Runs user32's show and minimize calls on the forms of the program.
    /// </summary>
    internal static class WindowCalls
    {
        private const int WINDOW_SHOW = 1;
        private const int WINDOW_IS_ICONIC = 2;
        private const int SW_HIDE = 0;
        private const int SW_SHOWMINIMIZED = 2;
        private const int SW_MINIMIZE = 6;
        private const int SW_SHOWMINNOACTIVE = 7;
        private const int SW_RESTORE = 9;

        private static Handler _handler;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int Handler(IntPtr hwnd, int what, int argument);

        [DllImport("libquarevia_win32.so")]
        private static extern void quarevia_win32_set_window_handler(Handler handler);

        /// <summary>
        /// Registers the calls with libquarevia_win32.so; runs in the program's domain (called by
        /// Win32Start, or by libquarevia_win32.so in a program not started through it).
        /// </summary>
        public static void Install()
        {
            _handler = handle;
            quarevia_win32_set_window_handler(_handler);
        }

        /// <summary>
        /// Shows (returns whether the window was visible before) or tells whether it is minimized;
        /// 0 for a window that is no form of this program.
        /// </summary>
        private static int handle(IntPtr hwnd, int what, int argument)
        {
            var form = Control.FromHandle(hwnd) as Form;
            if (form == null)
            {
                return 0;
            }

            Func<int> call = () =>
            {
                if (what == WINDOW_IS_ICONIC)
                {
                    return form.WindowState == FormWindowState.Minimized ? 1 : 0;
                }

                bool wasVisible = form.Visible;
                switch (argument)
                {
                    case SW_HIDE:
                        form.Visible = false;
                        break;
                    case SW_SHOWMINIMIZED:
                    case SW_MINIMIZE:
                    case SW_SHOWMINNOACTIVE:
                        form.WindowState = FormWindowState.Minimized;
                        break;
                    default:
                        if (argument == SW_RESTORE && form.WindowState != FormWindowState.Normal)
                        {
                            form.WindowState = FormWindowState.Normal;
                        }
                        form.Visible = true;
                        break;
                }
                return wasVisible ? 1 : 0;
            };
            return form.InvokeRequired ? (int)form.Invoke(call) : call();
        }
    }
}
