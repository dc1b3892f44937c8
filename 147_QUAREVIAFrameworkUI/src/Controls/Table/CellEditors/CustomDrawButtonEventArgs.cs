using System;
using System.Drawing;
using DevExpress.XtraEditors.Drawing;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors
{
    /// <summary>
    /// Lets a handler change how one button of an in-table button editor is drawn: the button face
    /// (<see cref="ToDrawButton"/>) has priority over a plain background fill
    /// (<see cref="ToFillBackground"/>), and an <see cref="Icon"/> is drawn on top in either case.
    /// </summary>
    public class CustomDrawButtonEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for the button <paramref name="editorButtonObjectInfoArgs"/> of a cell holding <paramref name="cellValue"/>.</summary>
        public CustomDrawButtonEventArgs(object cellValue, EditorButtonObjectInfoArgs editorButtonObjectInfoArgs)
        {
            CellValue = cellValue;
            EditorButtonObjectInfoArgs = editorButtonObjectInfoArgs;
        }

        /// <summary>The value of the cell the button is drawn in.</summary>
        public object CellValue { get; }

        /// <summary>The button being drawn: its bounds, state and appearances.</summary>
        public EditorButtonObjectInfoArgs EditorButtonObjectInfoArgs { get; }

        /// <summary>Whether the button face is drawn (true by default).</summary>
        public bool ToDrawButton { get; set; } = true;

        /// <summary>Whether, with no face drawn, the button's area is filled.</summary>
        public bool ToFillBackground { get; set; }

        /// <summary>The fill colour; empty takes the back colour of the button's appearance.</summary>
        public Color FillBackgroundColor { get; set; }

        /// <summary>An image drawn centred on the button, or null.</summary>
        public Image Icon { get; set; }
    }
}
