using QUAREVIA.Framework.Service.TradingContextManagerContract;

namespace QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider
{
    /// <summary>
    /// Factory for trading state provider.
    /// </summary>
    public interface ITradingStateProviderFactory
    {
        /// <summary>
        /// Builds a provider bound to the given context manager; the provider is IReleasable.
        /// </summary>
        ITradingStateProvider Create(ITradingContextManager tradingContextManager);
    }
}
