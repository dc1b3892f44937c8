/*
 * Lays out and paints a pyramid of nugget cells in which each column holds its own number of items
 * from IPyramidStorage. Every column is centered vertically on the midpoint of column 0, so
 * shorter columns sit in the middle with blank space above and below. SetStorage fixes that
 * midpoint through UpdateMembers, and the two label properties keep a shared top offset that every
 * vertical computation adds. Painting, hit testing, bounds and index validation all derive from
 * the same centered column extents. GetDependentIndices maps a cell to the fan of cells in the
 * columns to its left, which highlighting and focused selection outline.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Grid;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.PyramidView
{
   internal class PyramidPainter : PainterBase
   {
      public PyramidPainter(SpreadMatrixStyle style)
         : base(style)
      {
      }

      /// <summary>
      /// Storage may be null; the center is then left unchanged and the storage-dependent members
      /// return empty, zero or invalid results. Setting a non-null storage recomputes the center
      /// from its column 0.
      /// </summary>
      public void SetStorage(IPyramidStorage storage)
      {
         _storage = storage;

         if (_storage != null)
         {
            UpdateMembers();
         }
      }

      public int HorizontalPaintingOffset
      {
         [DebuggerStepThrough]
         set { _paintingOffset.Width = value; }
      }

      public int VerticalPaintingOffset
      {
         [DebuggerStepThrough]
         set { _paintingOffset.Height = value; }
      }

      public int StrategyColumnLabelHeight
      {
         get
         {
            return _strategyColumnLabelHeight;
         }

         // A new height only moves the layout while labels are visible. When labels are hidden the
         // height is stored and applied once visibility turns on.
         set
         {
            if (_strategyColumnLabelHeight == value)
            {
               return;
            }

            _strategyColumnLabelHeight = value;
            _pyramidViewOffset = _areStrategyColumnLabelsVisible ?
               value : 0;
         }
      }

      public bool AreStrategyColumnLabelsVisible
      {
         get
         {
            return _areStrategyColumnLabelsVisible;
         }

         // Both setters compute _pyramidViewOffset the same way, so the offset equals the label
         // height while labels are shown and zero otherwise.
         set
         {
            if (_areStrategyColumnLabelsVisible == value)
            {
               return;
            }

            _areStrategyColumnLabelsVisible = value;
            _pyramidViewOffset = _areStrategyColumnLabelsVisible ?
               _strategyColumnLabelHeight : 0;
         }
      }

      /// <summary>
      /// Each step left widens the row range by count(i-1) - count(i), and the end row accumulates
      /// across columns while the start stays at the selected row. Example with counts 4, 3, 2 and
      /// index (2,0): column 1 gets rows 0 to 1 and column 0 gets rows 0 to 2, five indices in all.
      /// Column 0 or no storage yields an empty list.
      /// </summary>
      public IList<GridIndex> GetDependentIndices(GridIndex index)
      {
         var dependentIndices = new List<GridIndex>();

         if (_storage == null ||
            index.Column == 0)
         {
            return dependentIndices;
         }

         var leftColumnLastRow = index.Row;
         for (int i = index.Column; i > 0; --i)
         {
            var leftColumnRowsCount = _storage.GetColumnItemsCount(i - 1) -
               _storage.GetColumnItemsCount(i) + 1;
            leftColumnLastRow += leftColumnRowsCount - 1;

            for (int j = index.Row; j <= leftColumnLastRow; ++j)
            {
               dependentIndices.Add(new GridIndex(i - 1, j));
            }
         }

         return dependentIndices;
      }

      /// <summary>
      /// The largest scroll offset is the populated size less one border width in each direction.
      /// </summary>
      public override Size MaximumPaintingOffset
      {
         [DebuggerStepThrough]
         get
         {
            Size paintingOffset = PopulatedAreaSize;
            paintingOffset.Width -= _style.GridBorderWidth;
            paintingOffset.Height -= _style.GridBorderWidth;

            return paintingOffset;
         }
      }

      /// <summary>
      /// Width covers all columns plus one closing border. Height uses storage Rows and adds the
      /// label band. For example, 3 columns, 4 rows, a 50 by 20 cell area, border 1 and 15-pixel
      /// labels give 151 by 96.
      /// </summary>
      public override Size PopulatedAreaSize
      {
         get
         {
            if (_storage == null ||
               _storage.Columns == 0 ||
               _storage.Rows == 0)
            {
               return Size.Empty;
            }

            return new Size(
               CellAreaSize.Width * _storage.Columns + _style.GridBorderWidth,
               CellAreaSize.Height * _storage.Rows + _style.GridBorderWidth + _pyramidViewOffset);
         }
      }

      /// <summary>
      /// The row bound comes from column 0, the same column that sets the vertical center. Limits
      /// for each column are checked in IsIndexValid.
      /// </summary>
      public override GridIndex MaximumIndex
      {
         get
         {
            if (_storage == null)
            {
               return new GridIndex(0, 0);
            }

            int columnIndex = PaintingUtils.TruncateNegative(
               _storage.Columns - 1);

            int rowIndex = PaintingUtils.TruncateNegative(
               _storage.GetColumnItemsCount(0) - 1);

            return new GridIndex(columnIndex, rowIndex);
         }
      }

      public override bool TabStop
      {
         [DebuggerStepThrough]
         get
         {
            return true;
         }
      }

      protected override bool IsAbleToPaint
      {
         [DebuggerStepThrough]
         get { return _storage != null; }
      }

      /// <summary>
      /// Only columns touching the repaint area are drawn, and within each only the rows
      /// overlapping it. Each column draws its right line, its label, the top line and nugget of
      /// each painted row, and a closing bottom line. The painter-wide border is drawn last.
      /// </summary>
      protected override void PaintContent(Graphics graphics, Rectangle areaToBeRepainted)
      {
         var firstColumnIndext = GridIndex.Empty;
         var lastColumnIndex = GridIndex.Empty;

         SetAffectedColumns(
            areaToBeRepainted,
            ref firstColumnIndext,
            ref lastColumnIndex);

         // The affected range can reach past the populated columns, so it is clamped to the last
         // stored column.
         lastColumnIndex.Column = Math.Min(
            lastColumnIndex.Column, _storage.Columns - 1);

         int firstColumnLineX = firstColumnIndext.Column * CellAreaSize.Width;
         int firstColumnStartVerticalCoordinate;
         int firstColumnEndVerticalCoordinate;

         getVerticalColumnExtents(
            firstColumnIndext.Column,
            out firstColumnStartVerticalCoordinate,
            out firstColumnEndVerticalCoordinate);

         graphics.DrawLine(
            _style.DrawingObjects.GridLinePen,
            firstColumnLineX,
            firstColumnStartVerticalCoordinate,
            firstColumnLineX,
            firstColumnEndVerticalCoordinate);

         for (int columnIndex = firstColumnIndext.Column;
            columnIndex <= lastColumnIndex.Column;
            ++columnIndex)
         {
            int startVerticalCoordinate;
            int endVerticalCoordinate;

            getVerticalColumnExtents(
               columnIndex,
               out startVerticalCoordinate,
               out endVerticalCoordinate);

            // The column's centered extents are clipped to the repaint area. A short column lying
            // wholly above or below that area gives bottom < top and is skipped.
            int firstPaintedCellTop =
               Math.Max(areaToBeRepainted.Top, startVerticalCoordinate);

            int lastPaintedCellBottom =
               Math.Min(areaToBeRepainted.Bottom, endVerticalCoordinate);

            if (lastPaintedCellBottom < firstPaintedCellTop)
            {
               continue;
            }

            // Rows are counted from the column's own top, because each column starts at a
            // different height.
            int firstPaintedRow = GetRowIndex(
               firstPaintedCellTop - startVerticalCoordinate, false);
         
            int lastPaintedRow = GetRowIndex(
               lastPaintedCellBottom - startVerticalCoordinate, true);

            int leftColumnPosition = columnIndex * CellAreaSize.Width;
            int rightColumnPosition = leftColumnPosition + CellAreaSize.Width;

            graphics.DrawLine(
               _style.DrawingObjects.GridLinePen,
               rightColumnPosition,
               firstPaintedCellTop,
               rightColumnPosition,
               lastPaintedCellBottom);

            var nuggetBounds = new Rectangle(
               Point.Empty,
               CellSize);

            nuggetBounds.X = leftColumnPosition + _style.GridBorderWidth;

            drawColumnLabel(
               graphics,
               leftColumnPosition,
               startVerticalCoordinate,
               columnIndex);

            for (int rowIndex = firstPaintedRow; rowIndex <= lastPaintedRow; ++rowIndex)
            {
               int lineY = startVerticalCoordinate + rowIndex * CellAreaSize.Height;

               graphics.DrawLine(
                  _style.DrawingObjects.GridLinePen,
                  leftColumnPosition,
                  lineY,
                  rightColumnPosition,
                  lineY);

               var nugget = _storage[columnIndex, rowIndex];
               if (nugget == null)
               {
                  continue;
               }

               nuggetBounds.Y = lineY + _style.GridBorderWidth;
               PaintNugget(graphics, nugget, nuggetBounds, true);
            }

            // Closing line under the column, at the bottom of the last nugget rectangle positioned
            // in the row loop.
            graphics.DrawLine(
               _style.DrawingObjects.GridLinePen,
               leftColumnPosition,
               nuggetBounds.Bottom,
               rightColumnPosition,
               nuggetBounds.Bottom);
         }

         drawEntireGridLines(graphics);
      }

      /// <summary>
      /// Converts a client point to painter space by removing the control location and adding the
      /// scroll offset. It then picks the column and checks the point against that column's
      /// centered extents, so clicks above or below a short column give InvalidIndex. Example:
      /// column 0 with 4 items of height 20 puts the center at 40, so a 2-item column spans 20 to
      /// 60 without labels and Y 10 there misses.
      /// </summary>
      public override GridIndex GetCell(Point pointInClientArea)
      {
         if (!ClientRectangle.Contains(pointInClientArea) ||
             _storage == null)
         {
            return InvalidIndex;
         }

         var pointInPainter = new Point(
            pointInClientArea.X - Location.X + _paintingOffset.Width,
            pointInClientArea.Y - Location.Y + _paintingOffset.Height);
         
         bool isLastColumn = pointInPainter.X == PopulatedAreaSize.Width;
         int columnIndex = GetColumnIndex(pointInPainter.X, !isLastColumn);
         
         if (columnIndex > _storage.Columns - 1)
         {
            return InvalidIndex;
         }

         int startVerticalCoordinate;
         int endVerticalCoordinate;
         getVerticalColumnExtents(
            columnIndex, out startVerticalCoordinate, out endVerticalCoordinate);

         if (pointInPainter.Y < startVerticalCoordinate ||
             pointInPainter.Y > endVerticalCoordinate)
         {
            return InvalidIndex;
         }

         bool isLastRow = pointInPainter.Y == endVerticalCoordinate;
         var rowIndex = GetRowIndex(
            pointInPainter.Y - startVerticalCoordinate, isLastRow);

         return new GridIndex(columnIndex, rowIndex);
      }

      /// <summary>
      /// Painter and storage share one index space, so both translations return the index
      /// unchanged.
      /// </summary>
      public override GridIndex TranslateToPainterIndex(GridIndex storageIndex)
      {
         return storageIndex;
      }

      public override GridIndex TranslateToCellStorageIndex(GridIndex painterIndex)
      {
         return painterIndex;
      }

      /// <summary>
      /// The given cell is outlined with the root pen. Dependents, when requested, use the
      /// DrawHighlightingAroundCell overload that takes no pen.
      /// </summary>
      public void PaintHighlighting(
         PaintEventArgs args,
         GridIndex index,
         bool isHighlightDependent)
      {
         if (index == InvalidIndex)
         {
            return;
         }

         DrawHighlightingAroundCell(args, _style.DrawingObjects.HighlightingRootPen, index);

         if (isHighlightDependent)
         {
            foreach (var dependentIndex in GetDependentIndices(index))
            {
               DrawHighlightingAroundCell(args, dependentIndex);
            }
         }
      }

      public override void PaintHighlighting(PaintEventArgs args, GridIndex index)
      {
         PaintHighlighting(args, index, true);
      }

      public override void PaintFocus(PaintEventArgs args, GridIndex index)
      {
         DrawFocusAroundNugget(args, index);
      }

      /// <summary>
      /// Dependents are outlined only for a focused selection, with their own pen, so an unfocused
      /// selection marks just the cell.
      /// </summary>
      public override void PaintSelection(PaintEventArgs args, GridIndex index, bool isFocused)
      {
         if (index == InvalidIndex)
         {
            return;
         }

         DrawSelectionAroundNugget(args, index, isFocused);

         if (!isFocused)
         {
            return;
         }

         var dependentIndices = GetDependentIndices(index);

         foreach (var dependentIndex in dependentIndices)
         {
            DrawHighlightingAroundCell(
               args, _style.DrawingObjects.SelectionDependentIndeciesPen, dependentIndex);
         }
      }

      /// <summary>
      /// Matches getVerticalColumnExtents: the column top plus the row offset and one border width,
      /// with the scroll offset removed last. Example: column 0 with 4 items of height 20 gives
      /// center 40, so row 1 of a 2-item column has Y 40 - 20 + 20 + 1 = 41 with border 1, no
      /// labels and no scroll.
      /// </summary>
      public override Rectangle GetNuggetBounds(GridIndex index)
      {
         if (_storage == null)
         {
            return Rectangle.Empty;
         }

         var fullVerticalColumnSize =
            _storage.GetColumnItemsCount(index.Column) * CellAreaSize.Height;
         var startNuggetVerticalCoordinate =
            fullVerticalColumnSize / 2;
         var offsetFromStartNuggetVerticalCoordinate =
            index.Row * CellAreaSize.Height;
         var verticalCoordinate =
            _centerCoordinate -
            startNuggetVerticalCoordinate +
            offsetFromStartNuggetVerticalCoordinate + _style.GridBorderWidth +
            _pyramidViewOffset;

         var bounds = Rectangle.Empty;
         bounds.Y = verticalCoordinate;
         bounds.X = index.Column * CellAreaSize.Width + _style.GridBorderWidth;
         bounds.Size = CellSize;

         bounds.Offset(-_paintingOffset.Width, -_paintingOffset.Height);
         return bounds;
      }

      /// <summary>
      /// Grows the nugget rectangle by the border width on every side, so cell bounds include the
      /// surrounding grid lines.
      /// </summary>
      public override Rectangle GetCellBounds(GridIndex index)
      {
         var cellBounds = GetNuggetBounds(index);
         cellBounds.Inflate(_style.GridBorderWidth, _style.GridBorderWidth);
         
         return cellBounds;
      }

      /// <summary>
      /// Only null storage and InvalidIndex are filtered here, so callers pass rows within the
      /// column's length.
      /// </summary>
      public override INugget GetNugget(GridIndex index)
      {
         if (_storage == null ||
            index == InvalidIndex)
         {
            return null;
         }

         return _storage[index.Column, index.Row];
      }

      /// <summary>
      /// Cell bounds are scroll-relative, so the offset is added back to get the painter-space
      /// location that the base clipping helpers measure.
      /// </summary>
      public override Size GetClippedBounds(GridIndex index)
      {
         if (!IsIndexValid(index))
         {
            return Size.Empty;
         }

         var location = GetCellBounds(index).Location;
         location.Offset(_paintingOffset.Width, _paintingOffset.Height);
         var horizontalClipedOffset = GetHorizontalClippedOffset(location.X);
         var verticalClipedOffset = GetVerticalClipedOffset(location.Y);

         return new Size(horizontalClipedOffset, verticalClipedOffset);
      }

      public override void ResetNuggetsVisibility()
      {
         if (_storage == null)
         {
            return;
         }

         for (int i = 0; i < _storage.Columns; ++i)
         {
            for (int j = 0; j < _storage.GetColumnItemsCount(i); ++j)
            {
               _storage[i, j].Visible = false;
            }
         }
      }

      /// <summary>
      /// Rows are bounded per column, since a short column has fewer rows than MaximumIndex.Row
      /// allows.
      /// </summary>
      public override bool IsIndexValid(GridIndex index)
      {
         if (_storage == null)
         {
            return false;
         }

         if (index.Column < MinimumIndex.Column ||
             index.Row < MinimumIndex.Row)
         {
            return false;
         }

         if (index.Column > (MaximumIndex.Column))
         {
            return false;
         }

         int columnMaxRowIndex = PaintingUtils.TruncateNegative(
            _storage.GetColumnItemsCount(index.Column) - 1);

         if (index.Row > (columnMaxRowIndex))
         {
            return false;
         }

         return true;
      }

      /// <summary>
      /// The column is clamped first because the row limit depends on it. With counts 4, 3, 2, the
      /// index (5,3) becomes column 2 and then row 1.
      /// </summary>
      public override GridIndex GetNearestValidIndex(GridIndex index)
      {
         if (_storage == null)
         {
            return new GridIndex(0, 0);
         }

         index.Column = Math.Max(index.Column, MinimumIndex.Column);
         index.Column = Math.Min(index.Column, MaximumIndex.Column);

         int columnMaxRowIndex = PaintingUtils.TruncateNegative(
            _storage.GetColumnItemsCount(index.Column) - 1);

         index.Row = Math.Min(index.Row, columnMaxRowIndex);
         index.Row = Math.Max(index.Row, MinimumIndex.Row);

         return index;
      }

      /// <summary>
      /// Returns half the difference in item counts, rounded toward zero with the sign kept: counts
      /// 4 and 1 give 1, and counts 1 and 4 give -1. Out-of-range columns or no storage give 0.
      /// </summary>
      public override int GetYColumnShift(int firstColumn, int secondColumn)
      {
         if (_storage == null)
         {
            return 0;
         }

         if (firstColumn < 0 || firstColumn >= _storage.Columns ||
            secondColumn < 0 || secondColumn >= _storage.Columns)
         {
            return 0;
         }

         double rowShift =
            (_storage.GetColumnItemsCount(firstColumn) -
            _storage.GetColumnItemsCount(secondColumn)) / 2.0;

         bool isShiftBackward = rowShift < 0;
         int absoluteShift = (int)Math.Floor(Math.Abs(rowShift));
         absoluteShift = isShiftBackward ? -absoluteShift : absoluteShift;

         return absoluteShift;
      }

      /// <summary>
      /// The base members are updated before the center reads CellAreaSize. The center uses integer
      /// division, so 3 items of height 21 give 31.
      /// </summary>
      protected override void UpdateMembers()
      {
         base.UpdateMembers();

         if (_storage != null)
         {
            _centerCoordinate = _storage.GetColumnItemsCount(0) * CellAreaSize.Height / 2;
         }
      }

      /// <summary>
      /// y is the column top including the label band, so the label lands in the band just above
      /// the first cell, named after the strategy at row 0. Names wider than the cell are drawn
      /// from the left edge with no layout box. Narrower names are centered in a box one cell wide
      /// and one band high.
      /// </summary>
      private void drawColumnLabel(Graphics graphics, int x, int y, int column)
      {
         if (!_areStrategyColumnLabelsVisible)
         {
            return;
         }

         var strategyName = _style.GetStrategyName(_storage.GetStategy(column, 0));
         var stringSize = graphics.MeasureString(
            strategyName, _style.DrawingObjects.StrategyColumnLabelFont);

         if (stringSize.Width > CellAreaSize.Width)
         {
            graphics.DrawString(
               strategyName,
               _style.DrawingObjects.StrategyColumnLabelFont,
               _style.DrawingObjects.StrategyColumnLabelBrush,
               x,
               y - _pyramidViewOffset);
         }
         else
         {
            var stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            var layout = new Rectangle(
               x,
               y - _pyramidViewOffset,
               CellAreaSize.Width,
               _pyramidViewOffset);

            graphics.DrawString(
               strategyName,
               _style.DrawingObjects.StrategyColumnLabelFont,
               _style.DrawingObjects.StrategyColumnLabelBrush,
               layout,
               stringFormat);
         }
      }

      /// <summary>
      /// Coordinates start at the scroll offset, and endX and endY are one less than the painter
      /// size, so the lines fall on its last pixel column and row.
      /// </summary>
      private void drawEntireGridLines(Graphics graphics)
      {
         int startX = _paintingOffset.Width;
         int startY = _paintingOffset.Height;
         int endX = Size.Width - 1;
         int endY = Size.Height - 1;

         //Left border
         graphics.DrawLine(
            _style.DrawingObjects.GridLinePen,
            startX, startY,
            startX, startY + endY);

         //Top border
         graphics.DrawLine(
            _style.DrawingObjects.GridLinePen,
            startX, startY,
            startX + endX, startY);

         if (Size.Width >= PopulatedAreaSize.Width)
         {
            //Bottom border
            graphics.DrawLine(
               _style.DrawingObjects.GridLinePen,
               startX, startY + endY,
               startX + endX, startY + endY);
         }

         // To the end of the painter
         if (Size.Height >= PopulatedAreaSize.Height)
         {
            //Right border
            graphics.DrawLine(
               _style.DrawingObjects.GridLinePen,
               startX + endX, startY,
               startX + endX, startY + endY);
         }
      }

      /// <summary>
      /// Extents are centered on _centerCoordinate and shifted down by the label band. An odd pixel
      /// height loses one pixel to integer division: 3 items of height 21 span 62, not 63.
      /// Out-of-range columns give zero for both.
      /// </summary>
      private void getVerticalColumnExtents(int column,
         out int startVerticalCoordinate,
         out int endVerticalCoordinate)
      {
         if (_storage == null || column < 0 || column >= _storage.Columns)
         {
            startVerticalCoordinate = 0;
            endVerticalCoordinate = 0;
            return;
         }

         var verticalColumnSize =
            _storage.GetColumnItemsCount(column) * CellAreaSize.Height;
         startVerticalCoordinate =
            _centerCoordinate - verticalColumnSize / 2 + _pyramidViewOffset;
         endVerticalCoordinate =
            _centerCoordinate + verticalColumnSize / 2 + _pyramidViewOffset;
      }

      /// <summary>
      /// Vertical middle of column 0 without the label band, set in UpdateMembers.
      /// </summary>
      private int _centerCoordinate;
      private IPyramidStorage _storage;
      private int _strategyColumnLabelHeight;
      private bool _areStrategyColumnLabelsVisible;

      /// <summary>
      /// Height reserved above the grid for column labels: the label height while labels are shown,
      /// else zero.
      /// </summary>
      private int _pyramidViewOffset;
   }
}
