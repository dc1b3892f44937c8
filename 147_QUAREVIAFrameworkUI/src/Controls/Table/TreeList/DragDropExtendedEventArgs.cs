using System;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace QUAREVIA.Framework.UI.Controls.Table.TreeList
{
    /// <summary>
    /// A drag over a <see cref="TreeListTable"/> or a drop on it: the drag data and effect, the node
    /// under the mouse and where, relative to that node, the dragged nodes would go.
    /// </summary>
    public class DragDropExtendedEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for <paramref name="dragEventArgs"/> over <paramref name="overNode"/>.</summary>
        public DragDropExtendedEventArgs(DragEventArgs dragEventArgs, TreeListNode overNode, DragInsertDirection dragInsertDirection)
        {
            DragEventArgs = dragEventArgs;
            OverNode = overNode;
            DragInsertDirection = dragInsertDirection;
        }

        /// <summary>The drag data and the effect; a handler sets the effect.</summary>
        public DragEventArgs DragEventArgs { get; }

        /// <summary>The node under the mouse, or null.</summary>
        public TreeListNode OverNode { get; }

        /// <summary>Whether the dragged nodes go before, after or into <see cref="OverNode"/>; None without a node.</summary>
        public DragInsertDirection DragInsertDirection { get; }
    }
}
