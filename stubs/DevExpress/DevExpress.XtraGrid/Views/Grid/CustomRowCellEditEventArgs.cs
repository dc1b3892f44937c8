// Stands in for the DevExpress grid: data of the event that picks the editor of a cell.
using System;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>Asks for the editor settings that show or edit a cell; a handler may replace them.</summary>
    public class CustomRowCellEditEventArgs : EventArgs
    {
        /// <summary>Creates the data for a cell and its editor settings.</summary>
        public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem repositoryItem)
        {
            RowHandle = rowHandle;
            Column = column;
            RepositoryItem = repositoryItem;
        }

        /// <summary>The row handle.</summary>
        public int RowHandle { get; }

        /// <summary>The column.</summary>
        public GridColumn Column { get; }

        /// <summary>The editor settings; a handler may replace them.</summary>
        public RepositoryItem RepositoryItem { get; set; }
    }

    /// <summary>Handles an editor request.</summary>
    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);
}
