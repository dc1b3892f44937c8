// Stands in for the DevExpress grid: the painter of a banded grid view, which adds the band headers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Data;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.Drawing;

namespace DevExpress.XtraGrid.Views.BandedGrid.Drawing
{
    /// <summary>Draws a banded view as a grid view, with the band headers drawn band by band through <see cref="DrawBandCore"/> above the column headers.</summary>
    public class BandedGridPainter : GridPainter
    {
        /// <summary>Creates the painter of a banded view.</summary>
        public BandedGridPainter(BandedGridView view)
            : base(view)
        {
        }

        /// <summary>The view painted.</summary>
        public new BandedGridView View => (BandedGridView)base.View;

        private static readonly Regex HtmlTag = new Regex(@"(<[^>]*>)");

        /// <summary>
        /// Draws one band header: background, raised edges and caption; with
        /// <see cref="BandedGridOptionsView.AllowHtmlDrawHeaders"/> the caption's &lt;b&gt; parts are bold and its other tags are left out.
        /// </summary>
        protected virtual void DrawBandCore(BandedGridViewDrawArgs e, GridBandInfoArgs bi)
        {
            string caption = bi.Type == GridColumnInfoType.ColumnBody ? bi.Caption : null;
            bool html = caption != null && View.OptionsView.AllowHtmlDrawHeaders && caption.IndexOf('<') >= 0;
            DrawHeaderBox(e.Cache, bi.Bounds, bi.Appearance, html ? null : caption, ColumnSortOrder.None);
            if (html)
                drawHtmlCaption(e.Cache, Rectangle.Inflate(bi.Bounds, -4, -1), bi.Appearance, caption);
        }

        private static void drawHtmlCaption(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, string caption)
        {
            Font font = appearance.GetFont();
            using (var bold = new Font(font, font.Style | FontStyle.Bold))
            using (StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone())
            {
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
                var runs = new List<Tuple<string, Font>>();
                int boldDepth = 0;
                foreach (string part in HtmlTag.Split(caption))
                {
                    // Only <b> and </b> change the font here, and any other tag is dropped
                    // unrendered; DevExpress header HTML also renders tags such as <i>, <u> and
                    // <color>, which this stub ignores.
                    if (part.StartsWith("<"))
                        boldDepth += part.Equals("<b>", StringComparison.OrdinalIgnoreCase) ? 1 : part.Equals("</b>", StringComparison.OrdinalIgnoreCase) && boldDepth > 0 ? -1 : 0;
                    else if (part.Length > 0)
                        runs.Add(Tuple.Create(part, boldDepth > 0 ? bold : font));
                }
                float width = 0;
                foreach (var run in runs)
                    width += cache.Graphics.MeasureString(run.Item1, run.Item2, PointF.Empty, format).Width;
                HorzAlignment alignment = appearance.GetTextOptions().HAlignment;
                float x = alignment == HorzAlignment.Center ? bounds.Left + (bounds.Width - width) / 2
                    : alignment == HorzAlignment.Far ? bounds.Right - width : bounds.Left;
                foreach (var run in runs)
                {
                    if (x >= bounds.Right)
                        break;
                    float y = bounds.Top + (bounds.Height - run.Item2.GetHeight(cache.Graphics)) / 2;
                    appearance.DrawString(cache, run.Item1, Rectangle.Round(new RectangleF(x, y, bounds.Right - x, bounds.Height)), run.Item2, format);
                    x += cache.Graphics.MeasureString(run.Item1, run.Item2, PointF.Empty, format).Width;
                }
            }
        }

        /// <inheritdoc />
        internal override void DrawHeaderPanels(GridViewDrawArgs e)
        {
            var args = e as BandedGridViewDrawArgs ?? new BandedGridViewDrawArgs(e.Cache, e.ViewInfo, e.Bounds);
            BandedGridViewInfo viewInfo = args.ViewInfo;
            if (viewInfo != null && viewInfo.ViewRects.BandPanel.Height > 0)
            {
                if (viewInfo.BandIndicatorInfo != null)
                    drawBand(args, viewInfo, viewInfo.BandIndicatorInfo);
                foreach (GridBandInfoArgs band in viewInfo.BandsInfo)
                    drawBand(args, viewInfo, band);
            }
            base.DrawHeaderPanels(e);
            if (viewInfo != null && !viewInfo.FixedLineBounds.IsEmpty)
                e.Cache.FillRectangle(SystemColors.ControlDark, viewInfo.FixedLineBounds);
        }

        private void drawBand(BandedGridViewDrawArgs e, BandedGridViewInfo viewInfo, GridBandInfoArgs band)
        {
            Rectangle area = band.Type == GridColumnInfoType.ColumnBody && !viewInfo.IsFixedBand(band.Band)
                ? scrollableArea(viewInfo)
                : viewInfo.ViewRects.Client;
            Rectangle clip = Rectangle.Intersect(band.Bounds, area);
            if (clip.Width > 0 && clip.Height > 0)
            {
                GraphicsState state = e.Graphics.Save();
                try
                {
                    e.Graphics.SetClip(clip, CombineMode.Intersect);
                    DrawBandCore(e, band);
                }
                finally
                {
                    e.Graphics.Restore(state);
                }
            }
            foreach (GridBandInfoArgs child in band.Children)
                drawBand(e, viewInfo, child);
        }
    }
}
