// Stands in for the DevExpress grid: a cell of a laid out grid view.
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>A cell of a laid out grid view: its row and column, rectangles, value, appearance, state and the editor layout that paints it.</summary>
    public class GridCellInfo
    {
        /// <summary>A cell that stands for no cell.</summary>
        public static readonly GridCellInfo EmptyCellInfo = new GridCellInfo(null, null);

        /// <summary>Creates the cell of a column header and a row.</summary>
        internal GridCellInfo(GridColumnInfoArgs columnInfo, GridRowInfo rowInfo)
        {
            ColumnInfo = columnInfo;
            RowInfo = rowInfo;
        }

        /// <summary>The header of the cell's column.</summary>
        public GridColumnInfoArgs ColumnInfo { get; }

        /// <summary>The column.</summary>
        public GridColumn Column => ColumnInfo?.Column;

        /// <summary>The row.</summary>
        public GridRowInfo RowInfo { get; }

        /// <summary>The row handle.</summary>
        public int RowHandle => RowInfo?.RowHandle ?? GridControl.InvalidRowHandle;

        /// <summary>The cell, grid lines excluded.</summary>
        public Rectangle Bounds { get; internal set; }

        /// <summary>Where the value is drawn.</summary>
        public Rectangle CellValueRect { get; internal set; }

        /// <summary>Where the editor's buttons are drawn; empty without them.</summary>
        public Rectangle CellButtonRect { get; internal set; }

        /// <summary>The value.</summary>
        public object CellValue { get; internal set; }

        /// <summary>The state.</summary>
        public GridRowCellState State { get; internal set; }

        /// <summary>The appearance the cell is painted with.</summary>
        public AppearanceObject Appearance { get; internal set; } = new AppearanceObject();

        /// <summary>Whether a CustomDrawCell handler drew the cell.</summary>
        public bool CustomDrawHandled { get; set; }

        /// <summary>The merged cell this one belongs to; this stand-in merges none.</summary>
        public GridCellInfo MergedCell => null;

        /// <summary>The layout of the editor that paints the cell.</summary>
        public BaseEditViewInfo ViewInfo { get; internal set; }

        /// <summary>The text drawn.</summary>
        internal string DisplayText { get; set; }

        /// <summary>The painter of the editor layout.</summary>
        internal BaseEditPainter EditPainter { get; set; }
    }
}
