// Stands in for the DevExpress grid: the columns of a banded grid view.
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    /// <summary>The columns of a banded view.</summary>
    public class BandedGridColumnCollection : GridColumnCollection
    {
        internal BandedGridColumnCollection(ColumnView view)
            : base(view)
        {
        }

        /// <summary>The column at an index.</summary>
        public new BandedGridColumn this[int index] => (BandedGridColumn)base[index];

        /// <summary>The column bound to a field, or null.</summary>
        public new BandedGridColumn this[string fieldName] => ColumnByFieldName(fieldName);

        /// <summary>The column bound to a field, or null.</summary>
        public new BandedGridColumn ColumnByFieldName(string fieldName)
        {
            return (BandedGridColumn)base.ColumnByFieldName(fieldName);
        }

        /// <summary>Adds a new hidden column.</summary>
        public BandedGridColumn Add()
        {
            var column = new BandedGridColumn();
            Add(column);
            return column;
        }

        /// <summary>Inserts a new hidden column at an index.</summary>
        public BandedGridColumn Insert(int index)
        {
            var column = new BandedGridColumn();
            Insert(System.Math.Max(0, System.Math.Min(index, Count)), column);
            return column;
        }

        /// <summary>Adds several columns.</summary>
        public void AddRange(BandedGridColumn[] columns)
        {
            base.AddRange(columns);
        }
    }
}
