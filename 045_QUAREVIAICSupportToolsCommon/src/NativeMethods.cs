using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.ICSupportTools.Common
{
	/// <summary>
	/// Win32 functions that the inter-task messenger and the mailslot handle call: window messages and mailslots.
	/// </summary>
	internal static class NativeMethods
	{
		/// <summary>
		/// Defines a window message that is unique throughout the system for the given string.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern int RegisterWindowMessage(string lpString);

		/// <summary>
		/// Places a message in the message queue of the given window (HWND_BROADCAST: of every top-level window).
		/// </summary>
		/// <returns>Nonzero on success.</returns>
		[DllImport("user32.dll", SetLastError = true)]
		public static extern int PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>Index of the window procedure for <see cref="SetWindowLong"/>.</summary>
		public const int GWL_WNDPROC = -4;

		/// <summary>A window procedure.</summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate IntPtr WindowProcedure(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Replaces the window procedure (GWL_WNDPROC) of a window; returns the previous one.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		/// <summary>
		/// Creates a mailslot with the given name and returns its read handle.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern SafeMailslotHandle CreateMailslot(string lpName, uint nMaxMessageSize, int lReadTimeout, IntPtr lpSecurityAttributes);

		/// <summary>
		/// Opens a file or a mailslot (client side).
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern SafeMailslotHandle CreateFile(string lpFileName, FileDesiredAccess dwDesiredAccess, FileShareMode dwShareMode,
			IntPtr lpSecurityAttributes, FileCreationDisposition dwCreationDisposition, int dwFlagsAndAttributes, IntPtr hTemplateFile);

		/// <summary>
		/// Writes data to a file or a mailslot.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool WriteFile(SafeMailslotHandle handle, byte[] bytes, uint numBytesToWrite, out uint numBytesWritten, IntPtr overlapped);

		/// <summary>
		/// Reads data from a file or a mailslot.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool ReadFile(SafeMailslotHandle handle, byte[] bytes, uint numBytesToRead, out uint numBytesRead, IntPtr overlapped);

		/// <summary>
		/// Gets the size of the next message and the number of messages waiting in a mailslot.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetMailslotInfo(SafeMailslotHandle hMailslot, IntPtr lpMaxMessageSize, out uint lpNextSize, out uint lpMessageCount,
			IntPtr lpReadTimeout);

		/// <summary>
		/// Closes an open object handle.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool CloseHandle(IntPtr handle);
	}
}
