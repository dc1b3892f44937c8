// Stands in for the DevExpress library: the rows of a tree list laid out.
using System.Collections.Generic;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.ViewInfo
{
    /// <summary>The rows laid out, top to bottom.</summary>
    public class RowsInfo : List<RowInfo>
    {
        /// <summary>The row of a node, or null when the node is not shown.</summary>
        public RowInfo this[TreeListNode node] => Find(r => r.Node == node);
    }
}
