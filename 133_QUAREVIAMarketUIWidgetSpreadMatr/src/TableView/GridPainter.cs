/*
 * Maps a grid of nugget cells onto a rectangular drawing area and paints them, excluding the
 * header row and column 0 that surround the cell storage. Painter indexes are storage indexes
 * minus one on both axes, so every lookup into _storage adds one back. Bounds are computed in
 * painter space from CellAreaSize and the border width. GetNuggetBounds then shifts them by the
 * client origin and the scroll offset set through the painting-offset properties. Painting draws
 * each visible nugget first and the grid lines over them.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Grid;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.TableView
{
    /// <summary>
    /// Cell slots are CellAreaSize apart; each nugget sits one GridBorderWidth in from the slot's
    /// top-left corner so the shared grid line stays uncovered.
    /// </summary>
    internal sealed class GridPainter : TablePainterBase
    {

        // Fields...
        private int _numberOfVisibleOutrights = -1;

        // Methods...
        internal GridPainter(SpreadMatrixStyle style)
            : base(style)
        {
        }

        // Properties...
        #region Properties

        internal int NumberOfVisibleNuggets
        {
            // A value of -1 means no limit; any other value hides dependent outrights in columns
            // below it (see GetDependentOutright).
            [DebuggerStepThrough]
            get { return _numberOfVisibleOutrights; }

            [DebuggerStepThrough]
            set { _numberOfVisibleOutrights = value; }
        }

        internal int HorizontalPaintingOffset
        {
            // Write-only scroll offsets; GetNuggetBounds subtracts them to turn painter
            // coordinates into client coordinates.
            set { _paintingOffset.Width = value; }
        }

        internal int VerticalPaintingOffset
        {
            set { _paintingOffset.Height = value; }
        }

        public override Size PopulatedAreaSize
        {
            get { return new Size(PopulatedAreaWidth, PopulatedAreaHeight); }
        }

        public override GridIndex MaximumIndex
        {
            get { return new GridIndex(MaximumColumn, MaximumRow); }
        }

        public override bool TabStop
        {
            get { return true; }
        }

        #endregion

        // Methods...
        #region Methods

        #region TablePainterBase members

        public bool GetDependentOutright(GridIndex spreadIndex, out GridIndex outrightIndex, out bool isHorizontal)
        {
            // The spreadIndex is assumed to be a valid index (in painter index system) to the outright table.
            outrightIndex = InvalidIndex;
            // Returns true only for a cell on or below the leading diagonal, inside the header
            // range and past column 0; the outright is then the cell beside the diagonal in the
            // column's row. Example, not swapped, spread (column 2, row 3), Rows 5: 2 < 4 and 3 <=
            // 5, so outright is (2, 1). If swapped, spread (3, 2) is first transposed to (2, 3),
            // giving outright (1, 2) with isHorizontal true.
            isHorizontal = false;

            if (_storage == null || !_storage.AreOutrightsDiagonal)
            {
                return false;
            }

            GridIndex innerIndex = spreadIndex;
            int headerSize = _storage.Rows;

            if (_storage.IsSwapped)
            {
                // Swapping the axes lets the same diagonal checks below serve both orientations.
                innerIndex = new GridIndex(spreadIndex.Row, spreadIndex.Column);
                isHorizontal = true;
                headerSize = _storage.Columns;
            }

            if (_numberOfVisibleOutrights != -1 && innerIndex.Column < _numberOfVisibleOutrights)
            {
                return false;
            }

            // Column >= Row + 1 means strictly above the diagonal, e.g. (4, 3).
            if (innerIndex.Column >= innerIndex.Row+1)
            {
                return false; // located above leading diagonal line.
            }

            if (innerIndex.Row > headerSize)
            {
                return false;
            }

            // Column 0 has no column - 1 neighbour, so it never has a dependent outright.
            if (innerIndex.Column > 0)
            {
                outrightIndex = _storage.IsSwapped
                                    ? new GridIndex(innerIndex.Column - 1, innerIndex.Column)
                                    : new GridIndex(innerIndex.Column, innerIndex.Column - 1);
                return true;
            }
            return false;
        }

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
        protected override void PaintContent(Graphics graphics, Rectangle clientAreaToBeRepainted)
        {
            // Only the rows and columns touched by the invalidated rectangle are visited; both
            // loop bounds are inclusive.
            GridRegion gridRegion = getGridRegion(clientAreaToBeRepainted);

            for (int rowIndex = gridRegion.StartRow; rowIndex <= gridRegion.EndRow; rowIndex++)
            {
                for (int columnIndex = gridRegion.StartColumn; columnIndex <= gridRegion.EndColumn; columnIndex++)
                {
                    // Indecies are offseted by one to account for surrounding headers.
                    INugget nugget = _storage[columnIndex + 1, rowIndex + 1];
                    Rectangle nuggetBounds = getNuggetBoundsInsidePainter(columnIndex, rowIndex);
                    ISpreadNugget spreadNugget = nugget as ISpreadNugget;
                    // Only nuggets whose trading entity is a Spread are painted as spreads; any
                    // other nugget, or one that is not an ISpreadNugget, is painted as a plain
                    // nugget.
                    bool isSpread = spreadNugget != null && spreadNugget.TradingEntity.Type == Model.SpreadMatrixContract.TradingEntityType.Spread;

                    PaintNugget(graphics, nugget, nuggetBounds, isSpread);
                }
            }
            // Grid lines go last so they stay visible over nugget content.
            drawGridLines(graphics, gridRegion);
        }

        public override GridIndex GetCell(Point pointInClientArea)
        {
            // Points outside the client area yield InvalidIndex rather than a clamped cell.
            if (!ClientRectangle.Contains(pointInClientArea))
            {
                return InvalidIndex;
            }

            GridIndex gridIndex = GridIndex.Empty;

            // The base helpers fill the column and row parts of gridIndex in place, starting from
            // GridIndex.Empty.
            SetColumnIndex(pointInClientArea, ref gridIndex);
            SetRowIndex(pointInClientArea, ref gridIndex);

            return gridIndex;
        }

        public override GridIndex TranslateToPainterIndex(GridIndex storageIndex)
        {
            // Storage row 0 and column 0 hold headers, so they have no painter index; storage (1,
            // 1) maps to painter (0, 0).
            if (!isIndexValid(storageIndex))
            {
                return InvalidIndex;
            }
            return new GridIndex(storageIndex.Column - 1, storageIndex.Row - 1);
        }

        public override GridIndex TranslateToCellStorageIndex(GridIndex painterIndex)
        {
            // No range check here, unlike the reverse translation.
            return new GridIndex(painterIndex.Column + 1, painterIndex.Row + 1);
        }

        public override void PaintHighlighting(PaintEventArgs args, GridIndex index)
        {
            DrawHighlightingAroundCell(args, index);
        }

        public override void PaintFocus(PaintEventArgs args, GridIndex index)
        {
            DrawFocusAroundNugget(args, index);
        }

        public override void PaintSelection(PaintEventArgs args, GridIndex index, bool isFocused)
        {
            DrawSelectionAroundNugget(args, index, isFocused);
        }

        public override Rectangle GetNuggetBounds(GridIndex index)
        {
            Rectangle nuggetBounds = getNuggetBoundsInsidePainter(index.Column, index.Row);
            // Example: column 2, CellAreaSize.Width 50, border 1 gives x 101; with
            // ClientRectangle.X 20 and horizontal offset 30 the result is 91.
            nuggetBounds.Offset(ClientRectangle.X - _paintingOffset.Width, ClientRectangle.Y - _paintingOffset.Height);
            return nuggetBounds;
        }

        public override Rectangle GetCellBounds(GridIndex index)
        {
            Rectangle nuggetBounds = GetNuggetBounds(index);
            // Grows the rectangle by the border width on every side, so width and height each gain
            // twice GridBorderWidth and the cell's grid lines are included.
            nuggetBounds.Inflate(_style.GridBorderWidth, _style.GridBorderWidth);
            return nuggetBounds;
        }

        public override INugget GetNugget(GridIndex index)
        {
            // Only the invalid marker is rejected; other indexes go straight to the storage
            // indexer.
            if (_storage == null || index == InvalidIndex)
            {
                return null;
            }

            // Offset index by 1 to account for surrounding headers.
            return _storage[index.Column + 1, index.Row + 1];
        }

        public override Size GetClippedBounds(GridIndex index)
        {
            // Top-left corner of the cell in painter coordinates, passed to the base clipping
            // helpers.
            Point p = new Point(index.Column * CellAreaSize.Width, index.Row * CellAreaSize.Height);
            return new Size(GetHorizontalClippedOffset(p.X), GetVerticalClipedOffset(p.Y));
        }

        public override void ResetNuggetsVisibility()
        {
            if (_storage == null)
            {
                return;
            }

            // Exclude leading edge.
            for (int column = 1; column < _storage.Columns; column++)
            {
                // Both loops start at 1 to skip the header row and column, and stop before
                // _storage.Columns and _storage.Rows.
                for (int row = 1; row < _storage.Rows; row++)
                {
                    _storage[column, row].Visible = false;
                }
            }
        }

        #endregion

        private Rectangle getNuggetBoundsInsidePainter(int column, int row)
        {
            // Example: column 3, CellAreaSize (40, 20), border 1 gives X 121 and Y 1 for row 0;
            // width and height come from _cellSize, not CellAreaSize.
            return new Rectangle(column * CellAreaSize.Width + _style.GridBorderWidth,
                                 row * CellAreaSize.Height + _style.GridBorderWidth,
                                 _cellSize.Width,
                                 _cellSize.Height);
        }

        private GridRegion getGridRegion(Rectangle rectangle)
        {
            GridIndex firstIndex = GridIndex.Empty;
            GridIndex lastIndex = GridIndex.Empty;
            SetAffectedColumns(rectangle, ref firstIndex, ref lastIndex);
            SetAffectedRows(rectangle, ref firstIndex, ref lastIndex);
            return new GridRegion(firstIndex, lastIndex);
        }

        private void drawGridLines(Graphics g, GridRegion indecies)
        {
            // Lines span from the left edge of StartColumn to the right edge of EndColumn.
            int xFrom = indecies.StartColumn * CellAreaSize.Width;
            int xTo = (indecies.EndColumn + 1) * CellAreaSize.Width;
            // The bound EndRow + 1 draws the closing line; rows 0 to 2 give lines at 0, h, 2h and
            // 3h.
            for (int rowIndex = indecies.StartRow; rowIndex <= indecies.EndRow + 1; rowIndex++)
            {
                int y = rowIndex * CellAreaSize.Height;
                g.DrawLine(_style.DrawingObjects.GridLinePen, xFrom, y, xTo, y);
            }

            int yFrom = indecies.StartRow * CellAreaSize.Height;
            int yTo = (indecies.EndRow + 1) * CellAreaSize.Height;
            // Same as the row loop: one more vertical line than there are columns.
            for (int columnIndex = indecies.StartColumn; columnIndex <= indecies.EndColumn + 1; columnIndex++)
            {
                int x = columnIndex * CellAreaSize.Width;
                g.DrawLine(_style.DrawingObjects.GridLinePen, x, yFrom, x, yTo);
            }
        }

        private static bool isIndexValid(GridIndex nuggetIndexInStorage)
        {
            // Only the lower bound is checked; indexes past the storage size pass.
            return nuggetIndexInStorage.Row > 0 && nuggetIndexInStorage.Column > 0;
        }

        #endregion

    }
}
