/*
 * Supplies one fixed brand to the client by answering every IBrandInfo member with a constant,
 * which BrandingHelper then serves and may override from the INI file. Texts, switches and colours
 * are literals returned on each read. The icon and the four logos are blank images drawn in code
 * by PlaceholderImages, made lazily on first read and shared by all instances. The colour themes
 * are built once per instance as three fixed themes, with the light theme as the default.
 */
using System;
using System.Drawing;

using QUAREVIA.Framework.UI.BrandingContract;

namespace QUAREVIA.Framework.UI.Branding
{
    /// <summary>
    /// The client's own brand. Its icon and logos are blank placeholders, since the brand's images
    /// are not part of the sources.
    /// </summary>
    public class OBVONIABrandInfo : IBrandInfo
    {
        /// <summary>
        /// Lazy&lt;T&gt; builds the image on the first read of the property and then keeps it for
        /// the process, so later reads and other instances get the same object. With the default
        /// Lazy mode, threads reading at the same moment still get one object. A caller that
        /// disposes it would break every later reader. The icon is 32 by 32 pixels and fully
        /// transparent.
        /// </summary>
        private static readonly Lazy<Icon> _icon = new Lazy<Icon>(() => PlaceholderImages.CreateBlankIcon(32));
        /// <summary>
        /// The splash background is the only one of these images filled with an opaque colour; it
        /// is 480 by 300 pixels.
        /// </summary>
        private static readonly Lazy<Image> _splashScreenBackgroundImage =
            new Lazy<Image>(() => PlaceholderImages.CreateBlankImage(480, 300, Color.FromArgb(24, 44, 74)));
        /// <summary>
        /// A transparent product logo of 240 by 60 pixels.
        /// </summary>
        private static readonly Lazy<Image> _splashScreenProductLogo =
            new Lazy<Image>(() => PlaceholderImages.CreateBlankImage(240, 60, Color.Transparent));
        /// <summary>
        /// A transparent small logo, half the large logo's size in each direction: 120 by 30
        /// pixels.
        /// </summary>
        private static readonly Lazy<Image> _splashScreenSmallProductLogo =
            new Lazy<Image>(() => PlaceholderImages.CreateBlankImage(120, 30, Color.Transparent));
        /// <summary>
        /// A transparent logo of 100 by 24 pixels; it is still built if read, even though
        /// ShowPoweredByLogo returns false.
        /// </summary>
        private static readonly Lazy<Image> _poweredByLogo =
            new Lazy<Image>(() => PlaceholderImages.CreateBlankImage(100, 24, Color.Transparent));

        /// <summary>
        /// A field initializer can call only static members, which is why
        /// createPredefinedColorThemes is static. Each instance gets its own themes object, built
        /// when the instance is constructed.
        /// </summary>
        private readonly PredefinedColorThemes _predefinedColorThemes = createPredefinedColorThemes();

        /// <inheritdoc/>
        public string CompanyName { get { return "QUAREVIA"; } }

        /// <inheritdoc/>
        public string FullCompanyName { get { return "QUAREVIA, Inc."; } }

        /// <inheritdoc/>
        public string ProductName { get { return "QUAREVIA IC"; } }

        /// <inheritdoc/>
        public string FullProductName { get { return "QUAREVIA Integrated Client"; } }

        /// <inheritdoc/>
        public string CompanyWebsite { get { return "https://www.quarevia.com"; } }

        /// <inheritdoc/>
        public string CompanyEmail { get { return "support@quarevia.com"; } }

        /// <inheritdoc/>
        public string SupportWebsite { get { return "https://www.quarevia.com/support"; } }

        /// <inheritdoc/>
        public string TermsOfUseWebsite { get { return "https://www.quarevia.com/terms"; } }

        /// <inheritdoc/>
        public string CopyrightNoticeFormat { get { return "Copyright © {0} QUAREVIA, Inc. All rights reserved."; } }

        /// <inheritdoc/>
        public string LiveChatText { get { return "Live Chat"; } }

        /// <inheritdoc/>
        public string DefaultContractName { get { return "EP"; } }

        /// <inheritdoc/>
        public bool IsQuareviaDialectResolution { get { return true; } }

        /// <inheritdoc/>
        public bool IsCustomPriceInSpreadsheetTraderAllowed { get { return true; } }

        /// <inheritdoc/>
        public bool SpreadsheetTraderHighlightLastTrade { get { return true; } }

        /// <inheritdoc/>
        public bool SpreadsheetTraderUseOnlyBidAskAsBestPrice { get { return false; } }

        /// <inheritdoc/>
        public int SpreadsheetTraderDomDepthDelta { get { return 5; } }

        /// <inheritdoc/>
        public bool ShowWebLinksOnSplashForm { get { return true; } }

        /// <inheritdoc/>
        public bool ShowPoweredByLogo { get { return false; } }

        /// <inheritdoc/>
        public Icon Icon { get { return _icon.Value; } }

        /// <inheritdoc/>
        public Image SplashScreenBackgroundImage { get { return _splashScreenBackgroundImage.Value; } }

        /// <inheritdoc/>
        public Image SplashScreenProductLogo { get { return _splashScreenProductLogo.Value; } }

        /// <inheritdoc/>
        public Image SplashScreenSmallProductLogo { get { return _splashScreenSmallProductLogo.Value; } }

        /// <inheritdoc/>
        public Image PoweredByLogo { get { return _poweredByLogo.Value; } }

        /// <inheritdoc/>
        public Color SplashScreenTextColor { get { return Color.White; } }

        /// <inheritdoc/>
        public Color SplashScreenHeadlineTextColor { get { return Color.FromArgb(255, 204, 0); } }

        /// <inheritdoc/>
        public Color SplashScreenLinkColor { get { return Color.FromArgb(153, 204, 255); } }

        /// <inheritdoc/>
        public PredefinedColorThemes PredefinedColorThemes { get { return _predefinedColorThemes; } }

        private static PredefinedColorThemes createPredefinedColorThemes()
        {
            // Light theme: black text on white odd rows and light grey even rows, under a grey
            // header.
            var light = new PredefinedColorTheme
            {
                ThemeId = new Guid("6a1d8e2f-3b4c-4d5e-8f90-a1b2c3d4e5f1"),
                Name = "Light",
                HeaderBackgroundColor = Color.FromArgb(217, 217, 217),
                HeaderTextColor = Color.Black,
                TextColor = Color.Black,
                OddRowsColor = Color.White,
                EvenRowsColor = Color.FromArgb(242, 242, 242),
                GridlinesColor = Color.FromArgb(200, 200, 200),
                HeaderDividerColor = Color.FromArgb(160, 160, 160)
            };
            // Dark theme: light text on black odd rows and near-black even rows, under a dark grey
            // header.
            var dark = new PredefinedColorTheme
            {
                ThemeId = new Guid("6a1d8e2f-3b4c-4d5e-8f90-a1b2c3d4e5f2"),
                Name = "Dark",
                HeaderBackgroundColor = Color.FromArgb(45, 45, 48),
                HeaderTextColor = Color.FromArgb(230, 230, 230),
                TextColor = Color.White,
                OddRowsColor = Color.Black,
                EvenRowsColor = Color.FromArgb(24, 24, 24),
                GridlinesColor = Color.FromArgb(64, 64, 64),
                HeaderDividerColor = Color.FromArgb(96, 96, 96)
            };
            // Blue theme: black text on white and pale blue rows, under a dark blue header with
            // white text.
            var blue = new PredefinedColorTheme
            {
                ThemeId = new Guid("6a1d8e2f-3b4c-4d5e-8f90-a1b2c3d4e5f3"),
                Name = "Blue",
                HeaderBackgroundColor = Color.FromArgb(31, 73, 125),
                HeaderTextColor = Color.White,
                TextColor = Color.Black,
                OddRowsColor = Color.White,
                EvenRowsColor = Color.FromArgb(220, 230, 241),
                GridlinesColor = Color.FromArgb(184, 204, 228),
                HeaderDividerColor = Color.FromArgb(79, 129, 189)
            };

            // DefaultThemeId must match the ThemeId of a theme in the array, and here it is the
            // light theme's. For that reason the three theme ids must differ from each other. The
            // array keeps the order light, dark, blue.
            return new PredefinedColorThemes
            {
                DefaultThemeId = light.ThemeId,
                PredefinedColorTheme = new[] { light, dark, blue }
            };
        }
    }
}
