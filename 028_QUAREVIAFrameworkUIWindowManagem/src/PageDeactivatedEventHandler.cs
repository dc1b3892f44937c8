namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// Handler for IPageManager.PageDeactivated, raised when a page stops being active.
    /// </summary>
    public delegate void PageDeactivatedEventHandler(object sender, PageDeactivatedEventArgs e);
}
