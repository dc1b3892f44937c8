namespace QUAREVIA.Framework.UI.Controls.Table.ViewInfo
{
    /// <summary>The editor buttons a table knows by their integer tag.</summary>
    public enum EditorButtonsList
    {
        /// <summary>The button that shows the detailed depth of market.</summary>
        ViewDetailedDom = 2,
    }
}
