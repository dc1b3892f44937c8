/*
 * Builds the bitmap shown under the cursor while a grid cell is dragged: a bordered box with an
 * optional caption line above the text, an optional icon to the right of the text, and an optional
 * cross marker at the left edge. Draw measures everything first through calcCellDragImageViewInfo,
 * which returns one CellDragImageViewInfo holding every size and position. It then paints in a
 * fixed order, so later items overlay earlier ones and the cross marker ends up on top. The cross
 * marker image is loaded from the assembly's resources once and kept in a static field for all
 * later drags.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.Resources;
using QUAREVIA.Monitor.UI.Domain;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
    internal static class CellDragImageRenderer
    {
        private const string CROSS_MARKER_RESOURCE = "QUAREVIA.Monitor.Service.Resources.cancel_16.ico";
        private const float CROSS_MARKER_OFFSET_X_PERCENT = 0.625f;
        private const int MIN_PADDING = 2;
        /// <summary>
        /// Layout computed by calcCellDragImageViewInfo and read by Draw; all points are in bitmap
        /// pixel coordinates.
        /// </summary>
        private class CellDragImageViewInfo
        {
            public Size ImageSize;
            public Point CaptionLocation;
            public Point TextLocation;
            public Point IconLocation;
            public Point CrossMarkerLocation;
            public Image CrossMarkerImage;
            public Rectangle ContentRect;
            /// <summary>
            /// DrawRectangle with a pen covers Width+1 by Height+1 pixels, so shrinking by one
            /// keeps the border line inside ContentRect and inside the bitmap.
            /// </summary>
            public Rectangle BorderRect
            {
                get
                {
                    Rectangle r = ContentRect;
                    r.Width--;
                    r.Height--;
                    return r;
                }
            }
        }
        /// <summary>
        /// Loaded on first use by getOrCreateCrossMarkerImage; if loading returns null, the load is
        /// tried again on the next drag.
        /// </summary>
        private static Image _crossImage;
        /// <summary>
        /// Draw drag image bitmap
        /// </summary>
        public static Bitmap Draw(
            ITradingDragDropInfo dragDropInfo,
            Bitmap currentDragImage,
            GridControl gridControl)
        {
            dragDropInfo.VerifyArgumentNotNull(nameof(dragDropInfo));
            gridControl.VerifyArgumentNotNull(nameof(gridControl));
            MonitorGridDragWindowStyle style = gridControl.GridStyle.TradingDragDropStyle.DragWindowStyle;
            Bitmap image;
            // The font takes the family and size of the grid's price font with the drag window's
            // font style, and it is disposed once painting ends.
            using (Font font = new Font(gridControl.GridStyle.PriceFontSizingStyle.Font, style.FontStyle))
            {
                CellDragImageViewInfo viewInfo;
                // This control graphics is used only to measure strings and to give the new bitmap
                // a compatible resolution; it is disposed before any painting starts.
                using (var graphics = gridControl.CreateGraphics())
                {
                    viewInfo = calcCellDragImageViewInfo(dragDropInfo, gridControl, graphics, font);
                    // A previous drag image of exactly the same size is painted over in place; any
                    // size change allocates a new bitmap.
                    if (currentDragImage != null && currentDragImage.Size == viewInfo.ImageSize)
                    {
                        image = currentDragImage;
                    }
                    else
                    {
                        image = new Bitmap(viewInfo.ImageSize.Width, viewInfo.ImageSize.Height, graphics);
                    }
                }
                using (var imgGraphics = Graphics.FromImage(image))
                using (var bkgBrush = new SolidBrush(style.BackColor))
                using (var txtBrush = new SolidBrush(style.TextColor))
                using (var borderPen = new Pen(style.BorderColor))
                {
                    // With a cross marker, ContentRect starts a few pixels right of zero, so the
                    // fill and border only cover the box area.
                    imgGraphics.FillRectangle(bkgBrush, viewInfo.ContentRect);
                    imgGraphics.DrawRectangle(borderPen, viewInfo.BorderRect);
                    if (!string.IsNullOrEmpty(dragDropInfo.Caption))
                    {
                        imgGraphics.DrawString(dragDropInfo.Caption, font, txtBrush, viewInfo.CaptionLocation);
                    }
                    imgGraphics.DrawString(dragDropInfo.Text, font, txtBrush, viewInfo.TextLocation);
                    if (dragDropInfo.Icon != null)
                    {
                        imgGraphics.DrawImageUnscaled(dragDropInfo.Icon, viewInfo.IconLocation.X, viewInfo.IconLocation.Y);
                    }

                    if (viewInfo.CrossMarkerImage != null)
                    {
                        // Painted last so that it overlaps the box's left border.
                        imgGraphics.DrawImageUnscaled(viewInfo.CrossMarkerImage, viewInfo.CrossMarkerLocation);
                    }
                }
            }
            return image;
        }

        private static CellDragImageViewInfo calcCellDragImageViewInfo(
            ITradingDragDropInfo dragDropInfo,
            GridControl gridControl,
            Graphics graphics,
            Font font)
        {
            CellDragImageViewInfo viewInfo = new CellDragImageViewInfo();

            // The starting height is the grid's own row line height, so the drag image is normally
            // as tall as a row.
            int lineHeight = ((CustomPaint.GridViewInfo)gridControl.MainView.GetViewInfo()).RowsInfo[0].RowLineHeight;
            Size textSize = graphics.MeasureString(dragDropInfo.Text, font).ToSize();
            // Example: row height 20 and text 50x14 gives 14+4=18, which fits, so 20 is kept and
            // padding becomes (20-14)/2=3.
            if (textSize.Height + 2 * MIN_PADDING > lineHeight)
            {
                lineHeight = textSize.Height + 2 * MIN_PADDING;
            }

            int padding = (lineHeight-textSize.Height)/2;
            // With a 16x16 icon and padding 3, the icon needs 16+6=22 > 20, so the line grows to
            // 22 while padding stays 3.
            if (dragDropInfo.Icon != null && dragDropInfo.Icon.Height + 2 * padding > lineHeight)
            {
                lineHeight = dragDropInfo.Icon.Height + 2 * padding;
            }

            // Continuing the example: 50+6=56, plus 16+3 for the icon, gives width 75. The icon
            // sits at x=56, y=(22-16)/2=3.
            int width = textSize.Width + 2* padding;
            if (dragDropInfo.Icon != null)
            {
                width += dragDropInfo.Icon.Width + padding;
            }

            viewInfo.ImageSize = new Size(width, lineHeight);
            viewInfo.TextLocation = new Point(padding, (lineHeight - textSize.Height) / 2);
            if (dragDropInfo.Icon != null)
            {
                viewInfo.IconLocation = new Point(textSize.Width + 2 * padding, (lineHeight - dragDropInfo.Icon.Height) / 2);
            }

            if (!string.IsNullOrEmpty(dragDropInfo.Caption))
            {
                Size captionSize = graphics.MeasureString(dragDropInfo.Caption, font).ToSize();
                // The caption is stacked above the text row. A 40x14 caption adds 14+3, giving
                // height 39. Text and icon move down by 17, and the width stays 75 because 46 is
                // smaller.
                viewInfo.ImageSize.Height += captionSize.Height + padding;
                if (captionSize.Width + 2 * padding > viewInfo.ImageSize.Width)
                {
                    viewInfo.ImageSize.Width = captionSize.Width + 2 * padding;
                }
                viewInfo.CaptionLocation = new Point(padding, padding);
                viewInfo.TextLocation.Offset(0, captionSize.Height + padding);
                viewInfo.IconLocation.Offset(0, captionSize.Height + padding);
            }

            viewInfo.ContentRect = new Rectangle(0, 0, viewInfo.ImageSize.Width, viewInfo.ImageSize.Height);

            if (!dragDropInfo.IsCrossMarkerVisible)
            {
                return viewInfo;
            }

            Image crossMarkerImage = getOrCreateCrossMarkerImage();
            if (crossMarkerImage == null)
            {
                return viewInfo;
            }

            viewInfo.CrossMarkerImage = crossMarkerImage;

            // For a 16-pixel-wide marker: floor(2+0.625*16)=12. Everything shifts right by 12, and
            // the box is then widened 2 pixels to the left (X=10, width 77). The marker spans x
            // 0..16, so it overlaps the box's left edge.
            int offsetForCrossMarker = (int) Math.Floor(MIN_PADDING + CROSS_MARKER_OFFSET_X_PERCENT*crossMarkerImage.Width);

            viewInfo.CaptionLocation.Offset(offsetForCrossMarker, 0);
            viewInfo.TextLocation.Offset(offsetForCrossMarker, 0);
            viewInfo.IconLocation.Offset(offsetForCrossMarker, 0);
            viewInfo.ContentRect.Offset(offsetForCrossMarker, 0);
            viewInfo.ContentRect.X -= MIN_PADDING;
            viewInfo.ContentRect.Width += MIN_PADDING;
            viewInfo.ImageSize.Width += offsetForCrossMarker;
            viewInfo.ImageSize.Height = Math.Max(viewInfo.ImageSize.Height, crossMarkerImage.Height + 2*MIN_PADDING);
            // The marker is centred vertically in the final image height; with height 39 it sits
            // at y=(39-16)/2=11.
            viewInfo.CrossMarkerLocation = new Point(0, (viewInfo.ImageSize.Height - crossMarkerImage.Height)/2);

            return viewInfo;
        }

        private static Image getOrCreateCrossMarkerImage()
        {
            if (_crossImage != null)
            {
                return _crossImage;
            }
            _crossImage = ResourceUtils.CreateImageFromResource(CROSS_MARKER_RESOURCE, typeof (Resource).Assembly);
            return _crossImage;
        }
    }
}
