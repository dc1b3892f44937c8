// Stands in for the DevExpress grid: data of the event that lets a handler draw a cell.
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>A cell is about to be drawn; a handler may draw it itself or change the text drawn.</summary>
    public class RowCellCustomDrawEventArgs : CustomDrawEventArgs
    {
        /// <summary>Creates the data for a cell.</summary>
        public RowCellCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, int rowHandle, GridColumn column, object cellValue, string displayText)
            : base(cache, bounds, appearance)
        {
            RowHandle = rowHandle;
            Column = column;
            CellValue = cellValue;
            DisplayText = displayText;
        }

        /// <summary>The row handle.</summary>
        public int RowHandle { get; }

        /// <summary>The column.</summary>
        public GridColumn Column { get; }

        /// <summary>The value.</summary>
        public object CellValue { get; }

        /// <summary>The text drawn; a handler may replace it.</summary>
        public string DisplayText { get; set; }
    }

    /// <summary>Handles a cell draw request.</summary>
    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);
}
