// Stand-in for Syncfusion.Windows.Forms.Grid.GridShowCurrentCellBorder (Syncfusion.Grid.Windows): when the border of the current cell is drawn.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// When the border of the current cell is drawn.
    /// </summary>
    public enum GridShowCurrentCellBorder
    {
        GrayWhenLostFocus,
        HideAlways
    }
}
