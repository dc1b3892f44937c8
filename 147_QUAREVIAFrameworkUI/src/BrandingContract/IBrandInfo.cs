using System.Drawing;

namespace QUAREVIA.Framework.UI.BrandingContract
{
    /// <summary>
    /// The values of one brand of the client: names, web addresses, images, colours, predefined
    /// colour themes and the switches that differ between brands. <see cref="BrandingHelper"/>
    /// serves them to the rest of the client.
    /// </summary>
    public interface IBrandInfo
    {
        /// <summary>Short company name.</summary>
        string CompanyName { get; }

        /// <summary>Full (legal) company name.</summary>
        string FullCompanyName { get; }

        /// <summary>Short product name.</summary>
        string ProductName { get; }

        /// <summary>Full product name.</summary>
        string FullProductName { get; }

        /// <summary>Address of the company web site.</summary>
        string CompanyWebsite { get; }

        /// <summary>Contact e-mail address.</summary>
        string CompanyEmail { get; }

        /// <summary>Address of the support web site.</summary>
        string SupportWebsite { get; }

        /// <summary>Address of the terms of use.</summary>
        string TermsOfUseWebsite { get; }

        /// <summary>Copyright notice with a {0} placeholder for the year.</summary>
        string CopyrightNoticeFormat { get; }

        /// <summary>Caption of the live chat button.</summary>
        string LiveChatText { get; }

        /// <summary>Symbol a new window shows first.</summary>
        string DefaultContractName { get; }

        /// <summary>Whether symbol names are resolved in the product's own dialect.</summary>
        bool IsQuareviaDialectResolution { get; }

        /// <summary>Whether orders may be placed at a custom price from the spreadsheet trader.</summary>
        bool IsCustomPriceInSpreadsheetTraderAllowed { get; }

        /// <summary>Whether the spreadsheet trader highlights the last trade.</summary>
        bool SpreadsheetTraderHighlightLastTrade { get; }

        /// <summary>Whether the spreadsheet trader takes only bid and ask as the best price.</summary>
        bool SpreadsheetTraderUseOnlyBidAskAsBestPrice { get; }

        /// <summary>Number of rows the spreadsheet trader adds to a depth of market at a time.</summary>
        int SpreadsheetTraderDomDepthDelta { get; }

        /// <summary>Whether the splash screen shows the web links.</summary>
        bool ShowWebLinksOnSplashForm { get; }

        /// <summary>Whether the splash screen shows the "powered by" logo.</summary>
        bool ShowPoweredByLogo { get; }

        /// <summary>Icon of the client's windows.</summary>
        Icon Icon { get; }

        /// <summary>Background of the splash screen.</summary>
        Image SplashScreenBackgroundImage { get; }

        /// <summary>Product logo on the splash screen.</summary>
        Image SplashScreenProductLogo { get; }

        /// <summary>Small product logo on the splash screen.</summary>
        Image SplashScreenSmallProductLogo { get; }

        /// <summary>The "powered by" logo.</summary>
        Image PoweredByLogo { get; }

        /// <summary>Text colour of the splash screen.</summary>
        Color SplashScreenTextColor { get; }

        /// <summary>Colour of the headlines on the splash screen.</summary>
        Color SplashScreenHeadlineTextColor { get; }

        /// <summary>Colour of the links on the splash screen.</summary>
        Color SplashScreenLinkColor { get; }

        /// <summary>The brand's predefined colour themes.</summary>
        PredefinedColorThemes PredefinedColorThemes { get; }
    }
}
