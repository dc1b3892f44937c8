/*
 * Declares the handler signature for the IFrameManager.FrameRemoved event.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public delegate void FrameRemovedEventHandler(object sender, FrameRemovedEventArgs e);
}
