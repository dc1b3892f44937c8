// Stand-in for Syncfusion.Windows.Forms.Grid.GridRowColSizeEventArgs (Syncfusion.Grid.Windows): the
// grid asks for the width of a column; a handler sets Size and Handled.

using System;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Data of GridModel.QueryColWidth.
    /// </summary>
    public class GridRowColSizeEventArgs : EventArgs
    {
        internal GridRowColSizeEventArgs(int index, int size)
        {
            Index = index;
            Size = size;
        }

        /// <summary>
        /// The grid column.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// The width in pixels; the grid's default width until a handler sets it.
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// Whether Size holds the handler's answer; the default width is used otherwise.
        /// </summary>
        public bool Handled { get; set; }
    }
}
