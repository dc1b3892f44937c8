namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// Takes only the widget, like ActivatingTabRequestEventHandler.
    /// </summary>
    public delegate void RemovingTabRequestEventHandler(IWidget widget);
}
