/*
 * Declares the handler signature for the IFrameManager.FrameDeactivated event.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public delegate void FrameDeactivatedEventHandler(object sender, FrameDeactivatedEventArgs e);
}
