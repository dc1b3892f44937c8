/*
 * Supplies the storage-backed geometry shared by the table painters: index validation and clamping
 * against MinimumIndex and MaximumIndex, the populated area that bounds scrolling, the last
 * reachable row and column for the visible size, and conversion from client points to row and
 * column indices. Storage is attached through SetStorage, which recomputes derived members only
 * for non-null storage, and painting is enabled only while storage is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.Grid;
using QUAREVIA.Framework.UI.Nugget;

using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.TableView
{
    internal abstract class TablePainterBase: PainterBase
    {
        /// <summary>
        /// Table data, null until SetStorage supplies it.
        /// </summary>
        protected ITableStorage _storage;

        internal TablePainterBase(SpreadMatrixStyle style)
            : base(style)
        {
        }

        public void SetStorage(ITableStorage storage)
        {
            _storage = storage;
            // Passing null clears the storage without recomputing sizes, so the previous layout
            // values stay in place.
            if (_storage != null)
                UpdateMembers();
        }

        public override Size MaximumPaintingOffset
        {
            // Scrolling may reach as far as the populated area's full size.
            get { return PopulatedAreaSize; }
        }

        public override bool IsIndexValid(GridIndex index)
        {
            // Bounds are inclusive on both ends.
            if (index.Row < MinimumIndex.Row ||
                index.Column < MinimumIndex.Column ||
                index.Row > MaximumIndex.Row ||
                index.Column > MaximumIndex.Column)
            {
                return false;
            }
            return true;
        }

        public override GridIndex GetNearestValidIndex(GridIndex index)
        {
            // Clamps each axis into range: with a maximum column of 5, column 9 becomes 5 and
            // column -2 becomes the minimum column.
            index.Row = Math.Max(this.MinimumIndex.Row, index.Row);
            index.Row = Math.Min(this.MaximumIndex.Row, index.Row);
            index.Column = Math.Max(this.MinimumIndex.Column, index.Column);
            index.Column = Math.Min(this.MaximumIndex.Column, index.Column);
            return index;
        }

        protected override bool IsAbleToPaint
        {
            get { return _storage != null; }
        }

        protected int PopulatedAreaWidth
        {
            get 
            { 
                // One storage column is left out of the populated width: 5 columns with cell area
                // width 50 give 200, and fewer than 2 columns give 0.
                return (_storage != null && _storage.Columns >= 2) ? 
                    (_storage.Columns - 1) * CellAreaSize.Width : 0;
            }
        }

        protected int PopulatedAreaHeight
        {
            get 
            { 
                return (_storage != null && _storage.Rows >= 2) ? 
                    (_storage.Rows - 1) * CellAreaSize.Height : 0;
            }
        }

        protected int MaximumRow
        {
            get
            {
                if (_storage == null)
                    return 0;
                // When content overflows the view, the last row index is Rows - 2, matching the
                // Rows - 1 populated rows.
                if (this.PopulatedAreaHeight > this.Size.Height)
                {
                    return _storage.Rows - 2;
                }
                //if control's height isn't filled completely then include next not-fully-visible row too
                int partialRow = this.CellAreaSize.Height != 0 &&
                    (this.Size.Height % this.CellAreaSize.Height) > (_cellSize.Height / 2) ? 1 : 0;
                // Example: height 230, cell area height 50 and cell height 48 give 4 full rows;
                // the remainder 30 exceeds 24, so one partial row counts and the result is 4. A
                // zero cell area height gives 0.
                return CellAreaSize.Height == 0 ? 0 : Size.Height / CellAreaSize.Height + partialRow - 1;
            }
        }

        protected int MaximumColumn
        {
            get
            {
                if (_storage == null)
                    return 0;
                if (this.PopulatedAreaWidth > this.Size.Width)
                {
                    // Same rule as MaximumRow, applied to columns and widths.
                    return _storage.Columns - 2;
                }
                //if control's width isn't filled completely then include next not-fully-visible column too
                int partialCol = this.CellAreaSize.Width != 0 &&
                    (this.Size.Width % this.CellAreaSize.Width) > (_cellSize.Width / 2) ? 1 : 0;
                return CellAreaSize.Width == 0 ? 0 : Size.Width / CellAreaSize.Width + partialCol - 1;
            }
        }


        protected void SetAffectedRows(Rectangle rectangle, ref GridIndex startIndex, ref GridIndex endIndex)
        {
            // With no cell height both ends collapse to row 0.
            if (CellAreaSize.Height == 0)
            {
                startIndex.Row = endIndex.Row = 0;
                return;
            }
            // Start and end rows come from the rectangle's top and bottom edges through
            // GetRowIndex.
            startIndex.Row = this.GetRowIndex(rectangle.Y, false);
            endIndex.Row = this.GetRowIndex(rectangle.Y + rectangle.Height, true);
        }


        protected void SetRowIndex(Point pointInClientArea, ref GridIndex index)
        {
            // A zero cell height would divide by zero below, so row 0 is returned instead.
            if (CellAreaSize.Height == 0)
            {
                index.Row = 0;
                return;
            }
            // Converts to content coordinates by adding the scroll offset and removing the client
            // origin; Math.Floor keeps points above the origin negative instead of rounding them
            // to 0. Example: y 120, offset 30, client Y 20 and cell area height 50 give 130 / 50,
            // row 2.
            int y = pointInClientArea.Y + _paintingOffset.Height - this.ClientRectangle.Y;
            index.Row = (int)Math.Floor((double)y / this.CellAreaSize.Height);
        }

        protected void SetColumnIndex(Point pointInClientArea, ref GridIndex index)
        {
            if (CellAreaSize.Width == 0)
            {
                index.Column = 0;
                return;
            }
            // Same conversion on the x axis, using the horizontal scroll offset.
            int x = pointInClientArea.X + _paintingOffset.Width - this.ClientRectangle.X;
            index.Column = (int)Math.Floor((double)x / this.CellAreaSize.Width);
        }
    }
}
