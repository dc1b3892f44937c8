using QUAREVIA.Framework.UI.Controls.Types;

namespace QUAREVIA.Framework.UI.Controls.Button
{
    /// <summary>
    /// A flat button that reads like text: a plain face that shows its colours only while the
    /// mouse is over it or presses it.
    /// </summary>
    public class TextualButton : Button
    {
        /// <summary>
        /// Creates a flat button.
        /// </summary>
        public TextualButton()
        {
            Appearance = AppearanceStyle.Flat;
        }
    }
}
