// Stand-in for Syncfusion.Windows.Forms.Grid.GridBorderStyle (Syncfusion.Grid.Windows): the line of a cell border.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// The line of a cell border.
    /// </summary>
    public enum GridBorderStyle
    {
        Solid
    }
}
