using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids
{
    /// <summary>
    /// A cell model that draws a push button with a fixed caption in its cells. The grid reports
    /// clicks on the button as <see cref="GridDataBoundGrid.CellButtonClicked"/>.
    /// </summary>
    public class CustomGridCellModel : GridCellModelBase
    {
        private readonly BaseGrid _grid;
        private readonly int _buttonMargin;
        private readonly string _buttonText;

        /// <summary>
        /// Creates the model of button cells of <paramref name="grid"/>: buttons captioned
        /// <paramref name="buttonText"/>, kept <paramref name="buttonMargin"/> pixels inside their cells.
        /// </summary>
        public CustomGridCellModel(BaseGrid grid, GridModel model, int buttonMargin, string buttonText)
            : base(model)
        {
            _grid = grid;
            _buttonMargin = buttonMargin;
            _buttonText = buttonText;
            PreferredButtonSize = new Size(60, 20);
            ButtonHorisontalAlignment = GridHorizontalAlignment.Center;
        }

        /// <summary>The button's size when the cell is large enough; it shrinks to fit smaller cells.</summary>
        public Size PreferredButtonSize { get; set; }

        /// <summary>Where the button sits in its cell horizontally.</summary>
        public GridHorizontalAlignment ButtonHorisontalAlignment { get; set; }

        /// <summary>Draws the button.</summary>
        protected override void Draw(Graphics graphics, Rectangle bounds, int rowIndex, int colIndex, GridStyleInfo style)
        {
            Rectangle button = GetButtonBounds(bounds, rowIndex, colIndex, style);
            if (button.Width <= 0 || button.Height <= 0)
            {
                return;
            }
            ControlPaint.DrawButton(graphics, button, style.Enabled ? ButtonState.Normal : ButtonState.Inactive);
            Color textColor = style.TextColor.IsEmpty ? _grid.ForeColor : style.TextColor;
            TextRenderer.DrawText(graphics, _buttonText, _grid.Font, button, style.Enabled ? textColor : SystemColors.GrayText,
                                  TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine
                                  | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        /// <summary>The button: its preferred size cut to the cell less the margin, placed by the alignment.</summary>
        protected override Rectangle GetButtonBounds(Rectangle bounds, int rowIndex, int colIndex, GridStyleInfo style)
        {
            Rectangle inner = Rectangle.Inflate(bounds, -_buttonMargin, -_buttonMargin);
            int width = Math.Min(PreferredButtonSize.Width, inner.Width);
            int height = Math.Min(PreferredButtonSize.Height, inner.Height);
            int left;
            switch (ButtonHorisontalAlignment)
            {
                case GridHorizontalAlignment.Left:
                    left = inner.Left;
                    break;
                case GridHorizontalAlignment.Right:
                    left = inner.Right - width;
                    break;
                default:
                    left = inner.Left + (inner.Width - width) / 2;
                    break;
            }
            return new Rectangle(left, inner.Top + (inner.Height - height) / 2, width, height);
        }
    }
}
