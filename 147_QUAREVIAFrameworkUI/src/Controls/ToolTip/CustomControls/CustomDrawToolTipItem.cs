using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems;

namespace QUAREVIA.Framework.UI.Controls.ToolTip.CustomControls
{
    /// <summary>
    /// A tooltip cell whose content a callback draws (e.g. a shape next to a text).
    /// </summary>
    public class CustomDrawToolTipItem : ToolTipItemBase
    {
        private Padding _drawPadding;
        private CustomDrawDelegate _drawCallback;

        /// <summary>Gets or sets the space between the item's edges and the drawn area.</summary>
        public Padding DrawPadding
        {
            get { return _drawPadding; }
            set { _drawPadding = value; Invalidate(); }
        }

        /// <summary>Gets or sets the method that draws the content (nothing is drawn when null).</summary>
        public CustomDrawDelegate DrawCallback
        {
            get { return _drawCallback; }
            set { _drawCallback = value; Invalidate(); }
        }

        /// <summary>
        /// Calls <see cref="DrawCallback"/> for the area inside <see cref="DrawPadding"/>.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle bounds = Rectangle.FromLTRB(_drawPadding.Left, _drawPadding.Top,
                ClientSize.Width - _drawPadding.Right, ClientSize.Height - _drawPadding.Bottom);
            if (_drawCallback != null && bounds.Width > 0 && bounds.Height > 0)
            {
                _drawCallback(e.Graphics, bounds, HorizontalAlignment.Left);
            }
        }
    }
}
