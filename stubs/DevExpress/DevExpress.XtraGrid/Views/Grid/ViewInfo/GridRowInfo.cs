// Stands in for the DevExpress grid: a row of a laid out grid view.
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>A row of a laid out grid view: its handle, rectangles, appearance, state and lines.</summary>
    public class GridRowInfo
    {
        /// <summary>The row handle.</summary>
        public int RowHandle { get; internal set; }

        /// <summary>The whole row, indicator included.</summary>
        public Rectangle TotalBounds { get; internal set; }

        /// <summary>The row's cells, indicator excluded.</summary>
        public Rectangle DataBounds { get; internal set; }

        /// <summary>The appearance of the row, selection included.</summary>
        public AppearanceObject Appearance { get; internal set; } = new AppearanceObject();

        /// <summary>Whether the row is a group row; this stand-in groups none.</summary>
        public bool IsGroupRow => false;

        /// <summary>The state of the row.</summary>
        public GridRowCellState RowState { get; internal set; }

        /// <summary>The height of the row.</summary>
        public int RowLineHeight { get; internal set; }

        /// <summary>The grid lines of the row.</summary>
        public IndentInfoCollection Lines { get; } = new IndentInfoCollection();

        /// <summary>The appearance of the row without the selection, painted under translucent selection colours.</summary>
        internal AppearanceObject BaseAppearance { get; set; } = new AppearanceObject();

        /// <summary>The bounds of the row's indicator; empty without it.</summary>
        internal Rectangle IndicatorBounds { get; set; }
    }
}
