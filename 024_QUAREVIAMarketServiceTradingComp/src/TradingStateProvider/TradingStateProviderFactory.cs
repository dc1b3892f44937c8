/*
 * Creates TradingStateProvider instances that share one adapter and one account manager, each with
 * its own trading context manager. Every call returns a new provider that is already subscribed,
 * so each result needs its own Release.
 */
using QUAREVIA.Framework.Service.TradingContextManagerContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingAccountManager;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;

namespace QUAREVIA.Market.Service.TradingComponents.TradingStateProvider
{
    internal sealed class TradingStateProviderFactory
        : ITradingStateProviderFactory
    {
        #region Public Constructors

        public TradingStateProviderFactory(IOrdPosTrkAdapter ordPosTrkAdapter, ITradingAccountManager tradingAccountManager)
        {
            _ordPosTrkAdapter = ordPosTrkAdapter;
            _tradingAccountManager = tradingAccountManager;
        }

        #endregion

        #region ITradingStateProviderFactory Implementation

        /// <summary>
        /// Nothing is cached: two calls with the same context manager give two independent
        /// providers, each with its own subscriptions.
        /// </summary>
        public ITradingStateProvider Create(ITradingContextManager tradingContextManager)
        {
            return TradingStateProvider.Create(_ordPosTrkAdapter, _tradingAccountManager, tradingContextManager);
        }

        #endregion

        #region Private Fields

        private readonly IOrdPosTrkAdapter _ordPosTrkAdapter;
        private readonly ITradingAccountManager _tradingAccountManager;

        #endregion
    }
}
