/*
 * Declares the handler signature for the IPageManager.FrameMovedToPage event.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public delegate void FrameMovedToPageEventHandler(object sender, FrameMovedToPageEventArgs e);
}
