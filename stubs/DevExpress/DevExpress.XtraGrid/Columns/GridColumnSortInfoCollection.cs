// Stands in for the DevExpress grid: the sorting of a view, column by column.
using System.Collections.ObjectModel;
using DevExpress.Data;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>The sorting of a view: the first column sorts, the next ones break ties. A column appears once.</summary>
    public class GridColumnSortInfoCollection : Collection<GridColumnSortInfo>
    {
        private readonly ColumnView _view;

        internal GridColumnSortInfoCollection(ColumnView view)
        {
            _view = view;
        }

        /// <summary>Replaces the sorting.</summary>
        public void AddRange(GridColumnSortInfo[] sortInfos)
        {
            _view.BeginDataUpdate();
            try
            {
                Items.Clear();
                foreach (GridColumnSortInfo info in sortInfos)
                    Add(info);
            }
            finally
            {
                _view.EndDataUpdate();
            }
        }

        /// <summary>The sorting of a column, or null.</summary>
        internal GridColumnSortInfo this[GridColumn column]
        {
            get
            {
                foreach (GridColumnSortInfo info in this)
                {
                    if (info.Column == column)
                        return info;
                }
                return null;
            }
        }

        /// <inheritdoc />
        protected override void InsertItem(int index, GridColumnSortInfo item)
        {
            if (item == null || item.Column == null || item.SortOrder == ColumnSortOrder.None)
                return;
            GridColumnSortInfo existing = this[item.Column];
            if (existing != null)
            {
                int existingIndex = IndexOf(existing);
                Items.RemoveAt(existingIndex);
                if (existingIndex < index)
                    index--;
            }
            base.InsertItem(System.Math.Min(index, Count), item);
            _view.OnSortingChanged();
        }

        /// <inheritdoc />
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            _view.OnSortingChanged();
        }

        /// <inheritdoc />
        protected override void ClearItems()
        {
            base.ClearItems();
            _view.OnSortingChanged();
        }
    }
}
