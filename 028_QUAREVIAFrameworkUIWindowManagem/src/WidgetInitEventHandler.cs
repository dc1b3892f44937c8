namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// Handler for IWidgetManager.WidgetInit, carrying WidgetInitEventArgs.
    /// </summary>
    public delegate void WidgetInitEventHandler(object sender, WidgetInitEventArgs e);
}
