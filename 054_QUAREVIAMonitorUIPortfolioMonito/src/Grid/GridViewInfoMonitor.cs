using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
    /// <summary>
    /// View information for the grid.
    /// </summary>
    internal sealed class GridViewInfoMonitor : GridViewInfo
    {
        /// <summary>
        /// Name of the font that holds the bid, ask and settlement marker glyphs.
        /// </summary>
        public const string QUAREVIA_SWISS_FONT_FAMILY_NAME = "QUAREVIA Swiss";

        public static readonly string QUAREVIA_SWISS_BID_SYMBOL = '\u00FA'.ToString();//define desired char
        public static readonly string QUAREVIA_SWISS_ASK_SYMBOL = '\u00FB'.ToString();//define desired char
        public static readonly string QUAREVIA_SWISS_SETTLEMENT_SYMBOL = '\u00FC'.ToString();//define desired char
        public static readonly string ELLIPSIS_SYMBOL = "...";

        /// <summary>
        /// Caches are keyed by the source Font instance, so each distinct Font object gets its own
        /// entry; entries are never removed.
        /// </summary>
        private readonly IDictionary<Font, Font> _quareviaSwissFontMap;
        private readonly IDictionary<Font, int> _symbolWidthMap;
        private readonly AppearanceObject _specialSymbolsAppearance = new AppearanceObject();

        private bool _rowsOrderHasBeenChanged;

        public GridViewInfoMonitor(GridView gridView) : base(gridView)
        {
            _quareviaSwissFontMap = new Dictionary<Font, Font>();
            _symbolWidthMap = new Dictionary<Font, int>();
        }

        public void MarkRowsOrderAsChanged()
        {
            _rowsOrderHasBeenChanged = true;
        }

        /// <summary>
        /// Returns a font of the marker family with the same size, style and unit as the source, or
        /// the source itself when it already uses that family.
        /// </summary>
        public Font GetQuareviaSwissFont(Font sourceFont)
        {
            if (sourceFont.FontFamily.Name == QUAREVIA_SWISS_FONT_FAMILY_NAME)
            {
                return sourceFont;
            }

            Font quareviaSwissFont;
            if (!_quareviaSwissFontMap.TryGetValue(sourceFont, out quareviaSwissFont))
            {
                quareviaSwissFont = new Font(QUAREVIA_SWISS_FONT_FAMILY_NAME, sourceFont.Size, sourceFont.Style, sourceFont.Unit);
                _quareviaSwissFontMap.Add(sourceFont, quareviaSwissFont);
            }

            return quareviaSwissFont;
        }

        /// <summary>
        /// Width of the marker glyph, cached per marker-family font. The ask glyph is measured and
        /// its width is used for every marker.
        /// </summary>
        public int GetSpecialSymbolWidth(Font font)
        {
            var quareviaSwissFont = GetQuareviaSwissFont(font);

            int symbolWidth;
            if (!_symbolWidthMap.TryGetValue(quareviaSwissFont, out symbolWidth))
            {
                // A temporary Graphics is created only on a cache miss and is disposed right after
                // measuring.
                using (var g = GridControl.CreateGraphics())
                {
                    var tmpSize = Painter.Paint.CalcTextSize(g, QUAREVIA_SWISS_ASK_SYMBOL, quareviaSwissFont, StringFormat.GenericDefault, int.MaxValue);
                    var swissSymbolSize = new Size((int)Math.Ceiling(tmpSize.Width), (int)Math.Ceiling(tmpSize.Height));

                    symbolWidth = swissSymbolSize.Width;
                    _symbolWidthMap.Add(quareviaSwissFont, symbolWidth);
                }
            }
            return symbolWidth;
        }

        /// <summary>
        /// Gets the symbol which represents the provided price type.
        /// </summary>
        /// <param name="priceTypeInfo">The price type info</param>
        /// <returns>The symbol which represents given price type if it is determined or empty string otherwise</returns>
        public static string GetPriceTypeSymbol(PriceTypeInfo priceTypeInfo)
        {
            switch (priceTypeInfo)
            {
                case PriceTypeInfo.Ask: return QUAREVIA_SWISS_ASK_SYMBOL;
                case PriceTypeInfo.Bid: return QUAREVIA_SWISS_BID_SYMBOL;
                case PriceTypeInfo.Settlement: return QUAREVIA_SWISS_SETTLEMENT_SYMBOL;
                // NA and Trade prices carry no marker, so the secondary text is empty.
                case PriceTypeInfo.NA:
                case PriceTypeInfo.Trade: return string.Empty;
                default:
                    // Unknown values are logged and treated like prices without a marker rather
                    // than throwing.
                    Log.Error("[GridViewInfoMonitor.GetPriceTypeSymbol] not supported price type info: {0}.", priceTypeInfo);
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the cell secondary text for the provided source appearance.
        /// It tunes the provided appearance for working with special characters associated with price types and returns the tuned appearance.
        /// </summary>
        /// <param name="sourceAppearance">The source appearance</param>
        /// <returns>The cell secondary text for the provided source appearance</returns>
        public AppearanceObject GetAppearanceForSecondaryText(AppearanceObject sourceAppearance)
        {
            // One shared appearance object is reused and overwritten on each call, so callers must
            // not keep the result across calls.
            _specialSymbolsAppearance.Assign(sourceAppearance);
            _specialSymbolsAppearance.Font = GetQuareviaSwissFont(_specialSymbolsAppearance.GetFont());

            // No trimming is applied, so the single marker glyph is never replaced with an
            // ellipsis.
            _specialSymbolsAppearance.TextOptions.Trimming = Trimming.None;
            _specialSymbolsAppearance.TextOptions.HAlignment = HorzAlignment.Center;
            return _specialSymbolsAppearance;
        }

        /// <summary>
        /// Gets the rectangle where grid rows are drawn.
        /// </summary>
        /// <returns>The rectangle where grid rows are drawn.</returns>
        public Rectangle GetRowsRectangle()
        {
            // Rows start one pixel below the band panel. For example, a panel 40 high gives rows
            // starting at Y 41.
            var clientY = ViewRects.BandPanel.Height + 1;
            return new Rectangle(View.ViewRect.X, clientY, View.ViewRect.Width, View.ViewRect.Height - clientY);
        }

        /// <summary>
        /// Gets the rectangles which are drawn by GDI (exclude rectangles drawn by DevExpress painter)
        /// </summary>
        /// <param name="invalidRectangle">The invalid rectangle</param>
        /// <returns>The rectangles which are drawn by GDI</returns>
        public ICollection<RectangleF> GetRectaglesDrawnByGdi(Rectangle invalidRectangle)
        {
            var bandRectangle = ViewRects.BandPanel;
            var sourceRects = new List<RectangleF>();
            // The band panel is always drawn by GDI.
            sourceRects.Add(bandRectangle);

            var grid = (GridControl)GridControl;
            foreach (GridColumnInfoArgs columnInfo in ColumnsInfo)
            {
                var s = grid.GetDataSourceColumn(columnInfo.Column);
                if (s != null && s.Match(ColumnTypeFilter.WorkingOrdersColumnFilter))
                {
                    // Working-order columns are drawn by GDI over their full height below the band
                    // panel.
                    var currentRect = new RectangleF(columnInfo.Bounds.X,
                                                     ClientBounds.Y + bandRectangle.Height,
                                                     columnInfo.Bounds.Width,
                                                     ClientBounds.Height - bandRectangle.Height);
                    sourceRects.Add(currentRect);
                }
            }

            // Only the part of the invalid area inside the client area counts.
            var actualInvalidRectangle = Rectangle.Intersect(ViewRects.Client, invalidRectangle);
            return filterValidRectangles(sourceRects, actualInvalidRectangle);
        }

        /// <summary>
        /// Gets total width with the provided overhang width
        /// </summary>
        /// <param name="primaryTextWidth">The primary text width</param>
        /// <param name="secondaryTextWidth">The secondary text width</param>
        /// <param name="overhangWidth">The overhang width</param>
        /// <returns>The total width</returns>
        public static int GetTotalWidthWithOverhang(int primaryTextWidth, int secondaryTextWidth, int overhangWidth)
        {
            // The marker overlaps the italic overhang of the price. For example, 50 + 12 - 2 gives
            // 60.
            return primaryTextWidth + secondaryTextWidth - overhangWidth;
        }

        /// <summary>
        /// Gets right overhang for the provided font.
        /// Overhang is width of the part where italic characters extend for their space.
        /// </summary>
        /// <param name="font">The font</param>
        /// <returns>Right overhang for the provided font if font is italic, zero otherwise</returns>
        public static int GetRightOverhang(Font font)
        {
            if (font == null)
            {
                Log.Warn("[GridViewInfoMonitor.GetRightOverhang] Font is null. Zero overhang returned.");
                return 0;
            }

            if (!font.Italic)
            {
                return 0;
            }

            // The overhang is one twelfth of the font height, rounded up. For example, a height of
            // 16 gives 2 and 24 gives 2.
            return (int)Math.Ceiling(font.Height / 12.0f);
        }

        /// <summary>
        /// Calculates rectangle where the primary text should be drawn at
        /// </summary>
        /// <param name="bounds">Cell bounds</param>
        /// <param name="primaryTextWidth">Width of primary text</param>
        /// <param name="secondaryTextWidth">Width of secondary text</param>
        /// <param name="rightOverhang">Overhang of text on the right side</param>
        /// <param name="alignment">Horizontal alignment of the text</param>
        /// <returns>The bounding rectangle for the primary text</returns>
        public static Rectangle CalculateRectangleForPrimaryText(Rectangle bounds, int primaryTextWidth, int secondaryTextWidth, int rightOverhang, StringAlignment alignment)
        {
            // Room left for the price once the marker is placed; the overhang is added back
            // because the marker may overlap it. For example, 100 - 12 + 2 gives 88.
            int reducedWidth = bounds.Width - secondaryTextWidth + rightOverhang;
            return calculateBoundingRectangle(new Rectangle(bounds.X, bounds.Y, reducedWidth, bounds.Height), primaryTextWidth, alignment);
        }

        /// <summary>
        /// Calculates rectangle where the secondary text should be drawn at
        /// </summary>
        /// <param name="primaryTextBounds">Primary text bounds</param>
        /// <param name="secondaryTextWidth">Width of secondary text</param>
        /// <param name="rightOverhang">Overhang of text on the right side</param>
        /// <returns>The bounding rectangle for the secondary text</returns>
        public static Rectangle CalculateRectangleForSecondaryText(Rectangle primaryTextBounds, int secondaryTextWidth, int rightOverhang)
        {
            // The marker starts inside the price's italic overhang, so there is no visible gap
            // between them.
            return new Rectangle(primaryTextBounds.Right - rightOverhang, primaryTextBounds.Y, secondaryTextWidth, primaryTextBounds.Height);
        }

        /// <summary>
        /// Calculates the vertical scroll for the provided settings.
        /// </summary>
        /// <param name="g">Graphic object</param>
        /// <param name="bounds">The grid bounds</param>
        /// <param name="useCache">Use cache value</param>
        public override void CalcAfterVertScroll(Graphics g, Rectangle bounds, bool useCache)
        {
            // The base recalculation runs only after a vertical scroll or an explicit reorder, and
            // the reorder flag is reset once it has been used.
            if (!VerticalScrollHasBeenActivated && !_rowsOrderHasBeenChanged)
            {
                //There is no any smart methods in GridViewInfo for scrolling and reordering rows, reordering, etc.
                //So we call this method inside Control.DoubleBuffer after EndPaint and should to re-calculate rows view info for all scroll/reorder cases here.
                //Also we block scrolling by 1 row because rows are very sensitive to comparison with newly calculated ones.
                return;
            }
            _rowsOrderHasBeenChanged = false;

            base.CalcAfterVertScroll(g, bounds, useCache);
        }

        /// <summary>
        /// Left empty on purpose so the base selection invalidation never runs.
        /// </summary>
        protected override void InvalidateSelectionRectangles()
        {
            //override to skip all stuff related to special invalidate of selection rectangles.
            //These method calls will be replaced with simple Control.Invalidate in gridControl to clear selection area properly.
        }

        private static List<RectangleF> filterValidRectangles(ICollection<RectangleF> sourceRectangles, Rectangle invalidRectangle)
        {
            var filteredRectangles = new List<RectangleF>(sourceRectangles.Count);
            foreach (var sourceRect in sourceRectangles)
            {
                var invalidRect = RectangleF.Intersect(sourceRect, invalidRectangle);
                // Parts that do not intersect the invalid rectangle are dropped, so the result can
                // be empty.
                if (!invalidRect.IsEmpty)
                {
                    filteredRectangles.Add(invalidRect);
                }
            }
            return filteredRectangles;
        }

        private static Rectangle calculateBoundingRectangle(Rectangle sourceRectangle, int textWidth, StringAlignment alignment)
        {
            // When the text is as wide as the area or wider, the whole area is returned and the
            // text is not shifted.
            if (sourceRectangle.Width <= textWidth)
            {
                return sourceRectangle;
            }

            // Alignment values other than Center, Near and Far leave X at zero.
            int resultX = 0;
            switch (alignment)
            {
                case StringAlignment.Center:
                    // Any leftover space is split evenly. For example, X 10, width 100 and text 40
                    // give X 40.
                    resultX = sourceRectangle.X + (sourceRectangle.Width - textWidth) / 2;
                    break;
                case StringAlignment.Near:
                    resultX = sourceRectangle.X;
                    break;
                case StringAlignment.Far:
                    resultX = sourceRectangle.Right - textWidth;
                    break;
            }

            return new Rectangle(resultX, sourceRectangle.Y, textWidth, sourceRectangle.Height);
        }
    }
}
