/*
 * Draws a price thermometer from the quote stored by UpdateThermometer and the colours and
 * switches in Style. Draw paints the background, then one text line with the current price on the
 * left and the net change on the right, then the range bar and the tick arrow beneath it.
 * getBackColor picks the background in this order: fast market, near the day's high, near the
 * day's low, then the plain back colour; an unset state colour falls through to the next choice.
 * drawBar places prices on the bar through positionOf, which scales them over the low-to-high
 * range.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Thermometer;

namespace QUAREVIA.Framework.UI.Controls.Utility.Thermometer
{
    /// <summary>
    /// Draws a thermometer: the current price and its net change above a bar that spans the
    /// day's range from low to high, filled from the open price to the current price in the high
    /// colour (above the open) or the low colour (below it), with a mark at the open and a tick
    /// direction arrow. The background shows fast markets and new highs or lows when the style
    /// asks for it.
    /// </summary>
    public class ThermometerPainter : IDisposable
    {
        private const int BAR_HEIGHT = 6;
        private const int MARGIN = 2;
        private const int MIN_BAR_WIDTH = 40;
        /// <summary>
        /// Widest price text expected; GetPreferredMinSize measures it to reserve room for each of
        /// the two texts.
        /// </summary>
        private const string SAMPLE_PRICE = "-00000.00";

        private readonly ThermometerStyle _style = new ThermometerStyle();
        private Font _font;
        private ThermometerQuote _quote;

        /// <summary>Gets the colours and switches.</summary>
        public ThermometerStyle Style
        {
            get { return _style; }
        }

        /// <summary>
        /// Gets or sets the font of the prices; the painter owns (and disposes) the font it is given.
        /// </summary>
        public Font Font
        {
            // Falls back to the system default font, which the setter never disposes because _font
            // stays null.
            get { return _font ?? SystemFonts.DefaultFont; }
            set
            {
                // Disposes the previous font only when a different instance is assigned, so
                // assigning the font in use again does not dispose it; assigning null disposes the
                // current one.
                if (!ReferenceEquals(_font, value) && _font != null)
                {
                    _font.Dispose();
                }
                _font = value;
            }
        }

        /// <summary>Takes the prices to show.</summary>
        public void UpdateThermometer(ThermometerQuote quote)
        {
            _quote = quote;
        }

        /// <summary>
        /// Returns the smallest size in which the prices and the bar fit.
        /// </summary>
        public Size GetPreferredMinSize()
        {
            Size text = TextRenderer.MeasureText(SAMPLE_PRICE, Font);
            // Width holds two sample prices side by side plus three margins, and is at least 40;
            // e.g. text 50 wide gives 50*2+6=106. Height is one text line, the bar and three
            // margins.
            return new Size(Math.Max(MIN_BAR_WIDTH, text.Width * 2 + MARGIN * 3), text.Height + BAR_HEIGHT + MARGIN * 3);
        }

        /// <summary>
        /// Returns the size the thermometer takes: at least the minimum size, otherwise the
        /// proposed size (a zero width or height leaves that dimension to the thermometer).
        /// </summary>
        public Size GetPreferredSize(Size proposedSize)
        {
            Size min = GetPreferredMinSize();
            // Each dimension takes the larger of the minimum and the proposed value, so a zero
            // proposal yields the minimum.
            return new Size(Math.Max(min.Width, proposedSize.Width), Math.Max(min.Height, proposedSize.Height));
        }

        /// <summary>
        /// Draws the thermometer into <paramref name="bounds"/>.
        /// </summary>
        public void Draw(Graphics graphics, Rectangle bounds)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(graphics, "graphics");
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }

            // Uses the sign of the net change when there is one, with zero counting as rising;
            // otherwise compares current with open; with neither price, the result is falling.
            bool rising = _quote.NetChange.HasValue ? _quote.NetChange.Value >= 0
                : (_quote.Current.HasValue && _quote.Open.HasValue && _quote.Current.Value >= _quote.Open.Value);
            Color backColor = getBackColor(rising);
            using (var brush = new SolidBrush(backColor))
            {
                graphics.FillRectangle(brush, bounds);
            }

            Color textColor = _style.IsTextColorBasedOnBackColor ? ColorUtilities.GetBlackWhiteActiveTextColor(backColor) : _style.ForeColor;
            int textHeight = Font.Height;
            var textBounds = new Rectangle(bounds.X + MARGIN, bounds.Y + MARGIN, bounds.Width - MARGIN * 2, textHeight);
            // The current price and the net change share textBounds with opposite alignment, so
            // they can overlap when the control is narrow.
            TextRenderer.DrawText(graphics, _quote.FormattedCurrent ?? string.Empty, Font, textBounds, textColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);

            Color netChangeColor = textColor;
            // A zero net change keeps the plain text colour.
            if (_style.IsDailyNetChangeHighlighted && _quote.NetChange.HasValue && _quote.NetChange.Value != 0)
            {
                netChangeColor = _quote.NetChange.Value > 0 ? _style.HighColor : _style.LowColor;
            }
            TextRenderer.DrawText(graphics, _quote.FormattedNetChange ?? string.Empty, Font, textBounds, netChangeColor,
                TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);

            // An eighth of the width, capped at 8; e.g. width 40 gives 5 and width 200 gives 8.
            int arrowSize = Math.Min(BAR_HEIGHT + 2, Math.Max(0, bounds.Width / 8));
            // The bar width leaves room for three margins and the arrow. Its height is at most 6
            // but shrinks to the space left under the text, down to zero.
            var bar = new Rectangle(bounds.X + MARGIN, textBounds.Bottom + MARGIN,
                Math.Max(0, bounds.Width - MARGIN * 3 - arrowSize), Math.Min(BAR_HEIGHT, Math.Max(0, bounds.Bottom - textBounds.Bottom - MARGIN * 2)));
            drawBar(graphics, bar);
            drawTickArrow(graphics, new Rectangle(bar.Right + MARGIN, bar.Y, arrowSize, bar.Height), textColor);
        }

        /// <summary>Releases the font.</summary>
        public void Dispose()
        {
            // Going through the setter disposes the owned font.
            Font = null;
        }

        private Color getBackColor(bool rising)
        {
            // Fast market wins over the new high/low check even when that check would also match.
            if (_style.IsFastMarketHighlighted && _quote.IsFastMarket)
            {
                Color fast = _style[rising ? QuoteStateColorKey.FastMarketBackPricePlus : QuoteStateColorKey.FastMarketBackPriceMinus];
                if (!fast.IsEmpty)
                {
                    return fast;
                }
            }

            if (_style.IsNewHighLowIndicatorShown && _quote.Current.HasValue && _quote.High.HasValue && _quote.Low.HasValue)
            {
                // E.g. high 110, low 100 and percentage 0.1 give tolerance 1; current 109.5 counts
                // as near the high and 100.8 as near the low. The high test runs first, and
                // because of the else-if, an unset high colour falls to BackColor without trying
                // the low colour.
                double range = _quote.High.Value - _quote.Low.Value;
                double tolerance = range * _style.NewHighLowPercentage;
                if (range > 0 && _quote.High.Value - _quote.Current.Value <= tolerance)
                {
                    Color high = _style[rising ? QuoteStateColorKey.NewHighBackPricePlus : QuoteStateColorKey.NewHighBackPriceMinus];
                    if (!high.IsEmpty)
                    {
                        return high;
                    }
                }
                else if (range > 0 && _quote.Current.Value - _quote.Low.Value <= tolerance)
                {
                    Color low = _style[rising ? QuoteStateColorKey.NewLowBackPricePlus : QuoteStateColorKey.NewLowBackPriceMinus];
                    if (!low.IsEmpty)
                    {
                        return low;
                    }
                }
            }

            return _style.BackColor;
        }

        private void drawBar(Graphics graphics, Rectangle bar)
        {
            // Too narrow for anything inside the border, so nothing is drawn.
            if (bar.Width <= 2 || bar.Height <= 0)
            {
                return;
            }

            using (var background = new SolidBrush(Color.FromArgb(235, 235, 235)))
            {
                graphics.FillRectangle(background, bar);
            }

            // Requiring High > Low keeps positionOf from dividing by zero.
            if (_quote.Current.HasValue && _quote.Open.HasValue && _quote.High.HasValue && _quote.Low.HasValue
                && _quote.High.Value > _quote.Low.Value)
            {
                int open = positionOf(_quote.Open.Value, bar);
                int current = positionOf(_quote.Current.Value, bar);
                // Compares pixel positions, so a current price on the same pixel as the open uses
                // the high colour.
                Color fill = current >= open ? _style.HighColor : _style.LowColor;
                using (var brush = new SolidBrush(fill))
                {
                    // At least one pixel wide, so an unchanged price still shows.
                    graphics.FillRectangle(brush, Math.Min(open, current), bar.Y, Math.Max(1, Math.Abs(current - open)), bar.Height);
                }
                using (var pen = new Pen(_style.MarkColor, 2))
                {
                    // The open mark starts one pixel above the bar.
                    graphics.DrawLine(pen, open, bar.Y - 1, open, bar.Bottom);
                }
            }

            using (var border = new Pen(_style.BorderColor))
            {
                // Width and height minus one keep the outline inside the bar.
                graphics.DrawRectangle(border, bar.X, bar.Y, bar.Width - 1, bar.Height - 1);
            }
        }

        private int positionOf(double price, Rectangle bar)
        {
            // E.g. low 100, high 110, price 105, bar X 10 and width 101 give fraction 0.5 and
            // position 10+50=60. Clamping keeps an open price outside the day's range at the bar's
            // edge.
            double fraction = (price - _quote.Low.Value) / (_quote.High.Value - _quote.Low.Value);
            fraction = Math.Max(0.0, Math.Min(1.0, fraction));
            return bar.X + (int)Math.Round(fraction * (bar.Width - 1));
        }

        private void drawTickArrow(Graphics graphics, Rectangle bounds, Color color)
        {
            // Needs a known tick direction and at least 3 pixels each way.
            if (!_quote.TickRange.HasValue || bounds.Width < 3 || bounds.Height < 3)
            {
                return;
            }

            Point[] triangle;
            switch (_quote.TickRange.Value)
            {
                // The colour passed in is replaced, so upward ticks use the high colour and
                // downward ticks the low colour.
                case TickRange.Upward:
                    color = _style.HighColor;
                    triangle = new[] { new Point(bounds.Left, bounds.Bottom), new Point(bounds.Right, bounds.Bottom), new Point(bounds.Left + bounds.Width / 2, bounds.Top) };
                    break;
                case TickRange.Downward:
                    color = _style.LowColor;
                    triangle = new[] { new Point(bounds.Left, bounds.Top), new Point(bounds.Right, bounds.Top), new Point(bounds.Left + bounds.Width / 2, bounds.Bottom) };
                    break;
                // An unchanged tick is a horizontal line in the text colour passed in.
                case TickRange.Unchanged:
                    using (var pen = new Pen(color, 2))
                    {
                        graphics.DrawLine(pen, bounds.Left, bounds.Top + bounds.Height / 2, bounds.Right, bounds.Top + bounds.Height / 2);
                    }
                    return;
                // Any other value draws nothing.
                default:
                    return;
            }

            using (var brush = new SolidBrush(color))
            {
                graphics.FillPolygon(brush, triangle);
            }
        }
    }
}
