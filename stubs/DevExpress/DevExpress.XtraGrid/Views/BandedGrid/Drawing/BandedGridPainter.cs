// Stands in for the DevExpress grid: the painter of a banded grid view, which adds the band headers.
using System.Drawing;
using System.Drawing.Drawing2D;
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

        /// <summary>Draws one band header: background, raised edges and caption.</summary>
        protected virtual void DrawBandCore(BandedGridViewDrawArgs e, GridBandInfoArgs bi)
        {
            DrawHeaderBox(e.Cache, bi.Bounds, bi.Appearance, bi.Type == GridColumnInfoType.ColumnBody ? bi.Caption : null, ColumnSortOrder.None);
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
