/*
 * Shows a picker's parts in one borderless, topmost window and turns clicks and keys into calls
 * back on the owning ColorPicker. LayoutParts computes a rectangle for every part from the owner's
 * DisplayedItems and colour lists and stores them. OnPaint draws from those rectangles, and
 * OnMouseClick hit-tests against them, so the two stay in step only if LayoutParts runs again
 * whenever the owner's colours or parts change. Mouse moves record the pointer to frame the part
 * under it. Escape and losing activation close the owner without a choice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.Theming;

namespace QUAREVIA.Framework.UI.Controls.ColorPicker
{
    /// <summary>
    /// The window of a <see cref="ColorPicker"/>: an optional "no colour" choice, the palette of
    /// predefined colours, the custom colours and a button that adds a custom colour through the
    /// system colour dialog.
    /// </summary>
    internal sealed class ColorPickerPopup : Form
    {
        /// <summary>
        /// With these values the window is 6*2 + 8*16 + 7*3 = 161 pixels wide, and each swatch row
        /// takes 16 + 3 = 19 pixels.
        /// </summary>
        private const int SWATCH = 16;
        private const int GAP = 3;
        private const int COLUMNS = 8;
        private const int MARGIN = 6;
        private const int BUTTON_HEIGHT = 22;

        private readonly ColorPicker _owner;
        /// <summary>
        /// Each entry pairs a swatch's bounds with its colour, palette first and then custom
        /// colours; painting and hit-testing both walk this list.
        /// </summary>
        private readonly List<KeyValuePair<Rectangle, Color>> _swatches = new List<KeyValuePair<Rectangle, Color>>();
        private Rectangle _noColorBounds = Rectangle.Empty;
        private Rectangle _moreColorsBounds = Rectangle.Empty;
        private int _customColorsTop;
        /// <summary>
        /// Starts at (-1, -1), outside every part because parts begin at MARGIN, so nothing is
        /// framed as hot before the mouse moves.
        /// </summary>
        private Point _mouse = new Point(-1, -1);

        internal ColorPickerPopup(ColorPicker owner)
        {
            _owner = owner;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            KeyPreview = true;
            BackColor = DefaultColors.BACKGROUND_FLAT_COLOR;
            DoubleBuffered = true;
            AutoScaleMode = AutoScaleMode.None;
        }

        /// <summary>
        /// Lays the parts out for the owner's current colours and displayed items.
        /// </summary>
        internal void LayoutParts()
        {
            // addSwatches only appends, so the old swatches must go first or they would be painted
            // and hit twice.
            _swatches.Clear();
            ColorPickerItems items = _owner.DisplayedItems;
            int width = MARGIN * 2 + COLUMNS * SWATCH + (COLUMNS - 1) * GAP;
            int top = MARGIN;

            // Reset to an empty rectangle, which contains no point, so a part that was shown in an
            // earlier layout is no longer painted or clicked.
            _noColorBounds = Rectangle.Empty;
            if ((items & ColorPickerItems.NoColor) != 0)
            {
                _noColorBounds = new Rectangle(MARGIN, top, width - MARGIN * 2, BUTTON_HEIGHT);
                top = _noColorBounds.Bottom + MARGIN;
            }

            if ((items & ColorPickerItems.Web) != 0)
            {
                top = addSwatches(_owner.DefaultColors, top);
            }

            _moreColorsBounds = Rectangle.Empty;
            // The value -1 tells OnPaint that there is no "Custom colors" label to draw.
            _customColorsTop = -1;
            if ((items & ColorPickerItems.Custom) != 0)
            {
                _customColorsTop = top;
                // Leaves room for the label that OnPaint draws at _customColorsTop.
                top += Font.Height + 2;
                top = addSwatches(_owner.CustomColors, top);
                _moreColorsBounds = new Rectangle(MARGIN, top, width - MARGIN * 2, BUTTON_HEIGHT);
                top = _moreColorsBounds.Bottom + MARGIN;
            }

            // When no part is shown, top is still MARGIN, so the height becomes MARGIN * 2 = 12.
            ClientSize = new Size(width, Math.Max(top, MARGIN * 2));
            Invalidate();
        }

        /// <summary>
        /// Escape closes the picker without a choice.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                _owner.Close();
                return;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Losing the activation (a click elsewhere) closes the picker without a choice.
        /// </summary>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            // The system colour dialog takes the activation from this window; without this check
            // the picker would close while the user is still mixing a colour.
            if (!_owner.IsChoosingCustomColor)
            {
                _owner.Close();
            }
        }

        /// <inheritdoc/>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            _mouse = e.Location;
            Invalidate();
        }

        /// <summary>
        /// A click on a swatch chooses its colour; on "no colour" chooses no colour; on the button
        /// opens the system colour dialog.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            if (_noColorBounds.Contains(e.Location))
            {
                // Keeps the current SelectedColor and only sets the no-colour flag, so the earlier
                // colour survives for the next session.
                _owner.Choose(_owner.SelectedColor, true);
                return;
            }
            if (_moreColorsBounds.Contains(e.Location))
            {
                // This window becomes the dialog's owner.
                _owner.ChooseCustomColor(this);
                return;
            }
            foreach (KeyValuePair<Rectangle, Color> swatch in _swatches)
            {
                if (swatch.Key.Contains(e.Location))
                {
                    _owner.Choose(swatch.Value, false);
                    return;
                }
            }
        }

        /// <summary>
        /// Paints the parts, framing the selected colour and the swatch under the mouse.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics graphics = e.Graphics;
            using (var frame = new Pen(Color.FromArgb(112, 112, 112)))
            {
                // Width and height are reduced by one because DrawRectangle draws one pixel beyond
                // the right and bottom edges.
                graphics.DrawRectangle(frame, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }

            if (!_noColorBounds.IsEmpty)
            {
                drawButton(graphics, _noColorBounds, "No color", _owner.NoColor);
            }

            if (_customColorsTop >= 0)
            {
                TextRenderer.DrawText(graphics, "Custom colors", Font, new Point(MARGIN, _customColorsTop), DefaultColors.TEXT_GLOBAL_COLOR);
            }

            foreach (KeyValuePair<Rectangle, Color> swatch in _swatches)
            {
                using (var brush = new SolidBrush(swatch.Value))
                {
                    graphics.FillRectangle(brush, swatch.Key);
                }
                // Colours are compared by ARGB value, so a palette colour and an equal custom
                // colour are both framed; no swatch is framed while "no colour" is chosen.
                bool selected = !_owner.NoColor && swatch.Value.ToArgb() == _owner.SelectedColor.ToArgb();
                bool hot = swatch.Key.Contains(_mouse);
                // The selected swatch gets a black frame and the one under the mouse a highlight
                // frame, each two pixels wide; the others get a thin grey one.
                using (var pen = new Pen(selected ? Color.Black : (hot ? DefaultColors.SELECTION_GLOBAL_COLOR_TEXTBACKGROUND : Color.FromArgb(160, 160, 160)), selected || hot ? 2 : 1))
                {
                    graphics.DrawRectangle(pen, swatch.Key);
                }
            }

            if (!_moreColorsBounds.IsEmpty)
            {
                drawButton(graphics, _moreColorsBounds, "More colors...", false);
            }
        }

        private int addSwatches(Color[] colors, int top)
        {
            // An empty or missing list adds neither rows nor the trailing margin.
            if (colors == null || colors.Length == 0)
            {
                return top;
            }

            for (int i = 0; i < colors.Length; i++)
            {
                // For example, i = 9 gives column 1 and row 1, so the swatch sits at x = 6 + 19 =
                // 25 and y = top + 19.
                int column = i % COLUMNS;
                int row = i / COLUMNS;
                var bounds = new Rectangle(MARGIN + column * (SWATCH + GAP), top + row * (SWATCH + GAP), SWATCH, SWATCH);
                _swatches.Add(new KeyValuePair<Rectangle, Color>(bounds, colors[i]));
            }
            // Rounds up to whole rows: 40 colours give 5 rows, so the result is top + 5 * 19 + 6 =
            // top + 101; 9 colours give 2 rows.
            int rows = (colors.Length + COLUMNS - 1) / COLUMNS;
            return top + rows * (SWATCH + GAP) + MARGIN;
        }

        private void drawButton(Graphics graphics, Rectangle bounds, string text, bool pressed)
        {
            bool hot = bounds.Contains(_mouse);
            // A pressed button, which is "No color" while no colour is chosen, gets the strongest
            // shade; otherwise the shade shows whether the mouse is over the button.
            Color back = pressed ? Color.FromArgb(204, 228, 247) : (hot ? Color.FromArgb(229, 241, 251) : Color.FromArgb(225, 225, 225));
            using (var brush = new SolidBrush(back))
            using (var pen = new Pen(Color.FromArgb(173, 173, 173)))
            {
                graphics.FillRectangle(brush, bounds);
                graphics.DrawRectangle(pen, bounds);
            }
            TextRenderer.DrawText(graphics, text, Font, bounds, DefaultColors.TEXT_GLOBAL_COLOR,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
