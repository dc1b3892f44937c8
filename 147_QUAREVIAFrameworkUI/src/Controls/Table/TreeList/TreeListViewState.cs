using System.Collections.Generic;
using DevExpress.XtraTreeList.Nodes;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.Table.TreeList
{
    /// <summary>
    /// Keeps a tree list's expanded nodes, focused node and column and, when asked, its scroll
    /// position across a reload of its nodes. Nodes are known by their key field
    /// (<see cref="DevExpress.XtraTreeList.TreeList.KeyFieldName"/>), so the state comes back on the
    /// new nodes that carry the same keys.
    /// </summary>
    public class TreeListViewState
    {
        private readonly DevExpress.XtraTreeList.TreeList _treeList;
        private readonly bool _toRestoreTopVisibleNode;
        private readonly Dictionary<object, bool> _expandedByKey = new Dictionary<object, bool>();
        private object _focusedKey;
        private DevExpress.XtraTreeList.Columns.TreeListColumn _focusedColumn;
        private int _topVisibleNodeIndex;
        private bool _isSaved;

        /// <summary>
        /// Creates the state of <paramref name="treeList"/>; with <paramref name="toRestoreTopVisibleNode"/>
        /// the first visible node is put back as well.
        /// </summary>
        public TreeListViewState(DevExpress.XtraTreeList.TreeList treeList, bool toRestoreTopVisibleNode)
        {
            _treeList = treeList.EnsureArgumentNotNull("treeList");
            _toRestoreTopVisibleNode = toRestoreTopVisibleNode;
        }

        /// <summary>Remembers which nodes are expanded, the focus and the scroll position.</summary>
        public void SaveState()
        {
            _expandedByKey.Clear();
            _treeList.NodesIterator.DoOperation(node =>
            {
                var key = getKey(node);
                if (key != null && node.HasChildren && !_expandedByKey.ContainsKey(key))
                {
                    _expandedByKey.Add(key, node.Expanded);
                }
            });
            _focusedKey = _treeList.FocusedNode == null ? null : getKey(_treeList.FocusedNode);
            _focusedColumn = _treeList.FocusedColumn;
            _topVisibleNodeIndex = _treeList.TopVisibleNodeIndex;
            _isSaved = true;
        }

        /// <summary>
        /// Expands or collapses again the nodes whose keys were saved, refocuses the saved node and
        /// column where they still exist, and scrolls back when asked to. Nodes that are new keep
        /// their own state. Does nothing before <see cref="SaveState"/>.
        /// </summary>
        public void RestoreState()
        {
            if (!_isSaved)
            {
                return;
            }
            _treeList.BeginUpdate();
            try
            {
                _treeList.NodesIterator.DoOperation(node =>
                {
                    var key = getKey(node);
                    bool expanded;
                    if (key != null && _expandedByKey.TryGetValue(key, out expanded))
                    {
                        node.Expanded = expanded;
                    }
                });
                if (_focusedKey != null)
                {
                    var node = _treeList.FindNodeByKeyID(_focusedKey);
                    if (node != null)
                    {
                        _treeList.SetFocusedNode(node);
                    }
                }
                if (_focusedColumn != null && _treeList.Columns.Contains(_focusedColumn))
                {
                    _treeList.FocusedColumn = _focusedColumn;
                }
            }
            finally
            {
                _treeList.EndUpdate();
            }
            if (_toRestoreTopVisibleNode)
            {
                _treeList.TopVisibleNodeIndex = _topVisibleNodeIndex;
            }
        }

        private object getKey(TreeListNode node)
        {
            return string.IsNullOrEmpty(_treeList.KeyFieldName) ? null : node.GetValue(_treeList.KeyFieldName);
        }
    }
}
