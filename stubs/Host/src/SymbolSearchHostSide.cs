// Stand-in for the native host application (not part of this code and not rebuilt): the host's side
// of the symbol search window.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.SymbolSearch.OBVONIA.ApplicationWrapperContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// Hands the symbol search window the host's callback: the key of the host's application
    /// object, the user's exchange entitlements (Config/Entitlements.ini, section [Exchanges]:
    /// PrimaryService, DelayedQuotes and EndOfDay, each a comma-separated list of exchange ids)
    /// and the desktop alert, which the stand-in logs and keeps in <see cref="Alerts"/>.
    /// Disposing it takes the callback back.
    /// </summary>
    public sealed class SymbolSearchHostSide : ISymbolSearchWindowAxCallback, IDisposable
    {
        private const string EXCHANGES_SECTION = "Exchanges";

        private readonly ISymbolSearchWindowAx _window;
        private readonly string _applicationKey;
        private readonly IniFile _entitlements;
        private readonly List<string> _alerts = new List<string>();

        /// <summary>
        /// Hands <paramref name="window"/> this callback.
        /// </summary>
        public SymbolSearchHostSide(ISymbolSearchWindowAx window, string applicationKey, string entitlementsFileName)
        {
            _window = QUAREVIAUtils.EnsureArgumentNotNull(window, "window");
            _applicationKey = applicationKey;
            _entitlements = new IniFile(entitlementsFileName);
            _window.SetSymbolSearchViewCallback(this);
        }

        /// <summary>
        /// The exchange names of the desktop alerts shown so far, oldest first.
        /// </summary>
        public string[] Alerts
        {
            get { lock (_alerts) return _alerts.ToArray(); }
        }

        /// <inheritdoc />
        public string GetQUAREVIAApplicationKey()
        {
            return _applicationKey;
        }

        /// <inheritdoc />
        public int[] GetPrimaryServiceEnabledExchanges()
        {
            return readExchanges("PrimaryService");
        }

        /// <inheritdoc />
        public int[] GetDelayedQuotesEnabledExchanges()
        {
            return readExchanges("DelayedQuotes");
        }

        /// <inheritdoc />
        public int[] GetEndOfDayDataEnabledExchanges()
        {
            return readExchanges("EndOfDay");
        }

        /// <inheritdoc />
        public void ShowNotEnabledForExchangeDesktopAlert(string exchangeName)
        {
            Log.Warn("[SymbolSearchHostSide.ShowNotEnabledForExchangeDesktopAlert] Not enabled for exchange '{0}'.", exchangeName);
            lock (_alerts)
            {
                _alerts.Add(exchangeName);
            }
        }

        /// <summary>
        /// Takes the callback back.
        /// </summary>
        public void Dispose()
        {
            _window.ResetSymbolSearchViewCallback();
        }

        private int[] readExchanges(string key)
        {
            string value = _entitlements.ReadValue(EXCHANGES_SECTION, key, string.Empty);
            return value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(id => int.Parse(id.Trim(), CultureInfo.InvariantCulture))
                .ToArray();
        }
    }
}
