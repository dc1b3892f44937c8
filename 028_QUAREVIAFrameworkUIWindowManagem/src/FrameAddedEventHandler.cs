/*
 * Declares the handler signature for the IFrameManager.FrameAdded event.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public delegate void FrameAddedEventHandler(object sender, FrameAddedEventArgs e);
}
