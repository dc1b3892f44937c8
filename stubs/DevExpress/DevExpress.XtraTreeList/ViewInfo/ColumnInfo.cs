// Stands in for the DevExpress library: the layout of one column header of a tree list.
using System.Drawing;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.ViewInfo
{
    /// <summary>The layout of one column header; a null column is the empty header after the last column.</summary>
    public class ColumnInfo
    {
        /// <summary>The column, or null.</summary>
        public TreeListColumn Column { get; internal set; }

        /// <summary>The header's bounds.</summary>
        public Rectangle Bounds { get; internal set; }

        /// <summary>Where the caption is drawn.</summary>
        internal Rectangle CaptionRect { get; set; }

        /// <summary>The left and right edges of the column's cells.</summary>
        internal int Left { get; set; }

        internal int Right { get; set; }
    }
}
