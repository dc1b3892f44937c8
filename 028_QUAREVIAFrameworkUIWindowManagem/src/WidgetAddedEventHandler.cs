namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// Handler for IWidgetManager.WidgetAdded, raised after a widget is added.
    /// </summary>
    public delegate void WidgetAddedEventHandler(object sender, WidgetAddedEventArgs e);
}
