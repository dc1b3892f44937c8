// Stands in for the DevExpress library: the columns of a tree list.
using System.Collections.ObjectModel;

namespace DevExpress.XtraTreeList.Columns
{
    /// <summary>The columns of a tree list, in the order of their absolute indexes.</summary>
    public class TreeListColumnCollection : Collection<TreeListColumn>
    {
        private readonly TreeList _treeList;

        internal TreeListColumnCollection(TreeList treeList)
        {
            _treeList = treeList;
        }

        /// <summary>Adds a hidden column.</summary>
        public TreeListColumn Add()
        {
            var column = new TreeListColumn();
            Add(column);
            return column;
        }

        /// <summary>Adds a hidden column bound to a field.</summary>
        public TreeListColumn AddField(string fieldName)
        {
            var column = new TreeListColumn { FieldName = fieldName };
            Add(column);
            return column;
        }

        /// <summary>Adds several columns.</summary>
        public void AddRange(TreeListColumn[] columns)
        {
            foreach (TreeListColumn column in columns)
                Add(column);
        }

        /// <summary>The first column bound to a field, or null.</summary>
        public TreeListColumn ColumnByFieldName(string fieldName)
        {
            foreach (TreeListColumn column in this)
            {
                if (column.FieldName == fieldName)
                    return column;
            }
            return null;
        }

        /// <summary>Adds a column; one that belongs to another tree list leaves it.</summary>
        protected override void InsertItem(int index, TreeListColumn item)
        {
            if (item.TreeList != null && item.TreeList != _treeList)
                item.TreeList.Columns.Remove(item);
            int pendingVisibleIndex = item.PendingVisibleIndex;
            base.InsertItem(index, item);
            item.TreeList = _treeList;
            _treeList.OnColumnAdded(item, pendingVisibleIndex);
        }

        /// <summary>Takes a column out.</summary>
        protected override void RemoveItem(int index)
        {
            TreeListColumn column = this[index];
            _treeList.OnColumnRemoving(column);
            base.RemoveItem(index);
            column.TreeList = null;
            _treeList.LayoutChanged();
        }

        /// <summary>Replaces a column.</summary>
        protected override void SetItem(int index, TreeListColumn item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        /// <summary>Takes every column out.</summary>
        protected override void ClearItems()
        {
            while (Count > 0)
                RemoveItem(Count - 1);
        }
    }
}
