using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QUAREVIA.Messaging.UI.Widgets
{
	/// <summary>
	/// Wrapping of some common win32 APIs
	/// </summary>
	static class Win32Utility
	{
		/// <summary>
		/// Used by StartFlashing method
		/// </summary>
		[Flags]
		enum FlashingFlags : int
		{
			/// <summary>
			/// Stop flashing. The system restores the window to its original state.
			/// </summary>
			FLASHW_STOP = 0,
			/// <summary>
			/// Flash the window caption.
			/// </summary>
			FLASHW_CAPTION = 0x00000001,
			/// <summary>
			/// Flash the taskbar button.
			/// </summary>
			FLASHW_TRAY = 0x00000002,
			/// <summary>
			/// Flash both the window caption and taskbar button.
			/// This is equivalent to setting the FLASHW_CAPTION | FLASHW_TRAY flags.
			/// </summary>
			FLASHW_ALL = FLASHW_CAPTION | FLASHW_TRAY,
			/// <summary>
			/// Flash continuously, until the FLASHW_STOP flag is set.
			/// </summary>
			FLASHW_TIMER = 0x00000004,
			/// <summary>
			/// Flash continuously until the window comes to the foreground.
			/// </summary>
			FLASHW_TIMERNOFG = 0x0000000C,
		}

		/// <summary>
		/// The field order must match the native FLASHWINFO layout, because FlashWindowEx reads it
		/// positionally.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		struct FLASHWINFO
		{
			public int cbSize;
			public IntPtr hwnd;
			public FlashingFlags dwFlags;
			public uint uCount;
			public Int32 dwTimeout;
		};

		#region win32 API calls

		[DllImport("user32.dll", ExactSpelling = true)]
		static extern bool FlashWindowEx(ref FLASHWINFO pwfi);

		[DllImport("user32.dll", ExactSpelling = true)]
		static extern bool FlashWindow(IntPtr hwnd, bool bInvert);

		#endregion

		/// <summary>
		/// Starts flashing using current settings
		/// </summary>
		/// <param name="form">Form to start flashing of</param>
		public static void StartFlashing(Form form)
		{
			// FLASHW_TIMER with uCount 0 keeps the caption and taskbar button flashing until
			// StopFlashing is called.
			flashWindow(form, FlashingFlags.FLASHW_CAPTION | FlashingFlags.FLASHW_TRAY | FlashingFlags.FLASHW_TIMER);
		}

		/// <summary>
		/// Stops window flashing
		/// </summary>
		/// <param name="form">Form to stop flashing of</param>
		public static void StopFlashing(Form form)
		{
			flashWindow(form, FlashingFlags.FLASHW_STOP);
		}

		/// <summary>
		/// Flashes a window using win32 API calls
		/// </summary>
		private static bool flashWindow(Form form, FlashingFlags flags)
		{
			FLASHWINFO info = new FLASHWINFO();
			// FlashWindowEx checks cbSize against the structure size, so it is taken from the
			// marshalled layout rather than hard-coded.
			info.cbSize = Marshal.SizeOf(info);
			// Reading Handle creates the window handle if it does not exist yet.
			info.hwnd = form.Handle;
			info.dwFlags = flags;
			info.uCount = 0;
			// A timeout of 0 makes the system use the cursor blink rate as the flash interval.
			info.dwTimeout = 0;

			return FlashWindowEx(ref info);
		}
	}
}
