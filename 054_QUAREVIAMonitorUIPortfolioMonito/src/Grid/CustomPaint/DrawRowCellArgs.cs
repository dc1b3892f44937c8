/*
 * Read-only view of one grid cell, passed to custom cell painting. It passes through the cell's
 * value, column, row handle, bounds and appearance from the wrapped GridCellInfo. The protected
 * Cell field lets derived argument types work on the same cell info.
 */
using System.Drawing;

using QUAREVIA.Framework.Core.Utility;

using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint
{
    public class DrawRowCellArgs
    {
        protected readonly GridCellInfo Cell;

        internal DrawRowCellArgs(GridCellInfo cell)
        {
            Cell = QUAREVIAUtils.EnsureArgumentNotNull(cell, "cell");
        }

        public AppearanceObject Appearance
        {
            get { return Cell.Appearance; }
        }

        /// <summary>
        /// Taken from the owning row, so it can differ from the cell's own Appearance.
        /// </summary>
        public AppearanceObject RowAppearance
        {
            get { return Cell.RowInfo.Appearance; }
        }

        public GridColumn Column
        {
            get { return Cell.Column; }
        }

        public int RowHandle
        {
            get { return Cell.RowHandle; }
        }

        public object CellValue
        {
            get { return Cell.CellValue; }
        }

        public Rectangle Bounds
        {
            get { return Cell.Bounds; }
        }

        public Rectangle CellValueRect
        {
            get { return Cell.CellValueRect; }
        }
    }
}
