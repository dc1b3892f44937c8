// Stand-in for Syncfusion.Windows.Forms.Grid.GridTextAlign (Syncfusion.Grid.Windows): text alignment of a cell; the replacement places text by HorizontalAlignment and only stores this.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Text alignment of a cell; the replacement places text by HorizontalAlignment and only stores this.
    /// </summary>
    public enum GridTextAlign
    {
        Right
    }
}
