// Stands in for the DevExpress grid: the columns of a view.
using System.Collections.ObjectModel;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>The columns of a view; a column joins the view when it is added and leaves it when removed.</summary>
    public class GridColumnCollection : Collection<GridColumn>
    {
        internal GridColumnCollection(ColumnView view)
        {
            View = view;
        }

        /// <summary>The view of the columns.</summary>
        internal ColumnView View { get; }

        /// <summary>The column bound to a field, or null.</summary>
        public GridColumn this[string fieldName] => ColumnByFieldName(fieldName);

        /// <summary>Adds a hidden column of the view's kind bound to a field.</summary>
        public GridColumn AddField(string fieldName)
        {
            GridColumn column = View.CreateColumn();
            column.FieldName = fieldName;
            column.Name = "col" + fieldName;
            Add(column);
            return column;
        }

        /// <summary>Adds several columns.</summary>
        public void AddRange(GridColumn[] columns)
        {
            View.BeginUpdate();
            try
            {
                foreach (GridColumn column in columns)
                    Add(column);
            }
            finally
            {
                View.EndUpdate();
            }
        }

        /// <summary>The column bound to a field, or null.</summary>
        public GridColumn ColumnByFieldName(string fieldName)
        {
            foreach (GridColumn column in this)
            {
                if (column.FieldName == fieldName)
                    return column;
            }
            return null;
        }

        /// <inheritdoc />
        protected override void InsertItem(int index, GridColumn item)
        {
            if (item == null || Contains(item))
                return;
            item.ColumnView?.Columns.Remove(item);
            base.InsertItem(index, item);
            renumber();
            View.OnColumnAdded(item);
        }

        /// <inheritdoc />
        protected override void RemoveItem(int index)
        {
            GridColumn column = this[index];
            base.RemoveItem(index);
            renumber();
            View.OnColumnRemoved(column);
            column.ColumnHandle = -1;
        }

        /// <inheritdoc />
        protected override void ClearItems()
        {
            var columns = new GridColumn[Count];
            CopyTo(columns, 0);
            base.ClearItems();
            foreach (GridColumn column in columns)
            {
                View.OnColumnRemoved(column);
                column.ColumnHandle = -1;
            }
        }

        /// <inheritdoc />
        protected override void SetItem(int index, GridColumn item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        private void renumber()
        {
            Renumber();
        }

        /// <summary>Gives each column its handle: the index of its field in the view's data source, else a number after the fields.</summary>
        internal void Renumber()
        {
            for (int i = 0; i < Count; i++)
                this[i].ColumnHandle = View.CalcColumnHandle(this[i], i);
        }
    }
}
