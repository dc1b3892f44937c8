using System.Windows.Forms;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    /// <summary>
    /// Represents mouse button state for mouse click event.
    /// </summary>
    public sealed class MouseButtonInfo
    {
        /// <summary>
        /// Both are Windows Forms flag enums, so one click can carry several modifier keys, for
        /// example Control | Shift, and several buttons at once.
        /// </summary>
        public MouseButtonInfo(Keys modifierKeys, MouseButtons mouseButtons)
        {
            ModifierKeys = modifierKeys;
            MouseButtons = mouseButtons;
        }

        /// <summary>
        /// Keys for the mouse click.
        /// </summary>
        public Keys ModifierKeys { get; private set; }

        /// <summary>
        /// Mouse button for the mouse click.
        /// </summary>
        public MouseButtons MouseButtons { get; private set; }
    }
}
