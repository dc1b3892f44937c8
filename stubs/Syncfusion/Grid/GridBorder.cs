// Stand-in for Syncfusion.Windows.Forms.Grid.GridBorder (Syncfusion.Grid.Windows): one side of a
// cell's border, drawn as a thin line.

using System.Drawing;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// A cell border line.
    /// </summary>
    public sealed class GridBorder
    {
        public GridBorder(GridBorderStyle style)
        {
            Style = style;
        }

        internal GridBorderStyle Style { get; private set; }

        internal Color Color
        {
            get { return SystemColors.ControlDark; }
        }
    }
}
