namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// Handler for IPageManager.PageNameChanged, raised after a page is renamed.
    /// </summary>
    public delegate void PageNameChangedEventHandler(object sender, PageNameChangedEventArgs e);
}
