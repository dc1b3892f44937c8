/*
 * Renders the corner cell where the row and column headers meet: the grid border, a small arrow
 * icon and optional text in the upper half. The arrow image is drawn once into a bitmap at
 * construction and blitted on each paint. The Location, HeadersOffset, CellSize, visibility and
 * Text setters recompute the client rectangle and then the arrow rectangle, which depends on it.
 * PaintContent reads those cached rectangles, and Dispose releases the bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.TableView
{
    /// <summary>
    /// This class renders top left corner of the table view.
    /// </summary>
    internal class HeadersIntersectionPainter : IDisposable
    {
        #region Constants...
        /// <summary>
        /// Geometry of the arrow bitmap in pixels; the bitmap is one pixel larger than
        /// ARROW_RECTANGLE_WIDTH by ARROW_RECTANGLE_HEIGHT, so lines drawn at x 14 or y 12 still
        /// fit.
        /// </summary>
        private const int HORIZONTAL_ARROW_LENGTH = 11; //horizontal arrow will direct to right.
        private const int VERTICAL_ARROW_LENGTH = 9; //vertical arrow will direct to top.
        private const int ARROW_TIP_LEG = 3; //arrow-tip leg.
        private const int ARROW_TIP_HEIGHT = 4; //arrow-tip height.
        private const int ARROW_RECTANGLE_HEIGHT = 12;
        private const int ARROW_RECTANGLE_WIDTH = 14;
        #endregion

        #region Static Readonly Fields...
        /// <summary>
        /// Four pixels left and right, none top or bottom; shared by all instances.
        /// </summary>
        private static readonly Padding _textPadding = new Padding(4, 0, 4, 0);
        #endregion

        #region Instance Fields...
        private Bitmap _arrowsBitmap;
        private readonly SpreadMatrixStyle _style;
        /// <summary>
        /// The client rectangle's location mirrors this value through the Location setter.
        /// </summary>
        private Point _location = Point.Empty;
        private Size _cellSize = Size.Empty;
        private string _text;
        private Rectangle _clientRectangle = Rectangle.Empty;
        private bool _areHorizontalOutrightsVisible = true;
        private bool _areVerticalOutrightsVisible = true;
        /// <summary>
        /// Cached result of updateArrowRectangle, always 15 by 13 pixels.
        /// </summary>
        private Rectangle _arrowsRectangle = Rectangle.Empty;
        private Size _headersOffset = Size.Empty;
        #endregion

        #region Constructor...
        public HeadersIntersectionPainter(bool areHorizontalOutrightsVisible, bool areVerticalOutrightsVisible, SpreadMatrixStyle style)
        {
            // _style is assigned first because initializeBitmap reads its pen and brush.
            _style = style;
            // Both flags default to true, so these setters recompute the layout only when false is
            // passed.
            AreHorizontalOutrightsVisible = areHorizontalOutrightsVisible;
            AreVerticalOutrightsVisible = areVerticalOutrightsVisible;
            initializeBitmap();
        }
        #endregion

        #region Internal/Public Methods...
        internal void PaintContent(PaintEventArgs args)
        {
            // Nothing is drawn when the invalidated area misses this cell.
            Rectangle rectToPaint = Rectangle.Intersect(args.ClipRectangle, ClientRectangle);
            if (rectToPaint.IsEmpty)
            {
                return;
            }
            // The container restores the transform at EndContainer, so the translation does not
            // leak to later painting on the same Graphics.
            GraphicsContainer container = args.Graphics.BeginContainer();
            args.Graphics.TranslateTransform(Location.X, Location.Y);
            if (!String.IsNullOrEmpty(_text))
            {
                drawText(args.Graphics);
            }
            // The bitmap is drawn only when the clip touches the arrow area.
            if (!Rectangle.Intersect(rectToPaint, _arrowsRectangle).IsEmpty)
            {
                args.Graphics.DrawImage(_arrowsBitmap, _arrowsRectangle);
            }
            drawGridLines(args.Graphics);
            args.Graphics.EndContainer(container);
        }
        #endregion

        #region Internal Properties...
        internal Point Location
        {
            get
            {
                return _location;
            }
            set
            {
                // The client rectangle moves with the new location.
                _clientRectangle.Location = value;
                _location = value;
                // The arrow rectangle is derived from the client rectangle, so it must be
                // recomputed after the move.
                updateArrowRectangle();
            }
        }

        internal Size CellSize
        {
            get
            {
                return _cellSize;
            }
            set
            {
                _cellSize = value;
                // The client size comes from HeadersOffset alone; this setter and the visibility
                // setters only trigger the recomputation.
                updateClientSize();
            }
        }

        internal Size HeadersOffset
        {
            set
            {
                _headersOffset = value;
                updateClientSize();
            }
        }

        internal Rectangle ClientRectangle
        {
            get { return _clientRectangle; }
        }

        internal bool AreHorizontalOutrightsVisible
        {
            set
            {
                if (_areHorizontalOutrightsVisible != value)
                {
                    _areHorizontalOutrightsVisible = value;
                    updateClientSize();
                }
            }
        }

        internal bool AreVerticalOutrightsVisible
        {
            set
            {
                if (_areVerticalOutrightsVisible != value)
                {
                    _areVerticalOutrightsVisible = value;
                    updateClientSize();
                }
            }
        }

        internal string Text
        {
            set
            {
                _text = value;
                // Whether text is present decides if the arrows are centred in the whole cell or
                // in its lower half.
                updateArrowRectangle();
            }
        }
        #endregion

        #region Private...
        private void drawGridLines(Graphics g)
        {
            // The right and bottom lines are pulled in by the border width so they stay inside the
            // cell; the top and left lines sit at 0.
            Int32 deflate = _style.GridBorderWidth;
            // Draw top line.
            g.DrawLine(_style.DrawingObjects.GridLinePen, 0, 0, ClientRectangle.Width - deflate, 0);
            // Draw bottom line.
            g.DrawLine(_style.DrawingObjects.GridLinePen, 0, ClientRectangle.Height - deflate, ClientRectangle.Width - deflate, ClientRectangle.Height - deflate);
            // Draw left line.
            g.DrawLine(_style.DrawingObjects.GridLinePen, 0, 0, 0, ClientRectangle.Height - deflate);
            // Draw right line.
            g.DrawLine(_style.DrawingObjects.GridLinePen, ClientRectangle.Width - deflate, 0, ClientRectangle.Width - deflate, ClientRectangle.Height - deflate);
        }

        private void updateClientSize()
        {
            // The size is replaced and the location kept, then the arrow rectangle is refreshed.
            _clientRectangle.Size = _headersOffset;
            updateArrowRectangle();
        }

        #region Arrows painting
        private void initializeBitmap()
        {
            // The Graphics is not bound to the control, so the arrows are rendered once rather
            // than on every paint.
            _arrowsBitmap = new Bitmap(ARROW_RECTANGLE_WIDTH + 1, ARROW_RECTANGLE_HEIGHT + 1);
            Graphics graphics = Graphics.FromImage(_arrowsBitmap);
            graphics.PageUnit = GraphicsUnit.Pixel;

            // Vertical arrow painting:
            graphics.DrawLine(_style.DrawingObjects.GridLinePen, ARROW_TIP_HEIGHT, ARROW_TIP_HEIGHT, ARROW_TIP_HEIGHT, ARROW_RECTANGLE_HEIGHT);
            graphics.DrawLine(_style.DrawingObjects.GridLinePen, ARROW_TIP_HEIGHT, ARROW_TIP_HEIGHT, ARROW_RECTANGLE_WIDTH, ARROW_TIP_HEIGHT);

            Point[] arrowTipPoints = new Point[3];
            // Triangle tip (1, 9), (4, 12), (7, 9) closes the vertical arm at its far end;
            // outlining and then filling gives it solid edges.
            arrowTipPoints[0] = new Point(1, VERTICAL_ARROW_LENGTH);
            arrowTipPoints[1] = new Point(ARROW_TIP_HEIGHT, ARROW_RECTANGLE_HEIGHT);
            arrowTipPoints[2] = new Point(ARROW_TIP_HEIGHT + ARROW_TIP_LEG, VERTICAL_ARROW_LENGTH);

            graphics.DrawLine(_style.DrawingObjects.GridLinePen, arrowTipPoints[0], arrowTipPoints[1]);
            graphics.DrawLine(_style.DrawingObjects.GridLinePen, arrowTipPoints[1], arrowTipPoints[2]);
            graphics.DrawLine(_style.DrawingObjects.GridLinePen, arrowTipPoints[2], arrowTipPoints[0]);
            graphics.FillPolygon(_style.DrawingObjects.GridLineBrush, arrowTipPoints);

            // Horisontal arrow painting:
            arrowTipPoints[0] = new Point(HORIZONTAL_ARROW_LENGTH, 1);
            arrowTipPoints[1] = new Point(ARROW_RECTANGLE_WIDTH, ARROW_TIP_HEIGHT);
            arrowTipPoints[2] = new Point(HORIZONTAL_ARROW_LENGTH, ARROW_TIP_HEIGHT + ARROW_TIP_LEG);

            graphics.DrawLine(_style.DrawingObjects.GridLinePen, arrowTipPoints[0], arrowTipPoints[1]);
            graphics.DrawLine(_style.DrawingObjects.GridLinePen, arrowTipPoints[1], arrowTipPoints[2]);
            graphics.DrawLine(_style.DrawingObjects.GridLinePen, arrowTipPoints[2], arrowTipPoints[0]);
            graphics.FillPolygon(_style.DrawingObjects.GridLineBrush, arrowTipPoints);


        }

        private void updateArrowRectangle()
        {
            if (String.IsNullOrEmpty(_text))
            {
                updateArrowRectangle(_clientRectangle);
                return;
            }
            //text is displayed. Arrows should be enclosed by bottom rectangle:
            Rectangle bottomRectangle = _clientRectangle;
            bottomRectangle.Height /= 2;
            bottomRectangle.Offset(0, bottomRectangle.Height);
            updateArrowRectangle(bottomRectangle);
        }

        private void updateArrowRectangle(Rectangle parentRect)
        {
            Point point = Point.Empty;
            // Centres the arrows: for the 80 by 20 lower half, X = floor(40 - 7) = 33 and Y = 20 +
            // floor(10 - 6) = 24; without text in 80 by 40, Y = floor(20 - 6) = 14. A parent
            // smaller than the bitmap gives a negative offset, so the arrows start left of or
            // above it.
            point.X = parentRect.Location.X + (Int32)Math.Floor(parentRect.Width / 2D - ARROW_RECTANGLE_WIDTH / 2D);
            point.Y = parentRect.Location.Y + (Int32)Math.Floor(parentRect.Height / 2D - ARROW_RECTANGLE_HEIGHT / 2D);
            _arrowsRectangle.Location = point;

            _arrowsRectangle.Width = ARROW_RECTANGLE_WIDTH + 1;
            _arrowsRectangle.Height = ARROW_RECTANGLE_HEIGHT + 1;

        }
        #endregion Arrows painting

        private void drawText(Graphics g)
        {
            Font font = _style.DrawingObjects.HeaderFont;

            // Text takes the upper half minus padding: for width 80 it gets width 72 starting 4
            // pixels in; the vertical padding is zero, so the height stays half the cell.
            Rectangle rect = _clientRectangle;
            rect.Height /= 2;
            rect.Width -= _textPadding.Horizontal;
            rect.Offset(_textPadding.Left, 0);
            rect.Height -= _textPadding.Vertical;
            rect.Offset(0, _textPadding.Top);

            g.DrawString(_text, font, _style.DrawingObjects.IntersectionElementTextBrush, rect,
                             _style.DrawingObjects.IntersectionElementTextFormat);

        }



        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // The reference is cleared, so a second Dispose does nothing.
            if (null != _arrowsBitmap)
            {
                _arrowsBitmap.Dispose();
                _arrowsBitmap = null;
            }
        }

        #endregion
    }
}
