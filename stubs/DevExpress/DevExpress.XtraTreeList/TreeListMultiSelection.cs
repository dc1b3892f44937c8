// Stands in for the DevExpress library: the selected nodes of a tree list.
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    /// <summary>The selected nodes of a tree list, in the order they were selected.</summary>
    public class TreeListMultiSelection : System.Collections.CollectionBase
    {
        private readonly TreeList _treeList;

        internal TreeListMultiSelection(TreeList treeList)
        {
            _treeList = treeList;
        }

        /// <summary>The selected node at an index.</summary>
        public TreeListNode this[int index] => (TreeListNode)InnerList[index];

        /// <summary>Whether a node is selected.</summary>
        public bool Contains(TreeListNode node)
        {
            return InnerList.Contains(node);
        }

        /// <summary>Selects a node besides the selected ones.</summary>
        internal void Add(TreeListNode node)
        {
            if (node == null || InnerList.Contains(node))
                return;
            InnerList.Add(node);
            _treeList.OnSelectionChanged();
        }

        /// <summary>Takes a node out of the selection.</summary>
        internal void Remove(TreeListNode node)
        {
            if (!InnerList.Contains(node))
                return;
            InnerList.Remove(node);
            _treeList.OnSelectionChanged();
        }

        /// <summary>Selects one node only, or none.</summary>
        internal void Set(TreeListNode node)
        {
            if (node == null ? InnerList.Count == 0 : InnerList.Count == 1 && InnerList[0] == node)
                return;
            InnerList.Clear();
            if (node != null)
                InnerList.Add(node);
            _treeList.OnSelectionChanged();
        }

        /// <summary>Selects several nodes.</summary>
        internal void SetRange(System.Collections.Generic.IEnumerable<TreeListNode> nodes)
        {
            InnerList.Clear();
            foreach (TreeListNode node in nodes)
                InnerList.Add(node);
            _treeList.OnSelectionChanged();
        }

        /// <summary>Takes out nodes that have left the tree.</summary>
        internal void RemoveDetached()
        {
            bool changed = false;
            for (int i = InnerList.Count - 1; i >= 0; i--)
            {
                if (!_treeList.Owns((TreeListNode)InnerList[i]))
                {
                    InnerList.RemoveAt(i);
                    changed = true;
                }
            }
            if (changed)
                _treeList.OnSelectionChanged();
        }
    }
}
