using System;

namespace QUAREVIA.Framework.UI.Controls.SliderTree
{
    /// <summary>Data of <see cref="SliderTreeView.NodeCheckStateChanged"/>: the node the user (un)checked.</summary>
    public class NodeCheckEventArgs : EventArgs
    {
        public NodeCheckEventArgs(SliderTreeNode node)
        {
            Node = node;
        }

        /// <summary>The node whose check box the user toggled.</summary>
        public SliderTreeNode Node { get; private set; }

        /// <summary>The node's new check state.</summary>
        public bool Checked
        {
            get { return Node != null && Node.Checked; }
        }
    }
}
