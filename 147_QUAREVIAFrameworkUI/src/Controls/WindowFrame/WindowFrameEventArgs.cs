using System;

namespace QUAREVIA.Framework.UI.Controls.WindowFrame
{
    /// <summary>
    /// Names the <see cref="WindowFrame"/> an event is about.
    /// </summary>
    public class WindowFrameEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for <paramref name="windowFrame"/>.
        /// </summary>
        public WindowFrameEventArgs(WindowFrame windowFrame)
        {
            WindowFrame = windowFrame;
        }

        /// <summary>Gets the window frame.</summary>
        public WindowFrame WindowFrame { get; private set; }
    }
}
