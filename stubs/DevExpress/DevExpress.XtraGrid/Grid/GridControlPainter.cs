// Stands in for the DevExpress grid: the control painter of the grid, which hands the paint pass to the main view.
using DevExpress.XtraEditors.Drawing;

namespace DevExpress.XtraGrid
{
    /// <summary>Paints a grid by drawing its main view.</summary>
    internal sealed class GridControlPainter : BaseControlPainter
    {
        private readonly GridControl _grid;

        /// <summary>Creates the painter of a grid.</summary>
        public GridControlPainter(GridControl grid)
        {
            _grid = grid;
        }

        /// <inheritdoc />
        public override void Draw(ControlGraphicsInfoArgs info)
        {
            _grid.DrawMainView(info.Cache);
        }
    }
}
