// Stand-in for Syncfusion.Windows.Forms.Grid.GridCellTextEventArgs (Syncfusion.Grid.Windows): the
// grid asks for the text a cell shows for its value; a handler sets Text and Handled.

using System;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Data of GridModel.QueryCellFormattedText.
    /// </summary>
    public class GridCellTextEventArgs : EventArgs
    {
        internal GridCellTextEventArgs(GridStyleInfo style, object value, string text)
        {
            Style = style;
            Value = value;
            Text = text;
        }

        public GridStyleInfo Style { get; private set; }

        /// <summary>
        /// The cell's value.
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// The text shown; the value formatted with the style's format until a handler sets it.
        /// </summary>
        public string Text { get; set; }

        public bool Handled { get; set; }
    }
}
