// Stand-in for Syncfusion.Windows.Forms.Grid.GridBordersInfo (Syncfusion.Grid.Windows): the four
// border lines of a cell style; a side left unset is inherited from the base style.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// The borders of a style.
    /// </summary>
    public sealed class GridBordersInfo
    {
        internal GridBordersInfo()
        {
        }

        public GridBorder Top { get; set; }

        public GridBorder Bottom { get; set; }

        public GridBorder Left { get; set; }

        public GridBorder Right { get; set; }

        internal void Inherit(GridBordersInfo source)
        {
            Top = Top ?? source.Top;
            Bottom = Bottom ?? source.Bottom;
            Left = Left ?? source.Left;
            Right = Right ?? source.Right;
        }
    }
}
