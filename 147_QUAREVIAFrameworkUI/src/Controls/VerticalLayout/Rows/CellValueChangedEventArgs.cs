using System;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>Data of <see cref="Row.CellValueChanged"/>: which cell changed and its new value.</summary>
    public sealed class CellValueChangedEventArgs : EventArgs
    {
        internal CellValueChangedEventArgs(int columnIndex, object cellValue)
        {
            ColumnIndex = columnIndex;
            CellValue = cellValue;
        }

        /// <summary>Index of the (first) column of the changed cell.</summary>
        public int ColumnIndex { get; }

        /// <summary>The new value of the cell.</summary>
        public object CellValue { get; }
    }
}
