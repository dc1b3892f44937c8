// Stands in for the DevExpress grid: what lies at a point of a banded grid view.
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.BandedGrid.ViewInfo
{
    /// <summary>What lies at a point of a banded view: the part, the row, the column and the band. Its grid hit test follows its banded one.</summary>
    public class BandedGridHitInfo : GridHitInfo
    {
        private BandedGridHitTest _hitTest;

        /// <summary>The band at the point, or the owner band of the column there.</summary>
        public GridBand Band { get; set; }

        /// <summary>The part at the point.</summary>
        public new BandedGridHitTest HitTest
        {
            get => _hitTest;
            set
            {
                _hitTest = value;
                base.HitTest = ToGridHitTest(value);
            }
        }

        /// <summary>The column at the point, or null.</summary>
        public new BandedGridColumn Column
        {
            get => base.Column as BandedGridColumn;
            set => base.Column = value;
        }

        /// <summary>The grid hit test that a banded one stands for.</summary>
        internal static GridHitTest ToGridHitTest(BandedGridHitTest hitTest)
        {
            switch (hitTest)
            {
                case BandedGridHitTest.Column: return GridHitTest.Column;
                case BandedGridHitTest.ColumnEdge: return GridHitTest.ColumnEdge;
                case BandedGridHitTest.RowCell: return GridHitTest.RowCell;
                case BandedGridHitTest.RowIndicator: return GridHitTest.RowIndicator;
                case BandedGridHitTest.Row: return GridHitTest.Row;
                case BandedGridHitTest.EmptyRow: return GridHitTest.EmptyRow;
                case BandedGridHitTest.VScrollBar: return GridHitTest.VScrollBar;
                case BandedGridHitTest.HScrollBar: return GridHitTest.HScrollBar;
                case BandedGridHitTest.Empty: return GridHitTest.ColumnPanel;
                default: return GridHitTest.None;
            }
        }

        /// <summary>The banded hit test of a grid one.</summary>
        internal static BandedGridHitTest FromGridHitTest(GridHitTest hitTest)
        {
            switch (hitTest)
            {
                case GridHitTest.Column: return BandedGridHitTest.Column;
                case GridHitTest.ColumnEdge: return BandedGridHitTest.ColumnEdge;
                case GridHitTest.ColumnPanel: return BandedGridHitTest.Empty;
                case GridHitTest.RowCell: return BandedGridHitTest.RowCell;
                case GridHitTest.RowIndicator: return BandedGridHitTest.RowIndicator;
                case GridHitTest.Row: return BandedGridHitTest.Row;
                case GridHitTest.EmptyRow: return BandedGridHitTest.EmptyRow;
                case GridHitTest.VScrollBar: return BandedGridHitTest.VScrollBar;
                case GridHitTest.HScrollBar: return BandedGridHitTest.HScrollBar;
                default: return BandedGridHitTest.None;
            }
        }
    }
}
