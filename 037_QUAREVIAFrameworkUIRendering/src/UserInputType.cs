/*
 * Kinds of mouse and keyboard input events that handlers can receive, including wheel and capture
 * events.
 */
using System;

namespace QUAREVIA.Framework.UI.Rendering
{
	[Serializable]
	public enum UserInputType
	{
		MouseDown,
		MouseUp,
		MouseClick,
		MouseDoubleClick,
		MouseMove,
		MouseLeave,
		MouseWheel,
		MouseEventsCaptured,
		KeyDown,
		KeyPress,
		KeyUp,
		MouseEnter,
		MouseHover
	}
}
