/*
 * Hands out one shared PriceDisplayHintObserver per symbol specification from a keyed cache,
 * creating it on first request with the current quote, high/low and aggressor settings. The
 * setters store the setting for observers created later and push it to every observer already
 * cached. Observers give themselves back through releaseObserver when released.
 */
using QUAREVIA.Framework.Core.Cache.ReferenceCache;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using QUAREVIA.Framework.Domain.Data.TimeSeries;

namespace QUAREVIA.Monitor.Service.Components.PriceDisplayHintProvider
{
    public sealed class PriceDisplayHintProvider : IPriceDisplayHintProvider
    {
        /// <summary>
        /// Keyed by SymbolSpecification, so equal specifications share one observer and its
        /// subscriptions.
        /// </summary>
        private readonly ObserverKeyedCache<SymbolSpecification, PriceDisplayHintObserver> _priceDisplayHintObserverCache;
        private readonly ICdpAdapter _cdpAdapter;
        /// <summary>
        /// These start at the enum defaults and false until a setter runs, and they reach an
        /// observer only when it is created.
        /// </summary>
        private QuoteMode _quoteMode;
        private HighLowMode _highLowMode;
        private bool _isAggressiveTradeSideRequired;

        public PriceDisplayHintProvider(ICdpAdapter cdpAdapter)
        {
            _cdpAdapter = cdpAdapter;
            _priceDisplayHintObserverCache = new ObserverKeyedCache<SymbolSpecification, PriceDisplayHintObserver>(delegate (SymbolSpecification symbolSpecification)
            {
                return createObserver(symbolSpecification);
            });
        }

        public void SetQuoteMode(QuoteMode quoteMode)
        {
            _quoteMode = quoteMode;
            // Each lookup of an existing key is matched by Release, which routes through
            // releaseObserver to ReleaseReference, so the loop only borrows the observer; the
            // observer itself ignores an unchanged mode.
            foreach (SymbolSpecification key in _priceDisplayHintObserverCache.Keys)
            {
                PriceDisplayHintObserver orCreateItem = _priceDisplayHintObserverCache.GetOrCreateItem(key);
                orCreateItem.SetQuoteMode(_quoteMode);
                orCreateItem.Release();
            }
        }

        public void SetHighLowMode(HighLowMode highLowMode)
        {
            _highLowMode = highLowMode;
            // Same borrow-and-release pattern; each observer rebuilds its subscriptions only if
            // its own mode differs.
            foreach (SymbolSpecification key in _priceDisplayHintObserverCache.Keys)
            {
                PriceDisplayHintObserver orCreateItem = _priceDisplayHintObserverCache.GetOrCreateItem(key);
                orCreateItem.SetHighLowMode(highLowMode);
                orCreateItem.Release();
            }
        }

        public void SetAggressiveTradeSideRequired(bool isAggressiveTradeSideRequired)
        {
            _isAggressiveTradeSideRequired = isAggressiveTradeSideRequired;
            foreach (SymbolSpecification key in _priceDisplayHintObserverCache.Keys)
            {
                PriceDisplayHintObserver orCreateItem = _priceDisplayHintObserverCache.GetOrCreateItem(key);
                orCreateItem.SetAggressiveTradeSideRequired(isAggressiveTradeSideRequired);
                orCreateItem.Release();
            }
        }

        /// <summary>
        /// Returns the cached observer for this symbol or builds one; the caller should call
        /// Release on it when done, which leads to ReleaseReference.
        /// </summary>
        public IObserver<PriceDisplayHint> Subscribe(SymbolSpecification symbolSpecification)
        {
            return _priceDisplayHintObserverCache.GetOrCreateItem(symbolSpecification);
        }

        private PriceDisplayHintObserver createObserver(SymbolSpecification symbolSpecification)
        {
            return PriceDisplayHintObserver.Create(_cdpAdapter.LabelProvider, symbolSpecification, _quoteMode, _highLowMode, _isAggressiveTradeSideRequired, releaseObserver);
        }

        private void releaseObserver(PriceDisplayHintObserver observer)
        {
            _priceDisplayHintObserverCache.ReleaseReference(observer);
        }
    }
}
