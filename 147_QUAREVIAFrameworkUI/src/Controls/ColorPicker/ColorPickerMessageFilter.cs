using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.ColorPicker
{
    /// <summary>
    /// While a colour picker is open, closes it on a mouse click outside of it and, when the
    /// picker asks for it, swallows that click.
    /// </summary>
    internal sealed class ColorPickerMessageFilter : IMessageFilter
    {
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_MBUTTONDOWN = 0x0207;
        private const int WM_NCLBUTTONDOWN = 0x00A1;

        private readonly ColorPicker _picker;
        private readonly Form _popup;

        internal ColorPickerMessageFilter(ColorPicker picker, Form popup)
        {
            _picker = picker;
            _popup = popup;
        }

        /// <summary>
        /// Closes the picker on a click outside of it.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg != WM_LBUTTONDOWN && m.Msg != WM_RBUTTONDOWN && m.Msg != WM_MBUTTONDOWN && m.Msg != WM_NCLBUTTONDOWN)
            {
                return false;
            }
            if (_picker.IsChoosingCustomColor || !_picker.IsShown)
            {
                return false;
            }
            if (_popup.Bounds.Contains(Control.MousePosition))
            {
                return false;
            }

            _picker.Close();
            return _picker.ToFilterMouseMessageOnCancelingPopup;
        }
    }
}
