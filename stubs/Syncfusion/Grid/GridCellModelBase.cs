// Part of the stand-in for the Syncfusion Windows Forms grid (Syncfusion.Grid.Windows): the base of
// cell models, which draw the cells whose CellType names them (GridModel.CellModels). The grid fills
// the cell's interior and draws its borders; the model draws the content and may offer a button,
// whose clicks the grid reports as GridDataBoundGrid.CellButtonClicked.

using System.Drawing;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Draws the content of cells of one type; this base draws their text.
    /// </summary>
    public class GridCellModelBase
    {
        public GridCellModelBase(GridModel model)
        {
            Model = model;
        }

        public GridModel Model { get; private set; }

        /// <summary>
        /// Draws the content of the cell at <paramref name="rowIndex"/>, <paramref name="colIndex"/>
        /// within <paramref name="bounds"/>.
        /// </summary>
        protected internal virtual void Draw(Graphics graphics, Rectangle bounds, int rowIndex, int colIndex, GridStyleInfo style)
        {
            Model.Grid.DrawCellText(graphics, bounds, style);
        }

        /// <summary>
        /// The part of the cell that is a button, or an empty rectangle when the cell has none.
        /// </summary>
        protected internal virtual Rectangle GetButtonBounds(Rectangle bounds, int rowIndex, int colIndex, GridStyleInfo style)
        {
            return Rectangle.Empty;
        }
    }
}
