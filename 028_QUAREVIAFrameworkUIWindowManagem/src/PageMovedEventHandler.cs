namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// Handler for IPageManager.PageMoved, raised after a page changes position.
    /// </summary>
    public delegate void PageMovedEventHandler(object sender, PageMovedEventArgs e);
}
