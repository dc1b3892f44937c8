/*
 * Draws small filled marker glyphs (bars, dots, crosses, squares, diamonds, circles, carets and
 * arrows) with GDI+ for the MarkItShape value it is given. The bounds overload picks an anchor
 * point inside a rectangle, fills the whole rectangle for four shapes, derives a size from the
 * rectangle and calls the coordinate overload inside a clipped graphics container. The coordinate
 * overload splits the bar width and bar space into upper and lower halves, sets a smoothing mode
 * per shape and hands those halves to one private helper that builds and fills the polygon,
 * rectangles or ellipse. Both overloads restore the caller's graphics state when they finish, so
 * they can be called repeatedly on one Graphics.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using QUAREVIA.Monitor.Domain.Data;

namespace QUAREVIA.Monitor.UI.Domain
{
    /// <summary>
    /// Provides methods for drawing mark it shapes.
    /// </summary>
    public static class MarkItShapePaint
    {
        /// <summary>
        /// Used by the diagonal arrow helpers: dividing a half width by √2 gives equal x and y
        /// offsets whose combined length is that half width, so the shaft edges sit that far from a
        /// 45° centre line.
        /// </summary>
        private static readonly double _sqrtOf2 = Math.Sqrt(2);

        /// <summary>
        /// Paints the shape.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="bounds">The bounds.</param>
        /// <param name="markItShape">The mark it shape.</param>
        /// <param name="brush">The brush.</param>
        public static void PaintShape(Graphics graphics, Rectangle bounds,
            MarkItShape markItShape,
            Brush brush)
        {
            // Nothing is drawn when either reference is null; bounds is a struct and needs no
            // check.
            if (graphics == null || brush == null)
                return;

            // Anchor point is the rectangle's centre, using integer division; for Left 10 and
            // Width 21, x = 10 + 10 = 20.
            int x = bounds.Left + (bounds.Width / 2);
            int y = bounds.Top + (bounds.Height / 2);
            // The inner switch has no case for these four shapes, so this filled rectangle is the
            // only mark they get.
            if (markItShape == MarkItShape.LeftTgtMktBack ||
                markItShape == MarkItShape.RightTgtMktFront ||
                markItShape == MarkItShape.RightTgtMktFrontBack ||
                markItShape == MarkItShape.LeftTgtMktFront)
            {
                graphics.FillRectangle(brush, bounds);
            }

            if (markItShape == MarkItShape.UpArrowTop)
                y = bounds.Top; // moves the up arrows down to match the markit marks
            else if (markItShape == MarkItShape.DownArrowTop)
                y = bounds.Bottom - 1; // and moves the down arrows up.

            // Bounds.Bottom is Top + Height and lies just outside the rectangle, so Bottom - 1 is
            // the last pixel row inside it; the vertical and diagonal arrows are drawn from these
            // edge rows rather than from the centre.
            switch (markItShape)
            {
                case MarkItShape.UpRightArrowTop:
                case MarkItShape.UpArrowTop:
                    y = bounds.Top;
                    break;

                case MarkItShape.DownRightArrowTop:
                case MarkItShape.DownArrowTop:
                    y = bounds.Bottom - 1; // and moves the down arrows up.
                    break;
            }

            // For the right and diagonal arrows the helpers place the tip or head corner relative
            // to this x, so putting x near the right edge pins those arrows to it.
            if (markItShape == MarkItShape.LeftArrowTop ||                 // move the left arrow to the right so the
                markItShape == MarkItShape.RightArrowTop ||                // columns that have the markit mark shapes
                markItShape == MarkItShape.DownRightArrowTop ||            // will look centerd between the other column
                markItShape == MarkItShape.UpRightArrowTop)                // divider lines.
            {
                x = bounds.Right - 2;
            }

            // default some variables
            int minBoundsLength = Math.Min(bounds.Width, bounds.Height);
            // The mark thickness is 20% of the shorter side; bounds of 20 x 30 give
            // minBoundsLength 20 and size 4, passed on as barSpace and barWidth.
            int size = (int)(minBoundsLength * 0.2);

            // Record the graphics state
            GraphicsContainer gs = graphics.BeginContainer();
            // create a clip rectangle to not paint outside the shape
            graphics.SetClip(bounds);
            // paint the mark
            PaintShape(graphics, x, y, minBoundsLength, size, markItShape, brush);
            // restore the previous state
            graphics.EndContainer(gs);
        }

        /// <summary>
        /// Paints the shape.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="barSpace">The bar space.</param>
        /// <param name="barWidth">Width of the bar.</param>
        /// <param name="shape">The shape.</param>
        /// <param name="brush">The brush.</param>
        public static void PaintShape(Graphics graphics, int x, int y, int barSpace,
            int barWidth, MarkItShape shape, Brush brush)
        {
            // Same null guard as the bounds overload, since this overload is public and can be
            // called directly.
            if (graphics == null || brush == null)
                return;

            #region Variables definition
            // Total number of pixels for upper dimension like top (in north area), 
            // left (in west area) 
            int tot1 = Math.Max(1, barWidth / 2);
            // Total number of pixels for lower dimension like bottom (in south area), 
            // right (in east area)
            int tot2 = Math.Max(1, (barWidth - 1) / 2);

            // Split of barWidth into halves, each at least 1; barWidth 4 gives tot1 2, tot2 1,
            // totWidth 3, while barWidth 0 or 1 still gives tot1 1, tot2 1, totWidth 2.
            int totWidth = tot1 + tot2;

            // Half bar space (total number of pixels both upper and lower width)
            int barSpace1 = Math.Max(1, barSpace / 2);
            // Same split for barSpace; barSpace 20 gives barSpace1 10 and barSpace2 9, so
            // barSpace1 + barSpace2 is 19, one less than barSpace for even values.
            int barSpace2 = Math.Max(1, (barSpace - 1) / 2);
            #endregion


            // register prevous smoothing mode and set a new smooting mode for drawing current shape
            SmoothingMode previousSmoothingMode = graphics.SmoothingMode;
            // The caller's smoothing mode is captured first and put back after the switch, so a
            // shape's mode does not leak into later drawing on the same Graphics.
            SmoothingMode currentSmoothingMode = getSmoothingMode(shape);
            graphics.SmoothingMode = currentSmoothingMode;

            // Shapes with no case here, including the four filled-rectangle shapes, draw nothing;
            // only the smoothing mode is set and restored.
            switch (shape)
            {
                case MarkItShape.Dash:
                    paintDashShape(graphics, brush, tot1, barSpace1, x, y, barSpace2 + barSpace1, totWidth);
                    break;
                case MarkItShape.Dots:
                    paintDotsShape(graphics, brush, tot1, barSpace1, barSpace2, x, y, totWidth);
                    break;
                case MarkItShape.Cross:
                    paintCrossShape(graphics, brush, tot1, barSpace1, barSpace2, x, y);
                    break;
                case MarkItShape.Plus:
                    paintPlusShape(graphics, brush, tot1, tot2, barSpace1, x, y, barSpace2 + barSpace1);
                    break;
                case MarkItShape.UpCaret:
                    paintUpCaretShape(graphics, brush, barSpace1, x, y);
                    break;
                case MarkItShape.DownCaret:
                    paintDownCaretShape(graphics, brush, barSpace1, x, y);
                    break;
                case MarkItShape.UpBigArrow:
                    paintUpBigArrowShape(graphics, brush, barWidth, barSpace1, x, y);
                    break;
                case MarkItShape.UpRightArrowTop:
                    paintUpRightArrowShape(graphics, brush, barWidth, barSpace, x, y);
                    break;
                case MarkItShape.DownRightArrowTop:
                    paintDownRightArrowShape(graphics, brush, barWidth, barSpace, x, y);
                    break;
                case MarkItShape.LeftArrowTop:
                    paintLeftArrowShape(graphics, brush, barWidth, barSpace, x, y);
                    break;
                case MarkItShape.RightArrowTop:
                    paintRightArrowShape(graphics, brush, barWidth, barSpace, x, y);
                    break;
                case MarkItShape.DownBigArrow:
                    paintDownBigArrowShape(graphics, brush, barWidth, barSpace1, x, y);
                    break;
                case MarkItShape.UpSquare:
                    paintUpSquareShape(graphics, brush, barSpace1, x, y);
                    break;
                case MarkItShape.DownSquare:
                    paintDownSquareShape(graphics, brush, barSpace1, x, y);
                    break;
                case MarkItShape.UpDiamond:
                    paintUpDiamondShape(graphics, brush, barSpace1, x, y);
                    break;
                case MarkItShape.DownDiamond:
                    paintDownDiamondShape(graphics, brush, barSpace1, x, y);
                    break;
                case MarkItShape.UpArrowTop:
                    paintUpArrowShape(graphics, brush, barSpace, x, y);
                    break;
                case MarkItShape.DownArrowTop:
                    paintDownArrowShape(graphics, brush, barSpace, x, y);
                    break;
                case MarkItShape.None:
                    paintNoneShape(graphics, brush, tot1, barSpace1, x, y);
                    break;
                case MarkItShape.BigSquare:
                    paintBigSquareShape(graphics, brush, barSpace1, barSpace2, x, y);
                    break;
                case MarkItShape.SmallSquare:
                    paintSmallSquareShape(graphics, brush, barSpace1, x, y);
                    break;
                case MarkItShape.BigDiamond:
                    paintBigDiamondShape(graphics, brush, barSpace2, x, y);
                    break;
                case MarkItShape.SmallDiamond:
                    paintSmallDiamondShape(graphics, brush, barSpace1, x, y);
                    break;
                case MarkItShape.BigCircle:
                    paintBigCircleShape(graphics, brush, barSpace1, x, y, barSpace2 + barSpace1);
                    break;
                case MarkItShape.SmallCircle:
                    paintSmallCircleShape(graphics, brush, barSpace1, x, y, barSpace2 + barSpace1);
                    break;
                case MarkItShape.LeftPosArrow:
                    paintLeftPosArrowShape(graphics, brush, tot1, tot2, barSpace1, barSpace2, x, y);
                    break;
                case MarkItShape.RightPosArrow:
                    paintRightPosArrowShape(graphics, brush, tot1, tot2, barSpace1, barSpace2, x, y);
                    break;
                case MarkItShape.UpRightPosArrow:
                    paintUpRightPosArrowShape(graphics, brush, tot1, barSpace1, barSpace2, x, y);
                    break;
                case MarkItShape.DownRightPosArrow:
                    paintDownRightPosArrow(graphics, brush, tot1, barSpace1, barSpace2, x, y);
                    break;
                case MarkItShape.UpPosArrow:
                    paintUpPosArrowShape(graphics, brush, tot1, tot2, barSpace1, barSpace2, x, y);
                    break;
                case MarkItShape.DownPosArrow:
                    paintDownPosArrowShape(graphics, brush, tot1, tot2, barSpace1, barSpace2, x, y);
                    break;
            }
            // set the smoothing mode which was set previously
            graphics.SmoothingMode = previousSmoothingMode;
        }

        /// <summary>
        /// Picks the rendering mode from the shape kind alone.
        /// </summary>
        private static SmoothingMode getSmoothingMode(MarkItShape currentMarkItShape)
        {
            // These five shapes are built only from axis-aligned rectangles or polygons, where
            // HighSpeed (no antialiasing) keeps edges on whole pixels; all others are sloped or
            // curved and get HighQuality antialiasing.
            if (currentMarkItShape == MarkItShape.Dash
                || currentMarkItShape == MarkItShape.Plus || currentMarkItShape == MarkItShape.Dots
                || currentMarkItShape == MarkItShape.BigSquare || currentMarkItShape == MarkItShape.SmallSquare)
            {
                return SmoothingMode.HighSpeed;
            }
            return SmoothingMode.HighQuality;
        }
        /// <summary>
        /// Arrow pointing down, receiving tot1, tot2, barSpace1 and barSpace2 in that order. With
        /// tot1 2, tot2 1, barSpace1 10 and barSpace2 9, the shaft runs from x-2 to x+2 and from
        /// y-10 to y+1, the head widens to x±9 and the tip sits at (x, y+9).
        /// </summary>
        private static void paintDownPosArrowShape(Graphics graphics, Brush brush, int topHeight,
            int bottomHeight, int leftWidth, int rightWidth, int x, int y)
        {
            Point[] p = new Point[7];

            p[0] = new Point(x + bottomHeight + 1, y - leftWidth);
            p[1] = new Point(x + bottomHeight + 1, y + bottomHeight);
            p[2] = new Point(x + rightWidth, y + bottomHeight);
            p[3] = new Point(x, y + rightWidth);
            p[4] = new Point(x - rightWidth, y + bottomHeight);
            p[5] = new Point(x - topHeight, y + bottomHeight);
            p[6] = new Point(x - topHeight, y - leftWidth);

            graphics.FillPolygon(brush, p);
        }

        /// <summary>
        /// Upward mirror of the down arrow: the tip is at (x, y-barSpace1), the head's base is the
        /// row y-tot1 with wings at x±barSpace2, and the shaft runs from x-tot1 to x+tot2+1 down to
        /// y+barSpace2.
        /// </summary>
        private static void paintUpPosArrowShape(Graphics graphics, Brush brush, int topHeight,
            int bottomHeight, int leftWidth, int rightWidth, int x, int y)
        {
            Point[] p = new Point[7];

            p[0] = new Point(x, y - leftWidth);
            p[1] = new Point(x + rightWidth, y - topHeight);
            p[2] = new Point(x + bottomHeight + 1, y - topHeight);
            p[3] = new Point(x + bottomHeight + 1, y + rightWidth);
            p[4] = new Point(x - topHeight, y + rightWidth);
            p[5] = new Point(x - topHeight, y - topHeight);
            p[6] = new Point(x - rightWidth, y - topHeight);

            graphics.FillPolygon(brush, p);
        }

        /// <summary>
        /// Arrow toward the lower right: the right-angled head has its corner at (x+barSpace2,
        /// y+barSpace2) with legs running back to x and to y, and a shaft about tot1 thick runs
        /// diagonally from the corner near (x-barSpace1, y-barSpace1) into the head.
        /// </summary>
        private static void paintDownRightPosArrow(Graphics graphics, Brush brush,
            int topHeight, int leftWidth, int rightWidth, int x, int y)
        {
            Point[] p = new Point[7];

            p[0] = new Point(x + rightWidth, y + rightWidth);
            p[1] = new Point(x, y + rightWidth);
            p[2] = new Point(x + rightWidth / 2 - topHeight, y + rightWidth / 2);
            p[3] = new Point(x - leftWidth, y - leftWidth + topHeight);
            p[4] = new Point(x - leftWidth + topHeight, y - leftWidth);
            p[5] = new Point(x + rightWidth / 2 + 1, y + leftWidth / 2 - topHeight);
            p[6] = new Point(x + rightWidth, y);
            graphics.FillPolygon(brush, p);
        }

        /// <summary>
        /// Arrow toward the upper right: head corner at (x+barSpace2, y-barSpace1) with legs back
        /// to y and to x, and a diagonal shaft tot1 thick from the corner near (x-barSpace1,
        /// y+barSpace2).
        /// </summary>
        private static void paintUpRightPosArrowShape(Graphics graphics, Brush brush,
            int topHeight, int leftWidth, int rightWidth, int x, int y)
        {
            Point[] p = new Point[7];

            p[0] = new Point(x + rightWidth, y - leftWidth);
            p[1] = new Point(x + rightWidth, y);
            p[2] = new Point(x + rightWidth / 2, y - leftWidth / 2 + topHeight);
            p[3] = new Point(x - leftWidth + topHeight, y + rightWidth);
            p[4] = new Point(x - leftWidth, y + rightWidth - topHeight);
            p[5] = new Point(x + rightWidth / 2 - topHeight, y - leftWidth / 2);
            p[6] = new Point(x, y - leftWidth);

            graphics.FillPolygon(brush, p);
        }

        /// <summary>
        /// Arrow pointing right: the shaft spans x-barSpace1 to x+tot1 between y-tot1 and y+tot2+1,
        /// and the head spans x+tot1 to the tip at (x+barSpace2, y) with wings at y±barSpace2.
        /// </summary>
        private static void paintRightPosArrowShape(Graphics graphics, Brush brush, int topHeight,
            int bottomHeight, int leftWidth, int rightWidth, int x, int y)
        {
            Point[] p = new Point[7];


            p[0] = new Point(x - leftWidth, y - topHeight);
            p[1] = new Point(x - leftWidth, y + bottomHeight + 1);
            p[2] = new Point(x + topHeight, y + bottomHeight + 1);
            p[3] = new Point(x + topHeight, y + rightWidth);
            p[4] = new Point(x + rightWidth, y);
            p[5] = new Point(x + topHeight, y - rightWidth);
            p[6] = new Point(x + topHeight, y - topHeight);

            graphics.FillPolygon(brush, p);
        }

        /// <summary>
        /// Left mirror of the right arrow: the shaft starts at x+barSpace2, the head starts at
        /// x-tot1 and the tip is at (x-barSpace1, y).
        /// </summary>
        private static void paintLeftPosArrowShape(Graphics graphics, Brush brush, int topHeight,
            int bottomHeight, int leftWidth, int rightWidth, int x, int y)
        {
            Point[] p = new Point[7];

            p[0] = new Point(x + rightWidth, y - topHeight);
            p[1] = new Point(x + rightWidth, y + bottomHeight + 1);
            p[2] = new Point(x - topHeight, y + bottomHeight + 1);
            p[3] = new Point(x - topHeight, y + rightWidth);
            p[4] = new Point(x - leftWidth, y);
            p[5] = new Point(x - topHeight, y - rightWidth);
            p[6] = new Point(x - topHeight, y - topHeight);


            graphics.FillPolygon(brush, p);
        }

        /// <summary>
        /// Diameter is half the combined bar space, minus 1 once that space exceeds 2; barSpace1 10
        /// and totalWidth 19 give a circle of diameter 8 whose box starts at (x-5, y-5).
        /// </summary>
        private static void paintSmallCircleShape(Graphics graphics, Brush brush, int leftWidth, int x, int y, int totalWidth)
        {
            graphics.FillEllipse(brush, x - leftWidth / 2, y - leftWidth / 2,
                totalWidth / 2 - ((totalWidth > 2) ? 1 : 0),
                totalWidth / 2 - ((totalWidth > 2) ? 1 : 0));
        }

        /// <summary>
        /// Box starts barSpace1 up and left of the anchor with size totalWidth-1; barSpace1 10 and
        /// totalWidth 19 give an 18-pixel circle covering x-10 to x+8.
        /// </summary>
        private static void paintBigCircleShape(Graphics graphics, Brush brush, int leftWidth, int x, int y, int totalWidth)
        {
            graphics.FillEllipse(brush, x - leftWidth, y - leftWidth, totalWidth - 1, totalWidth - 1);
        }

        /// <summary>
        /// Diamond centred on the anchor with half-diagonals of barSpace1/2, so barSpace1 10 gives
        /// vertices 5 pixels out on each axis.
        /// </summary>
        private static void paintSmallDiamondShape(Graphics graphics, Brush brush, int leftWidth, int x, int y)
        {
            Point[] pointArr = new Point[4];
            pointArr[0] = new Point(x + leftWidth / 2, y);
            pointArr[1] = new Point(x, y - leftWidth / 2);
            pointArr[2] = new Point(x - leftWidth / 2, y);
            pointArr[3] = new Point(x, y + leftWidth / 2);
            graphics.FillPolygon(brush, pointArr);
        }

        /// <summary>
        /// Right and bottom vertices are barSpace2 out and left and top vertices one pixel further;
        /// barSpace2 9 gives x-10 to x+9 and y-10 to y+9.
        /// </summary>
        private static void paintBigDiamondShape(Graphics graphics, Brush brush, int rightWidth, int x, int y)
        {
            Point[] pointArr = new Point[4];
            pointArr[0] = new Point(x + rightWidth, y);
            pointArr[1] = new Point(x, y - rightWidth - 1);
            pointArr[2] = new Point(x - rightWidth - 1, y);
            pointArr[3] = new Point(x, y + rightWidth);

            graphics.FillPolygon(brush, pointArr);
        }

        /// <summary>
        /// Square centred on the anchor with half-side barSpace1/2, so barSpace1 10 covers x-5 to
        /// x+5.
        /// </summary>
        private static void paintSmallSquareShape(Graphics graphics, Brush brush, int leftWidth, int x, int y)
        {
            Point[] pointArr = new Point[4];
            pointArr[0] = new Point(x + leftWidth / 2, y - leftWidth / 2);
            pointArr[1] = new Point(x - leftWidth / 2, y - leftWidth / 2);
            pointArr[2] = new Point(x - leftWidth / 2, y + leftWidth / 2);
            pointArr[3] = new Point(x + leftWidth / 2, y + leftWidth / 2);
            graphics.FillPolygon(brush, pointArr);
        }

        /// <summary>
        /// Corners run from x-barSpace1+1 to x+barSpace2 on each axis; barSpace1 10 and barSpace2 9
        /// give x-9 to x+9, symmetric about the anchor.
        /// </summary>
        private static void paintBigSquareShape(Graphics graphics, Brush brush, int leftWidth, int rightWidth, int x, int y)
        {
            Point[] pointArr = new Point[4];
            pointArr[0] = new Point(x + rightWidth, y - leftWidth + 1);
            pointArr[1] = new Point(x - leftWidth + 1, y - leftWidth + 1);
            pointArr[2] = new Point(x - leftWidth + 1, y + rightWidth);
            pointArr[3] = new Point(x + rightWidth, y + rightWidth);
            graphics.FillPolygon(brush, pointArr);
        }

        /// <summary>
        /// A vertical bar 2·tot1 wide and about 2·barSpace1 tall, plus a short horizontal stub
        /// right of the anchor above centre and one left of it below centre. With barSpace1 10, top
        /// is y-10, bottom y+9 and delta 19/4 = 4.75, so each stub is 4 pixels long and sits about
        /// 4.75 pixels off centre.
        /// </summary>
        private static void paintNoneShape(Graphics graphics, Brush brush, int topHeight, int leftWidth, int x, int y)
        {
            float top = y - leftWidth, bottom = y + leftWidth - 1;
            float delta = (bottom - top) / 4;

            // Values are kept as floats and cast to int at each call, so fractional offsets are
            // truncated when the rectangles are placed.
            graphics.FillRectangle(brush, x - topHeight, (int)top, topHeight * 2, (int)bottom - (int)top);
            graphics.FillRectangle(brush, x + 1, (int)(y - delta - topHeight + 1), (int)delta, topHeight * 2);
            graphics.FillRectangle(brush, x - (int)delta - 1, (int)(y + delta - topHeight + 1), (int)delta, topHeight * 2);
        }

        /// <summary>
        /// Arrow whose tip is the anchor, which the bounds overload sets to the bottom row. space /
        /// 3 is integer division before the float conversion, so space 20 gives coeff 6: the head
        /// is 12 wide and 6 tall, and the shaft is 3 wide and reaches y-18.
        /// </summary>
        private static void paintDownArrowShape(Graphics graphics, Brush brush, int space, int x, int y)
        {
            float coeff = space / 3;

            PointF[] pointArr = new PointF[7];
            pointArr[0] = new PointF(x, y);
            pointArr[1] = new PointF((float)(x + 1 * coeff), (float)(y - 1 * coeff));
            pointArr[2] = new PointF((float)(x + 0.25 * coeff), (float)(y - 1 * coeff));
            pointArr[3] = new PointF((float)(x + 0.25 * coeff), (float)(y - 3 * coeff));
            pointArr[4] = new PointF((float)(x - 0.25 * coeff), (float)(y - 3 * coeff));
            pointArr[5] = new PointF((float)(x - 0.25 * coeff), (float)(y - 1 * coeff));
            pointArr[6] = new PointF((float)(x - 1 * coeff), (float)(y - 1 * coeff));

            graphics.FillPolygon(brush, pointArr);
        }

        /// <summary>
        /// Upward mirror of the down arrow: the tip at (x, y) is the top row when reached through
        /// the bounds overload, and head and shaft extend downward by the same coeff multiples.
        /// </summary>
        private static void paintUpArrowShape(Graphics graphics, Brush brush, int space, int x, int y)
        {
            float coeff = space / 3;

            PointF[] pointArr = new PointF[7];
            pointArr[0] = new PointF(x, y);
            pointArr[1] = new PointF((float)(x + 1 * coeff), (float)(y + 1 * coeff));
            pointArr[2] = new PointF((float)(x + 0.25 * coeff), (float)(y + 1 * coeff));
            pointArr[3] = new PointF((float)(x + 0.25 * coeff), (float)(y + 3 * coeff));
            pointArr[4] = new PointF((float)(x - 0.25 * coeff), (float)(y + 3 * coeff));
            pointArr[5] = new PointF((float)(x - 0.25 * coeff), (float)(y + 1 * coeff));
            pointArr[6] = new PointF((float)(x - 1 * coeff), (float)(y + 1 * coeff));

            graphics.FillPolygon(brush, pointArr);
        }

        /// <summary>
        /// Diamond hanging below the anchor: it spans y to y+barSpace1 and half-width barSpace1/2,
        /// so barSpace1 10 covers x±5 and y to y+10.
        /// </summary>
        private static void paintDownDiamondShape(Graphics graphics, Brush brush, int leftWidth, int x, int y)
        {
            Point[] pointArr = new Point[4];

            pointArr[0] = new Point(x, y);
            pointArr[1] = new Point(x + leftWidth / 2, y + leftWidth / 2);
            pointArr[2] = new Point(x, y + leftWidth);
            pointArr[3] = new Point(x - leftWidth / 2, y + leftWidth / 2);

            graphics.FillPolygon(brush, pointArr);
        }

        /// <summary>
        /// Mirror of the down diamond, rising from y to y-barSpace1.
        /// </summary>
        private static void paintUpDiamondShape(Graphics graphics, Brush brush, int leftWidth, int x, int y)
        {
            Point[] pointArr = new Point[4];

            pointArr[0] = new Point(x, y);
            pointArr[1] = new Point(x + leftWidth / 2, y - leftWidth / 2);
            pointArr[2] = new Point(x, y - leftWidth);
            pointArr[3] = new Point(x - leftWidth / 2, y - leftWidth / 2);

            graphics.FillPolygon(brush, pointArr);
        }

        /// <summary>
        /// The first vertex lies on the top edge between the second and last, so the fill is a
        /// plain rectangle barSpace1 tall below the anchor and 2·(barSpace1/2) wide.
        /// </summary>
        private static void paintDownSquareShape(Graphics graphics, Brush brush, int leftWidth, int x, int y)
        {
            Point[] pointArr = new Point[5];

            pointArr[0] = new Point(x, y);
            pointArr[1] = new Point(x + leftWidth / 2, y);
            pointArr[2] = new Point(x + leftWidth / 2, y + leftWidth);
            pointArr[3] = new Point(x - leftWidth / 2, y + leftWidth);
            pointArr[4] = new Point(x - leftWidth / 2, y);

            graphics.FillPolygon(brush, pointArr);
        }

        /// <summary>
        /// Same construction as the down square but extending upward from y to y-barSpace1.
        /// </summary>
        private static void paintUpSquareShape(Graphics graphics, Brush brush, int leftWidth, int x, int y)
        {
            Point[] pointArr = new Point[5];

            pointArr[0] = new Point(x, y);
            pointArr[1] = new Point(x + leftWidth / 2, y);
            pointArr[2] = new Point(x + leftWidth / 2, y - leftWidth);
            pointArr[3] = new Point(x - leftWidth / 2, y - leftWidth);
            pointArr[4] = new Point(x - leftWidth / 2, y);

            graphics.FillPolygon(brush, pointArr);
        }

        // ------------ arrows shapes described below ---------------------------
        private static void paintDownBigArrowShape(Graphics graphics, Brush brush, int width, int leftWidth, int x, int y)
        {
            // For non-negative width, (width*2)|1 is 2·width+1 and the integer /2 brings it back
            // to width, so square is the shaft half-width; width 4 gives 9/2 = 4. The head is
            // 4·barSpace1 wide and 2·barSpace1 tall, and the shaft runs to 10·barSpace1 above the
            // tip, past the bounds for typical sizes, where the clip from the bounds overload
            // trims it.
            float square = ((width * 2) | 1) / 2;
            PointF[] pointArr = new PointF[7];
            pointArr[0] = new PointF(x, y);
            pointArr[1] = new PointF(x + 2 * leftWidth, y - 2 * leftWidth);
            pointArr[2] = new PointF(x + square, y - 2 * leftWidth);
            pointArr[3] = new PointF(x + square, y - 10 * leftWidth);
            pointArr[4] = new PointF(x - square, y - 10 * leftWidth);
            pointArr[5] = new PointF(x - square, y - 2 * leftWidth);
            pointArr[6] = new PointF(x - 2 * leftWidth, y - 2 * leftWidth);

            graphics.FillPolygon(brush, pointArr);
        }

        private static void paintRightArrowShape(Graphics graphics, Brush brush, int width, int space, int x, int y)
        {
            // k is width - space, which makes the tip x+k+(space-width) land exactly on x. With
            // space 20 and width 4, k is -16: the shaft spans x-18 to x-6 at y±2, the head starts
            // at x-6 with wings at y±6, and the tip is at (x, y).
            int k = -(space - 1 * width);
            Point[] pointArr = new Point[7];
            pointArr[0] = new Point(x + k - width / 2, y + width / 2);
            pointArr[1] = new Point(x + k + space / 2, y + width / 2);
            pointArr[2] = new Point(x + k + space / 2, y + (space / 2 - width));
            pointArr[3] = new Point(x + k + (space - width), y);
            pointArr[4] = new Point(x + k + space / 2, y - (space / 2 - width));
            pointArr[5] = new Point(x + k + space / 2, y - width / 2);
            pointArr[6] = new Point(x + k - width / 2, y - width / 2);

            graphics.FillPolygon(brush, pointArr);
        }

        /// <summary>
        /// No offset here, so the shaft's right end is x+width/2 and the tip is x-(space-width);
        /// space 20 and width 4 give a shaft from x+2 to x-10 and a tip at x-16.
        /// </summary>
        private static void paintLeftArrowShape(Graphics graphics, Brush brush, int width, int space, int x, int y)
        {
            Point[] pointArr = new Point[7];
            pointArr[0] = new Point(x + width / 2, y + width / 2);
            pointArr[1] = new Point(x - space / 2, y + width / 2);
            pointArr[2] = new Point(x - space / 2, y + (space / 2 - width));
            pointArr[3] = new Point(x - (space - width), y);
            pointArr[4] = new Point(x - space / 2, y - (space / 2 - width));
            pointArr[5] = new Point(x - space / 2, y - width / 2);
            pointArr[6] = new Point(x + width / 2, y - width / 2);

            graphics.FillPolygon(brush, pointArr);
        }

        private static void paintDownRightArrowShape(Graphics graphics, Brush brush, int width, int space, int x, int y)
        {
            // k and y_var shift the arrow so its right-angled corner lands near (x-width/2, y),
            // the bottom row. With space 20 and width 4, k is -16 and y_var is -14, giving that
            // corner at (x-2, y) and the shaft start near (x-16, y-14).
            int k = -(space - 1 * width);
            int y_var = (int)(-(space - 1.5 * width));

            PointF[] pointArr = new PointF[7];
            // width/2 is integer division before the √2 divide, so width 4 gives offsets of about
            // 1.41 and odd widths lose their half pixel.
            pointArr[0] = new PointF((float)(x + k + (width / 2) / _sqrtOf2),
                (float)(y + y_var - (width / 2) / _sqrtOf2));

            pointArr[1] = new PointF((float)(x + k + (space / 2 + (width / 2) / _sqrtOf2)),
                (float)(y + y_var + (space / 2 - (width / 2) / _sqrtOf2)));

            pointArr[2] = new PointF((float)(x + k + (space - 1.5 * width)), (float)(y + y_var + 1.5 * width));

            pointArr[3] = new PointF((float)(x + k + (space - 1.5 * width)),
                (float)(y + y_var + (space - 1.5 * width)));

            pointArr[4] = new PointF((float)(x + k + 1.5 * width), (float)(y + y_var + (space - 1.5 * width)));

            pointArr[5] = new PointF((float)(x + k + (space / 2 - (width / 2) / _sqrtOf2)),
                (float)(y + y_var + (space / 2 + (width / 2) / _sqrtOf2)));

            pointArr[6] = new PointF((float)(x + k - (width / 2) / _sqrtOf2),
                (float)(y + y_var + (width / 2) / _sqrtOf2));

            graphics.FillPolygon(brush, pointArr);
        }

        private static void paintUpRightArrowShape(Graphics graphics, Brush brush, int width, int space, int x, int y)
        {
            int k = -(space - 1 * width);
            // Mirror of the down-right arrow: y_var is positive, so with space 20 and width 4 the
            // head corner lands at (x-2, y), the top row, and the shaft starts near (x-16, y+14).
            int y_var = (int)(space - 1.5 * width);

            PointF[] pointArr = new PointF[7];
            pointArr[0] = new PointF((float)(x + k + (width / 2) / _sqrtOf2),
                (float)(y + y_var + (width / 2) / _sqrtOf2));

            pointArr[1] = new PointF((float)(x + k + (space / 2 + (width / 2) / _sqrtOf2)),
                (float)(y + y_var - (space / 2 - (width / 2) / _sqrtOf2)));

            pointArr[2] = new PointF((float)(x + k + (space - 1.5 * width)), (float)(y + y_var - 1.5 * width));

            pointArr[3] = new PointF((float)(x + k + (space - 1.5 * width)),
                (float)(y + y_var - (space - 1.5 * width)));

            pointArr[4] = new PointF((float)(x + k + 1.5 * width), (float)(y + y_var - (space - 1.5 * width)));

            pointArr[5] = new PointF((float)(x + k + (space / 2 - (width / 2) / _sqrtOf2)),
                (float)(y + y_var - (space / 2 + (width / 2) / _sqrtOf2)));

            pointArr[6] = new PointF((float)(x + k - (width / 2) / _sqrtOf2),
                (float)(y + y_var - (width / 2) / _sqrtOf2));

            graphics.FillPolygon(brush, pointArr);
        }

        private static void paintUpBigArrowShape(Graphics graphics, Brush brush, int width, int leftWidth, int x, int y)
        {
            // Same shaft half-width trick as the down big arrow; here the tip is at the anchor and
            // the head and shaft extend downward to y+10·barSpace1.
            float square = ((width * 2) | 1) / 2;
            PointF[] pointArr = new PointF[7];
            pointArr[0] = new PointF(x, y);
            pointArr[1] = new PointF(x + 2 * leftWidth, y + 2 * leftWidth);
            pointArr[2] = new PointF(x + square, y + 2 * leftWidth);
            pointArr[3] = new PointF(x + square, y + 10 * leftWidth);
            pointArr[4] = new PointF(x - square, y + 10 * leftWidth);
            pointArr[5] = new PointF(x - square, y + 2 * leftWidth);
            pointArr[6] = new PointF(x - 2 * leftWidth, y + 2 * leftWidth);

            graphics.FillPolygon(brush, pointArr);
        }

        /// <summary>
        /// Triangle whose base runs from x-barSpace1 to x+barSpace1 along row y, with its apex
        /// barSpace1 below; the first vertex lies on the base and adds no area.
        /// </summary>
        private static void paintDownCaretShape(Graphics graphics, Brush brush, int leftWidth, int x, int y)
        {
            Point[] pointArr = new Point[4];
            pointArr[0] = new Point(x, y);
            pointArr[1] = new Point(x + leftWidth, y);
            pointArr[2] = new Point(x, y + leftWidth);
            pointArr[3] = new Point(x - leftWidth, y);

            graphics.FillPolygon(brush, pointArr);
        }

        /// <summary>
        /// Upward mirror of the down caret with its apex at y-barSpace1.
        /// </summary>
        private static void paintUpCaretShape(Graphics graphics, Brush brush, int leftWidth, int x, int y)
        {
            Point[] pointArr = new Point[4];
            pointArr[0] = new Point(x, y);
            pointArr[1] = new Point(x + leftWidth, y);
            pointArr[2] = new Point(x, y - leftWidth);
            pointArr[3] = new Point(x - leftWidth, y);

            graphics.FillPolygon(brush, pointArr);
        }

        private static void paintPlusShape(Graphics graphics, Brush brush, int topHeight,
            int bottomHeight, int leftWidth, int x, int y, int totalWidth)
        {
            // With tot1 2, tot2 1, barSpace1 10 and totalWidth 19, this horizontal bar covers x-9
            // to x+9 and is 4 pixels tall from y-1, and the vertical bar is 3 pixels wide from x-2
            // and 18 tall from y-9.
            graphics.FillRectangle(brush, x - leftWidth + 1, y - topHeight + 1, totalWidth - 1, topHeight + bottomHeight + 1);
            graphics.FillRectangle(brush, x - topHeight, y - leftWidth + 1, topHeight + bottomHeight, totalWidth - 1);
        }

        /// <summary>
        /// Two quadrilaterals, each a diagonal band about tot1 thick: the first from the top-right
        /// corner to the bottom-left, the second from the top-left to the bottom-right, both
        /// spanning x-barSpace1 to x+barSpace2.
        /// </summary>
        private static void paintCrossShape(Graphics graphics, Brush brush, int topHeight,
            int leftWidth, int rightWidth, int x, int y)
        {
            Point[] pointArr = new Point[4];
            pointArr[0] = new Point(x + rightWidth - topHeight, y - leftWidth);
            pointArr[1] = new Point(x + rightWidth, y - leftWidth + topHeight);
            pointArr[2] = new Point(x - leftWidth + topHeight, y + rightWidth);
            pointArr[3] = new Point(x - leftWidth, y + rightWidth - topHeight);

            graphics.FillPolygon(brush, pointArr);


            // The array is refilled after the first FillPolygon has drawn, so the second band
            // reuses it.
            pointArr[0] = new Point(x - leftWidth, y - leftWidth + topHeight);
            pointArr[1] = new Point(x - leftWidth + topHeight, y - leftWidth);
            pointArr[2] = new Point(x + rightWidth, y + rightWidth - topHeight);
            pointArr[3] = new Point(x + rightWidth - topHeight, y + rightWidth);

            graphics.FillPolygon(brush, pointArr);
        }

        private static void paintDotsShape(Graphics graphics, Brush brush, int topHeight,
            int leftWidth, int rightWidth, int x, int y, int totalHeight)
        {
            // One-pixel-wide vertical strokes every 4 pixels from x-barSpace1 up to x+barSpace2;
            // barSpace1 10 and barSpace2 9 give strokes at x-10, x-6, x-2, x+2 and x+6, each
            // totalHeight+1 tall from y-tot1. With both halves at 1 only the stroke at x-1 is
            // drawn.
            for (int xi = x - leftWidth; xi < x + rightWidth + 1; xi += 4)
                graphics.FillRectangle(brush, xi, y - topHeight, 1, totalHeight + 1);
        }

        private static void paintDashShape(Graphics graphics, Brush brush, int topHeight,
            int leftWidth, int x, int y, int totalWidth, int totalHeight)
        {
            // Horizontal bar from x-barSpace1+1, totalWidth-1 wide and totalHeight-1 tall;
            // barSpace1 10, totalWidth 19 and totalHeight 3 give an 18 x 2 bar starting at (x-9,
            // y-1), and the minimum totalHeight of 2 still leaves one row.
            graphics.FillRectangle(brush, x - leftWidth + 1, y - topHeight + 1, totalWidth - 1, totalHeight - 1);
        }
    }
}
