namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// Handler for IPageManager.PageRemoved, raised after a page is removed.
    /// </summary>
    public delegate void PageRemovedEventHandler(object sender, PageRemovedEventArgs e);
}
