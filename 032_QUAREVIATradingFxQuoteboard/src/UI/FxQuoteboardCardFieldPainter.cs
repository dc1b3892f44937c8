/*
 * Paints the custom cells of a quoteboard card: the symbol header with net change and spread, the
 * up/down price arrow buttons and the order properties list button. Update stores the last hit
 * info, the enabled flag and the focused row handle, and every later paint call reads them to pick
 * hover and focus colors. Each Draw method fills a rounded polygon from
 * PaintingUtility.CalculateItemRegion using the corner radius in CardPaintMetrics, draws its
 * content and sets e.Handled so the grid skips its default cell drawing. Arrow and list images are
 * requested from ImageCache by color and height.
 */
namespace QUAREVIA.Trading.FxQuoteboard.UI {

using System;
using System.Drawing;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract.Preferences;
using QUAREVIA.Trading.FxQuoteboard.Domain;

using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;


/// <summary>
/// A painter that responsible for painting data into card fields.
/// </summary>
///
internal sealed class FxQuoteboardCardFieldPainter {
    private const string CONTRACT_NOT_FOUND_TEXT = "Not found";
    private static readonly Color HOVERED_BORDER_COLOR = Color.FromArgb(255, 0x33, 0x33, 0x33);
    private static readonly Color HOVERED_FORE_COLOR = Color.FromArgb(255, 0x33, 0x33, 0x33);
    private static readonly Color SYMBOL_FIELD_FORE_COLOR = Color.FromArgb(0xFF, 0x99,
    0x99, 0x99);

    /// <summary>
    /// The ImageCache instance.
    /// </summary>
    private readonly ImageCache _imageCache;
    /// <summary>
    /// Null until Update supplies hit info; while null no cell counts as hovered.
    /// </summary>
    private LayoutViewHitInfo _lastHitInfo;
    /// <summary>
    /// Starts true, so hover colors for arrows, lists and borders apply even before the first
    /// Update.
    /// </summary>
    private bool _areControlsEnabled;
    /// <summary>
    /// The focused row keeps the appearance back color instead of the symbol's own BackColor.
    /// </summary>
    private int _focusedRowHandle;

    /// <summary>
    /// Constructor.
    /// </summary>
    ///
    /// <param name="imageCache">A cache with images.</param>
    /// <param name="cardPaintMetrics">Card paint metrics.</param>
    public FxQuoteboardCardFieldPainter(ImageCache imageCache, CardPaintMetrics cardPaintMetrics) {
        _imageCache = imageCache;

        _areControlsEnabled = true;
        SymbolDisplay = SymbolDisplay.Symbol;
        CardPaintMetrics = cardPaintMetrics;
    }

    /// <summary>
    /// Gets and sets a value indicating if symbol or description of symbol should is displayed.
    /// </summary>
    ///
    /// <value>This is the symbol display.</value>
    public SymbolDisplay SymbolDisplay { get; set; }

    /// <summary>
    /// Gets and sets card paint metrics.
    /// </summary>
    ///
    /// <value>This is the paint metrics.</value>
    public CardPaintMetrics CardPaintMetrics { get; set; }

    /// <summary>
    /// Update UI based controls states.
    /// </summary>
    ///
    /// <param name="lastHitInfo">Last customized Hit information.</param>
    /// <param name="areControlsEnabled">Controls enebled.</param>
    /// <param name="focusedRowHandle">Focused row handle.</param>
    public void Update(LayoutViewHitInfo lastHitInfo, bool areControlsEnabled, int focusedRowHandle) {
        // Only stores the values; nothing is repainted here.
        _lastHitInfo = lastHitInfo;
        _areControlsEnabled = areControlsEnabled;
        _focusedRowHandle = focusedRowHandle;
    }

    /// <summary>
    /// Draw a symbol field.
    /// </summary>
    ///
    /// <param name="e">Paint details.</param>
    public void DrawSymbolField(RowCellCustomDrawEventArgs e) {
        // The back color is computed once and shared, so the text contrast below is worked out
        // against the same color the background is filled with, hover tint included.
        Color backColor = getTextEditBackColor(e);

        drawTextEditBackground(e, backColor);
        drawSymbolFieldHeaderText(e, backColor);

        // Set even when the cell value is null and no text is drawn, so only the background shows.
        e.Handled = true;
    }

    /// <summary>
    /// Draw a price up/down field.
    /// </summary>
    ///
    /// <param name="e">Paint details.</param>
    /// <param name="isUp">True if adjustment type is up. False in other case.</param>
    public void DrawPriceAdjustField(RowCellCustomDrawEventArgs e, bool isUp) {
        // The background comes from the appearance brush, not from symbol data; only the border
        // and arrow change on hover.
        drawBackground(e);
        drawBorder(e);
        drawPriceArrowImage(e, isUp);

        e.Handled = true;
    }

    /// <summary>
    /// Draw a order properties field.
    /// </summary>
    ///
    /// <param name="e">Paint details.</param>
    public void DrawOrderPropertiesField(RowCellCustomDrawEventArgs e) {
        drawBackground(e);
        drawBorder(e);
        drawListImage(e);

        e.Handled = true;
    }

    private void drawPriceArrowImage(RowCellCustomDrawEventArgs e, bool isUp) {
        Color foreColor = getForeColor(e);
        int height = calculateImageHeight(e.Bounds.Size.Height);
        Image arrow = _imageCache.GetOrCreateArrowImage(foreColor, isUp, height);
        PaintingUtility.DrawCenteredImage(e.Graphics, e.Bounds, arrow);
    }

    private void drawListImage(RowCellCustomDrawEventArgs e) {
        Color foreColor = getForeColor(e);
        int height = calculateImageHeight(e.Bounds.Size.Height);
        Image list = _imageCache.GetOrCreateListImage(foreColor, height);
        PaintingUtility.DrawCenteredImage(e.Graphics, e.Bounds, list);
    }

    /// <summary>
    /// Keeps the image inside the rounded edges: a 24 px cell with radius 4 gives a 16 px image.
    /// </summary>
    private int calculateImageHeight(int height) {
        return height - CardPaintMetrics.CornerRadius * 2;
    }

    private void drawBorder(RowCellCustomDrawEventArgs e) {
        Point[] region = PaintingUtility.CalculateItemRegion(e.Bounds, CardPaintMetrics.CornerRadius);
        Color color = getBorderColor(e);
        Pen pen = e.Cache.GetPen(color);

        e.Graphics.DrawPolygon(pen, region);
    }

    private void drawSymbolFieldHeaderText(RowCellCustomDrawEventArgs e, Color backColor) {
        SymbolData symbol = (SymbolData)e.CellValue;

        // A null cell value is logged and no text is drawn; the background has already been
        // painted.
        if (symbol == null) {
            Log.Error("[FxQuoteboardCardFieldPainter.drawSymbolFieldHeaderText] Cell value is null. Text is not drawn.");

            return;
        }

        string spread = symbol.Spread;

        string change = symbol.NetChange;

        var rightFormat = new StringFormat();
        rightFormat.Alignment = StringAlignment.Far;
        rightFormat.Trimming = StringTrimming.EllipsisCharacter;

        var leftFormat = new StringFormat();
        leftFormat.Trimming = StringTrimming.EllipsisCharacter;

        Rectangle bounds = e.Bounds;

        int radius = CardPaintMetrics.CornerRadius;
        // The text area shrinks by half the corner radius on each side, using integer division:
        // radius 6 takes 3 px off each edge, radius 5 takes 2.
        bounds.Inflate(-radius / 2, -radius / 2);

        // The right column is kept between 15% and 50% of the inner width: with width 200 that is
        // 30 to 100 px, so a 120 px change text gets 100 and is cut with an ellipsis.
        float minWidth = bounds.Width * 0.15f;
        float maxWidth = bounds.Width * 0.5f;

        string topLeft = getSymbolFieldTopLeftAreaText(symbol);
        SizeF topRightSize = calculateRightRectangleSize(e, topLeft, change);
        float topHeight = topRightSize.Height;

        Font majorFont = CardPaintMetrics.MajorFont;
        // Converts the major font's size to pixels, for example 9 pt at 96 DPI gives 12 px; with a
        // measured top row height of 15 the bottom row starts 3 px above the top row's bottom
        // edge.
        float pointsInPixels = majorFont.SizeInPoints * e.Graphics.DpiX / 72f;
        float spaceAboveDescriptionString = topHeight - pointsInPixels;

        string bottomLeft = getSymbolFieldBottomLeftAreaText(symbol);
        SizeF bottomRightSize = calculateRightRectangleSize(e, bottomLeft, spread);
        float bottomHeight = bottomRightSize.Height;

        // The wider of the two right-hand texts sets a single column width for both rows, so
        // change and spread line up on the right.
        float rightWidth = Math.Max(topRightSize.Width, bottomRightSize.Width);
        rightWidth = Math.Max(minWidth, rightWidth);
        rightWidth = Math.Min(maxWidth, rightWidth);

        // The brush named spreadBrush paints the net change at top right, in the symbol's
        // NetChangeForeColor or else the appearance fore color, adjusted for contrast with the
        // back color.
        Color spreadForeColor = symbol.NetChangeForeColor == Color.Empty ?
            e.Appearance.ForeColor :
                symbol.NetChangeForeColor;
        spreadForeColor = ColorUtilities.CalculateAutoContrastTextColor(spreadForeColor, backColor);

        Brush spreadBrush = e.Cache.GetSolidBrush(spreadForeColor);

        var changeBounds = new RectangleF(
         bounds.Right - rightWidth,
         bounds.Y,
         rightWidth,
         topHeight);

        e.Graphics.DrawString(change, majorFont, spreadBrush, changeBounds, rightFormat);

        // The spread and the bottom-left text share this contrast-adjusted color and the minor
        // font.
        Color borderColor = ColorUtilities.CalculateAutoContrastTextColor(SYMBOL_FIELD_FORE_COLOR, backColor);
        Brush netChangeBrush = e.Cache.GetSolidBrush(borderColor);

        Font minorFont = CardPaintMetrics.MinorFont;

        var spreadBounds = new RectangleF(
         bounds.Right - rightWidth - 1,
         changeBounds.Bottom - spaceAboveDescriptionString,
         rightWidth,
         bottomHeight);

        e.Graphics.DrawString(spread, minorFont, netChangeBrush, spreadBounds, rightFormat);

        // The top-left text uses the symbol's ForeColor and FontStyle on the major font, in
        // whatever width the right column leaves.
        Color topLeftForeColor = symbol.ForeColor.IsEmpty ?
            e.Appearance.ForeColor :
                symbol.ForeColor;
        topLeftForeColor = ColorUtilities.CalculateAutoContrastTextColor(topLeftForeColor, backColor);

        Brush topLeftBrush = e.Cache.GetSolidBrush(topLeftForeColor);
        Font topLeftFont = e.Cache.GetFont(majorFont, symbol.FontStyle);

        var topLeftBounds = new RectangleF(
         bounds.X,
         bounds.Y,
         bounds.Width - rightWidth,
         topHeight);

        e.Graphics.DrawString(topLeft, topLeftFont, topLeftBrush, topLeftBounds, leftFormat);

        var bottomLeftBounds = new RectangleF(
         bounds.X + 1,
         topLeftBounds.Bottom - spaceAboveDescriptionString,
         bounds.Width - rightWidth - 2,
         bottomHeight);

        e.Graphics.DrawString(bottomLeft, minorFont, netChangeBrush, bottomLeftBounds, leftFormat);
    }

    /// <summary>
    /// Both rows are measured in the major font; when the right text is empty the width is 0, so
    /// the column falls to its 15% minimum, and the height comes from the left text so the row
    /// still has one.
    /// </summary>
    private SizeF calculateRightRectangleSize(CustomDrawEventArgs e, string leftText, string rightText) {
        Font font = CardPaintMetrics.MajorFont;

        if (string.IsNullOrEmpty(rightText)) {
            SizeF leftTextSize = e.Graphics.MeasureString(leftText, font);

            return new SizeF(0, leftTextSize.Height);
        }

        return e.Graphics.MeasureString(rightText, font);
    }

    /// <summary>
    /// For a resolved row, SymbolDisplay.Symbol puts the display symbol on the top line and any
    /// other setting puts the description there.
    /// </summary>
    private string getSymbolFieldTopLeftAreaText(SymbolData symbolData) {
        // Always show symbol for non-resolved (mixed) row.
        if (symbolData.ResolutionState == ResolutionState.Unresolved) {
            return symbolData.DisplaySymbol;
        }

        return SymbolDisplay == SymbolDisplay.Symbol ?
            symbolData.DisplaySymbol :
                symbolData.Description;
    }

    /// <summary>
    /// Unresolved rows show Not found on the bottom line; resolved rows show the display symbol
    /// there only for Both, which gives the description on top and the symbol underneath.
    /// </summary>
    private string getSymbolFieldBottomLeftAreaText(SymbolData symbolData) {
        if (symbolData.ResolutionState == ResolutionState.Unresolved) {
            return CONTRACT_NOT_FOUND_TEXT;
        }

        return SymbolDisplay == SymbolDisplay.Both ?
            symbolData.DisplaySymbol :
                string.Empty;
    }

    private void drawBackground(CustomDrawEventArgs e) {
        Point[] region = PaintingUtility.CalculateItemRegion(e.Bounds, CardPaintMetrics.CornerRadius);
        Brush brush = e.Appearance.GetBackBrush(e.Cache);
        e.Graphics.FillPolygon(brush, region);
    }

    private void drawTextEditBackground(CustomDrawEventArgs e, Color backColor) {
        Point[] region = PaintingUtility.CalculateItemRegion(e.Bounds, CardPaintMetrics.CornerRadius);
        Brush brush = e.Cache.GetSolidBrush(backColor);
        e.Graphics.FillPolygon(brush, region);
    }

    /// <summary>
    /// Starts from the appearance back color; a null cell value only logs a warning and keeps that
    /// color.
    /// </summary>
    private Color getTextEditBackColor(RowCellCustomDrawEventArgs e) {
        Color backColor = e.Appearance.BackColor;
        SymbolData symbol = (SymbolData)e.CellValue;

        if (symbol == null) {
            Log.Warn("[FxQuoteboardCardFieldPainter.getTextEditBackColor] Cell value is null.");
        } else if (symbol.BackColor != Color.Empty && _focusedRowHandle != e.RowHandle) {
            backColor = symbol.BackColor;
        }

        // The hover tint applies whatever _areControlsEnabled is, unlike the fore and border
        // colors.
        return isHovered(e) ?
            calculateHoverColor(backColor) :
                backColor;
    }

    /// <summary>
    /// Colors below 50 on the scale ColorUtilities.GetBrightness returns are lightened by 10 and
    /// all others darkened by 10, so the tint shows on both dark and light backgrounds.
    /// </summary>
    private static Color calculateHoverColor(Color color) {
        var brightness = ColorUtilities.GetBrightness(color);
        int brihtnessValue = brightness < 50 ? 10 : -10;
        return color.ChangeBrightness(brihtnessValue);
    }

    /// <summary>
    /// Uses the hover color only while the pointer is over the cell and controls are enabled;
    /// otherwise the appearance fore color is kept.
    /// </summary>
    private Color getForeColor(RowCellCustomDrawEventArgs e) {
        return isHovered(e) && _areControlsEnabled ?
            HOVERED_FORE_COLOR :
                e.Appearance.ForeColor;
    }

    private Color getBorderColor(RowCellCustomDrawEventArgs e) {
        return isHovered(e) && _areControlsEnabled ?
            HOVERED_BORDER_COLOR :
                e.Appearance.BorderColor;
    }

    /// <summary>
    /// A cell counts as hovered when the hit point stored by the last Update lies inside its
    /// bounds.
    /// </summary>
    private bool isHovered(RowCellCustomDrawEventArgs e) {
        return _lastHitInfo == null ?
            false :
                e.Bounds.Contains(_lastHitInfo.HitPoint);
    }
}
}
