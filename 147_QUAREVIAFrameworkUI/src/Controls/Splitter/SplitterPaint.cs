using System;
using System.ComponentModel;
using System.Drawing;

namespace QUAREVIA.Framework.UI.Controls.Splitter
{
    /// <summary>
    /// Colours of the grip drawn in the middle of a <see cref="SplitContainer"/> splitter: the
    /// grip's fill, its dots and the dots' shadow. Changes repaint the owning splitter.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SplitterPaint
    {
        private Color _centerColor = Color.FromArgb(172, 172, 172);
        private Color _grippyColor = Color.FromArgb(66, 66, 66);
        private Color _grippyShadowColor = Color.FromArgb(200, 200, 200);

        internal event EventHandler Changed;

        /// <summary>Fill of the grip area.</summary>
        public Color CenterColor
        {
            get { return _centerColor; }
            set { _centerColor = value; onChanged(); }
        }

        /// <summary>Colour of the grip dots.</summary>
        public Color GrippyColor
        {
            get { return _grippyColor; }
            set { _grippyColor = value; onChanged(); }
        }

        /// <summary>Colour of the one-pixel shadow under each grip dot.</summary>
        public Color GrippyShadowColor
        {
            get { return _grippyShadowColor; }
            set { _grippyShadowColor = value; onChanged(); }
        }

        private void onChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
