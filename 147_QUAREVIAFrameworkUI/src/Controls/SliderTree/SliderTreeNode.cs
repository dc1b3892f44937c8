using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace QUAREVIA.Framework.UI.Controls.SliderTree
{
    /// <summary>
    /// A node of a <see cref="SliderTreeView"/>: an identified, named entry that may have a
    /// check box, may be grayed out (shown dimmed, or hidden unless the view shows grayed-out
    /// nodes) and may have child nodes.
    /// Changing <see cref="IsGrayedOut"/> does not repaint; callers refresh the view after a batch.
    /// </summary>
    public class SliderTreeNode
    {
        private readonly List<SliderTreeNode> _childNodes = new List<SliderTreeNode>();
        private readonly ReadOnlyCollection<SliderTreeNode> _readOnlyChildNodes;
        private bool _isExpanded;

        /// <param name="id">Identifier of the entry (a category id, for instance).</param>
        /// <param name="text">Displayed name.</param>
        /// <param name="isCheckBoxHidden">True for entries that cannot be checked (no check box).</param>
        public SliderTreeNode(object id, string text, bool isCheckBoxHidden)
        {
            ID = id;
            Text = text ?? string.Empty;
            IsCheckBoxHidden = isCheckBoxHidden;
            _readOnlyChildNodes = _childNodes.AsReadOnly();
        }

        public object ID { get; private set; }

        public string Text { get; private set; }

        /// <summary>Whether the node has no check box (and is never reported as checked).</summary>
        public bool IsCheckBoxHidden { get; private set; }

        /// <summary>Whether the node is dimmed; grayed-out nodes are hidden unless the view shows them.</summary>
        public bool IsGrayedOut { get; set; }

        /// <summary>Whether the node's check box is ticked.</summary>
        public bool Checked { get; internal set; }

        public SliderTreeNode Parent { get; private set; }

        public SliderTreeView TreeView { get; internal set; }

        public IList<SliderTreeNode> ChildNodes
        {
            get { return _readOnlyChildNodes; }
        }

        /// <summary>Whether any child is not grayed out.</summary>
        public bool HasNonGrayedOutChildNodes
        {
            get
            {
                foreach (SliderTreeNode child in _childNodes)
                {
                    if (!child.IsGrayedOut)
                        return true;
                }
                return false;
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
        }

        internal int Level
        {
            get { return Parent == null ? 0 : Parent.Level + 1; }
        }

        public void AddChildNode(SliderTreeNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (node.Parent != null || node.TreeView != null)
                throw new InvalidOperationException("The node already belongs to a tree.");
            node.Parent = this;
            node.setTreeView(TreeView);
            _childNodes.Add(node);
            if (TreeView != null)
                TreeView.OnNodesChanged();
        }

        public void Expand()
        {
            setExpanded(true);
        }

        public void Collapse()
        {
            setExpanded(false);
        }

        public void Toggle()
        {
            setExpanded(!_isExpanded);
        }

        private void setExpanded(bool expanded)
        {
            if (_isExpanded == expanded)
                return;
            _isExpanded = expanded;
            if (TreeView != null)
                TreeView.OnNodesChanged();
        }

        internal void setTreeView(SliderTreeView treeView)
        {
            TreeView = treeView;
            foreach (SliderTreeNode child in _childNodes)
                child.setTreeView(treeView);
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
