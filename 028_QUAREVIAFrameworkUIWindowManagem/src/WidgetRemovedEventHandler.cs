namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// Handler for IWidgetManager.WidgetRemoved, raised after a widget is removed.
    /// </summary>
    public delegate void WidgetRemovedEventHandler(object sender, WidgetRemovedEventArgs e);
}
