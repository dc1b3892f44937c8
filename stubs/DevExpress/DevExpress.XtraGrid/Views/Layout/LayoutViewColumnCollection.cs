// Stands in for the DevExpress grid: the columns of a layout view.
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>The columns of a layout view.</summary>
    public class LayoutViewColumnCollection : GridColumnCollection
    {
        internal LayoutViewColumnCollection(ColumnView view)
            : base(view)
        {
        }

        /// <summary>The column at an index.</summary>
        public new LayoutViewColumn this[int index] => (LayoutViewColumn)base[index];

        /// <summary>The column bound to a field, or null.</summary>
        public new LayoutViewColumn this[string fieldName] => ColumnByFieldName(fieldName);

        /// <summary>The column bound to a field, or null.</summary>
        public new LayoutViewColumn ColumnByFieldName(string fieldName)
        {
            return (LayoutViewColumn)base.ColumnByFieldName(fieldName);
        }

        /// <summary>Adds a hidden column bound to a field.</summary>
        public new LayoutViewColumn AddField(string fieldName)
        {
            return (LayoutViewColumn)base.AddField(fieldName);
        }
    }
}
