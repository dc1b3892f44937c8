namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// Handler for IPageManager.PageActivated, raised when a page becomes active.
    /// </summary>
    public delegate void PageActivatedEventHandler(object sender, PageActivatedEventArgs e);
}
