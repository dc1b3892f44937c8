namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// Handler for IWidgetManager.WidgetActivated, raised when a widget becomes active.
    /// </summary>
    public delegate void WidgetActivatedEventHandler(object sender, WidgetActivatedEventArgs e);
}
