/*
 * Caption context menu for a frame that cannot be minimised, restored, maximised or resized.
 */
using QUAREVIA.Framework.UI.Controls.WindowFrame;

namespace QUAREVIA.Messaging.UI.Widgets
{
    public class MCCaptionContextMenu : FrameCaptionContextMenu
    {
        /// <summary>
        /// Enables/Disables menu items for specific caption's state
        /// </summary>
        protected override void UpdateMenuItemsState(FrameCaption caption)
        {
            // Runs first so these four items stay hidden whatever the base sets.
            base.UpdateMenuItemsState(caption);

            MinimizeMenuItem.Visible = false;
            RestoreMenuItem.Visible = false;
            MaximizeMenuItem.Visible = false;
            SizeMenuItem.Visible = false;
        }
    }
}
