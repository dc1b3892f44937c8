// Stands in for the DevExpress library: the simple view of the rich text control.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraRichEdit
{
    /// <summary>The simple view: the document without pages, on a background colour, inside a padding.</summary>
    public class SimpleView
    {
        private readonly RichEditControl _owner;
        private Color _backColor = SystemColors.Window;
        private Padding _padding;

        internal SimpleView(RichEditControl owner)
        {
            _owner = owner;
        }

        /// <summary>The background colour.</summary>
        public Color BackColor
        {
            get => _backColor;
            set { _backColor = value; _owner.ApplyOptions(); }
        }

        /// <summary>The space around the text.</summary>
        public Padding Padding
        {
            get => _padding;
            set { _padding = value; _owner.ApplyOptions(); }
        }
    }
}
