/*
 * Paints a colour chip in the cell and edits the colour through the grid's shared colour picker. A
 * left click runs openPicker, which copies the current pick into the picker, subscribes to its
 * Closed event and shows it at the cell's screen rectangle. onPickerClosed reads the picker's
 * modification flags and writes a new ColorPick through Value. The Value setter repaints and
 * raises the change only when the colour or the no-colour flag actually differs. _openPicker links
 * the opening to the closing, and detachPicker clears it on close, before each new open and on
 * removal, so a later closing of the shared picker no longer reaches this cell.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.ColorPicker;
using GridColorPicker = QUAREVIA.Framework.UI.Controls.ColorPicker.ColorPicker;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells
{
    /// <summary>
    /// A cell showing a colour chip. Clicking it opens the grid's colour picker; the colour chosen
    /// there becomes the cell's <see cref="Value"/> (a <see cref="ColorPick"/>) and raises the row's
    /// CellValueChanged.
    /// </summary>
    public class ColorCell : Cell
    {
        /// <summary>
        /// Letter drawn in the cell's colour when the chip shows a fore colour instead of a filled
        /// background.
        /// </summary>
        private const string TEXT_CHIP_SAMPLE = "A";
        private static readonly Color ChipBorderColor = Color.FromArgb(128, 128, 128);

        /// <summary>
        /// A new cell starts as "no colour", so it paints the crossed empty chip until a colour is
        /// set.
        /// </summary>
        private ColorPick _value = new ColorPick(Color.Empty, true);
        private ColorChipType _colorChipType = ColorChipType.Background;
        /// <summary>
        /// Non-null only between openPicker and the picker's Closed event, or until detachPicker
        /// runs.
        /// </summary>
        private GridColorPicker _openPicker;

        /// <summary>The colour; a <see cref="ColorPick"/>, possibly "no colour".</summary>
        public override object Value
        {
            get { return _value; }
            set
            {
                // Anything that is not a ColorPick, null included, is treated as "no colour".
                var pick = value as ColorPick ?? new ColorPick(Color.Empty, true);
                // Both parts are compared, so setting an equal pick a second time neither repaints
                // nor raises CellValueChanged.
                if (pick.NoColor == _value.NoColor && pick.Color == _value.Color)
                {
                    return;
                }
                _value = pick;
                Invalidate();
                OnValueChanged();
            }
        }

        /// <summary>How the colour is shown: as a filled chip (background) or as coloured text (fore colour).</summary>
        public ColorChipType ColorChipType
        {
            get { return _colorChipType; }
            set
            {
                // No equality check, so every assignment repaints.
                _colorChipType = value;
                Invalidate();
            }
        }

        /// <summary>Whether the picker offers a "no colour" choice.</summary>
        public bool HasNoColorOption { get; set; }

        /// <summary>
        /// When true, "no colour" chosen for the cell is left only by picking a colour: unticking
        /// the picker's no-colour choice alone does not bring the old colour back.
        /// </summary>
        public bool RestrictCancelNoColor { get; set; }

        /// <summary>Opens the colour picker below the cell.</summary>
        protected internal override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left)
            {
                Focus();
                openPicker();
            }
        }

        /// <inheritdoc />
        protected internal override void OnRemoving(VerticalGridControl grid)
        {
            detachPicker();
            base.OnRemoving(grid);
        }

        /// <inheritdoc />
        protected internal override void OnPaint(PaintEventArgs e, Rectangle cellRect)
        {
            base.OnPaint(e, cellRect);
            var grid = Grid;
            if (grid == null)
            {
                return;
            }
            // The chip is inset by the padding plus one pixel on each side; a 60x20 cell with
            // 2-pixel padding all round gives 60-4-2 = 54 by 20-4-2 = 14.
            var chip = new Rectangle(
                cellRect.X + Padding.Left + 1,
                cellRect.Y + Padding.Top + 1,
                Math.Max(0, cellRect.Width - Padding.Horizontal - 2),
                Math.Max(0, cellRect.Height - Padding.Vertical - 2));
            // A chip 2 pixels or narrower has no room for a border and content, so nothing is
            // drawn.
            if (chip.Width <= 2 || chip.Height <= 2)
            {
                return;
            }

            var graphics = e.Graphics;
            using (var borderPen = new Pen(ChipBorderColor))
            {
                // "No colour" and an empty colour look the same: an outlined box crossed by a
                // diagonal from bottom-left to top-right.
                if (_value.NoColor || _value.Color.IsEmpty)
                {
                    // The width and height are reduced by one because DrawRectangle also covers
                    // the right and bottom edge pixels.
                    graphics.DrawRectangle(borderPen, chip.X, chip.Y, chip.Width - 1, chip.Height - 1);
                    graphics.DrawLine(borderPen, chip.Left, chip.Bottom - 1, chip.Right - 1, chip.Top);
                    return;
                }

                if (_colorChipType == ColorChipType.Background)
                {
                    using (var brush = new SolidBrush(_value.Color))
                    {
                        graphics.FillRectangle(brush, chip);
                    }
                    graphics.DrawRectangle(borderPen, chip.X, chip.Y, chip.Width - 1, chip.Height - 1);
                }
                else
                {
                    // Fore-colour mode draws a bold letter centred in the chip plus a 3-pixel bar
                    // in the colour along the chip's bottom.
                    TextRenderer.DrawText(graphics, TEXT_CHIP_SAMPLE, grid.GetFontVariation(FontStyle.Bold), chip, _value.Color,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
                    using (var brush = new SolidBrush(_value.Color))
                    {
                        graphics.FillRectangle(brush, chip.X, chip.Bottom - 3, chip.Width, 3);
                    }
                }
            }
        }

        private void openPicker()
        {
            var grid = Grid;
            if (grid == null || !Visible)
            {
                return;
            }
            var picker = grid.ColorPicker;
            // The picker belongs to the grid and is shared, so while it is showing for any cell, a
            // click does nothing.
            if (picker.IsShown)
            {
                return;
            }
            // Drops any stale subscription so that one Closed event reaches this cell only once.
            detachPicker();
            picker.SelectedColor = _value.Color;
            picker.NoColor = _value.NoColor;
            picker.SetDisplayedItems(HasNoColorOption ? ColorPickerItems.All : ColorPickerItems.PickColor);
            _openPicker = picker;
            picker.Closed += onPickerClosed;
            var bounds = Bounds;
            // Bounds is in grid client coordinates and is converted to screen coordinates so the
            // picker is placed at the cell.
            picker.Show(grid, grid.RectangleToScreen(bounds));
        }

        private void onPickerClosed(object sender, EventArgs e)
        {
            // Captured before detachPicker nulls the field.
            var picker = _openPicker;
            detachPicker();
            if (picker == null)
            {
                return;
            }
            // A modified colour wins over the no-colour flag and always clears "no colour".
            if (picker.WasSelectedColorModified)
            {
                Value = new ColorPick(picker.SelectedColor, false);
            }
            else if (picker.WasNoColorOptionModified && HasNoColorOption)
            {
                // With RestrictCancelNoColor, unticking "no colour" alone leaves the cell at "no
                // colour".
                if (!picker.NoColor && RestrictCancelNoColor)
                {
                    return;
                }
                // Keeps the stored colour, so switching "no colour" off brings the previous colour
                // back.
                Value = new ColorPick(_value.Color, picker.NoColor);
            }
        }

        private void detachPicker()
        {
            if (_openPicker != null)
            {
                _openPicker.Closed -= onPickerClosed;
                _openPicker = null;
            }
        }
    }
}
