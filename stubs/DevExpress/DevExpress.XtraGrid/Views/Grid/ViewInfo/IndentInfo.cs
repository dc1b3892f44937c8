// Stands in for the DevExpress grid: a line drawn in a row, such as a grid line.
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>A line drawn in a row: its rectangle and appearance.</summary>
    public class IndentInfo
    {
        /// <summary>Creates a line.</summary>
        public IndentInfo(Rectangle bounds, AppearanceObject appearance)
        {
            Bounds = bounds;
            Appearance = appearance;
        }

        /// <summary>The rectangle of the line.</summary>
        public Rectangle Bounds { get; }

        /// <summary>The appearance whose back colour fills it.</summary>
        public AppearanceObject Appearance { get; }
    }
}
