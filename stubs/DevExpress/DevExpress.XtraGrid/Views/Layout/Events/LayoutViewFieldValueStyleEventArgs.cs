// Stands in for the DevExpress grid: data of the event that lets a handler change a field value's appearance.
using System;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Layout.Events
{
    /// <summary>A field value is about to be painted; a handler may change its appearance.</summary>
    public class LayoutViewFieldValueStyleEventArgs : EventArgs
    {
        /// <summary>Creates the data for a field of a card.</summary>
        public LayoutViewFieldValueStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance)
        {
            RowHandle = rowHandle;
            Column = column;
            Appearance = appearance;
        }

        /// <summary>The card's row handle.</summary>
        public int RowHandle { get; }

        /// <summary>The field's column.</summary>
        public GridColumn Column { get; }

        /// <summary>The appearance the value is painted with.</summary>
        public AppearanceObject Appearance { get; }
    }

    /// <summary>Handles a field value style request.</summary>
    public delegate void LayoutViewFieldValueStyleEventHandler(object sender, LayoutViewFieldValueStyleEventArgs e);
}
