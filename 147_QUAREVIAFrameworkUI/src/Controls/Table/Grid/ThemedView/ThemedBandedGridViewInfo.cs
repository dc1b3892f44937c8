using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>
    /// The layout of a <see cref="ThemedBandedGridViewBase"/>: also where the selection frames of
    /// the selected band, column and rows and of the focused cell go, and where dragged rows may be
    /// dropped (<see cref="RowInsertRect"/> while rows are dragged).
    /// </summary>
    public class ThemedBandedGridViewInfo : BandedGridViewInfo
    {
        private int _fixedRangeForSelectionFrameCount;
        private int _calculatedTopRowIndex = -1;
        private bool _isTopRowIndexDirty;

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

        /// <summary>The frame around the selected band: its header and the rows under it; empty without one.</summary>
        public Rectangle BandSelectionRect
        {
            get
            {
                var band = ThemedView.SelectedBand;
                var info = band == null ? null : BandsInfo.FindBand(band);
                return info == null ? Rectangle.Empty : extendToRows(info.Bounds);
            }
        }

        /// <summary>The frame around the selected column: its header and its cells; empty without one.</summary>
        public Rectangle ColumnSelectionRect
        {
            get
            {
                var column = ThemedView.SelectedColumn;
                var info = column == null ? null : ColumnsInfo[column];
                return info == null ? Rectangle.Empty : extendToRows(info.Bounds);
            }
        }

        /// <summary>The frames around the runs of adjacent selected rows, when more than one row is selected.</summary>
        public IEnumerable<Rectangle> RowMultiSelectionRects
        {
            get
            {
                var view = ThemedView;
                var result = new List<Rectangle>();
                if (!view.IsMultiSelect)
                {
                    return result;
                }
                int selected = 0;
                Rectangle run = Rectangle.Empty;
                foreach (GridRowInfo row in RowsInfo)
                {
                    if (view.IsRowHeaderSelected(row.RowHandle))
                    {
                        selected++;
                        run = run.IsEmpty ? row.DataBounds : Rectangle.Union(run, row.DataBounds);
                        continue;
                    }
                    if (!run.IsEmpty)
                    {
                        result.Add(run);
                        run = Rectangle.Empty;
                    }
                }
                if (!run.IsEmpty)
                {
                    result.Add(run);
                }
                return selected > 1 ? result : new List<Rectangle>();
            }
        }

        /// <summary>The line where dragged rows would be inserted; empty when no rows are dragged or the position is not valid.</summary>
        public Rectangle RowInsertRect { get; internal set; }

        /// <summary>What the layout loaded of the rows.</summary>
        public ThemedBandedGridRowsLoadInfo RowsLoadInfo
        {
            get { return new ThemedBandedGridRowsLoadInfo(RowsInfo.Count); }
        }

        /// <summary>Whether the view was scrolled vertically, or its top row marked dirty, since the rows were last laid out.</summary>
        protected bool VerticalScrollHasBeenActivated
        {
            get { return _isTopRowIndexDirty || _calculatedTopRowIndex != ThemedView.TopRowIndex; }
        }

        /// <summary>Whether a selection frame is being clipped (between <see cref="BeginUpdateFixedRangeForSelectionFrame"/> and the matching end).</summary>
        protected bool IsUpdatingFixedRangeForSelectionFrame
        {
            get { return _fixedRangeForSelectionFrameCount > 0; }
        }

        private ThemedBandedGridViewBase ThemedView
        {
            get { return (ThemedBandedGridViewBase)View; }
        }

        /// <summary>The height of a line of text in <paramref name="font"/>.</summary>
        public static int GetFontHeight(Font font)
        {
            return font == null ? 0 : (int)Math.Ceiling(font.GetHeight());
        }

        /// <summary>
        /// Clips a selection frame rather than a cell while the matching end is not called: the
        /// frame may then touch the line of the fixed area.
        /// </summary>
        public void BeginUpdateFixedRangeForSelectionFrame()
        {
            _fixedRangeForSelectionFrameCount++;
        }

        /// <summary>Ends a <see cref="BeginUpdateFixedRangeForSelectionFrame"/>.</summary>
        public void EndUpdateFixedRangeForSelectionFrame()
        {
            if (_fixedRangeForSelectionFrameCount > 0)
            {
                _fixedRangeForSelectionFrameCount--;
            }
        }

        /// <inheritdoc/>
        public override void Calc(Graphics g, Rectangle bounds)
        {
            base.Calc(g, bounds);
            rowsLaidOut();
        }

        /// <inheritdoc/>
        public override void CalcAfterVertScroll(Graphics g, Rectangle bounds, bool useCache)
        {
            base.CalcAfterVertScroll(g, bounds, useCache);
            rowsLaidOut();
        }

        /// <inheritdoc/>
        protected override Rectangle UpdateFixedRange(Rectangle bounds, GridColumnInfoArgs columnInfo)
        {
            return clipSelectionFrame(bounds, base.UpdateFixedRange(bounds, columnInfo));
        }

        /// <inheritdoc/>
        protected override Rectangle UpdateFixedRange(Rectangle bounds, GridBandInfoArgs bandInfo)
        {
            return clipSelectionFrame(bounds, base.UpdateFixedRange(bounds, bandInfo));
        }

        /// <summary>Has the rows laid out again at the next scroll check, as if the view had scrolled.</summary>
        internal void MarkTopRowIndexAsDirty()
        {
            _isTopRowIndexDirty = true;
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

        private void rowsLaidOut()
        {
            _calculatedTopRowIndex = ThemedView.TopRowIndex;
            _isTopRowIndexDirty = false;
        }

        private Rectangle clipSelectionFrame(Rectangle bounds, Rectangle clipped)
        {
            if (!IsUpdatingFixedRangeForSelectionFrame || clipped.Width == bounds.Width || clipped.Width == 0)
            {
                return clipped;
            }
            // A frame keeps the column of pixels it shares with the fixed line, so its left edge shows.
            int left = Math.Max(bounds.Left, clipped.Left - View.FixedLineWidth);
            return Rectangle.FromLTRB(left, clipped.Top, clipped.Right, clipped.Bottom);
        }

        private Rectangle extendToRows(Rectangle header)
        {
            int bottom = ViewRects.Rows.Bottom;
            if (RowsInfo.Count > 0)
            {
                bottom = Math.Min(bottom, RowsInfo[RowsInfo.Count - 1].TotalBounds.Bottom);
            }
            return Rectangle.FromLTRB(header.Left, header.Top, header.Right, Math.Max(header.Bottom, bottom));
        }
    }
}
