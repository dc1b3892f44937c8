using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace QUAREVIA.Framework.UI.Controls.Utility
{
    /// <summary>
    /// Declarations of the Windows API functions, structures and constants the client's controls
    /// call directly. The functions live in user32, gdi32 and kernel32; where those libraries are
    /// not present a call fails when it is made.
    /// </summary>
    public static class Win32
    {
        #region Constants

        /// <summary>Win32 TRUE, as a message parameter or a window procedure result.</summary>
        public static readonly IntPtr TRUE = new IntPtr(1);

        /// <summary>Win32 FALSE, as a message parameter or a window procedure result.</summary>
        public static readonly IntPtr FALSE = IntPtr.Zero;

        /// <summary>Hit-test code of a window's title bar, as the wParam of WM_NCLBUTTONDOWN.</summary>
        public static readonly IntPtr HT_CAPTION = new IntPtr(2);

        /// <summary>A null window handle, for functions that take a <see cref="HandleRef"/>.</summary>
        public static readonly HandleRef NullHandleRef = new HandleRef(null, IntPtr.Zero);

        /// <summary>WM_ACTIVATE.</summary>
        public const int WM_ACTIVATE = 0x0006;

        /// <summary>WM_PAINT.</summary>
        public const int WM_PAINT = 0x000F;

        /// <summary>WM_NCACTIVATE.</summary>
        public const int WM_NCACTIVATE = 0x0086;

        /// <summary>WM_NCLBUTTONDOWN.</summary>
        public const int WM_NCLBUTTONDOWN = 0x00A1;

        /// <summary>Index of the extended window styles for <see cref="GetWindowLong"/>.</summary>
        public const int GWL_EXSTYLE = -20;

        /// <summary>Index of the window procedure for <see cref="SetWindowLong"/>.</summary>
        public const int GWL_WNDPROC = -4;

        /// <summary>Index of the owner window for <see cref="SetWindowLong"/>.</summary>
        public const int GWL_HWNDPARENT = -8;

        #endregion

        #region Structures and delegates

        /// <summary>
        /// A window procedure, as installed with <see cref="SetWindowLong"/> and GWL_WNDPROC.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        public delegate IntPtr WndProcCallback(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Callback of <see cref="EnumWindows"/>; returns false to stop the enumeration.
        /// </summary>
        public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        /// <summary>
        /// A rectangle given by its edges.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            /// <summary>
            /// Converts to a <see cref="Rectangle"/>.
            /// </summary>
            public Rectangle ToRectangle()
            {
                return Rectangle.FromLTRB(left, top, right, bottom);
            }
        }

        /// <summary>
        /// A point in screen or client coordinates.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// Painting information filled by <see cref="BeginPaint"/>.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct PAINTSTRUCT
        {
            public IntPtr hdc;
            public bool fErase;
            public RECT rcPaint;
            public bool fRestore;
            public bool fIncUpdate;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] rgbReserved;
        }

        /// <summary>
        /// A queued message, as read by <see cref="GetMessage"/>.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MSG
        {
            public IntPtr hwnd;
            public int message;
            public IntPtr wParam;
            public IntPtr lParam;
            public int time;
            public POINT pt;
        }

        /// <summary>
        /// The data of a WM_COPYDATA message.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        #endregion

        #region user32

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int uFlags);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int PostThreadMessage(int idThread, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int GetMessage(ref MSG lpMsg, HandleRef hWnd, int wMsgFilterMin, int wMsgFilterMax);

        [DllImport("user32.dll")]
        public static extern bool PeekMessage(ref MSG lpMsg, HandleRef hWnd, int wMsgFilterMin, int wMsgFilterMax, int wRemoveMsg);

        [DllImport("user32.dll")]
        public static extern IntPtr DispatchMessage(ref MSG lpMsg);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int RegisterWindowMessage(string lpString);

        [DllImport("user32.dll")]
        public static extern IntPtr CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr DefWindowProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr BeginPaint(IntPtr hWnd, ref PAINTSTRUCT lpPaint);

        [DllImport("user32.dll")]
        public static extern bool EndPaint(IntPtr hWnd, ref PAINTSTRUCT lpPaint);

        [DllImport("user32.dll")]
        public static extern int GetUpdateRgn(IntPtr hWnd, IntPtr hRgn, bool bErase);

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern short GetKeyState(int nVirtKey);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr LoadKeyboardLayout(string pwszKLID, uint flags);

        [DllImport("user32.dll")]
        public static extern uint MapVirtualKeyEx(uint uCode, uint uMapType, IntPtr dwhkl);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetKeyNameText(int lParam, StringBuilder lpString, int cchSize);

        [DllImport("user32.dll")]
        public static extern bool HideCaret(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool ShowCaret(IntPtr hWnd);

        #endregion

        #region gdi32

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll")]
        public static extern int SelectClipRgn(IntPtr hdc, IntPtr hrgn);

        [DllImport("gdi32.dll")]
        public static extern bool PatBlt(IntPtr hdc, int nXLeft, int nYLeft, int nWidth, int nHeight, int dwRop);

        #endregion

        #region kernel32

        [DllImport("kernel32.dll")]
        public static extern int GetCurrentThreadId();

        [DllImport("kernel32.dll")]
        public static extern int GetLastError();

        #endregion
    }
}
