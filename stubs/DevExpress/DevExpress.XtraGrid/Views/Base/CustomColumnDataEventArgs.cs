// Stands in for the DevExpress grid: data of the event that gets or sets the value of an unbound cell.
using System;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>Asks for the value of an unbound cell, or hands over a value written to it.</summary>
    public class CustomColumnDataEventArgs : EventArgs
    {
        /// <summary>Creates the data for a cell of a data source row.</summary>
        public CustomColumnDataEventArgs(GridColumn column, int listSourceRowIndex, object value, bool isGetData)
        {
            Column = column;
            ListSourceRowIndex = listSourceRowIndex;
            Value = value;
            IsGetData = isGetData;
        }

        /// <summary>The column.</summary>
        public GridColumn Column { get; }

        /// <summary>The data source row index.</summary>
        public int ListSourceRowIndex { get; }

        /// <summary>Whether the value is asked for; otherwise it is handed over.</summary>
        public bool IsGetData { get; }

        /// <summary>Whether a value is handed over.</summary>
        public bool IsSetData => !IsGetData;

        /// <summary>The value: a handler sets it when asked, and reads it when handed over.</summary>
        public object Value { get; set; }
    }

    /// <summary>Handles an unbound value request.</summary>
    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);
}
