// Stands in for the DevExpress library: a node of a tree list.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>
    /// A node of a tree list: its cell values (or the data record it was made from), its child
    /// nodes, and its expanded, visible and check states.
    /// </summary>
    public class TreeListNode
    {
        private readonly Dictionary<TreeListColumn, object> _values = new Dictionary<TreeListColumn, object>();
        private bool _expanded;
        private bool _hasChildren;
        private bool _visible = true;
        private CheckState _checkState;
        private int _stateImageIndex = -1;

        internal TreeListNode(TreeList treeList)
        {
            TreeList = treeList;
            Nodes = new TreeListNodes(treeList, this);
        }

        /// <summary>The child nodes.</summary>
        public TreeListNodes Nodes { get; }

        /// <summary>The parent node, or null for a root node.</summary>
        public TreeListNode ParentNode { get; internal set; }

        /// <summary>The tree list of the node.</summary>
        public TreeList TreeList { get; internal set; }

        /// <summary>The collection that holds the node, or null when it is in none.</summary>
        internal TreeListNodes Owner { get; set; }

        /// <summary>The data record the node was made from, when the tree list is bound to a data source.</summary>
        internal object DataRecord { get; set; }

        /// <summary>The depth of the node: 0 for a root node.</summary>
        internal int Level => ParentNode == null ? 0 : ParentNode.Level + 1;

        /// <summary>Whether the child nodes show. Expanding asks the tree list first and is refused for a node without children.</summary>
        public bool Expanded
        {
            get => _expanded;
            set
            {
                if (TreeList == null)
                    _expanded = value;
                else
                    TreeList.ChangeExpanded(this, value);
            }
        }

        /// <summary>Sets the expanded state once the tree list allowed the change.</summary>
        internal void SetExpanded(bool expanded)
        {
            _expanded = expanded;
        }

        /// <summary>Whether the node has child nodes, or shows an expand button for children loaded on expanding.</summary>
        public bool HasChildren
        {
            get => _hasChildren || Nodes.Count > 0;
            set
            {
                if (_hasChildren == value)
                    return;
                _hasChildren = value;
                TreeList?.LayoutChanged();
            }
        }

        /// <summary>Whether the node shows.</summary>
        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible == value)
                    return;
                _visible = value;
                TreeList?.OnNodesChanged();
            }
        }

        /// <summary>The state of the node's check box.</summary>
        public CheckState CheckState
        {
            get => _checkState;
            set
            {
                if (_checkState == value)
                    return;
                _checkState = value;
                TreeList?.InvalidateNode(this);
            }
        }

        /// <summary>Whether the node's check box is checked.</summary>
        public bool Checked => _checkState == CheckState.Checked;

        /// <summary>The index of the node's image in the tree list's state image list; -1 for none.</summary>
        public int StateImageIndex
        {
            get => _stateImageIndex;
            set
            {
                if (_stateImageIndex == value)
                    return;
                _stateImageIndex = value;
                TreeList?.InvalidateNode(this);
            }
        }

        /// <summary>The next node shown, or null.</summary>
        public TreeListNode NextVisibleNode => neighbour(1);

        /// <summary>The previous node shown, or null.</summary>
        public TreeListNode PrevVisibleNode => neighbour(-1);

        /// <summary>The value of a cell: <paramref name="column"/> is a column, a field name or a column index.</summary>
        public object GetValue(object column)
        {
            TreeListColumn treeListColumn = findColumn(column);
            if (treeListColumn != null)
                return GetCellValue(treeListColumn);
            string fieldName = column as string;
            return fieldName != null ? readRecord(fieldName) : null;
        }

        /// <summary>Sets the value of a cell: <paramref name="column"/> is a column, a field name or a column index.</summary>
        public void SetValue(object column, object value)
        {
            TreeListColumn treeListColumn = findColumn(column);
            if (treeListColumn != null)
            {
                SetCellValue(treeListColumn, value);
            }
            else if (column is string fieldName && DataRecord != null)
            {
                writeRecord(fieldName, value);
            }
        }

        /// <summary>The value of a column's cell: the record's field when bound, else the value stored for the column.</summary>
        internal object GetCellValue(TreeListColumn column)
        {
            if (DataRecord != null && !string.IsNullOrEmpty(column.FieldName))
                return readRecord(column.FieldName);
            object value;
            return _values.TryGetValue(column, out value) ? value : null;
        }

        /// <summary>Sets the value of a column's cell and repaints it.</summary>
        internal void SetCellValue(TreeListColumn column, object value)
        {
            if (DataRecord != null && !string.IsNullOrEmpty(column.FieldName))
                writeRecord(column.FieldName, value);
            else
                _values[column] = value;
            TreeList?.InvalidateCell(this, column);
        }

        /// <summary>Forgets the value of a column taken out of the tree list.</summary>
        internal void RemoveColumnValue(TreeListColumn column)
        {
            _values.Remove(column);
            foreach (TreeListNode child in Nodes)
                child.RemoveColumnValue(column);
        }

        private TreeListColumn findColumn(object column)
        {
            TreeListColumn treeListColumn = column as TreeListColumn;
            if (treeListColumn != null || TreeList == null)
                return treeListColumn;
            if (column is string fieldName)
            {
                // A bound node reads a field the data record has even when no column shows it.
                if (DataRecord != null && findProperty(fieldName) != null)
                    return null;
                return TreeList.Columns.ColumnByFieldName(fieldName);
            }
            if (column is int index && index >= 0 && index < TreeList.Columns.Count)
                return TreeList.Columns[index];
            return null;
        }

        private PropertyDescriptor findProperty(string fieldName)
        {
            return DataRecord == null ? null : TypeDescriptor.GetProperties(DataRecord).Find(fieldName, false);
        }

        private object readRecord(string fieldName)
        {
            PropertyDescriptor property = findProperty(fieldName);
            return property?.GetValue(DataRecord);
        }

        private void writeRecord(string fieldName, object value)
        {
            PropertyDescriptor property = findProperty(fieldName);
            if (property != null && !property.IsReadOnly)
                property.SetValue(DataRecord, value);
        }

        private TreeListNode neighbour(int step)
        {
            if (TreeList == null)
                return null;
            IList<TreeListNode> shown = TreeList.GetVisibleNodes();
            int index = shown.IndexOf(this) + step;
            if (index - step < 0 || index < 0 || index >= shown.Count)
                return null;
            return shown[index];
        }
    }
}
