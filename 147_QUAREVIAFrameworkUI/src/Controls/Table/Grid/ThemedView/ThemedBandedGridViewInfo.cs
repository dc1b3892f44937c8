using System.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>
    /// The layout of a <see cref="ThemedBandedGridViewBase"/>: also where the focused cell's
    /// selection frame goes and where dragged rows may be dropped.
    /// </summary>
    public class ThemedBandedGridViewInfo : BandedGridViewInfo
    {
        /// <summary>Creates the layout of <paramref name="view"/>.</summary>
        public ThemedBandedGridViewInfo(ThemedBandedGridViewBase view)
            : base(view)
        {
        }

        /// <summary>The rectangle of the focused cell's selection frame; empty when the focused cell is not shown.</summary>
        public Rectangle FocusedCellRect
        {
            get { return CalcFocusedCellSelectionRect(); }
        }

        /// <summary>Whether dragged rows may be dropped at <paramref name="position"/>.</summary>
        internal bool IsValidDropPosition(GridHitInfo position)
        {
            return IsValidPositionForDragRowInsertion(position);
        }

        /// <summary>
        /// Whether dragged rows may be dropped at <paramref name="position"/>: on a row that is not
        /// itself being dragged, or in the empty space under the last row.
        /// </summary>
        protected virtual bool IsValidPositionForDragRowInsertion(GridHitInfo position)
        {
            if (position == null)
            {
                return false;
            }
            if (position.InRow)
            {
                return View.IsValidRowHandle(position.RowHandle) && !View.IsRowSelected(position.RowHandle);
            }
            return position.HitTest == GridHitTest.EmptyRow;
        }

        /// <summary>The bounds of the focused cell as laid out; empty when it is not shown.</summary>
        protected virtual Rectangle CalcFocusedCellSelectionRect()
        {
            var view = View;
            if (view.FocusedColumn == null || view.FocusedRowHandle == DevExpress.XtraGrid.GridControl.InvalidRowHandle)
            {
                return Rectangle.Empty;
            }
            var cell = GetGridCellInfo(view.FocusedRowHandle, view.FocusedColumn);
            return cell == null ? Rectangle.Empty : cell.Bounds;
        }
    }
}
