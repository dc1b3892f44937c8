// Stand-in for Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment (Syncfusion.Grid.Windows): horizontal placement of a cell's content.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Horizontal placement of a cell's content.
    /// </summary>
    public enum GridHorizontalAlignment
    {
        Left,
        Center,
        Right
    }
}
