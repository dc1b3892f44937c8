namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// Handler for IWidgetManager.WidgetDeactivated, raised when a widget stops being active.
    /// </summary>
    public delegate void WidgetDeactivatedEventHandler(object sender, WidgetDeactivatedEventArgs e);
}
