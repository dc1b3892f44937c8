using System;

namespace QUAREVIA.Framework.UI.Controls.ColorPicker
{
    /// <summary>
    /// Raised before a colour picker opens from a control; the handler can choose its parts.
    /// </summary>
    public class ShowingColorPickerEventArgs : EventArgs
    {
        /// <summary>Creates the arguments with the parts the picker would show.</summary>
        public ShowingColorPickerEventArgs(ColorPickerItems colorPickerItems)
        {
            ColorPickerItems = colorPickerItems;
        }

        /// <summary>Gets or sets the parts the picker shows.</summary>
        public ColorPickerItems ColorPickerItems { get; set; }
    }
}
