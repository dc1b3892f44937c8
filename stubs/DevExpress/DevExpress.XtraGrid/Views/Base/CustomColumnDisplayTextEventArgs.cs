// Stands in for the DevExpress grid: data of the event that lets a handler replace the text of a cell.
using System;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>Asks for the display text of a cell.</summary>
    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        /// <summary>Creates the data for a cell, its value and its formatted text.</summary>
        public CustomColumnDisplayTextEventArgs(int rowHandle, GridColumn column, object value, string displayText)
        {
            RowHandle = rowHandle;
            Column = column;
            Value = value;
            DisplayText = displayText;
        }

        /// <summary>The row handle; invalid when the text is asked for sorting.</summary>
        public int RowHandle { get; }

        /// <summary>The column.</summary>
        public GridColumn Column { get; }

        /// <summary>The value.</summary>
        public object Value { get; }

        /// <summary>The text shown; a handler may replace it.</summary>
        public string DisplayText { get; set; }
    }

    /// <summary>Handles a display text request.</summary>
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);
}
