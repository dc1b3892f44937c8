using System;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>
    /// Data of <see cref="Row.CellMouseWheel"/>. A handler that uses the wheel (e.g. to step a
    /// number) sets <see cref="Handled"/>, and the grid then does not scroll.
    /// </summary>
    public sealed class CellMouseWheelEventArgs : EventArgs
    {
        internal CellMouseWheelEventArgs(int columnIndex, int delta)
        {
            ColumnIndex = columnIndex;
            Delta = delta;
        }

        /// <summary>Index of the (first) column of the cell under the mouse or with the focus.</summary>
        public int ColumnIndex { get; }

        /// <summary>Wheel movement, in multiples of <see cref="System.Windows.Forms.SystemInformation.MouseWheelScrollDelta"/>.</summary>
        public int Delta { get; }

        /// <summary>Set by a handler that used the wheel movement.</summary>
        public bool Handled { get; set; }
    }
}
