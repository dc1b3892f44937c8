// Stand-in for the native host application (not part of this code and not rebuilt): the Windows API
// calls with which the host holds its named mutex and drives the splash window. Under Mono they go
// to the Windows API stand-in, libquarevia_win32.so (stubs/Win32), through the dllmap of
// QUAREVIA.HostStandIn.exe.config.

using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's Windows API calls: the named mutex, the search of a window, WM_COPYDATA and the
    /// registered inter-task message.
    /// </summary>
    internal static class HostNativeMethods
    {
        public const int WM_COPYDATA = 0x004A;
        public const int GWL_HWNDPARENT = -8;

        public delegate bool EnumWindowsProc(IntPtr hwnd, IntPtr lParam);

        /// <summary>The data of a WM_COPYDATA message.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        [DllImport("kernel32.dll")]
        public static extern IntPtr CreateMutexW(IntPtr attributes, bool initialOwner, [MarshalAs(UnmanagedType.LPWStr)] string name);

        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(IntPtr handle);

        [DllImport("user32.dll")]
        public static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hwnd, out uint processId);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        public const int GWL_WNDPROC = -4;
        public static readonly IntPtr HWND_BROADCAST = new IntPtr(0xFFFF);

        /// <summary>A window procedure, as installed with SetWindowLong(GWL_WNDPROC).</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr WindowProcedure(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern int RegisterWindowMessage(string name);

        [DllImport("user32.dll")]
        public static extern int PostMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowLong(IntPtr hwnd, int index, IntPtr value);
    }
}
