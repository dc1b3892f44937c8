/*
 * Shows a value as wrapped, read-only text and tells the grid how tall the cell must be for it.
 * The Value setter stores the object, repaints, asks the grid for a new layout because the height
 * depends on the text, and raises the change. Text turns the value into a string with the current
 * culture, and null gives an empty string. OnPaint and GetPreferredHeight take their flags from
 * getTextFormatFlags, so text is measured with the same wrapping and alignment it is drawn with.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells
{
    /// <summary>
    /// A cell that shows its value as text (wrapped to the cell width), e.g. the caption of a row.
    /// The user cannot edit it.
    /// </summary>
    public class TextCell : Cell
    {
        private object _value;
        private Color _customForeColor = Color.Empty;

        /// <summary>Creates a cell with left-aligned, vertically centred text.</summary>
        public TextCell()
            : this(ContentAlignment.MiddleLeft)
        {
        }

        /// <summary>Creates a cell with the text placed as <paramref name="alignment"/> says.</summary>
        public TextCell(ContentAlignment alignment)
        {
            ContentAlignment = alignment;
        }

        /// <summary>The shown value; any object, shown as its text.</summary>
        public override object Value
        {
            get { return _value; }
            set
            {
                // object.Equals handles null on either side, and an equal value skips the repaint,
                // the layout and the event.
                if (Equals(_value, value))
                {
                    return;
                }
                _value = value;
                Invalidate();
                // A new text can need a different row height, so layout is redone.
                Grid?.PerformGridLayout();
                OnValueChanged();
            }
        }

        /// <summary>Colour of the text; <see cref="Color.Empty"/> uses the grid's fore colour.</summary>
        public Color CustomForeColor
        {
            get { return _customForeColor; }
            set
            {
                _customForeColor = value;
                Invalidate();
            }
        }

        private string Text
        {
            // Convert.ToString yields an empty string for null; the ?? covers a ToString override
            // that returns null.
            get { return Convert.ToString(_value, CultureInfo.CurrentCulture) ?? string.Empty; }
        }

        /// <inheritdoc />
        protected internal override void OnPaint(PaintEventArgs e, Rectangle cellRect)
        {
            base.OnPaint(e, cellRect);
            var grid = Grid;
            var text = Text;
            // With no grid or no text, only the base painting happens.
            if (grid == null || text.Length == 0)
            {
                return;
            }
            var textBounds = getTextBounds(cellRect);
            var foreColor = _customForeColor.IsEmpty ? grid.ForeColor : _customForeColor;
            TextRenderer.DrawText(e.Graphics, text, grid.Font, textBounds, foreColor, getTextFormatFlags());
        }

        internal override int GetPreferredHeight(int width)
        {
            var grid = Grid;
            if (grid == null)
            {
                return base.GetPreferredHeight(width);
            }
            var text = Text;
            // The width is clamped to at least 1 so measuring never gets a zero or negative width;
            // for example, width 10 with padding 8 and indent 4 gives 1.
            int textWidth = Math.Max(1, width - Padding.Horizontal - IndentPixels - 1);
            // Empty text still reserves one line of the font.
            int textHeight = text.Length == 0
                ? grid.Font.Height
                : TextRenderer.MeasureText(text, grid.Font, new Size(textWidth, int.MaxValue), getTextFormatFlags()).Height;
            // Adds the row's slack over one font line; with font height 13, MinRowHeight 20 and
            // vertical padding 4, one line gives 13+4+7 = 24 and two lines give 26+4+7 = 37.
            return textHeight + Padding.Vertical + grid.MinRowHeight - grid.Font.Height;
        }

        private Rectangle getTextBounds(Rectangle cellRect)
        {
            int indent = IndentPixels;
            return new Rectangle(
                cellRect.X + Padding.Left + indent,
                cellRect.Y + Padding.Top,
                Math.Max(0, cellRect.Width - Padding.Horizontal - indent),
                Math.Max(0, cellRect.Height - Padding.Vertical));
        }

        private TextFormatFlags getTextFormatFlags()
        {
            // WordBreak wraps within the bounds and NoPrefix shows '&' literally; only the
            // alignment flags vary.
            var flags = TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl;
            switch (ContentAlignment)
            {
                case ContentAlignment.TopLeft:
                    return flags | TextFormatFlags.Top | TextFormatFlags.Left;
                case ContentAlignment.TopCenter:
                    return flags | TextFormatFlags.Top | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.TopRight:
                    return flags | TextFormatFlags.Top | TextFormatFlags.Right;
                case ContentAlignment.MiddleCenter:
                    return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.MiddleRight:
                    return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Right;
                case ContentAlignment.BottomLeft:
                    return flags | TextFormatFlags.Bottom | TextFormatFlags.Left;
                case ContentAlignment.BottomCenter:
                    return flags | TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.BottomRight:
                    return flags | TextFormatFlags.Bottom | TextFormatFlags.Right;
                // MiddleLeft and any value not listed above end up here.
                default:
                    return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Left;
            }
        }
    }
}
