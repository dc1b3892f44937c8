// Stands in for the DevExpress grid: data of the event that lets a handler change the appearance of a cell.
using System;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>A cell is about to be painted; a handler may change its appearance.</summary>
    public class RowCellStyleEventArgs : EventArgs
    {
        /// <summary>Creates the data for a cell and the appearance it would be painted with.</summary>
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance)
        {
            RowHandle = rowHandle;
            Column = column;
            Appearance = appearance;
        }

        /// <summary>The row handle.</summary>
        public int RowHandle { get; }

        /// <summary>The column.</summary>
        public GridColumn Column { get; }

        /// <summary>The appearance the cell is painted with.</summary>
        public AppearanceObject Appearance { get; }
    }

    /// <summary>Handles a cell style request.</summary>
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);
}
