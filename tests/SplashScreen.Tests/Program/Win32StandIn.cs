using System;
using System.Runtime.InteropServices;

namespace SplashScreen.Tests.Program
{
    /// <summary>
    /// The calls of the Win32 stand-in (stubs/Win32, libquarevia_win32.so) through which the tests
    /// act as the host: holding the named mutex, finding the splash window and sending it messages.
    /// </summary>
    internal static class Win32StandIn
    {
        public const int WM_COPYDATA = 0x004A;
        public const int GWL_HWNDPARENT = -8;

        private const string LIBRARY = "libquarevia_win32.so";

        public delegate bool EnumWindowsProc(IntPtr hwnd, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        [DllImport(LIBRARY)]
        public static extern IntPtr CreateMutexW(IntPtr attributes, bool initialOwner, [MarshalAs(UnmanagedType.LPWStr)] string name);

        [DllImport(LIBRARY)]
        public static extern bool CloseHandle(IntPtr handle);

        [DllImport(LIBRARY)]
        public static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);

        [DllImport(LIBRARY)]
        public static extern uint GetWindowThreadProcessId(IntPtr hwnd, out uint processId);

        [DllImport(LIBRARY)]
        public static extern IntPtr GetWindowLong(IntPtr hwnd, int index);

        [DllImport(LIBRARY)]
        public static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);
    }
}
