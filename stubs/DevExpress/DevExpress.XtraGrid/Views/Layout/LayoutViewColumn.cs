// Stands in for the DevExpress grid: a column of a layout view, shown as a field of each card.
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>A column of a layout view: it shows as a field of each card.</summary>
    public class LayoutViewColumn : GridColumn
    {
        /// <summary>Creates a hidden column.</summary>
        public LayoutViewColumn()
        {
            LayoutViewField = new LayoutViewField(this);
        }

        /// <summary>The column's place in the card layout.</summary>
        public LayoutViewField LayoutViewField { get; }
    }
}
