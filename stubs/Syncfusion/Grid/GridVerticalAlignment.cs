// Stand-in for Syncfusion.Windows.Forms.Grid.GridVerticalAlignment (Syncfusion.Grid.Windows): vertical placement of a cell's content.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Vertical placement of a cell's content.
    /// </summary>
    public enum GridVerticalAlignment
    {
        Middle
    }
}
