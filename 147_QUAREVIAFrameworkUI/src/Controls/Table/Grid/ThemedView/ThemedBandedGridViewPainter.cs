/*
 * Paints the themed banded view by overriding steps of the base banded painter. Draw lets the base
 * paint everything, then overlays the row insert line and a frame around the drag target cell,
 * both taken from the layout. DrawRow adds a row header button and then raises the view's custom
 * row drawing. DrawRegularRowCell recolours header-column and focused cells, and paints
 * owner-drawn cells as plain display text. DrawBandCore gives the selected band a
 * selection-coloured appearance copy and lets a handler replace the default drawing, which adds
 * handler captions, splitter lines and the sort shape; every colour comes from the view's
 * TableStyle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid.Drawing;
using DevExpress.XtraGrid.Views.Grid.Drawing;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>
    /// Paints a <see cref="ThemedBandedGridViewBase"/>: the first column as row headers with their
    /// custom buttons, the focused cell in the selection colours, the selected band and the sort
    /// direction of a sorting band, the cells the owner draws as plain text, the target of a
    /// dragged cell and the insert line of dragged rows, and lets the view's handlers draw over
    /// rows, replace the captions of band headers and the image of the sort direction.
    /// </summary>
    public class ThemedBandedGridViewPainter : BandedGridPainter
    {
        /// <summary>Creates the painter of <paramref name="view"/>.</summary>
        public ThemedBandedGridViewPainter(ThemedBandedGridViewBase view)
            : base(view)
        {
        }

        private ThemedBandedGridViewBase ThemedView
        {
            get { return (ThemedBandedGridViewBase)View; }
        }

        /// <inheritdoc/>
        public override void Draw(ViewDrawArgs e)
        {
            // The overlays come after base.Draw so they lie above rows and cells; with a layout
            // that is not the themed one, only the base drawing is done.
            base.Draw(e);
            var viewInfo = e.ViewInfo as ThemedBandedGridViewInfo;
            if (viewInfo == null)
            {
                return;
            }
            var view = ThemedView;
            // The layout sets RowInsertRect while rows are dragged; when it is empty no insert
            // line is filled.
            if (!viewInfo.RowInsertRect.IsEmpty)
            {
                e.Cache.FillRectangle(view.TableStyle.DragRowInsertPositionColor, viewInfo.RowInsertRect);
            }
            var target = view.DragTargetCell;
            var cell = target == null ? null : viewInfo.GetGridCellInfo(target.RowHandle, target.Column);
            // Cells of 2 pixels or less on a side get no frame. The frame is drawn with Width-1
            // and Height-1 so it stays inside the cell: a 50x20 cell at (10,5) is framed from
            // (10,5) to (59,24).
            if (cell != null && cell.Bounds.Width > 2 && cell.Bounds.Height > 2)
            {
                var r = cell.Bounds;
                e.Graphics.DrawRectangle(e.Cache.GetPen(view.TableStyle.SelectionBackColor), r.X, r.Y, r.Width - 1, r.Height - 1);
            }
        }

        /// <summary>Draws a table button (a framed plus or minus) fitted into <paramref name="bounds"/>, in the view's header colours.</summary>
        protected void DrawTableButton(Graphics graphics, TableButton button, Rectangle bounds)
        {
            // Uses the same call and header colours as drawRowHeaderButton, so buttons drawn here
            // match the row header buttons.
            var style = ThemedView.TableStyle;
            TableDrawingObjects.DrawButton(graphics, button, bounds, style.HeaderBackColor, style.HeaderTextColor);
        }

        /// <inheritdoc/>
        protected override void DrawRow(GridViewDrawArgs e, GridRowInfo ri)
        {
            // The button and the custom row drawing come after the base row, so they paint over
            // its cells, and the handler sees the row with its button already drawn.
            base.DrawRow(e, ri);
            var view = ThemedView;
            drawRowHeaderButton(e, ri, view);
            view.RaiseCustomDrawRow(new CustomDrawRowEventArgs(e, ri));
        }

        /// <inheritdoc/>
        protected override void DrawRegularRowCell(GridViewDrawArgs e, GridCellInfo cell)
        {
            var view = ThemedView;
            var style = view.TableStyle;
            // The header column wins over focus: a focused cell in the header column keeps the
            // header colours. Colours go into cell.Appearance before either draw path, so
            // drawCellText and the base drawing both use them.
            if (view.IsHeaderColumn(cell.Column))
            {
                cell.Appearance.BackColor = style.HeaderBackColor;
                cell.Appearance.ForeColor = style.HeaderTextColor;
            }
            else if (view.DrawFocusedCellSelection && cell.RowHandle == view.FocusedRowHandle && cell.Column == view.FocusedColumn)
            {
                cell.Appearance.BackColor = style.SelectionBackColor;
                cell.Appearance.ForeColor = style.SelectionForeColor;
            }
            // Owner-drawn cells skip the base cell drawing entirely and get only a background fill
            // and the display text.
            if (view.IsCellCustomDrawn(cell.RowHandle, cell.Column))
            {
                drawCellText(e, cell, view.GetRowCellDisplayText(cell.RowHandle, cell.Column));
                return;
            }
            base.DrawRegularRowCell(e, cell);
        }

        /// <inheritdoc/>
        protected override void DrawBandCore(BandedGridViewDrawArgs e, GridBandInfoArgs bi)
        {
            var view = ThemedView;
            var appearance = bi.Appearance;
            if (bi.Band != null && bi.Band == view.SelectedBand)
            {
                // A copy, so the band's own appearance keeps its colours once it is deselected.
                var selected = new AppearanceObject();
                selected.Assign(appearance);
                selected.BackColor = view.TableStyle.SelectionBackColor;
                selected.ForeColor = view.TableStyle.SelectionForeColor;
                bi.Appearance = selected;
            }
            // The finally block puts the band's own appearance back even if a handler or the
            // drawing throws, so the selection copy never outlives this call.
            try
            {
                // The default drawing is wrapped in a callback passed in the args; when
                // RaiseCustomDrawBandPanel returns false, the default drawing runs here.
                var args = new ThemedBandedGridViewCustomDrawArgs<BandedGridViewDrawArgs>(e, () => drawBand(e, bi));
                if (!view.RaiseCustomDrawBandPanel(args))
                {
                    args.DefaultDraw();
                }
            }
            finally
            {
                bi.Appearance = appearance;
            }
        }

        private void drawBand(BandedGridViewDrawArgs e, GridBandInfoArgs bi)
        {
            var view = ThemedView;
            // The caption area is the band shrunk by 4 pixels on each side and 1 pixel top and
            // bottom: a 100x20 band at (0,0) gives (4,1) with size 92x18. Without a band there is
            // no request.
            var request = bi.Band == null ? null : new CustomCaptionRequestEventArgs(bi.Band, e.Cache, bi.Appearance, bi.Caption,
                Rectangle.Inflate(bi.Bounds, -4, -1));
            // When a handler answers the request, the base draws the band without a caption and
            // the request's captions are drawn over it. The finally block restores the caption so
            // the band keeps it for later paints.
            if (request != null && view.RaiseCustomCaptionRequest(request))
            {
                var caption = bi.Caption;
                bi.Caption = null;
                try
                {
                    base.DrawBandCore(e, bi);
                }
                finally
                {
                    bi.Caption = caption;
                }
                drawCaptions(e, bi, request);
            }
            else
            {
                base.DrawBandCore(e, bi);
            }
            var style = view.TableStyle;
            var bounds = bi.Bounds;
            // Bands 1 pixel wide or high or less get no splitter lines, divider or sort shape.
            if (bounds.Width <= 1 || bounds.Height <= 1)
            {
                return;
            }
            // The left splitter goes on the first pixel column and the right one on the last. The
            // bottom divider is drawn unless the view suppresses it.
            e.Graphics.DrawLine(e.Cache.GetPen(style.HeaderSplitterLeftColor), bounds.X, bounds.Y, bounds.X, bounds.Bottom - 1);
            e.Graphics.DrawLine(e.Cache.GetPen(style.HeaderSplitterRightColor), bounds.Right - 1, bounds.Y, bounds.Right - 1, bounds.Bottom - 1);
            if (!view.SupressDefaultHeaderBottomLineDrawing)
            {
                e.Graphics.DrawLine(e.Cache.GetPen(style.RowColumnDividerColor), bounds.X, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
            }
            // The sort direction is that of the band's first visible child column. It is shown
            // only when both view flags are on and that column is sorted.
            if (view.DrawSortingShape && view.AllowSortUsingBands)
            {
                var column = ThemedBandedGridViewBase.GetFirstChildVisibleColumn(bi.Band);
                if (column != null && column.SortOrder != ColumnSortOrder.None)
                {
                    var color = bi.Appearance.GetForeColor();
                    var image = view.RequestSortingShapeImage(new CustomSortingShapeRequestEventArgs(bi.Band, column.SortOrder, color));
                    if (image != null)
                    {
                        // A handler's image is right-aligned 4 pixels from the edge and centred
                        // vertically, and drawn only if it starts right of the band's left edge.
                        // For example, a 16-pixel image in an 18-pixel band at X=0 gives x = -2,
                        // so it is not drawn.
                        int x = bounds.Right - image.Width - 4;
                        if (x > bounds.X)
                        {
                            e.Graphics.DrawImage(image, x, bounds.Y + (bounds.Height - image.Height) / 2, image.Width, image.Height);
                        }
                    }
                    else
                    {
                        // Without a handler image, a built-in triangle is drawn in the band's text
                        // colour.
                        drawSortShape(e, bounds, column.SortOrder, color);
                    }
                }
            }
        }

        private static void drawCaptions(BandedGridViewDrawArgs e, GridBandInfoArgs bi, CustomCaptionRequestEventArgs request)
        {
            using (var format = captionFormat())
            {
                foreach (var caption in request.Captions)
                {
                    // Entries with empty text or an empty rectangle are skipped. Each of the
                    // others is drawn in its own rectangle with the band's appearance and font.
                    if (!string.IsNullOrEmpty(caption.Key) && caption.Value.Width > 0 && caption.Value.Height > 0)
                    {
                        bi.Appearance.DrawString(e.Cache, caption.Key, caption.Value, bi.Appearance.GetFont(), format);
                    }
                }
            }
        }

        private static void drawCellText(GridViewDrawArgs e, GridCellInfo cell, string text)
        {
            var bounds = cell.Bounds;
            var appearance = cell.Appearance;
            var back = appearance.GetBackColor();
            // An empty or fully transparent background is not filled, so what is beneath shows
            // through.
            if (!back.IsEmpty && back.A > 0)
            {
                e.Cache.FillRectangle(back, bounds);
            }
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            using (var format = captionFormat())
            {
                // The text is inset 2 pixels left and right and drawn on one line, centred
                // vertically and trimmed with an ellipsis.
                appearance.DrawString(e.Cache, text, Rectangle.Inflate(bounds, -2, 0), appearance.GetFont(), format);
            }
        }

        /// <summary>
        /// Each call returns a new StringFormat, which the callers dispose with using.
        /// </summary>
        private static StringFormat captionFormat()
        {
            return new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
        }

        private static void drawSortShape(BandedGridViewDrawArgs e, Rectangle bounds, ColumnSortOrder order, Color color)
        {
            // For a band at (0,0) sized 100x20: x = 100-7-5 = 88 and y = (20-3)/2 = 8. Ascending
            // gives (88,11),(95,11),(91,7), pointing up; descending gives (88,8),(95,8),(91,12),
            // pointing down.
            const int size = 7;
            int x = bounds.Right - size - 5;
            int y = bounds.Y + (bounds.Height - size / 2) / 2;
            if (x <= bounds.X)
            {
                return;
            }
            var points = order == ColumnSortOrder.Ascending
                ? new[] { new Point(x, y + size / 2), new Point(x + size, y + size / 2), new Point(x + size / 2, y - 1) }
                : new[] { new Point(x, y), new Point(x + size, y), new Point(x + size / 2, y + size / 2 + 1) };
            // The smoothing mode is restored after the fill so later drawing on the same Graphics
            // is not antialiased.
            var mode = e.Graphics.SmoothingMode;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.FillPolygon(e.Cache.GetSolidBrush(color), points);
            e.Graphics.SmoothingMode = mode;
        }

        private static void drawRowHeaderButton(GridViewDrawArgs e, GridRowInfo ri, ThemedBandedGridViewBase view)
        {
            // The view chooses the button for each row; None means this row gets no button.
            var button = view.RequestRowHeaderCustomButton(ri.RowHandle);
            if (button == TableButton.None)
            {
                return;
            }
            // The button sits in this row's cell of the view's button column; when the layout has
            // no such cell, nothing is drawn.
            var cell = e.ViewInfo.GetGridCellInfo(ri.RowHandle, view.RowHeaderCustomButtonColumn);
            if (cell == null)
            {
                return;
            }
            var r = ThemedBandedGridViewBase.GetRowHeaderButtonBounds(cell.Bounds);
            TableDrawingObjects.DrawButton(e.Graphics, button, r, view.TableStyle.HeaderBackColor, view.TableStyle.HeaderTextColor);
        }
    }
}
