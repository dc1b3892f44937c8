// Stands in for the DevExpress grid: data of an event about a row.
using System;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>Data of an event about a row.</summary>
    public class RowEventArgs : EventArgs
    {
        /// <summary>Creates the data for a row handle.</summary>
        public RowEventArgs(int rowHandle)
        {
            RowHandle = rowHandle;
        }

        /// <summary>The row handle.</summary>
        public int RowHandle { get; }
    }

    /// <summary>Handles an event about a row.</summary>
    public delegate void RowEventHandler(object sender, RowEventArgs e);
}
