using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Nugget;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
    /// <summary>
    /// Per-font-size text measurements, cached in a static table keyed by the price font size.
    /// Access to the table is not synchronized.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506: AvoidExcessiveClassCoupling", Justification = "Class is coupled by using Size class."),
     SuppressMessage("Microsoft.Maintainability", "CA1505: AvoidUnmaintainableCode", Justification = "Class is coupled by using Size class.")]
    internal sealed class SpreadNuggetLayoutMetrics
    {
        /// <summary>
        /// Filled by Register and read by GetMetrics. Layouts keep a reference to their metrics, so
        /// unregistering an entry does not affect layouts that already exist.
        /// </summary>
        private static readonly Dictionary<FontSizeKey, SpreadNuggetLayoutMetrics> _metrics = new Dictionary<FontSizeKey, SpreadNuggetLayoutMetrics>();

        //All metrics measures are in graphics pixels.
        private const float PRICE_TYPE_FONT_BASE_SIZE = 0.65f; //percent of PriceFontSize when PriceType is SpreadNuggetLayout.Buy.

        private const float DOM_VOLUME_FONT_BASE_SIZE = 0.8f; //persent of PriceFontSize

        //In order to decide what size of font should be used for symbol and trade volume we have described some constants.

        private const float TRADED_VOLUME_FONT_SIZE_DELTA = -3;

        private const float SYMBOL_LABEL_FONT_SIZE_DELTA = -4;

        private const float MINIMUM_FONT_SIZE = 1; //should be more than 0.

        public readonly Size PriceCharSize; //The size of 0x30 char without rounding

        public readonly float PriceCharWidthCorrection;

        public readonly Size PriceTypeCharSize; //The size of buy or sell char without rounding

        public readonly Size TradedVolumeCharSize; //The size of number char without rounding

        public readonly float PriceFontSize;
        public readonly float PriceTypeFontSize;
        public readonly float TradedVolumeFontSize;
        public readonly float SymbolLabelFontSize;
        public readonly float DomVolumeFontSize;

        public readonly Size DeltaSignSize;

        public readonly String PriceFontName = "Arial";

        public readonly String PriceTypeFontName = "Arial";

        public readonly String TradedVolumeFontName = "Arial";

        public readonly String SymbolLabelFontName = "Arial";

        public readonly String DomVolumeFontName = "Arial";

        /// <summary>
        /// Sizes are measured on the given surface, so they depend on its DPI. PriceTypeFontSize
        /// and DomVolumeFontSize are derived from the rounded height of the price character.
        /// </summary>
        private SpreadNuggetLayoutMetrics(Graphics g, float priceFontSize)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(g, "Drawing surface shall not be null!");
            //Setup corresponding font properties
            //priceCharSize and widthCorrection
            PriceFontSize = priceFontSize;
            using (var f = new Font(PriceFontName, PriceFontSize, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                var priceCharSizeF = SpreadNuggetPaint.MeasureNumericCharSizeF(g, f);
                PriceCharSize = priceCharSizeF.ToSize();
                // Keeps the fractional part lost by ToSize, so widths summed over many digits do
                // not come out too short.
                PriceCharWidthCorrection = priceCharSizeF.Width - PriceCharSize.Width;

                DeltaSignSize = SpreadNuggetPaint.MeasureDeltaSignChar(g, f);
            }

            //priceTypeCharSize
            // Height is percentage of PriceCharSize Height
            PriceTypeFontSize = GraphicsPixelsToFontPixels(
                                        g, PriceTypeFontName, FontStyle.Bold,
                                        PRICE_TYPE_FONT_BASE_SIZE * PriceCharSize.Height);

            using (var f = new Font(PriceTypeFontName, PriceTypeFontSize,
                                    FontStyle.Bold, GraphicsUnit.Pixel))
            {
                PriceTypeCharSize = SpreadNuggetPaint.MeasurePriceTypeChar(g, f);
            }

            //Dom Volume Char size = 0.8 * price char size
            DomVolumeFontSize = 
                GraphicsPixelsToFontPixels(g, DomVolumeFontName, FontStyle.Regular, DOM_VOLUME_FONT_BASE_SIZE * PriceCharSize.Height);

            //4. tradedVolumeCharSize
            //!TRADED_VOLUME_FONT_SIZE_DELTA should be decreased to give smaller-sized text
            TradedVolumeFontSize = priceFontSize + TRADED_VOLUME_FONT_SIZE_DELTA;
            using (var f = new Font(TradedVolumeFontName, TradedVolumeFontSize,
                                    GraphicsUnit.Pixel))
            {
                TradedVolumeCharSize = SpreadNuggetPaint.MeasureNumericChar(g, f);
            }

            // This size is not clamped, so a price font of 4 or less gives a symbol label size of
            // 0 or below.
            SymbolLabelFontSize = priceFontSize + SYMBOL_LABEL_FONT_SIZE_DELTA;
        }

        /// <summary>
        /// Returns the pixel size of the price text. Dependc on how many symbols
        /// the prices contain.
        /// </summary>
        /// <param name="numberOfPriceDigits">Defines how many symbols the string shows. <b>Can not be less than zero.</b></param>
        public int CalculatePriceTextWidth(int numberOfPriceDigits)
        {
            // Zero or negative digit counts give a width of 0.
            if (numberOfPriceDigits <= 0)
            {
                return 0;
            }
            // The product is truncated. For example, 5 digits at 7 + 0.4 gives 37.
            return (int)(numberOfPriceDigits * (PriceCharSize.Width + PriceCharWidthCorrection));
        }

        internal static SpreadNuggetLayoutMetrics GetMetrics(FontSizeKey fontSizeKey)
        {
            if (!IsRegistered(fontSizeKey))
            {
                return null;
            }
            // Returns null when the size is not registered. The constructor of the layout turns
            // that null into a Verify failure.
            return _metrics[fontSizeKey];
        }

        public static bool IsRegistered(FontSizeKey fontSizeKey)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(fontSizeKey, "fontSizeKey");
            return _metrics.ContainsKey(fontSizeKey);
        }

        /// <summary>
        /// Registering a size that is already registered changes nothing; the metrics measured
        /// first are kept.
        /// </summary>
        public static void Register(Graphics g, FontSizeKey fontSizeKey)
        {
            if (IsRegistered(fontSizeKey))
            {
                return;
            }

            var metrics = new SpreadNuggetLayoutMetrics(g, fontSizeKey.Value);
            _metrics[fontSizeKey] = metrics;
        }

        public static void Unregister(FontSizeKey fontSizeKey)
        {
            if (IsRegistered(fontSizeKey))
            {
                _metrics.Remove(fontSizeKey);
            }
        }

        public static void UnregisterAll()
        {
            _metrics.Clear();
        }

        /// <summary>
        /// Converts font pixels to graphics pixels
        /// </summary>
        /// <param name="fontName">a non-empty string</param>
        /// <param name="sizeInPoints">should be more than 0</param>
        public static float PointsToPixels(string fontName, float sizeInPoints)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(fontName, "fontName");
            QUAREVIAUtils.VerifyArgument(sizeInPoints > 0, "Size shall be more than 0!");

            using (var font = new Font(fontName, sizeInPoints, GraphicsUnit.Pixel))
            {
                // Scales the size by the ratio of pixels to points for a font of that size.
                return sizeInPoints / font.SizeInPoints * sizeInPoints;        
            }
        }

        /// <summary>
        /// Converts graphics pixels to font pixels
        /// </summary>
        /// <param name="g">drawing surface</param>
        /// <param name="fontName">a non-empty string</param>
        /// <param name="graphicsPixels">should be more than 0</param>
        public static float GraphicsPixelsToFontPixels(Graphics g, string fontName, FontStyle fontStyle, float graphicsPixels)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(fontName, "fontName");
            QUAREVIAUtils.VerifyArgument(graphicsPixels > 0, "Size shall be more than 0!");

            using (var font = new Font(fontName, graphicsPixels, fontStyle, GraphicsUnit.Pixel))
            {
                // Rounded to a whole number and never below MINIMUM_FONT_SIZE, so a Font can still
                // be created from the result.
                return RoundFontSize(font.GetHeight(g.DpiY));
            }
        }
        public static float RoundFontSize(float fontSize)
        {
            return Math.Max((float)Math.Round(fontSize, 0, MidpointRounding.AwayFromZero), MINIMUM_FONT_SIZE);
        }
    }
}
