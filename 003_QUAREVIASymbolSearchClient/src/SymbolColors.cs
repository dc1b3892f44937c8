using System.Drawing;

namespace QUAREVIA.SymbolSearch.Client
{
    /// <summary>
    /// Colors for <see cref="SymbolListClient"/> and <see cref="SymbolSearchClient"/>.
    /// </summary>
    public struct SymbolColors
    {
        /// <summary>
        /// The text color for symbols that were not found
        /// </summary>
        public readonly Color SymbolNotFoundTextColor;

        /// <summary>
        /// The background color for symbols that were not found
        /// </summary>
        public readonly Color SymbolNotFoundBackgroundColor;

        /// <summary>
        /// The text color for delayed quotes
        /// </summary>
        public readonly Color DelayedQuotesTextColor;

        /// <summary>
        /// The background color for delayed quotes
        /// </summary>
        public readonly Color DelayedQuotesBackgroundColor;

        /// <summary>
        /// The text color for end of day quotes
        /// </summary>
        public readonly Color EndOfDayQuotesTextColor;

        /// <summary>
        /// The background color for end of day quotes
        /// </summary>
        public readonly Color EndOfDayQuotesBackgroundColor;

        /// <summary>
        /// Empty colors
        /// </summary>
        public static readonly SymbolColors Empty;

        /// <summary>
        /// The same dark grey, RGB 41,41,41, is the default text colour for all three states.
        /// </summary>
        static readonly Color DEFAULT_TEXT_COLOR = Color.FromArgb(41, 41, 41);
        static readonly Color DEFAULT_DELAYED_QUOTES_BACKGROUND_COLOR = Color.Yellow;
        /// <summary>
        /// This is an amber, RGB 255,204,0, chosen to set end-of-day quotes apart from the pure
        /// yellow used for delayed quotes.
        /// </summary>
        static readonly Color DEFAULT_END_OF_DAY_QUOTES_BACKGROUND_COLOR = Color.FromArgb(255, 204, 00);
        /// <summary>
        /// This is a light red, RGB 255,128,128, used as the background for symbols that are not
        /// found.
        /// </summary>
        static readonly Color DEFAULT_SYMBOL_NOT_FOUND_BACKGROUND_COLOR = Color.FromArgb(255, 128, 128);
    
        /// <summary>
        /// Constructor
        /// </summary>
        public SymbolColors(Color symbolNotFoundTextColor, Color symbolNotFoundBackgroundColor,
          Color delayedQuotesTextColor, Color delayedQuotesBackgroundColor,
          Color endOfDayQuotesTextColor, Color endOfDayQuotesBackgroundColor)
        {
          SymbolNotFoundTextColor = symbolNotFoundTextColor;
          SymbolNotFoundBackgroundColor = symbolNotFoundBackgroundColor;
          DelayedQuotesTextColor = delayedQuotesTextColor;
          DelayedQuotesBackgroundColor = delayedQuotesBackgroundColor;
          EndOfDayQuotesTextColor = endOfDayQuotesTextColor;
          EndOfDayQuotesBackgroundColor = endOfDayQuotesBackgroundColor;
        }

        /// <summary>
        /// Get default colors
        /// </summary>
        public static SymbolColors GetDefaultColors()
        {
          // The arguments must follow the constructor's order: the text colour, then the
          // background colour, for not-found, delayed and end-of-day.
          return new SymbolColors(DEFAULT_TEXT_COLOR, DEFAULT_SYMBOL_NOT_FOUND_BACKGROUND_COLOR,
                                  DEFAULT_TEXT_COLOR, DEFAULT_DELAYED_QUOTES_BACKGROUND_COLOR,
                                  DEFAULT_TEXT_COLOR, DEFAULT_END_OF_DAY_QUOTES_BACKGROUND_COLOR);
        }
    }
}
