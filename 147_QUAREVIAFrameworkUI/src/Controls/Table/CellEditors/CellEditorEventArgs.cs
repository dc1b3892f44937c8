using System;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors
{
    /// <summary>The editor a table is opening in a cell, and the cell: its row and column.</summary>
    public class CellEditorEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for <paramref name="editor"/> opening in the cell of <paramref name="rowHandle"/> and <paramref name="column"/>.</summary>
        public CellEditorEventArgs(int rowHandle, GridColumn column, BaseEdit editor)
        {
            RowHandle = rowHandle;
            Column = column;
            Editor = editor;
        }

        /// <summary>The row handle of the cell.</summary>
        public int RowHandle { get; }

        /// <summary>The column of the cell.</summary>
        public GridColumn Column { get; }

        /// <summary>The editor being opened.</summary>
        public BaseEdit Editor { get; }
    }
}
