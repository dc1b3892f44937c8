using System;
using System.Drawing;

namespace QUAREVIA.Framework.UI.Controls.AdvancedTabbing.TabStripItems
{
    /// <summary>
    /// A tab of a <see cref="TabStrip"/>, bound to the strip's <see cref="TabContext"/>.
    /// Derived tabs measure and paint their face; the strip positions them and draws the tab
    /// shape (selected tabs raised and joined to the content below).
    /// </summary>
    public abstract class TabStripItem
    {
        protected TabStripItem(TabContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            Context = context;
            Enabled = true;
        }

        /// <summary>The selection state this tab belongs to.</summary>
        public TabContext Context { get; private set; }

        /// <summary>Whether the tab can be selected.</summary>
        public bool Enabled { get; set; }

        /// <summary>Any data the owner attaches to the tab.</summary>
        public object Tag { get; set; }

        /// <summary>Size the face needs with <paramref name="font"/>.</summary>
        public abstract Size GetPreferredSize(Graphics graphics, Font font);

        /// <summary>Paints the face inside <paramref name="bounds"/>.</summary>
        public abstract void PaintFace(Graphics graphics, Rectangle bounds, Font font, Color foreColor, bool selected);
    }
}
