using System.Drawing;

namespace QUAREVIA.Options.OptionWindow.Controller
{
    /// <summary>
    /// Provides option preferences settings.
    /// </summary>
    public sealed class OptionPreferenceSettings
    {
        /// <summary>
        /// Provides an empty object.
        /// </summary>
        public static OptionPreferenceSettings Empty = new OptionPreferenceSettings(Color.Empty,
                                                                                    Color.Empty,
                                                                                    Color.Empty,
                                                                                    Color.Empty,
                                                                                    Color.Empty,
                                                                                    Color.Empty,
                                                                                    Color.Empty,
                                                                                    false,
                                                                                    false);
        /// <summary>
        /// Initializes a new instanse of the <see cref="OptionPreferenceSettings"/> class with specified option preferences settings.
        /// </summary>
        /// <param name="yesterdayForeColor">The yesterday foreground color.</param>
        /// <param name="yesterdayBackColor">The yesterday background color.</param>
        /// <param name="oldForeColor">The old foreground color.</param>
        /// <param name="oldBackColor">The old background color.</param>
        /// <param name="staleForeColor">The stale foreground color.</param>
        /// <param name="staleBackColor">The stale background color.</param>
        /// <param name="atTheMoneyColor">The at the money color.</param>
        /// <param name="isForePriceColoringUsed">Indicates whether the foreground color coloring is applicable.</param>
        /// <param name="isBackPriceColoringUsed">Indicates whether the background color coloring is applicable.</param>
        public OptionPreferenceSettings(Color yesterdayForeColor, Color yesterdayBackColor,
                                        Color oldForeColor, Color oldBackColor,
                                        Color staleForeColor, Color staleBackColor,
                                        Color atTheMoneyColor,
                                        bool isForePriceColoringUsed, bool isBackPriceColoringUsed)
        {
            // All values are stored as given; no colour is checked, so Color.Empty is a valid
            // setting and is what the shared Empty instance holds everywhere.
            YesterdayForeColor = yesterdayForeColor;
            YesterdayBackColor = yesterdayBackColor;

            OldForeColor = oldForeColor;
            OldBackColor = oldBackColor;

            StaleForeColor = staleForeColor;
            StaleBackColor = staleBackColor;

            // Only one at-the-money colour is kept, with no separate foreground and background
            // pair as the yesterday, old and stale states have.
            AtTheMoneyColor = atTheMoneyColor;

            // These two flags are independent, so foreground and background price colouring can be
            // switched on separately or together.
            IsForePriceColoringUsed = isForePriceColoringUsed;
            IsBackPriceColoringUsed = isBackPriceColoringUsed;
        }

        /// <summary>
        /// Gets the yesterday foreground color.
        /// </summary>
        public Color YesterdayForeColor { get; private set; }

        /// <summary>
        /// Gets the yesterday background color.
        /// </summary>
        public Color YesterdayBackColor { get; private set; }

        /// <summary>
        /// Gets the old foreground color.
        /// </summary>
        public Color OldForeColor { get; private set; }

        /// <summary>
        /// Gets the old background color.
        /// </summary>
        public Color OldBackColor { get; private set; }

        /// <summary>
        /// Gets the stale foreground color.
        /// </summary>
        public Color StaleForeColor { get; private set; }

        /// <summary>
        /// Gets the stale background color.
        /// </summary>
        public Color StaleBackColor { get; private set; }

        /// <summary>
        /// Gets the at the money color.
        /// </summary>
        public Color AtTheMoneyColor { get; private set; }

        /// <summary>
        /// Gets a boolean value indicating whether the foreground color coloring is applicable.
        /// </summary>
        public bool IsForePriceColoringUsed { get; private set; }

        /// <summary>
        /// Gets a boolean value indicating whether the background color coloring is applicable.
        /// </summary>
        public bool IsBackPriceColoringUsed { get; private set; }
    }
}
