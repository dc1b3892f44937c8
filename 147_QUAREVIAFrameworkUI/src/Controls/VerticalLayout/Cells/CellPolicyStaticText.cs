/*
 * Places a fixed label on one side of a control-hosting cell. During layout it measures the text
 * in the grid font and cuts a strip of that width plus padding off the editor's area; when
 * painting it draws the text centred in that strip. Paint uses the strip Reserve stored, so
 * Reserve has to run first. Without a grid, Reserve leaves an empty strip and Paint draws nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells
{
    /// <summary>A fixed label beside the editor of a cell, e.g. a "%" after a number box.</summary>
    public sealed class CellPolicyStaticText : CellPolicy
    {
        private readonly string _text;
        private readonly Padding _padding;
        private readonly HorizontalAlignment _alignment;

        /// <summary>
        /// Creates the label. <paramref name="alignment"/> puts it at the left or right end of the
        /// cell; <paramref name="padding"/> is the space around the text.
        /// </summary>
        public CellPolicyStaticText(string text, Padding padding, HorizontalAlignment alignment)
        {
            _text = text ?? string.Empty;
            _padding = padding;
            _alignment = alignment;
        }

        internal override void Reserve(ref Rectangle area)
        {
            var grid = Cell?.Grid;
            if (grid == null)
            {
                ContentBounds = Rectangle.Empty;
                return;
            }
            // Capped at the area width: text 30 px wide with padding 4 in a 20 px area takes all
            // 20, leaving the editor 0.
            int width = Math.Min(area.Width, TextRenderer.MeasureText(_text, grid.Font).Width + _padding.Horizontal);
            // Any alignment but Right, Center included, puts the label on the left.
            if (_alignment == HorizontalAlignment.Right)
            {
                ContentBounds = new Rectangle(area.Right - width, area.Top, width, area.Height);
                area.Width -= width;
            }
            else
            {
                ContentBounds = new Rectangle(area.Left, area.Top, width, area.Height);
                area.X += width;
                area.Width -= width;
            }
        }

        internal override void Paint(Graphics graphics)
        {
            var grid = Cell?.Grid;
            if (grid == null || ContentBounds.IsEmpty)
            {
                return;
            }
            var bounds = grid.ContentToClient(ContentBounds);
            var textBounds = new Rectangle(
                bounds.X + _padding.Left,
                bounds.Y + _padding.Top,
                Math.Max(0, bounds.Width - _padding.Horizontal),
                Math.Max(0, bounds.Height - _padding.Vertical));
            // Grey text while the hosted editor is disabled, so the label follows its state.
            TextRenderer.DrawText(graphics, _text, grid.Font, textBounds, Cell.Control.Enabled ? grid.ForeColor : SystemColors.GrayText,
                TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix);
        }
    }
}
