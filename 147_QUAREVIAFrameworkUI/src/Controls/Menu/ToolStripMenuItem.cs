using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.Menu
{
    /// <summary>
    /// A menu item of the framework menus, with an extra margin around its text
    /// (<see cref="TextMargin"/>) that the framework menu renderer honours.
    /// </summary>
    public class ToolStripMenuItem : System.Windows.Forms.ToolStripMenuItem
    {
        private Padding _textMargin = Padding.Empty;

        /// <summary>Creates an empty item.</summary>
        public ToolStripMenuItem()
        {
        }

        /// <summary>Creates an item showing <paramref name="text"/>.</summary>
        public ToolStripMenuItem(string text)
            : base(text)
        {
        }

        /// <summary>Creates an item showing <paramref name="text"/> that calls <paramref name="onClick"/> when clicked.</summary>
        public ToolStripMenuItem(string text, EventHandler onClick)
            : base(text, null, onClick)
        {
        }

        /// <summary>Creates an item with a text, an image and a click handler.</summary>
        public ToolStripMenuItem(string text, Image image, EventHandler onClick)
            : base(text, image, onClick)
        {
        }

        /// <summary>
        /// Gets or sets the space kept around the text, in addition to the item's padding.
        /// </summary>
        public Padding TextMargin
        {
            get { return _textMargin; }
            set
            {
                _textMargin = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Adds <see cref="TextMargin"/> to the size the item asks for.
        /// </summary>
        public override Size GetPreferredSize(Size constrainingSize)
        {
            Size size = base.GetPreferredSize(constrainingSize);
            return new Size(size.Width + _textMargin.Horizontal, size.Height + _textMargin.Vertical);
        }
    }
}
