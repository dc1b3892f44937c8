// Stands in for the DevExpress library: the layout of a tree list.
using System.Drawing;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.ViewInfo
{
    /// <summary>
    /// The layout of a tree list, computed before it paints or is hit-tested: the rectangles of
    /// its areas, the column headers and the rows shown with their cells.
    /// </summary>
    public class TreeListViewInfo
    {
        internal TreeListViewInfo(TreeList treeList)
        {
            TreeList = treeList;
            GInfo = new GraphicsInfo(treeList);
        }

        /// <summary>The tree list laid out.</summary>
        internal TreeList TreeList { get; }

        /// <summary>A Graphics lent for measuring.</summary>
        public GraphicsInfo GInfo { get; }

        /// <summary>The rows shown.</summary>
        public RowsInfo RowsInfo { get; } = new RowsInfo();

        /// <summary>The column headers.</summary>
        public ColumnsInfo ColumnsInfo { get; } = new ColumnsInfo();

        /// <summary>The rectangles of the areas.</summary>
        public ViewRects ViewRects { get; } = new ViewRects();

        /// <summary>The width and height the border takes, both sides together.</summary>
        public Size BorderSize { get; internal set; }

        /// <summary>The height of a row without its preview.</summary>
        internal int RowHeight { get; set; }

        /// <summary>The width of one level of indent.</summary>
        internal int IndentWidth => 18;

        /// <summary>The row under a point, or null.</summary>
        public RowInfo GetRowInfoByPoint(Point p)
        {
            foreach (RowInfo row in RowsInfo)
            {
                if (row.Bounds.Contains(p))
                    return row;
            }
            return null;
        }

        /// <summary>Forgets the rows and columns laid out.</summary>
        internal void Clear()
        {
            RowsInfo.Clear();
            ColumnsInfo.Clear();
        }
    }
}
