using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.Menu
{
    /// <summary>
    /// The caption at the top of a context menu (e.g. the name of the clicked item): bold text
    /// that cannot be clicked.
    /// </summary>
    public class ContextMenuStripCaption : ToolStripMenuItem
    {
        /// <summary>
        /// Creates the caption.
        /// </summary>
        public ContextMenuStripCaption()
        {
            TextAlign = ContentAlignment.MiddleLeft;
        }

        /// <summary>
        /// Draws the text in bold.
        /// </summary>
        public override Font Font
        {
            get
            {
                Font font = base.Font;
                return font.Bold ? font : new Font(font, FontStyle.Bold);
            }
            set { base.Font = value; }
        }

        /// <summary>
        /// The caption cannot be selected with the mouse.
        /// </summary>
        public override bool CanSelect
        {
            get { return false; }
        }

        /// <summary>
        /// A click on the caption does nothing.
        /// </summary>
        protected override void OnClick(System.EventArgs e)
        {
        }
    }
}
