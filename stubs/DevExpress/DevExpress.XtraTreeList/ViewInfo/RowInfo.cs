// Stands in for the DevExpress library: the layout of one row of a tree list.
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.ViewInfo
{
    /// <summary>The layout of one row: its node, its parts and its cells in the order of the columns' visible indexes.</summary>
    public class RowInfo
    {
        /// <summary>The node shown.</summary>
        public TreeListNode Node { get; internal set; }

        /// <summary>The whole row, preview included.</summary>
        public Rectangle Bounds { get; internal set; }

        /// <summary>The cells, by the visible index of their column.</summary>
        public List<CellInfo> Cells { get; } = new List<CellInfo>();

        /// <summary>The row without its preview.</summary>
        internal Rectangle DataBounds { get; set; }

        /// <summary>The preview below the cells; empty when none shows.</summary>
        internal Rectangle PreviewBounds { get; set; }

        /// <summary>The row indicator.</summary>
        internal Rectangle IndicatorBounds { get; set; }

        /// <summary>The indent in the tree column, with the expand button, check box and state image.</summary>
        internal Rectangle IndentBounds { get; set; }

        /// <summary>The expand button; empty when the node has none.</summary>
        internal Rectangle ButtonBounds { get; set; }

        /// <summary>The check box; empty when check boxes are hidden.</summary>
        internal Rectangle CheckBounds { get; set; }

        /// <summary>The state image; empty when the tree list has no state images.</summary>
        internal Rectangle StateImageBounds { get; set; }

        /// <summary>The position of the row among the nodes shown.</summary>
        internal int VisibleIndex { get; set; }
    }
}
