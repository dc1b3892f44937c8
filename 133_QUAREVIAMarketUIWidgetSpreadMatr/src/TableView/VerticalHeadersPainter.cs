/*
 * Paints the strip to the left of a spread matrix table: a column of row-header symbols and, when
 * outrights are shown, a column of outright nuggets to its right taken from storage column 0.
 * Storage row 0 is skipped, so painter row r maps to storage row r + 1 in every lookup.
 * UpdateMembers sets the header height to the cell height and measures the header width from the
 * widest symbol, then UpdatePainterSize sets the painter width. PaintContent draws headers,
 * nuggets and grid lines for the rows touched by the repaint area, shifted by the vertical scroll
 * offset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.Grid;
using QUAREVIA.Framework.UI.Nugget;

using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.TableView
{
    internal class VerticalHeadersPainter: HeaderPainter
    {
        public VerticalHeadersPainter(bool areOutrightsVisible, SpreadMatrixStyle style,
            SymbolPaintHelper symbolPaintingHelper)
            :base(style, symbolPaintingHelper)
        {
            _areOutrightsVisible = areOutrightsVisible;
        }

        public int VerticalPaintingOffset
        {
            // Negative scroll values are clamped to 0.
            set { _paintingOffset.Height = Math.Max(value, 0); }
        }

        public Rectangle HeaderPanel
        {
            get
            {
                // Header band in Location coordinates, inset by one border width and spanning the
                // full painter height.
                return new Rectangle(Location.X + _style.GridBorderWidth,
                    Location.Y + _style.GridBorderWidth, _headerSize.Width, Size.Height);
            }
        }

        public Rectangle OutrightPanel
        {
            get
            {
                if (_areOutrightsVisible)
                {
                    // The outright column sits right of the left border, the header and the
                    // separator; hidden outrights give an empty rectangle, so PaintContent skips
                    // the nuggets.
                    return new Rectangle(Location.X + 2 * _style.GridBorderWidth + _headerSize.Width,
                        Location.Y + _style.GridBorderWidth, _cellSize.Width, Size.Height);
                }
                else
                {
                    return Rectangle.Empty;
                }
            }
        }

        internal override void UpdatePainterSize()
        {
            // Width counts the left border, the header, the separator and, with outrights, one
            // cell area: border 1, header 60 and cell area width 50 give 112.
            int width = 2 * _style.GridBorderWidth + _headerSize.Width;
            _headerSize.Height = _cellSize.Height;
            if(_areOutrightsVisible)
                width += CellAreaSize.Width;
            _clientRectangle.Width = width;
        }

        protected override void PaintContent(Graphics graphics, Rectangle clientAreaToBeRepainted)
        {
            bool drawHeader = !PaintingUtils.IsRectangleEmpty(
                Rectangle.Intersect(clientAreaToBeRepainted, RectangleToPainterCoord(this.HeaderPanel)));
            bool drawOutrights = !PaintingUtils.IsRectangleEmpty(
                Rectangle.Intersect(clientAreaToBeRepainted, RectangleToPainterCoord(this.OutrightPanel)));
            // Only rows touched by the dirty rectangle are visited; grid lines are drawn last so
            // they lie over the cells.
            var gridRegion = getGridRegion(clientAreaToBeRepainted);
            for (int row = gridRegion.StartRow; row <= gridRegion.EndRow; row++)
            {
                if (drawHeader)
                    drawHeaderText(graphics, row);
                if (drawOutrights)
                {
                    // Painter row 0 reads storage row 1 of column 0.
                    var nugget = _storage[0, row + 1];
                    Rectangle r = getNuggetBoundsInsidePainter(row);
                    PaintNugget(graphics, nugget, r, false);
                }
            }
            drawGridLines(graphics, gridRegion);
        }

        public override GridIndex GetCell(Point pointInClientArea)
        {
            if (!this.ClientRectangle.Contains(pointInClientArea))
                return InvalidIndex;
            // Column fixed at 0 for this single-column strip; the row comes from the scrolled y
            // position.
            GridIndex index = GridIndex.Empty;
            index.Column = 0;
            SetRowIndex(pointInClientArea, ref index);
            return index;
        }

        public override GridIndex TranslateToPainterIndex(GridIndex storageIndex)
        {
            // Invalid storage indices yield GridIndex.Empty here. Example: storage column 0, row 3
            // becomes painter row 2.
            if (!isIndexValid(storageIndex))
                return GridIndex.Empty;
            return new GridIndex(storageIndex.Column, storageIndex.Row - 1);
        }

        public override GridIndex TranslateToCellStorageIndex(GridIndex painterIndex)
        {
            // Inverse mapping without the validity check; the column is forced to 0.
            return new GridIndex(0, painterIndex.Row + 1);
        }

        public override void PaintHighlighting(PaintEventArgs args, GridIndex index)
        {
            // The customizer adds the vertical header/outright separator in the highlight pen.
            DrawHighlightingAroundCell(args, index, new PaintCustomizer(drawHeaderAndOutrightSeparatorLine));
        }


        public override Rectangle GetNuggetBounds(GridIndex index)
        {
            if (!_areOutrightsVisible)
                return Rectangle.Empty;
            var r = getNuggetBoundsInsidePainter(index.Row);
            // Moves painter-local bounds to client coordinates and subtracts the vertical scroll
            // offset.
            r.Offset(this.ClientRectangle.X, this.ClientRectangle.Y - _paintingOffset.Height);
            return r;
        }

        public override Rectangle GetCellBounds(GridIndex index)
        {
            // A cell spans the whole painter width, header and outright together, and is one
            // border taller than the cell area.
            var r = new Rectangle(0, index.Row * this.CellAreaSize.Height, 
                ClientRectangle.Width, CellAreaSize.Height + _style.GridBorderWidth);
            r.Offset(this.ClientRectangle.X, this.ClientRectangle.Y - _paintingOffset.Height);
            return r;
        }

        public override INugget GetNugget(GridIndex index)
        {
            if (_storage == null || index == InvalidIndex)
                return null;
            // Row shifted by 1; the column argument is ignored.
            return _storage[0, index.Row + 1];

        }

        public override Size PopulatedAreaSize
        {
            get { return new Size(this.Size.Width, this.PopulatedAreaHeight); }
        }

        public override GridIndex MaximumIndex
        {
            get { return new GridIndex(0, MaximumRow); }
        }

        public override Size GetClippedBounds(GridIndex index)
        {
            int top = index.Row * this.CellAreaSize.Height;
            // Only a vertical clip is computed; the horizontal part is 0.
            return new Size(0, GetVerticalClipedOffset(top));
        }

        public override void ResetNuggetsVisibility()
        {
            if (_storage == null)
                return;
            // Hides the outright nuggets in rows 1 to Rows - 1 of column 0; row 0 is untouched.
            for (int row = 1; row < _storage.Rows; row++)
            {
                _storage[0, row].Visible = false;
            }
        }

        protected override void UpdateMembers()
        {
            base.UpdateMembers();
            _headerSize.Height = _cellSize.Height;
            // The header width must be known before UpdatePainterSize derives the painter width
            // from it.
            updateHeaderSizeWidth();
            UpdatePainterSize();
        }

        private void updateHeaderSizeWidth()
        {
            // Hidden headers get minus one border width, which cancels one of the two border
            // widths counted in UpdatePainterSize.
            _headerSize.Width = _style.AreTableHeadersVisible ? calculateHeaderWidth() : -_style.GridBorderWidth;
            
        }

        private int calculateHeaderWidth()
        {
            int calculated;
            // Measuring needs both storage and the symbol helper; otherwise the cell width is the
            // fallback.
            if (_storage != null && _storage.Rows > 0 && _symbolPaintingHelper != null)
            {
                calculated = 0;
                // Header indices run from 1 to Rows - 1, the last storage row index.
                for (int i = 0; i < _storage.Rows - 1; i++)
                {
                    // Header width becomes the widest row-header symbol from storage row 1 onward.
                    int sizeCandidate = _symbolPaintingHelper.GetHeaderSize(_storage.GetRowHeader(i + 1)).Width;
                    if (sizeCandidate > calculated)
                        calculated = sizeCandidate;
                }
                //Add some width for the gap between right header border and symbol, next giving an interval
                //of beauty for hiding the symbol when its width is still smaller than the header. After such
                //hiding the header will be ready for its painting at all, writing simple the group letter if a)
                //in case of simpleGroups tables it is successfully defined; b) in case of sophisticated groups 
                //tables it is an obvious zero group
                calculated += 8;
            }
            else //cell size can't be greater than zero whenever the header height is greater than zero
                calculated = this._cellSize.Width; 
            return calculated;
        }

        private Rectangle getNuggetBoundsInsidePainter(int row)
        {
            // The outright cell sits after the left border, the header and the separator: header
            // width 60 and border 1 put it at x 62.
            return new Rectangle(_headerSize.Width + 2* _style.GridBorderWidth,
                row * this.CellAreaSize.Height + _style.GridBorderWidth, _cellSize.Width, _cellSize.Height);
        }

        private GridRegion getGridRegion(Rectangle rectangle)
        {
            GridIndex startIndex = GridIndex.Empty;
            GridIndex endIndex = GridIndex.Empty;
            SetAffectedRows(rectangle, ref startIndex, ref endIndex);
            return new GridRegion(startIndex, endIndex);
        }

        private void drawGridLines(System.Drawing.Graphics g, GridRegion indicies)
        {
            // y range of the repainted rows, one cell height plus one border per row: rows 1 to 3
            // with height 20 and border 1 give 21 to 84.
            int y1 = indicies.StartRow * (this._cellSize.Height + _style.GridBorderWidth);
            int y2 = (indicies.EndRow + 1) * (this._cellSize.Height + _style.GridBorderWidth);
            // The left border and header separator, plus the right border when outrights are
            // shown, run down that range.
            g.DrawLine(_style.DrawingObjects.GridLinePen, 0, y1, 0, y2);
            g.DrawLine(_style.DrawingObjects.GridLinePen, _headerSize.Width + _style.GridBorderWidth, y1,
                _headerSize.Width + _style.GridBorderWidth, y2);
            if (_areOutrightsVisible)
            {
                g.DrawLine(_style.DrawingObjects.GridLinePen, ClientRectangle.Width - _style.GridBorderWidth,
                    y1, ClientRectangle.Width - _style.GridBorderWidth, y2);
            }
            // One horizontal line per row boundary, including the bottom of the last repainted
            // row, hence EndRow + 1.
            for (int row = indicies.StartRow; row <= indicies.EndRow + 1; row++)
            {
                int y = row * (_cellSize.Height + _style.GridBorderWidth);
                g.DrawLine(_style.DrawingObjects.GridLinePen, 0, y, ClientRectangle.Width, y);
            }
        }

        private void drawHeaderText(Graphics graphics, int row)
        {
            if (_symbolPaintingHelper == null)
                return;
            // Symbols sit at a fixed 4-pixel inset from the left and top borders rather than being
            // centred.
            int x = 4 + _style.GridBorderWidth;
            int y = row * this.CellAreaSize.Height + _style.GridBorderWidth + 4;
            _symbolPaintingHelper.DrawSymbol(_storage.GetRowHeader(row + 1), graphics, new Point(x, y));
        }

        private void drawHeaderAndOutrightSeparatorLine(PaintEventArgs args, Rectangle cellRectangle)
        {
            // Vertical line in the highlight pen along the header/outright separator, from the
            // cell top down through the header height plus two borders.
            args.Graphics.DrawLine(_style.DrawingObjects.HighlightingPen,
                cellRectangle.X + _headerSize.Width + _style.GridBorderWidth, cellRectangle.Y, 
                cellRectangle.X + _headerSize.Width + _style.GridBorderWidth,
                cellRectangle.Y + _headerSize.Height + 2 * _style.GridBorderWidth);
        }

        private bool isIndexValid(GridIndex nuggetIndexInStorage)
        {
            // A storage index belongs to this painter only in column 0 from row 1 on.
            return nuggetIndexInStorage.Column == 0 && nuggetIndexInStorage.Row > 0;
        }
    }
}
