// Stands in for the DevExpress grid: data of the event that lets a handler change the appearance of a row.
using System;
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>A row is about to be painted; a handler may change its appearance.</summary>
    public class RowStyleEventArgs : EventArgs
    {
        /// <summary>Creates the data for a row and the appearance it would be painted with.</summary>
        public RowStyleEventArgs(int rowHandle, AppearanceObject appearance)
        {
            RowHandle = rowHandle;
            Appearance = appearance;
        }

        /// <summary>The row handle.</summary>
        public int RowHandle { get; }

        /// <summary>The appearance the row is painted with.</summary>
        public AppearanceObject Appearance { get; }
    }

    /// <summary>Handles a row style request.</summary>
    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);
}
