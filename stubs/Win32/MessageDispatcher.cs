// Stand-in for Windows' dispatch of sent window messages (see Program.cs): libquarevia_win32.so
// hands each message that another process sends to a window of this process to Dispatch, which
// runs it on the thread of the window, as Windows does.

using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Win32Start
{
    /// <summary>
    /// Runs the window messages that come from other processes on the thread of their window.
    /// </summary>
    internal static class MessageDispatcher
    {
        private static Dispatcher _dispatcher;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void Deliver(IntPtr context);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void Dispatcher(IntPtr hwnd, IntPtr deliver, IntPtr context);

        [DllImport("libquarevia_win32.so")]
        private static extern void quarevia_win32_set_dispatcher(Dispatcher dispatcher);

        /// <summary>
        /// Registers the dispatch with libquarevia_win32.so; runs in the program's domain.
        /// </summary>
        public static void Install()
        {
            _dispatcher = dispatch;
            quarevia_win32_set_dispatcher(_dispatcher);
        }

        private static void dispatch(IntPtr hwnd, IntPtr deliver, IntPtr context)
        {
            var call = (Deliver)Marshal.GetDelegateForFunctionPointer(deliver, typeof(Deliver));
            Control window = Control.FromHandle(hwnd);
            if (window != null && window.IsHandleCreated && window.InvokeRequired)
            {
                window.Invoke(new Action(() => call(context)));
            }
            else
            {
                call(context);
            }
        }
    }
}
