using System;
using System.Globalization;
using QUAREVIA.Framework.Core.TextEncryptorContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.Components;

namespace QUAREVIA.News.DJWidget.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// Builds the address of the heat map web page. The addresses come from the
    /// <c>[SharedDomain] HeatMap_Url</c> setting of quarevia.ini (the news provider's page, then its
    /// backups, separated by ';'); the widget's state and the open-headlines flag are handed to the
    /// page encrypted, in the single query parameter <c>q</c>. Each navigate error moves on to the
    /// next address, after the last back to the first.
    /// </summary>
    public class HeatMapUrlProvider
    {
        /// <summary>
        /// Section of the heat map settings in quarevia.ini.
        /// </summary>
        private const string SHARED_DOMAIN_SECTION = "SharedDomain";

        /// <summary>
        /// Key of the page addresses.
        /// </summary>
        private const string URL_KEY = "HeatMap_Url";

        /// <summary>
        /// Separators of the addresses in the setting.
        /// </summary>
        private static readonly char[] _urlSeparators = { ';' };

        /// <summary>
        /// Address navigated to when no address is set, so the browser shows an empty page.
        /// </summary>
        private const string BLANK_URL = "about:blank";

        /// <summary>
        /// Encryptor of the parameters handed to the page.
        /// </summary>
        private readonly ITextEncryptor _textEncryptor;

        /// <summary>
        /// Page addresses, primary first.
        /// </summary>
        private readonly string[] _urls;

        /// <summary>
        /// Number of navigate errors reported; the current address is the one this many steps past
        /// the primary.
        /// </summary>
        private int _navigateErrorCount;

        /// <summary>
        /// Creates the provider and reads the page addresses from quarevia.ini.
        /// </summary>
        /// <param name="textEncryptor">Encryptor of the page parameters.</param>
        public HeatMapUrlProvider(ITextEncryptor textEncryptor)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(textEncryptor, "textEncryptor");
            _textEncryptor = textEncryptor;

            IniFile iniFile = ZallabexConfigurationManager.GetQuareviaIniFile();
            string urls = iniFile != null ? iniFile.ReadValue(SHARED_DOMAIN_SECTION, URL_KEY, string.Empty) : string.Empty;
            _urls = urls.Split(_urlSeparators, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < _urls.Length; i++)
            {
                _urls[i] = _urls[i].Trim();
            }
            if (_urls.Length == 0)
            {
                Log.Error("[HeatMapUrlProvider] No heat map page address: [{0}] {1} is not set.", SHARED_DOMAIN_SECTION, URL_KEY);
            }
        }

        /// <summary>
        /// Tells that the last address could not be navigated to; the next address is used from now on.
        /// </summary>
        public void NotifyNavigateError()
        {
            _navigateErrorCount++;
            if (_urls.Length > 1)
            {
                Log.Warn("[HeatMapUrlProvider.NotifyNavigateError] Switching to heat map page address {0} of {1}.",
                    _navigateErrorCount % _urls.Length + 1, _urls.Length);
            }
        }

        /// <summary>
        /// The address of the heat map page showing <paramref name="state"/>.
        /// </summary>
        /// <param name="state">State of the widget (the page's view).</param>
        /// <param name="openHeadlines">Whether the page opens the headlines once loaded.</param>
        public string GetHeatMapUrl(string state, bool openHeadlines)
        {
            if (_urls.Length == 0)
            {
                return BLANK_URL;
            }

            string url = _urls[_navigateErrorCount % _urls.Length];
            string parameters = string.Format(CultureInfo.InvariantCulture, "state={0}&openHeadlines={1}",
                Uri.EscapeDataString(state ?? string.Empty), openHeadlines ? "1" : "0");
            return url + (url.IndexOf('?') < 0 ? "?" : "&") + "q=" + Uri.EscapeDataString(_textEncryptor.Encrypt(parameters));
        }
    }
}
