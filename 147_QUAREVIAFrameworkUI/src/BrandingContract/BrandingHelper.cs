using System;
using System.Drawing;
using System.Globalization;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.BrandingContract
{
    /// <summary>
    /// The brand of the running client, shared by all its windows. A process initializes it once
    /// with the brand's <see cref="IBrandInfo"/> (and optionally the configuration INI file) before
    /// its first window reads a value.
    /// </summary>
    /// <remarks>
    /// The INI file can override the brand's texts, switches and numbers: each value is read from
    /// the <c>[Branding]</c> section under the name of its property (e.g.
    /// <c>DefaultContractName=EP</c>), and the brand's own value is used when the key is absent.
    /// Switches accept 1/0 and true/false; an unreadable value keeps the brand's value.
    /// </remarks>
    public sealed class BrandingHelper
    {
        /// <summary>Section of the INI file that overrides brand values.</summary>
        public const string INI_SECTION = "Branding";

        private static readonly BrandingHelper _instance = new BrandingHelper();

        private readonly object _lock = new object();
        private IBrandInfo _brandInfo;
        private IIniFileAccessor _iniFileAccessor;

        private BrandingHelper()
        {
        }

        /// <summary>
        /// Gets the brand of the process.
        /// </summary>
        public static BrandingHelper Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Gets whether <see cref="Initialize(IBrandInfo, IIniFileAccessor)"/> has been called.
        /// </summary>
        public bool Initialized
        {
            get
            {
                lock (_lock)
                {
                    return _brandInfo != null;
                }
            }
        }

        /// <summary>
        /// Sets the brand without INI overrides.
        /// </summary>
        public void Initialize(IBrandInfo brandInfo)
        {
            Initialize(brandInfo, null);
        }

        /// <summary>
        /// Sets the brand, whose values <paramref name="iniFileAccessor"/> (may be null) can
        /// override.
        /// </summary>
        public void Initialize(IBrandInfo brandInfo, IIniFileAccessor iniFileAccessor)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(brandInfo, "brandInfo");
            lock (_lock)
            {
                if (_brandInfo != null)
                {
                    Log.Warn("[BrandingHelper.Initialize] Branding was already initialized; the brand {0} replaces {1}.",
                        brandInfo.GetType().Name, _brandInfo.GetType().Name);
                }
                _brandInfo = brandInfo;
                _iniFileAccessor = iniFileAccessor;
            }
            Log.Info("[BrandingHelper.Initialize] Brand {0}, product {1}.", brandInfo.GetType().Name, ProductName);
        }

        #region Texts

        /// <summary>Gets the short company name.</summary>
        public string CompanyName
        {
            get { return readString("CompanyName", brand.CompanyName); }
        }

        /// <summary>Gets the full company name.</summary>
        public string FullCompanyName
        {
            get { return readString("FullCompanyName", brand.FullCompanyName); }
        }

        /// <summary>Gets the short product name.</summary>
        public string ProductName
        {
            get { return readString("ProductName", brand.ProductName); }
        }

        /// <summary>Gets the full product name.</summary>
        public string FullProductName
        {
            get { return readString("FullProductName", brand.FullProductName); }
        }

        /// <summary>Gets the address of the company web site.</summary>
        public string CompanyWebsite
        {
            get { return readString("CompanyWebsite", brand.CompanyWebsite); }
        }

        /// <summary>Gets the contact e-mail address.</summary>
        public string CompanyEmail
        {
            get { return readString("CompanyEmail", brand.CompanyEmail); }
        }

        /// <summary>Gets the address of the support web site.</summary>
        public string SupportWebsite
        {
            get { return readString("SupportWebsite", brand.SupportWebsite); }
        }

        /// <summary>Gets the address of the terms of use.</summary>
        public string TermsOfUseWebsite
        {
            get { return readString("TermsOfUseWebsite", brand.TermsOfUseWebsite); }
        }

        /// <summary>Gets the copyright notice with a {0} placeholder for the year.</summary>
        public string CopyrightNoticeFormat
        {
            get { return readString("CopyrightNoticeFormat", brand.CopyrightNoticeFormat); }
        }

        /// <summary>Gets the copyright notice of the current year.</summary>
        public string CopyrightNotice
        {
            get { return string.Format(CultureInfo.InvariantCulture, CopyrightNoticeFormat, DateTime.Now.Year); }
        }

        /// <summary>Gets the caption of the live chat button.</summary>
        public string LiveChatText
        {
            get { return readString("LiveChatText", brand.LiveChatText); }
        }

        /// <summary>Gets the symbol a new window shows first.</summary>
        public string DefaultContractName
        {
            get { return readString("DefaultContractName", brand.DefaultContractName); }
        }

        #endregion

        #region Switches and numbers

        /// <summary>Gets whether symbol names are resolved in the product's own dialect.</summary>
        public bool IsQuareviaDialectResolution
        {
            get { return readBool("IsQuareviaDialectResolution", brand.IsQuareviaDialectResolution); }
        }

        /// <summary>Gets whether orders may be placed at a custom price from the spreadsheet trader.</summary>
        public bool IsCustomPriceInSpreadsheetTraderAllowed
        {
            get { return readBool("IsCustomPriceInSpreadsheetTraderAllowed", brand.IsCustomPriceInSpreadsheetTraderAllowed); }
        }

        /// <summary>Gets whether the spreadsheet trader highlights the last trade.</summary>
        public bool SpreadsheetTraderHighlightLastTrade
        {
            get { return readBool("SpreadsheetTraderHighlightLastTrade", brand.SpreadsheetTraderHighlightLastTrade); }
        }

        /// <summary>Gets whether the spreadsheet trader takes only bid and ask as the best price.</summary>
        public bool SpreadsheetTraderUseOnlyBidAskAsBestPrice
        {
            get { return readBool("SpreadsheetTraderUseOnlyBidAskAsBestPrice", brand.SpreadsheetTraderUseOnlyBidAskAsBestPrice); }
        }

        /// <summary>Gets the number of rows the spreadsheet trader adds to a depth of market at a time.</summary>
        public int SpreadsheetTraderDomDepthDelta
        {
            get { return readInt("SpreadsheetTraderDomDepthDelta", brand.SpreadsheetTraderDomDepthDelta); }
        }

        /// <summary>Gets whether the splash screen shows the web links.</summary>
        public bool ShowWebLinksOnSplashForm
        {
            get { return readBool("ShowWebLinksOnSplashForm", brand.ShowWebLinksOnSplashForm); }
        }

        /// <summary>Gets whether the splash screen shows the "powered by" logo.</summary>
        public bool ShowPoweredByLogo
        {
            get { return readBool("ShowPoweredByLogo", brand.ShowPoweredByLogo); }
        }

        #endregion

        #region Images, colours and themes

        /// <summary>Gets the icon of the client's windows.</summary>
        public Icon Icon
        {
            get { return brand.Icon; }
        }

        /// <summary>Gets the background of the splash screen.</summary>
        public Image SplashScreenBackgroundImage
        {
            get { return brand.SplashScreenBackgroundImage; }
        }

        /// <summary>Gets the product logo of the splash screen.</summary>
        public Image SplashScreenProductLogo
        {
            get { return brand.SplashScreenProductLogo; }
        }

        /// <summary>Gets the small product logo of the splash screen.</summary>
        public Image SplashScreenSmallProductLogo
        {
            get { return brand.SplashScreenSmallProductLogo; }
        }

        /// <summary>Gets the "powered by" logo.</summary>
        public Image PoweredByLogo
        {
            get { return brand.PoweredByLogo; }
        }

        /// <summary>Gets the text colour of the splash screen.</summary>
        public Color SplashScreenTextColor
        {
            get { return brand.SplashScreenTextColor; }
        }

        /// <summary>Gets the colour of the headlines on the splash screen.</summary>
        public Color SplashScreenHeadlineTextColor
        {
            get { return brand.SplashScreenHeadlineTextColor; }
        }

        /// <summary>Gets the colour of the links on the splash screen.</summary>
        public Color SplashScreenLinkColor
        {
            get { return brand.SplashScreenLinkColor; }
        }

        /// <summary>Gets the brand's predefined colour themes.</summary>
        public PredefinedColorThemes PredefinedColorThemes
        {
            get { return brand.PredefinedColorThemes; }
        }

        #endregion

        #region Private methods

        private IBrandInfo brand
        {
            get
            {
                lock (_lock)
                {
                    QUAREVIAUtils.Verify(_brandInfo != null, "Branding is not initialized: BrandingHelper.Initialize must be called first.");
                    return _brandInfo;
                }
            }
        }

        private string readString(string key, string brandValue)
        {
            IIniFileAccessor iniFileAccessor;
            lock (_lock)
            {
                iniFileAccessor = _iniFileAccessor;
            }
            return iniFileAccessor == null ? brandValue : iniFileAccessor.ReadString(INI_SECTION, key, brandValue);
        }

        private bool readBool(string key, bool brandValue)
        {
            string value = readString(key, null);
            if (string.IsNullOrEmpty(value))
            {
                return brandValue;
            }

            value = value.Trim();
            if (value == "1" || string.Equals(value, bool.TrueString, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (value == "0" || string.Equals(value, bool.FalseString, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            Log.Warn("[BrandingHelper.readBool] [{0}] {1}={2} is not a switch; the brand's value {3} is used.", INI_SECTION, key, value, brandValue);
            return brandValue;
        }

        private int readInt(string key, int brandValue)
        {
            string value = readString(key, null);
            int result;
            if (string.IsNullOrEmpty(value))
            {
                return brandValue;
            }
            if (int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }

            Log.Warn("[BrandingHelper.readInt] [{0}] {1}={2} is not a number; the brand's value {3} is used.", INI_SECTION, key, value, brandValue);
            return brandValue;
        }

        #endregion
    }
}
