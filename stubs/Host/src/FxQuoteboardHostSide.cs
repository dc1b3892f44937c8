// Stand-in for the native host application (not part of this code and not rebuilt): the host's side
// of an FX quoteboard window (IFxQuoteboardAx and its callback).

using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapperContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's side of an FX quoteboard: hands the quoteboard its callback before the window is
    /// initialized (a tabbed quoteboard hands it on to each tab) and answers the dialogs its context
    /// menu asks for.
    /// </summary>
    public sealed class FxQuoteboardHostSide : IFxQuoteboardAxCallback, IDisposable
    {
        private IFxQuoteboardAx _quoteboard;

        /// <summary>Connects to <paramref name="quoteboard"/>.</summary>
        public FxQuoteboardHostSide(IFxQuoteboardAx quoteboard)
        {
            _quoteboard = QUAREVIAUtils.EnsureArgumentNotNull(quoteboard, "quoteboard");
            _quoteboard.SetCallback(this);
        }

        /// <inheritdoc />
        public void ShowPortfolioDialog()
        {
            Log.Warn("[FxQuoteboardHostSide.ShowPortfolioDialog] The stand-in has no portfolio dialog.");
        }

        /// <inheritdoc />
        public void ShowTradingPreferencesDialog()
        {
            Log.Warn("[FxQuoteboardHostSide.ShowTradingPreferencesDialog] The stand-in has no trading preferences dialog.");
        }

        /// <summary>Takes the callback back from the quoteboard.</summary>
        public void Dispose()
        {
            if (_quoteboard != null)
            {
                _quoteboard.ResetCallback();
                _quoteboard = null;
            }
        }
    }
}
