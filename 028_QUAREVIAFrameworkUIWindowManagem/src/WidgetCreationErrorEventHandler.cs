namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// Handler for IWidgetManager.WidgetCreationError, raised when creating a widget fails.
    /// </summary>
    public delegate void WidgetCreationErrorEventHandler(object sender, WidgetCreationErrorEventArgs e);
}
