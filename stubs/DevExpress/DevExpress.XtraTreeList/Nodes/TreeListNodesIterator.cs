// Stands in for the DevExpress library: runs an operation over every node of a tree list.
using System;
using System.Collections.Generic;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>Runs an operation over every node of a tree list, parents before their children.</summary>
    public class TreeListNodesIterator
    {
        private readonly TreeList _treeList;

        internal TreeListNodesIterator(TreeList treeList)
        {
            _treeList = treeList;
        }

        /// <summary>Runs an operation over every node.</summary>
        public void DoOperation(TreeListOperation operation)
        {
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));
            visit(_treeList.Nodes, operation.Execute);
        }

        /// <summary>Runs an action over every node.</summary>
        public void DoOperation(Action<TreeListNode> operation)
        {
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));
            visit(_treeList.Nodes, operation);
        }

        private static void visit(TreeListNodes nodes, Action<TreeListNode> operation)
        {
            // A snapshot, so that an operation may change the nodes it visits.
            foreach (TreeListNode node in new List<TreeListNode>(nodes))
            {
                operation(node);
                visit(node.Nodes, operation);
            }
        }
    }
}
