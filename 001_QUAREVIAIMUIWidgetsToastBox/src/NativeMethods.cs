/*
 * Mirrors the Win32 AnimateWindow flags as a [Flags] enum so values can be OR-ed together, and
 * imports AnimateWindow from user32 taking a handle, a duration in milliseconds and those flags.
 */
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.IM.UI.Widgets.ToastBox
{
	[Flags]
		public enum AnimationType : uint
	{
		AW_HOR_POSITIVE = 0x00000001,
		AW_HOR_NEGATIVE = 0x00000002,
		AW_VER_POSITIVE = 0x00000004,
		AW_VER_NEGATIVE = 0x00000008,
		AW_CENTER = 0x00000010,
		AW_HIDE = 0x00010000,
		AW_ACTIVATE = 0x00020000,
		AW_SLIDE = 0x00040000,
		AW_BLEND = 0x00080000
	}

	internal sealed class NativeMethods
	{

		[DllImport("User32.dll")]
		public static extern void AnimateWindow(IntPtr hwnd, int interval, AnimationType flags);

	}
}
