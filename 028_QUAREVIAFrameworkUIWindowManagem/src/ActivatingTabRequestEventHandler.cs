/*
 * Declares the callback for ISupportTabbing.ActivatingTabRequest; it takes only the widget.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public delegate void ActivatingTabRequestEventHandler(IWidget widget);
}
