using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Buttons;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells
{
    /// <summary>
    /// An image button beside the editor of a cell (e.g. a drop-down arrow next to a text box or a
    /// cross that deletes the row). <see cref="ButtonClick"/> is raised with the button as sender;
    /// the button's <see cref="GridButton.Owner"/> is the cell.
    /// </summary>
    public class CellPolicyButton : CellPolicy
    {
        private readonly GridButton _button;
        private readonly ContentAlignment _alignment;

        /// <summary>
        /// Creates the button for <paramref name="cell"/>; <paramref name="alignment"/> puts it at
        /// the left or right end of the cell. Apply it with <see cref="ControlHostCell.ApplyPolicy"/>.
        /// </summary>
        public CellPolicyButton(Image image, ControlHostCell cell, ContentAlignment alignment)
        {
            cell.VerifyArgumentNotNull(nameof(cell));
            _alignment = alignment;
            _button = new GridButton(cell, image);
            _button.Click += onButtonClick;
        }

        /// <summary>Raised when the button is clicked; the sender is the <see cref="GridButton"/>.</summary>
        public event EventHandler ButtonClick;

        /// <summary>Space around the button inside its strip.</summary>
        protected virtual Padding GetButtonPadding()
        {
            return new Padding(1);
        }

        internal override void Reserve(ref Rectangle area)
        {
            var padding = GetButtonPadding();
            var image = _button.Image;
            int width = Math.Min(area.Width, (image != null ? image.Width : area.Height) + padding.Horizontal);
            Rectangle strip;
            if (_alignment == ContentAlignment.TopRight || _alignment == ContentAlignment.MiddleRight || _alignment == ContentAlignment.BottomRight)
            {
                strip = new Rectangle(area.Right - width, area.Top, width, area.Height);
                area.Width -= width;
            }
            else
            {
                strip = new Rectangle(area.Left, area.Top, width, area.Height);
                area.X += width;
                area.Width -= width;
            }
            ContentBounds = strip;
            _button.ContentBounds = new Rectangle(
                strip.X + padding.Left,
                strip.Y + padding.Top,
                Math.Max(0, strip.Width - padding.Horizontal),
                Math.Max(0, strip.Height - padding.Vertical));
        }

        internal override void CollectButtons(List<GridButton> buttons)
        {
            _button.Enabled = Cell == null || Cell.Control.Enabled;
            buttons.Add(_button);
        }

        private void onButtonClick(object sender, EventArgs e)
        {
            ButtonClick.InvokeEventHandler(_button, EventArgs.Empty);
        }
    }
}
