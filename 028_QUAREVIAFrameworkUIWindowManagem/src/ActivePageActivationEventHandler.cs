/*
 * Declares the handler signature for the IPageManager.ActivePageActivation event.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public delegate void ActivePageActivationEventHandler(object sender, ActivePageActivationEventArgs e);
}
