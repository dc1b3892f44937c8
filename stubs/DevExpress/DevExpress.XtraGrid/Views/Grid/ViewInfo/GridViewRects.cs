// Stands in for the DevExpress grid: the rectangles of the parts of a laid out grid view.
using System.Drawing;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>The rectangles of the parts of a laid out grid view, in grid coordinates.</summary>
    public class GridViewRects
    {
        /// <summary>The whole view, border included.</summary>
        public Rectangle Bounds { get; internal set; }

        /// <summary>Inside the border, scroll bars included.</summary>
        public Rectangle Scroll { get; internal set; }

        /// <summary>Inside the border, scroll bars excluded.</summary>
        public Rectangle Client { get; internal set; }

        /// <summary>The band headers of a banded view.</summary>
        public Rectangle BandPanel { get; internal set; }

        /// <summary>The column headers.</summary>
        public Rectangle ColumnPanel { get; internal set; }

        /// <summary>The rows, from below the headers to the bottom of the client area.</summary>
        public Rectangle Rows { get; internal set; }

        /// <summary>The space below the last row.</summary>
        public Rectangle EmptyRows { get; internal set; }

        /// <summary>The columns fixed at the left, headers and rows; empty without them.</summary>
        public Rectangle FixedLeft { get; internal set; }

        /// <summary>Where the columns that scroll sideways begin.</summary>
        public int ColumnPanelLeft { get; internal set; }

        /// <summary>The right edge of the last column.</summary>
        public int DataRectRight { get; internal set; }

        /// <summary>The width of the row indicator; 0 without it.</summary>
        public int IndicatorWidth { get; internal set; }
    }
}
