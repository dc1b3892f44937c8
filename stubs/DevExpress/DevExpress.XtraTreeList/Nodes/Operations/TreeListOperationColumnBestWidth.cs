// Stands in for the DevExpress library: measures the widest cell of a tree list column.
using System;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Nodes.Operations
{
    /// <summary>Measures the cells of a column node by node and keeps the widest.</summary>
    public class TreeListOperationColumnBestWidth : TreeListOperation
    {
        /// <summary>Creates the measuring of a column.</summary>
        public TreeListOperationColumnBestWidth(TreeList treeList, TreeListColumn column)
        {
            TreeList = treeList ?? throw new ArgumentNullException(nameof(treeList));
            Column = column ?? throw new ArgumentNullException(nameof(column));
        }

        internal TreeList TreeList { get; }

        internal TreeListColumn Column { get; }

        /// <summary>The width of the widest cell measured so far, with the node's indent in the tree column.</summary>
        public int BestWidth { get; protected set; }

        /// <summary>Measures a node's cell.</summary>
        public override void Execute(TreeListNode node)
        {
            BestWidth = Math.Max(BestWidth, TreeList.CalcCellBestWidth(node, Column));
        }
    }
}
