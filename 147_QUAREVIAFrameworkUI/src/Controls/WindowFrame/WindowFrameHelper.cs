using System;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.WindowFrame
{
    /// <summary>
    /// Hooks shared by all window frames of the process.
    /// </summary>
    public static class WindowFrameHelper
    {
        /// <summary>
        /// Occurs when a window frame has been shown, moved or resized, so that a positioning
        /// service can keep it on screen.
        /// </summary>
        public static event EventHandler<WindowFrameEventArgs> CorrectPosition;

        /// <summary>
        /// Raises <see cref="CorrectPosition"/> for <paramref name="windowFrame"/>.
        /// </summary>
        internal static void OnCorrectPosition(WindowFrame windowFrame)
        {
            EventsHelper.InvokeEventHandler(CorrectPosition, windowFrame, new WindowFrameEventArgs(windowFrame));
        }
    }
}
