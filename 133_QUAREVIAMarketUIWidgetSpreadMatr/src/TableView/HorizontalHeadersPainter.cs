/*
 * Paints the strip above a spread matrix table: a header row with one symbol per storage column
 * and, when outrights are shown, a row of outright nuggets beneath it taken from storage row 0.
 * Storage column 0 is skipped unless the storage is intra-commodity, and _nuggetsMinIndex converts
 * between painter columns and storage columns in every lookup. UpdateMembers recomputes that
 * offset and the header size, then UpdatePainterSize sets the painter height from them.
 * PaintContent draws headers, nuggets and grid lines for the columns touched by the repaint area,
 * shifted by the horizontal scroll offset. While painting headers it records a wider
 * PreferredHeaderWidth when a symbol does not fit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.Grid;
using QUAREVIA.Framework.UI.Nugget;

using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.TableView
{
    internal class HorizontalHeadersPainter: HeaderPainter
    {
        /// <summary>
        /// Width a header would need so every symbol painted since the last reset fits with its
        /// 8-pixel margin; updateHeaderSizeWidth resets it to the cell width and only
        /// drawHeaderText raises it.
        /// </summary>
        private int _preferredHeaderWidth;
        /// <summary>
        /// Storage column that painter column 0 maps to: 1 by default, 0 once UpdateMembers finds
        /// intra-commodity storage.
        /// </summary>
        private int _nuggetsMinIndex = 1;

        public HorizontalHeadersPainter(bool areOutrightsVisible, SpreadMatrixStyle style,
            SymbolPaintHelper symbolPaintingHelper)
            :base(style, symbolPaintingHelper)
        {
            _areOutrightsVisible = areOutrightsVisible;
        }

        public int PreferredHeaderWidth
        {
            get { return _preferredHeaderWidth; }
        }

        public int HorizontalPaintingOffset
        {
            // Negative scroll values are clamped to 0.
            set { _paintingOffset.Width = Math.Max(value, 0); }
        }

        public Rectangle HeaderPanel
        {
            get
            {
                // Header band in Location coordinates, inset by one border width on both axes and
                // spanning the full painter width.
                return new Rectangle(Location.X + _style.GridBorderWidth,
                    Location.Y + _style.GridBorderWidth, Size.Width, _headerSize.Height);
            }
        }

        public Rectangle OutrightPanel
        {
            get
            {
                // The outright row sits below the top border, the header and the header separator,
                // hence two border widths; hidden outrights give an empty rectangle, so
                // PaintContent finds nothing to intersect and skips the nuggets.
                if (_areOutrightsVisible)
                {
                    return new Rectangle(Location.X + _style.GridBorderWidth,
                        Location.Y + _headerSize.Height + 2 * _style.GridBorderWidth, Size.Width, _cellSize.Height);
                }
                else
                {
                    return Rectangle.Empty;
                }
            }
        }

        private bool isIndexValid(GridIndex nuggetIndexInStorage)
        {
            // A storage index belongs to this painter only on row 0 and, unless column 0 is in
            // use, only from column 1 on.
            return nuggetIndexInStorage.Row == 0 && (isZeroColumnUsed() || nuggetIndexInStorage.Column > 0);
        }

        internal override void UpdatePainterSize()
        {
            // Height counts the top border, the header, the separator and, with outrights, one
            // cell area; with headers hidden the header height is minus one border width, so
            // border 1 gives 1 plus the cell area height.
            int height = 2 * _style.GridBorderWidth + _headerSize.Height;
            // This also resets _preferredHeaderWidth to the cell width.
            updateHeaderSizeWidth();
            if (_areOutrightsVisible)
                height += CellAreaSize.Height;
            _clientRectangle.Height = height;
        }

        protected override void PaintContent(Graphics graphics, Rectangle clientAreaToBeRepainted)
        {
            bool drawHeader = !PaintingUtils.IsRectangleEmpty(
                Rectangle.Intersect(clientAreaToBeRepainted, RectangleToPainterCoord(this.HeaderPanel)));
            bool drawOutrights = !PaintingUtils.IsRectangleEmpty(
                Rectangle.Intersect(clientAreaToBeRepainted, RectangleToPainterCoord(this.OutrightPanel)));
            // Only columns touched by the dirty rectangle are visited; grid lines are drawn after
            // the cells so they lie on top.
            var gridRegion = getGridRegion(clientAreaToBeRepainted);
            for (int col = gridRegion.StartColumn; col <= gridRegion.EndColumn; col++)
            {
                if (drawHeader)
                    drawHeaderText(graphics, col);
                if (drawOutrights)
                {
                    // Painter column is shifted back to storage: with _nuggetsMinIndex 1, painter
                    // column 0 reads storage column 1 on row 0.
                    var nugget = _storage[col + _nuggetsMinIndex, 0];
                    Rectangle r = getNuggetBoundsInsidePainter(col);
                    PaintNugget(graphics, nugget, r, false);
                }
            }
            drawGridLines(graphics, gridRegion);
        }

        public override GridIndex GetCell(Point pointInClientArea)
        {
            if (!this.ClientRectangle.Contains(pointInClientArea))
                return InvalidIndex;
            // The row is fixed at 0 because this strip has a single row of cells; the column comes
            // from the scrolled x position.
            GridIndex index = GridIndex.Empty;
            index.Row = 0;
            SetColumnIndex(pointInClientArea, ref index);
            return index;
        }

        public override GridIndex TranslateToPainterIndex(GridIndex storageIndex)
        {
            if (!isIndexValid(storageIndex))
                return InvalidIndex;
            // Example: with _nuggetsMinIndex 1, storage column 3 on row 0 becomes painter column
            // 2.
            return new GridIndex(storageIndex.Column - _nuggetsMinIndex, storageIndex.Row);
        }

        public override GridIndex TranslateToCellStorageIndex(GridIndex painterIndex)
        {
            // Inverse of TranslateToPainterIndex, without its validity check; the row is forced to
            // 0.
            return new GridIndex(painterIndex.Column + _nuggetsMinIndex, 0);
        }

        public override void PaintHighlighting(PaintEventArgs args, GridIndex index)
        {
            // The customizer adds the header/outright separator line in the highlight pen around
            // the highlighted cell.
            DrawHighlightingAroundCell(args, index, new PaintCustomizer(drawHeaderAndOutrightSeparatorLine));
        }

        public override Rectangle GetNuggetBounds(GridIndex index)
        {
            if (!_areOutrightsVisible)
                return Rectangle.Empty;
            var r = getNuggetBoundsInsidePainter(index.Column);
            // Moves painter-local bounds to client coordinates and subtracts the horizontal
            // scroll: column 2 with cell area width 50, border 1, client X 10 and offset 30 starts
            // at 101 + 10 - 30 = 81.
            r.Offset(this.ClientRectangle.X - _paintingOffset.Width, this.ClientRectangle.Y);
            return r;
        }

        public override Rectangle GetCellBounds(GridIndex index)
        {
            // A cell covers the whole painter height, header and outright together, and is one
            // border width wider than the cell area.
            var r = new Rectangle(index.Column * this.CellAreaSize.Width, 0,
                CellAreaSize.Width + _style.GridBorderWidth, this.ClientRectangle.Height);
            r.Offset(this.ClientRectangle.X - _paintingOffset.Width, this.ClientRectangle.Y);
            return r;
        }

        public override INugget GetNugget(GridIndex index)
        {
            if (_storage == null || index == InvalidIndex)
                return null;
            // Column shifted by _nuggetsMinIndex; the row argument is ignored because outrights
            // are read from storage row 0.
            return _storage[index.Column + _nuggetsMinIndex, 0];

        }

        public override Size PopulatedAreaSize
        {
            // Width comes from the populated columns; height is the painter's own.
            get { return new Size(PopulatedAreaWidth, this.Size.Height); }
        }

        public override GridIndex MaximumIndex
        {
            get { return new GridIndex(MaximumColumn, 0); }
        }

        public override Size GetClippedBounds(GridIndex index)
        {
            int left = index.Column * this.CellAreaSize.Width;
            // Only a horizontal clip is computed; the vertical part is 0 for this single-row
            // strip.
            return new Size(GetHorizontalClippedOffset(left), 0);
        }

        public override void ResetNuggetsVisibility()
        {
            if (_storage == null)
                return;
            // Hides each outright nugget from the first used storage column to the last; header
            // texts are untouched.
            for (int col = _nuggetsMinIndex; col < _storage.Columns; col++)
            {
                _storage[col, 0].Visible = false;
            }
        }

        protected override void UpdateMembers()
        {
            base.UpdateMembers();
            // Must run before the header height is measured, because calculateHeaderHeight reads
            // the offset to choose which column headers to measure; UpdatePainterSize runs last
            // because it uses the new header height.
            _nuggetsMinIndex = isZeroColumnUsed() ? 0 : 1;
            updateHeaderSizeWidth();
            updateHeaderSizeHeight();
            UpdatePainterSize();
        }

        private void updateHeaderSizeHeight()
        {
            // Hidden headers get minus one border width, which cancels one of the two border
            // widths counted in UpdatePainterSize.
            _headerSize.Height = _style.AreTableHeadersVisible ? calculateHeaderHeight() : - _style.GridBorderWidth;
        }

        private int calculateHeaderHeight()
        {
            int calculated;
            // Measuring needs both storage and the symbol helper; otherwise half the cell height
            // is the fallback.
            if (_storage != null && _storage.Columns > 0 && _symbolPaintingHelper != null)
            {
                calculated = 0;
                // The loop runs over all Columns starting at the _nuggetsMinIndex offset. With
                // offset 1, the last index read is Columns - 1.
                for (int i = 0; i < _storage.Columns - _nuggetsMinIndex; i++)
                {
                    // Header height becomes the tallest symbol among the used columns.
                    int sizeCandidate = _symbolPaintingHelper.GetHeaderSize(_storage.GetColumnHeader(i + _nuggetsMinIndex)).Height;
                    if (sizeCandidate > calculated)
                        calculated = sizeCandidate;
                }
                //Add some height for the gap between right header border and symbol, next giving an interval
                //of beauty for hiding the symbol when its width is still smaller than the header. After such
                //hiding the header will be ready for its painting at all, writing simple the group letter if a)
                //in case of simpleGroups tables it is successfully defined; b) in case of sophisticated groups 
                //tables it is an obvious zero group
                calculated += 8;
            }
            else //cell size can't be greater than zero whenever the header height is greater than zero
                calculated = this._cellSize.Height / 2; 
            return calculated;
        }

        private Rectangle getNuggetBoundsInsidePainter(int column)
        {
            // The outright cell sits below the top border, the header and the separator: header
            // height 20 and border 1 put it at y 22.
            return new Rectangle(column * this.CellAreaSize.Width + _style.GridBorderWidth,
                _headerSize.Height + 2 * _style.GridBorderWidth, _cellSize.Width, _cellSize.Height);
        }

        private GridRegion getGridRegion(Rectangle rectangle)
        {
            GridIndex startIndex = GridIndex.Empty;
            GridIndex endIndex = GridIndex.Empty;
            // Only the column range is filled in; the rows keep their GridIndex.Empty values since
            // this strip has one row.
            SetAffectedColumns(rectangle, ref startIndex, ref endIndex);
            return new GridRegion(startIndex, endIndex);
        }

        private void drawGridLines(System.Drawing.Graphics g, GridRegion indicies)
        {
            // x range of the repainted columns, one cell plus one border per column: columns 2 to
            // 4 with cell width 48 and border 1 give 98 to 245.
            int x1 = indicies.StartColumn * (this._cellSize.Width + _style.GridBorderWidth);
            int x2 = (indicies.EndColumn + 1) * (this._cellSize.Width + _style.GridBorderWidth);
            // Top border, header separator and, with outrights, bottom border are drawn across
            // that range.
            g.DrawLine(_style.DrawingObjects.GridLinePen, x1, 0, x2, 0);
            g.DrawLine(_style.DrawingObjects.GridLinePen, x1,
                _headerSize.Height + _style.GridBorderWidth, x2, _headerSize.Height + _style.GridBorderWidth);
            if (_areOutrightsVisible)
            {
                g.DrawLine(_style.DrawingObjects.GridLinePen, x1,
                    ClientRectangle.Height - _style.GridBorderWidth, x2, ClientRectangle.Height - _style.GridBorderWidth);
            }
            // One vertical line per column boundary, including the right edge of the last
            // repainted column, hence EndColumn + 1.
            for (int column = indicies.StartColumn; column <= indicies.EndColumn + 1; column++)
            {
                int x = column * (_headerSize.Width + _style.GridBorderWidth);
                g.DrawLine(_style.DrawingObjects.GridLinePen, x, 0, x, ClientRectangle.Height);
            }
        }

        private void drawHeaderText(Graphics graphics, int column)
        {
            if (_symbolPaintingHelper == null)
                return;
            HeaderText columnHeader = _storage.GetColumnHeader(column + _nuggetsMinIndex);
            var sizeRequiredForAlignedByCenterSymbol = _symbolPaintingHelper.GetHeaderSize(columnHeader).Width;
            // The symbol is centred in the header width; spare space under the 8-pixel margin
            // records a wider preferred width. Example: header width 40 and symbol width 36 give
            // gap 4, preferred width 44 and a 2-pixel left inset.
            int gap = _headerSize.Width - sizeRequiredForAlignedByCenterSymbol;
            if (gap < 8)
            {
                //Look at comment in the method calculateHeaderHeight to add 8 pixels to required size
                _preferredHeaderWidth = Math.Max(_preferredHeaderWidth, sizeRequiredForAlignedByCenterSymbol + 8); 
            }
            int x = column * this.CellAreaSize.Width + _style.GridBorderWidth + gap / 2;//even size remainder when possible
            // Fixed 4-pixel inset below the top border.
            int y = _style.GridBorderWidth + 4;
            _symbolPaintingHelper.DrawSymbol(columnHeader, graphics, new Point(x, y));
        }
        
        private void drawHeaderAndOutrightSeparatorLine(PaintEventArgs args, Rectangle cellRectangle)
        {
            // Horizontal line in the highlight pen along the header/outright separator, across the
            // cell rectangle's width.
            args.Graphics.DrawLine(_style.DrawingObjects.HighlightingPen, cellRectangle.X, 
                cellRectangle.Y + _headerSize.Height + _style.GridBorderWidth, cellRectangle.X + cellRectangle.Width, 
                cellRectangle.Y + _headerSize.Height + _style.GridBorderWidth);
        }

        private void updateHeaderSizeWidth()
        {
            // Header width follows the cell width, and the preferred width restarts from it before
            // drawHeaderText can raise it.
            _headerSize.Width = _cellSize.Width;
            _preferredHeaderWidth = _headerSize.Width;
        }

        private bool isZeroColumnUsed()
        {
            // Column 0 counts as used only for intra-commodity storage; with no storage it does
            // not.
            return _storage != null && _storage.IsIntraCommodityStorage;
        }
    }
}
