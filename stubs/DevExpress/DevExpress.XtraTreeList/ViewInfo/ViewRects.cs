// Stands in for the DevExpress library: the rectangles of the areas of a tree list.
using System.Drawing;

namespace DevExpress.XtraTreeList.ViewInfo
{
    /// <summary>The rectangles of the areas of a tree list.</summary>
    public class ViewRects
    {
        /// <summary>The area inside the border, less the scroll bars.</summary>
        public Rectangle Client { get; internal set; }

        /// <summary>The area of the rows.</summary>
        public Rectangle Rows { get; internal set; }

        /// <summary>The area of the column headers.</summary>
        public Rectangle ColumnPanel { get; internal set; }

        /// <summary>The width of the row indicator; 0 when it is hidden.</summary>
        internal int IndicatorWidth { get; set; }
    }
}
