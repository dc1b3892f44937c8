// Stands in for the DevExpress grid: data of the event that compares two rows of a custom-sorted column.
using System;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>Compares two rows of a column sorted with a custom sort; <see cref="Result"/> is the ascending order, and the view reverses it for descending.</summary>
    public class CustomColumnSortEventArgs : EventArgs
    {
        /// <summary>Creates the data for two data source rows.</summary>
        public CustomColumnSortEventArgs(GridColumn column, object value1, object value2, int listSourceRowIndex1, int listSourceRowIndex2, ColumnSortOrder sortOrder)
        {
            Column = column;
            Value1 = value1;
            Value2 = value2;
            ListSourceRowIndex1 = listSourceRowIndex1;
            ListSourceRowIndex2 = listSourceRowIndex2;
            SortOrder = sortOrder;
        }

        /// <summary>The column.</summary>
        public GridColumn Column { get; }

        /// <summary>The first row's value.</summary>
        public object Value1 { get; }

        /// <summary>The second row's value.</summary>
        public object Value2 { get; }

        /// <summary>The first row's data source row index.</summary>
        public int ListSourceRowIndex1 { get; }

        /// <summary>The second row's data source row index.</summary>
        public int ListSourceRowIndex2 { get; }

        /// <summary>The direction the column sorts in.</summary>
        public ColumnSortOrder SortOrder { get; }

        /// <summary>Less than 0, 0 or more than 0 as the first row goes before, with or after the second.</summary>
        public int Result { get; set; }

        /// <summary>Whether the handler set <see cref="Result"/>; otherwise the values are compared.</summary>
        public bool Handled { get; set; }
    }

    /// <summary>Handles a custom sort comparison.</summary>
    public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);
}
