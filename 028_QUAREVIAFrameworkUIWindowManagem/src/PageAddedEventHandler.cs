namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// Handler for IPageManager.PageAdded, raised after a page is added.
    /// </summary>
    public delegate void PageAddedEventHandler(object sender, PageAddedEventArgs e);
}
