// Stands in for the DevExpress grid: data of the event that decides whether a data source row is shown.
using System;

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>Asks whether a row of the data source is shown; the answer counts when <see cref="Handled"/> is set.</summary>
    public class RowFilterEventArgs : EventArgs
    {
        /// <summary>Creates the data for a data source row.</summary>
        public RowFilterEventArgs(int listSourceRow)
        {
            ListSourceRow = listSourceRow;
        }

        /// <summary>The data source row index.</summary>
        public int ListSourceRow { get; }

        /// <summary>Whether the row is shown.</summary>
        public bool Visible { get; set; } = true;

        /// <summary>Whether the handler decided.</summary>
        public bool Handled { get; set; }
    }

    /// <summary>Handles a row filter request.</summary>
    public delegate void RowFilterEventHandler(object sender, RowFilterEventArgs e);
}
