// Stands in for the DevExpress library: the nodes of a tree list and the operations run over them.
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>A node of a tree list.</summary>
    public class TreeListNode
    {
        public TreeListNodes Nodes { get; } = new TreeListNodes();
        public TreeListNode ParentNode { get; internal set; }
        public TreeList TreeList { get; internal set; }
        public bool Expanded { get; set; }
        public bool HasChildren { get; set; }
        public bool Visible { get; set; } = true;
        public CheckState CheckState { get; set; }
        public bool Checked => CheckState == CheckState.Checked;
        public int StateImageIndex { get; set; } = -1;

        /// <summary>The next node shown, or null.</summary>
        public TreeListNode NextVisibleNode => throw new NotImplementedException();

        /// <summary>The previous node shown, or null.</summary>
        public TreeListNode PrevVisibleNode => throw new NotImplementedException();

        /// <summary>The value of a column (a column or a field name).</summary>
        public object GetValue(object column)
        {
            throw new NotImplementedException();
        }

        /// <summary>Sets the value of a column (a column or a field name).</summary>
        public void SetValue(object column, object value)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>The child nodes of a node or of the tree list.</summary>
    public class TreeListNodes : Collection<TreeListNode>
    {
    }

    /// <summary>Runs an operation over every node.</summary>
    public class TreeListNodesIterator
    {
        /// <summary>Runs an operation over every node.</summary>
        public void DoOperation(Operations.TreeListOperation operation)
        {
            throw new NotImplementedException();
        }

        /// <summary>Runs an action over every node.</summary>
        public void DoOperation(Action<TreeListNode> operation)
        {
            throw new NotImplementedException();
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes.Operations
{
    /// <summary>An operation run over nodes.</summary>
    public abstract class TreeListOperation
    {
        /// <summary>Runs the operation on a node.</summary>
        public abstract void Execute(TreeListNode node);
    }

    /// <summary>Measures the widest cell of a column.</summary>
    public class TreeListOperationColumnBestWidth : TreeListOperation
    {
        /// <summary>Creates the measuring of a column.</summary>
        public TreeListOperationColumnBestWidth(TreeList treeList, TreeListColumn column)
        {
            TreeList = treeList;
            Column = column;
        }

        internal TreeList TreeList { get; }

        internal TreeListColumn Column { get; }

        /// <summary>The widest cell measured so far.</summary>
        public int BestWidth { get; protected set; }

        /// <summary>Measures a node's cell.</summary>
        public override void Execute(TreeListNode node)
        {
            throw new NotImplementedException();
        }
    }
}
