/*
 * Holds one monitor instance's display settings as [Preference]-tagged properties of a
 * PreferenceConsumerBase: theme identity, ten colors, grid flags, font size, watch-list layout and
 * last-used symbols. Settings come in from a color theme (CopyFromColorTheme copies id, name and
 * custom flag, then the colors) or from a MonitorControlStyle (CopyFromStyle). They go out through
 * CopyToColorTheme and CopyToStyle. The public properties and the explicit IColorTheme and
 * IThemeColors members read and write the same backing fields, so a change through one view shows
 * in the other. IThemeColors.Assign carries only the ten colors; theme metadata and grid flags are
 * copied by separate steps.
 */
using System;
using System.Drawing;

using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls.Utility.Thermometer;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.UI.Accessories.Preferences;
using QUAREVIA.Monitor.UI.Domain;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences
{
    /// <summary>
    /// The consumer name and version constants below are passed to this attribute, so they must
    /// stay compile-time constants.
    /// </summary>
    [PreferenceDescription(MONITOR_PREFERENCE_CONSUMER, MONITOR_PREFERENCE_VERSION)]
    internal class MonitorPreferences
        : PreferenceConsumerBase
        , IColorTheme
        , IThemeColors
    {
        /// <summary>
        /// Identifies this consumer in the attribute above; changing the string gives the class a
        /// different identity there.
        /// </summary>
        public const string MONITOR_PREFERENCE_CONSUMER = "QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences.MonitorPreferences";

        public const int MONITOR_PREFERENCE_VERSION = 2;

        /// <summary>
        /// Same text as the Name given in the FontSize property's Preference attribute, which
        /// repeats it as a literal.
        /// </summary>
        public const string FONT_SIZE_PROPERTY_NAME = "FontSize";

        /// <summary>
        /// Attribute arguments must be constants, so AreIndicatorParametersShown's attribute
        /// repeats true literally instead of using this static readonly field; changing one does
        /// not change the other.
        /// </summary>
        public static readonly bool DefaultAreIndicatorParametersShown = true;

        /// <summary>
        /// The zero value of the QuoteMode enum, held as a const so the QuoteMode attribute can use
        /// it as its DefaultValue.
        /// </summary>
        private const QuoteMode DEFAULT_QUOTE_MODE = default(QuoteMode);
        private const string DEFAULT_THEME_NAME = "Dark Theme 1";

        private bool _isCustomTheme;
        private bool _isPriceColoringUsed;
        private bool _isTradeColoringUsed;

        private QuoteMode _quoteMode;

        /// <summary>
        /// Starts as Guid.Empty, but the constructor replaces it with the predefined default theme
        /// id.
        /// </summary>
        private Guid _themeId = Guid.Empty;
        private string _themeName = DEFAULT_THEME_NAME;
        private bool _isWatchListVisible;
        private bool _isWatchListCollapsed;

        private int _watchListWidth;

        private string _lastUsedInstrumentMonitorSymbol;
        private string _lastUsedPortfolioMonitorSymbol;

        /// <summary>
        /// The color fields start from the style classes' own defaults; the Preference attributes
        /// on the color properties give no DefaultValue of their own.
        /// </summary>
        private Color _headerBackgroundColor = MonitorPanelStyleBase.DefaultHeaderBackColor;
        private Color _headerTextColor = MonitorPanelStyleBase.DefaultHeaderTextColor;
        private Color _textColor = MonitorPanelStyleBase.DefaultTextColor;
        private Color _oddRowBackColor = MonitorGridStyle.DefaultOddRowBackColor;
        private Color _evenRowBackColor = MonitorGridStyle.DefaultEvenRowBackColor;
        private Color _rowColumnDividerColor = MonitorGridStyle.DefaultRowColumnDividerColor;
        private Color _headerDividerColor = MonitorPanelStyleBase.DefaultHeaderDividerColor;
        private Color _thermometerHighColor = ThermometerStyle.DefaultThermometerHighColor;
        private Color _thermometerLowColor = ThermometerStyle.DefaultThermometerLowColor;
        private Color _thermometerOpenColor = ThermometerStyle.DefaultThermometerMarkColor;
        
        /// <summary>
        /// Some of these initializers come from MonitorGridStyle while the matching attributes give
        /// literal defaults; the two are separate values and need to be changed together.
        /// </summary>
        private bool _areStudiesColored = MonitorGridStyle.DefaultAreStudiesColored;
        private bool _areIndicatorParametersShown = DefaultAreIndicatorParametersShown;
        private bool _isSymbolColoringUsed = MonitorGridStyle.DefaultIsSymbolColoringUsed;
        private bool _useSlimRowAutoHeight = MonitorGridStyle.DefaultUseSlimRowAutoHeight;
        private bool _showRowHeadersColumn = MonitorGridStyle.DefaultShowRowHeadersColumn;

        /// <summary>
        /// Starts at Large, while the FontSize property's attribute declares Regular as its
        /// DefaultValue; the two are independent.
        /// </summary>
        private FontSize _fontSize = FontSize.Large;

        public MonitorPreferences(IPreferenceManager preferenceManager, Guid instanceId)
            :
            base(preferenceManager, instanceId)
        {
            // Replaces the Guid.Empty initializer, so a new instance points at the predefined
            // default theme before any preference is applied.
            _themeId = PredefinedColorThemes.DefaultThemeId;

            // Both last-used symbols start at the branding's default contract name.
            _lastUsedInstrumentMonitorSymbol = BrandingHelper.Instance.DefaultContractName;
            _lastUsedPortfolioMonitorSymbol = BrandingHelper.Instance.DefaultContractName;

            // HighlightLastTrade is an auto-property with no field initializer, so the branding
            // value set here is its starting value.
            HighlightLastTrade = BrandingHelper.Instance.SpreadsheetTraderHighlightLastTrade;
        }

        /// <summary>
        /// Text form of ThemeId for the preference store; ThemeId itself carries no Preference
        /// attribute, so the id reaches the preference framework only through this property.
        /// </summary>
        [Preference]
        public string ThemeIdAsText
        {
            get
            {
                return _themeId.ToString();
            }

            set
            {
                // new Guid throws ArgumentNullException on null and FormatException on text that
                // is not a GUID; nothing is written to _themeId in those cases.
                _themeId = new Guid(value);
            }
        }

        public Guid ThemeId
        {
            get
            {
                return _themeId;
            }

            set
            {
                _themeId = value;
            }
        }

        [Preference(DefaultValue = false)]
        public Boolean IsCustomTheme
        {
            get
            {
                return _isCustomTheme;
            }

            set
            {
                _isCustomTheme = value;
            }
        }

        [Preference(DefaultValue = DEFAULT_THEME_NAME)]
        public String ThemeName
        {
            get
            {
                return _themeName;
            }

            set
            {
                // Null becomes an empty string, so ThemeName never returns null; IColorTheme.Name
                // passes through this setter and gets the same rule.
                _themeName = value ?? String.Empty;
            }
        }

        [Preference]
        public Color HeaderTextColor
        {
            get
            {
                return _headerTextColor;
            }

            set
            {
                _headerTextColor = value;
            }
        }

        [Preference]
        public Color TextColor
        {
            get
            {
                return _textColor;
            }

            set
            {
                _textColor = value;
            }
        }

        [Preference]
        public Color HeaderBackColor
        {
            get
            {
                return _headerBackgroundColor;
            }

            set
            {
                _headerBackgroundColor = value;
            }
        }

        [Preference]
        public Color OddRowBackColor
        {
            get
            {
                return _oddRowBackColor;
            }

            set
            {
                _oddRowBackColor = value;
            }
        }

        [Preference]
        public Color EvenRowBackColor
        {
            get
            {
                return _evenRowBackColor;
            }

            set
            {
                _evenRowBackColor = value;
            }
        }

        [Preference]
        public Color RowColumnDividerColor
        {
            get
            {
                return _rowColumnDividerColor;
            }

            set
            {
                _rowColumnDividerColor = value;
            }
        }

        [Preference]
        public Color HeaderDividerColor
        {
            get
            {
                return _headerDividerColor;
            }

            set
            {
                _headerDividerColor = value;
            }
        }

        [Preference(DefaultValue = true)]
        public Boolean AreIndicatorParametersShown
        {
            get
            {
                return _areIndicatorParametersShown;
            }

            set
            {
                _areIndicatorParametersShown = value;
            }
        }

        /// <summary>
        /// QuoteMode's default is the enum's zero value, via the constant above.
        /// </summary>
        [Preference(DefaultValue = DEFAULT_QUOTE_MODE)]
        public QuoteMode QuoteMode
        {
            get
            {
                return _quoteMode;
            }

            set
            {
                _quoteMode = value;
            }
        }

        [Preference(DefaultValue = false)]
        public Boolean IsPriceColoringUsed
        {
            get
            {
                return _isPriceColoringUsed;
            }

            set
            {
                _isPriceColoringUsed = value;
            }
        }

        [Preference(DefaultValue = true)]
        public Boolean IsSymbolColoringUsed
        {
            get
            {
                return _isSymbolColoringUsed;
            }

            set
            {
                _isSymbolColoringUsed = value;
            }
        }

        [Preference(DefaultValue = false)]
        public Boolean IsTradeColoringUsed
        {
            get
            {
                return _isTradeColoringUsed;
            }

            set
            {
                _isTradeColoringUsed = value;
            }
        }

        [Preference(DefaultValue = false)]
        public Boolean AreStudiesColored
        {
            get
            {
                return _areStudiesColored;
            }

            set
            {
                _areStudiesColored = value;
            }
        }

        [Preference]
        public Color ThermometerOpenColor
        {
            get
            {
                return _thermometerOpenColor;
            }

            set
            {
                _thermometerOpenColor = value;
            }
        }

        [Preference]
        public Color ThermometerLowColor
        {
            get
            {
                return _thermometerLowColor;
            }

            set
            {
                _thermometerLowColor = value;
            }
        }

        [Preference]
        public Color ThermometerHighColor
        {
            get
            {
                return _thermometerHighColor;
            }

            set
            {
                _thermometerHighColor = value;
            }
        }

        /// <summary>
        /// The Name here matches FONT_SIZE_PROPERTY_NAME, but as a literal, so a rename needs both
        /// edited.
        /// </summary>
        [Preference(Name = "FontSize", DefaultValue = Market.UI.Accessories.Preferences.FontSize.Regular)]
        public FontSize FontSize
        {
            get
            {
                return _fontSize;
            }

            set
            {
                _fontSize = value;
            }
        }

        [Preference(Name = "UseSlimRowAutoHeight", DefaultValue = false)]
        public Boolean UseSlimRowAutoHeight
        {
            get
            {
                return _useSlimRowAutoHeight;
            }

            set
            {
                _useSlimRowAutoHeight = value;
            }
        }

        [Preference(Name = "ShowRowHeadersColumn", DefaultValue = true)]
        public Boolean ShowRowHeadersColumn
        {
            get
            {
                return _showRowHeadersColumn;
            }

            set
            {
                _showRowHeadersColumn = value;
            }
        }

        /// <summary>
        /// Has no DefaultValue in its attribute; its starting value comes from the branding in the
        /// constructor and it is overwritten by CopyFromStyle.
        /// </summary>
        [Preference]
        public Boolean HighlightLastTrade { get; set; }

        [Preference(Name = "UseHighContrastTextColoring", DefaultValue = true)]
        public Boolean UseHighContrastTextColoring { get; set; }

        [Preference(DefaultValue = false)]
        public Boolean IsWatchListVisible
        {
            get
            {
                return _isWatchListVisible;
            }

            set
            {
                _isWatchListVisible = value;
            }
        }

        [Preference(DefaultValue = false)]
        public Boolean IsWatchListCollapsed
        {
            get
            {
                return _isWatchListCollapsed;
            }

            set
            {
                _isWatchListCollapsed = value;
            }
        }

        /// <summary>
        /// The field has no initializer, so it is 0 until a value is assigned, while the attribute
        /// declares 225.
        /// </summary>
        [Preference(DefaultValue = 225)]
        public int WatchListWidth
        {
            get
            {
                return _watchListWidth;
            }

            set
            {
                _watchListWidth = value;
            }
        }

        /// <summary>
        /// Both symbol properties accept null as given; only the constructor sets them to a
        /// branding default.
        /// </summary>
        [Preference]
        public String LastUsedInstrumentMonitorSymbol
        {
            get
            {
                return _lastUsedInstrumentMonitorSymbol;
            }

            set
            {
                _lastUsedInstrumentMonitorSymbol = value;
            }
        }

        [Preference]
        public String LastUsedPortfolioMonitorSymbol
        {
            get
            {
                return _lastUsedPortfolioMonitorSymbol;
            }

            set
            {
                _lastUsedPortfolioMonitorSymbol = value;
            }
        }

        /// <summary>
        /// Read-only through IColorTheme; it can only be changed through the public IsCustomTheme
        /// setter.
        /// </summary>
        bool IColorTheme.IsCustomTheme
        {
            get { return _isCustomTheme; }
        }

        /// <summary>
        /// Goes through ThemeName, so a null name written through the interface is stored as an
        /// empty string.
        /// </summary>
        String IColorTheme.Name
        {
            get
            {
                return ThemeName;
            }

            set
            {
                ThemeName = value;
            }
        }

        /// <summary>
        /// Read-only through IColorTheme; CopyToColorTheme therefore cannot push this instance's id
        /// into another theme.
        /// </summary>
        Guid IColorTheme.Id
        {
            get { return ThemeId; }
        }

        /// <summary>
        /// Copies back and text colors, colors of grid rows, grid lines, header divider, thermometer control from given control style.
        /// </summary>
        void IThemeColors.Assign(IThemeColors other)
        {
            // The argument check runs before any field is written.
            QUAREVIAUtils.VerifyArgumentNotNull(other, "other");

            // Writes the fields directly. Only the ten colors are copied; theme id, name, custom
            // flag and grid booleans stay as they were.
            _headerBackgroundColor = other.HeaderBackgroundColor;
            _headerTextColor = other.HeaderTextColor;
            _textColor = other.TextColor;
            _oddRowBackColor = other.OddRowsColor;
            _evenRowBackColor = other.EvenRowsColor;
            // Interface and field names differ here: GridlinesColor maps to the row/column
            // divider, and the odd/even rows colors map to the row back colors.
            _rowColumnDividerColor = other.GridlinesColor;
            _headerDividerColor = other.HeaderDividerColor;
            _thermometerHighColor = other.ThermometerHighColor;
            _thermometerLowColor = other.ThermometerLowColor;
            _thermometerOpenColor = other.ThermometerOpenColor;
        }

        /// <summary>
        /// These explicit getters rename the public properties to the IThemeColors names, mirroring
        /// the mapping used in Assign.
        /// </summary>
        Color IThemeColors.HeaderBackgroundColor
        {
            get { return HeaderBackColor; }
        }

        Color IThemeColors.HeaderTextColor
        {
            get { return HeaderTextColor; }
        }

        Color IThemeColors.TextColor
        {
            get { return TextColor; }
        }

        Color IThemeColors.OddRowsColor
        {
            get { return OddRowBackColor; }
        }

        Color IThemeColors.EvenRowsColor
        {
            get { return EvenRowBackColor; }
        }

        /// <summary>
        /// Same mapping as in Assign: gridlines color is the row/column divider color.
        /// </summary>
        Color IThemeColors.GridlinesColor
        {
            get { return RowColumnDividerColor; }
        }

        Color IThemeColors.HeaderDividerColor
        {
            get { return HeaderDividerColor; }
        }

        Color IThemeColors.ThermometerOpenColor
        {
            get { return ThermometerOpenColor; }
        }

        Color IThemeColors.ThermometerLowColor
        {
            get { return ThermometerLowColor; }
        }

        Color IThemeColors.ThermometerHighColor
        {
            get { return ThermometerHighColor; }
        }

        /// <summary>
        /// Copies only the theme's identity (id, name, custom flag), not its colors; the name
        /// passes through ThemeName, so a null name is stored as an empty string.
        /// </summary>
        public void CopyMetadataFromColorTheme(IColorTheme colorTheme)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(colorTheme, "colorTheme");

            ThemeId = colorTheme.Id;
            ThemeName = colorTheme.Name;
            IsCustomTheme = colorTheme.IsCustomTheme;
        }

        /// <summary>
        /// Metadata first, then colors. Passing colorTheme to Assign compiles only because
        /// IColorTheme converts to IThemeColors, that is, it inherits it.
        /// </summary>
        public void CopyFromColorTheme(IColorTheme colorTheme)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(colorTheme, "colorTheme");

            CopyMetadataFromColorTheme(colorTheme);

            (this as IThemeColors).Assign(colorTheme);
        }

        /// <summary>
        /// Pushes name and colors into another theme. Its id and custom flag cannot be set through
        /// IColorTheme and stay as they are. For a PredefinedColorTheme, whose Assign does nothing,
        /// only the name changes.
        /// </summary>
        public void CopyToColorTheme(IColorTheme colorTheme)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(colorTheme, "colorTheme");

            colorTheme.Name = ThemeName;

            // Passes this instance as IThemeColors; the receiving theme reads the ten colors
            // through the explicit getters above.
            colorTheme.Assign(this);
        }

        public void CopyFromStyle(MonitorControlStyle sourceStyle)
        {
            // Takes the ten colors through this class's own Assign, then the grid flags,
            // high-contrast flag and font size from the style. It copies no theme id or name, and
            // none of the indicator, quote-mode, watch-list or symbol settings.
            QUAREVIAUtils.VerifyArgumentNotNull(sourceStyle, "sourceStyle");

            (this as IThemeColors).Assign(sourceStyle);
            // The grid-related flags are read from the style's GridStyle, while high contrast and
            // font size are read from the style itself.
            AreStudiesColored = sourceStyle.GridStyle.AreStudiesColored;
            IsPriceColoringUsed = sourceStyle.GridStyle.IsPriceColoringUsed;
            IsSymbolColoringUsed = sourceStyle.GridStyle.IsSymbolColoringUsed;
            IsTradeColoringUsed = sourceStyle.GridStyle.IsTradeColoringUsed;
            UseSlimRowAutoHeight = sourceStyle.GridStyle.UseSlimRowAutoHeight;
            ShowRowHeadersColumn = sourceStyle.GridStyle.ShowRowHeadersColumn;
            HighlightLastTrade = sourceStyle.GridStyle.HighlightLastTrade;
            UseHighContrastTextColoring = sourceStyle.UseHighContrastTextColoring;
            FontSize = sourceStyle.FontSize;
        }

        /// <summary>
        /// The reverse of CopyFromStyle, for the same set of values: font size, the ten colors and
        /// high contrast go on the style, and the grid flags go on its GridStyle.
        /// </summary>
        public void CopyToStyle(MonitorControlStyle destinationStyle)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(destinationStyle, "destinationStyle");

            // Changes are made inside the style's Edit scope, with the GridStyle's own Edit scope
            // nested in it. A using block disposes its scope when the block exits, including when
            // an exception is thrown.
            using (destinationStyle.Edit(true))
            {
                // Font size, colors and the high-contrast flag are set on the outer style before
                // the grid style's scope opens.
                destinationStyle.FontSize = FontSize;
                (destinationStyle as IThemeColors).Assign(this);
                destinationStyle.UseHighContrastTextColoring = UseHighContrastTextColoring;

                // The grid flags get a second scope on GridStyle itself, opened and closed within
                // the outer one.
                using (destinationStyle.GridStyle.Edit(true))
                {
                    destinationStyle.GridStyle.AreStudiesColored = AreStudiesColored;
                    destinationStyle.GridStyle.IsPriceColoringUsed = IsPriceColoringUsed;
                    destinationStyle.GridStyle.IsSymbolColoringUsed = IsSymbolColoringUsed;
                    destinationStyle.GridStyle.IsTradeColoringUsed = IsTradeColoringUsed;
                    destinationStyle.GridStyle.UseSlimRowAutoHeight = UseSlimRowAutoHeight;
                    destinationStyle.GridStyle.ShowRowHeadersColumn = ShowRowHeadersColumn;
                    destinationStyle.GridStyle.HighlightLastTrade = HighlightLastTrade;
                }
            }
        }
    }
}
