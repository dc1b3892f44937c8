// Stands in for the DevExpress library: the layout of one cell of a tree list.
using System.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.ViewInfo
{
    /// <summary>The layout of one cell: its column, its bounds and the laid out editor that draws it.</summary>
    public class CellInfo
    {
        /// <summary>The column.</summary>
        public TreeListColumn Column { get; internal set; }

        /// <summary>The cell's bounds, less the indent in the tree column.</summary>
        public Rectangle Bounds { get; internal set; }

        /// <summary>The editor layout that draws the cell.</summary>
        public BaseEditViewInfo EditorViewInfo { get; internal set; }

        /// <summary>The editor settings of the cell.</summary>
        internal RepositoryItem Item { get; set; }
    }
}
