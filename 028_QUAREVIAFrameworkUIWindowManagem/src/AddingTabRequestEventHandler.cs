/*
 * Declares the handler signature for ISupportTabbing.AddingTabRequest, with sender and arguments.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public delegate void AddingTabRequestEventHandler(object sender, WidgetAddingEventArgs e);
}
