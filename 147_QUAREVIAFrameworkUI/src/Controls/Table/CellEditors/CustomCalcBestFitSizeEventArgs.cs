using System;
using System.Drawing;
using DevExpress.Utils;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors
{
    /// <summary>
    /// Asks for the size a cell needs to show its value whole. A handler may set <see cref="Size"/>
    /// and <see cref="IsHandled"/>; the table then fits the column to that size.
    /// </summary>
    public class CustomCalcBestFitSizeEventArgs : EventArgs
    {
        /// <summary>Creates the request for a cell of <paramref name="editValue"/>, with the size the editor measured.</summary>
        public CustomCalcBestFitSizeEventArgs(object editValue, AppearanceObject paintAppearance, Size size)
        {
            EditValue = editValue;
            PaintAppearance = paintAppearance;
            Size = size;
        }

        /// <summary>The value of the cell.</summary>
        public object EditValue { get; }

        /// <summary>The colours and font the cell is painted with.</summary>
        public AppearanceObject PaintAppearance { get; }

        /// <summary>The size the cell needs; the editor's own measure until a handler sets it.</summary>
        public Size Size { get; set; }

        /// <summary>Whether a handler has set <see cref="Size"/>.</summary>
        public bool IsHandled { get; set; }
    }
}
