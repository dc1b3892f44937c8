using QUAREVIA.Framework.UI.Controls.Button;
using System.Windows.Forms;
using System.Drawing;

namespace QUAREVIA.Messaging.UI.Widgets
{
    /// <summary>
    /// This class extends TextualButton so that the border color can be customized when the Mouse is over the button.
    /// The border colors can be customized by setting the appropriate property in the Visual Studio designer.
    /// </summary>
    internal class BorderedButton : TextualButton
    {
        /// <summary>
        /// Default border color while the mouse is over or pressing the button, changeable in the
        /// designer.
        /// </summary>
        private Color _mouseOverOrPressedBorderColor = Color.FromArgb(84, 84, 84);

        public BorderedButton()
        {
            // Flat style lets the border color be set instead of the visual style drawing it.
            FlatStyle = FlatStyle.Flat;
        }

        /// <summary>
        /// set and get the border color when the mouse is over the button
        /// </summary>
        public Color MouseOverOrPressedBorderColor
        {
            get { return _mouseOverOrPressedBorderColor; }
            set { _mouseOverOrPressedBorderColor = value; }
        }
    }
}
