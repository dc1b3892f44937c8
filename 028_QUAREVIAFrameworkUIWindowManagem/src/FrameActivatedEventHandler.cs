/*
 * Declares the handler signature for the IFrameManager.FrameActivated event.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public delegate void FrameActivatedEventHandler(object sender, FrameActivatedEventArgs e);
}
