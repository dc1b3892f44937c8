// Stands in for the DevExpress library: what lies under a point of a tree list.
using System.Drawing;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    /// <summary>What lies under a point of a tree list: the part, node and column, and the part's bounds.</summary>
    public class TreeListHitInfo
    {
        internal TreeListHitInfo(Point point)
        {
            MousePoint = point;
        }

        /// <summary>The part hit.</summary>
        public HitInfoType HitInfoType { get; internal set; }

        /// <summary>The node hit, or null.</summary>
        public TreeListNode Node { get; internal set; }

        /// <summary>The column hit, or null.</summary>
        public TreeListColumn Column { get; internal set; }

        /// <summary>The point tested.</summary>
        public Point MousePoint { get; }

        /// <summary>The bounds of the part hit.</summary>
        public Rectangle Bounds { get; internal set; }
    }
}
