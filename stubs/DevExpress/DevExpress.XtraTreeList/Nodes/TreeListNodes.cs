// Stands in for the DevExpress library: the child nodes of a node or of a tree list.
using System.Collections.ObjectModel;

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>The child nodes of a node, or the root nodes of a tree list.</summary>
    public class TreeListNodes : Collection<TreeListNode>
    {
        private readonly TreeList _treeList;
        private readonly TreeListNode _parentNode;

        internal TreeListNodes(TreeList treeList, TreeListNode parentNode)
        {
            _treeList = treeList;
            _parentNode = parentNode;
        }

        /// <summary>Adds a node taken out of any other collection first.</summary>
        protected override void InsertItem(int index, TreeListNode item)
        {
            int oldIndex;
            TreeListNodes owner = detachFromOldParent(item, out oldIndex);
            if (owner == this && oldIndex < index)
                index--;
            item.ParentNode = _parentNode;
            item.Owner = this;
            setTreeList(item, _treeList);
            base.InsertItem(index, item);
            _treeList?.OnNodesChanged();
        }

        /// <summary>Takes a node and its children out of the tree.</summary>
        protected override void RemoveItem(int index)
        {
            TreeListNode node = this[index];
            base.RemoveItem(index);
            node.ParentNode = null;
            node.Owner = null;
            _treeList?.OnNodeRemoved(node);
        }

        /// <summary>Replaces a node.</summary>
        protected override void SetItem(int index, TreeListNode item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        /// <summary>Takes every node out of the tree.</summary>
        protected override void ClearItems()
        {
            var removed = new TreeListNode[Count];
            CopyTo(removed, 0);
            base.ClearItems();
            foreach (TreeListNode node in removed)
            {
                node.ParentNode = null;
                node.Owner = null;
            }
            if (_treeList != null && removed.Length > 0)
                _treeList.OnNodesCleared(removed);
        }

        /// <summary>Moves a node to another place in the same collection.</summary>
        internal void Move(TreeListNode node, int index)
        {
            int oldIndex = IndexOf(node);
            if (oldIndex < 0)
                return;
            Items.RemoveAt(oldIndex);
            index = System.Math.Max(0, System.Math.Min(index, Count));
            Items.Insert(index, node);
            _treeList?.OnNodesChanged();
        }

        private static TreeListNodes detachFromOldParent(TreeListNode item, out int oldIndex)
        {
            oldIndex = -1;
            TreeListNodes owner = item.Owner;
            if (owner == null)
                return null;
            oldIndex = owner.IndexOf(item);
            if (oldIndex >= 0)
                owner.Items.RemoveAt(oldIndex);
            item.ParentNode = null;
            item.Owner = null;
            return owner;
        }

        private static void setTreeList(TreeListNode node, TreeList treeList)
        {
            node.TreeList = treeList;
            foreach (TreeListNode child in node.Nodes)
                setTreeList(child, treeList);
        }
    }
}
