using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
using PriceType = QUAREVIA.Framework.Domain.Data.PriceType;

namespace QUAREVIA.Market.Service.TradingComponents.MarketDataProvider
{
    /// <summary>
    /// <see cref="MarketDataObserver"/> class.
    /// </summary>
    internal class MarketDataObserver : IObserver<MarketData>
    {
        /// <summary>
        /// Delta compression update mode; corresponds to QUAREVIA.DataSeries.UpdateMode.Frequent.
        /// </summary>
        private const DataUpdateMode DATA_UPDATE_MODE = DataUpdateMode.Frequent;

        /// <summary>
        /// Ticks price scale; corresponds to QUAREVIA.DataSeries.ChartScale.Ticks.
        /// </summary>
        private const PriceScale PRICE_SCALE = PriceScale.Ticks;

        /// <summary>
        /// The instrument full symbol.
        /// </summary>
        private readonly string _fullSymbol;

        /// <summary>
        /// The DOM depth parameter for requesting DOM data series from SDK.
        /// </summary>
        /// <remarks>ASK (and BID) volume is taken from DOM data series instead of label data.</remarks>
        private const int DOM_DEPTH = 1;

        /// <summary>
        /// The Dom data provider.
        /// </summary>
        private readonly IDomDataProvider _domDataProvider;

        /// <summary>
        /// The Dom data observer.
        /// </summary>
        private IObserver<ISeries<VolumeData>> _domDataObserver;

        /// <summary>
        /// The list of labels observed.
        /// </summary>
        private readonly IList<string> _labelList;

        /// <summary>
        /// The data mapper which creates MarketData.
        /// </summary>
        private readonly IDataMapper<MarketData> _labelDataMapper;

        /// <summary>
        /// The label provider.
        /// </summary>
        private readonly ILabelProvider _labelProvider;

        /// <summary>
        /// The label observer.
        /// </summary>
        private IObserver<MarketData> _labelObserver;

        /// <summary>
        /// Aggregate observer state.
        /// </summary>
        private CompositeObserverStateProvider _compositeStateObserver;

        /// <summary>
        /// Aggregate Market data.
        /// </summary>
        /// <remarks>Contains the data value depends on the availability of Label and DOM data.</remarks>
        private MarketData _marketData;

        /// <summary>
        /// The Dom data series.
        /// </summary>
        private ISeries<VolumeData> _domDataSeries;

        /// <summary>
        /// Label Market Data.
        /// </summary>
        private MarketData _labelMarketData;

        /// <summary>
        /// The label observer state.
        /// </summary>
        private ObserverStatus _labelObserverStatus;

        /// <summary>
        /// The DOM dom observer state.
        /// </summary>
        private ObserverStatus _domDataObserverStatus;

        /// <summary>
        /// Initializes a new instance of the <see cref="MarketDataObserver"/> class.
        /// </summary>
        /// <param name="fullSymbol">Instrument full symbol.</param>
        /// <param name="labelList">Parameter list.</param>
        /// <param name="labelProvider">Label data provider.</param>
        /// <param name="domDataProvider">Dom data provider.</param>
        /// <param name="dataMapper">Data mapper.</param>
        private MarketDataObserver(
            string fullSymbol,
            IList<string> labelList,
            ILabelProvider labelProvider,
            IDomDataProvider domDataProvider,
            IDataMapper<MarketData> dataMapper)
        {
            // The full symbol is validated here because both the label and DOM subscriptions use
            // it.
            _fullSymbol = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(fullSymbol, nameof(fullSymbol));
            _labelProvider = QUAREVIAUtils.EnsureArgumentNotNull(labelProvider, nameof(labelProvider));
            _domDataProvider = QUAREVIAUtils.EnsureArgumentNotNull(domDataProvider, nameof(domDataProvider));
            _labelList = QUAREVIAUtils.EnsureArgumentNotNull(labelList, nameof(labelList));
            _labelDataMapper = QUAREVIAUtils.EnsureArgumentNotNull(dataMapper, nameof(dataMapper));
            // Both values start Empty so the first merge has something to compare against and
            // equality checks never see null.
            _marketData = MarketData.Empty;
            _labelMarketData = MarketData.Empty;
        }

        /// <summary>
        /// Creates the specified instance.
        /// </summary>
        /// <param name="fullSymbol">The instrument full symbol.</param>
        /// <param name="labelList">The parameter list.</param>
        /// <param name="labelProvider">The label data provider.</param>
        /// <param name="domDataProvider">The Dom data provider.</param>
        /// <param name="dataMapper">The data mapper.</param>
        /// <returns>The instance.</returns>
        public static IObserver<MarketData> Create(
            string fullSymbol,
            IList<string> labelList,
            ILabelProvider labelProvider,
            IDomDataProvider domDataProvider,
            IDataMapper<MarketData> dataMapper)
        {
            var obs = new MarketDataObserver(fullSymbol, labelList, labelProvider, domDataProvider, dataMapper);
            // Subscribing from the factory rather than the constructor lets the handlers run only
            // on a fully built object.
            obs.subscribe();
            return obs;
        }

        #region IReleasable implementation

        /// <summary>
        /// Performs tasks associated with freeing, releasing, or resetting managed resources.
        /// </summary>
        public void Release()
        {
            // The composite state is released first, because it wraps the other two observers.
            releaseCompositeStateObserver();
            releaseDomDataObserver();
            releaseLabelObserver();
        }
        #endregion

        #region IObserver<MarketData> implementation

        /// <summary>
        /// Occurs when observer state changes.
        /// </summary>
        public event DataEventHandler<ObserverState> StateChanged;
        
        /// <summary>
        /// Occurs when MarketData observable changes.
        /// </summary>
        public event DataEventHandler<MarketData> LastChanged;
       
        /// <summary>
        /// Gets the observer state.
        /// </summary>
        /// <returns>The instance of ObserverState.</returns>
        public ObserverState GetState()
        {
            // Valid only after subscribe has run, which Create always does; after Release the
            // field is null.
            return _compositeStateObserver.GetState();
        }
        
        /// <summary>
        /// Gets the observable.
        /// </summary>
        /// <returns>The instance.</returns>
        public MarketData GetLast()
        {
            return _marketData;
        }

        #endregion

        #region private members

        /// <summary>
        /// Subscribes this instance.
        /// </summary>
        private void subscribe()
        {
            // The label and DOM observers must exist before the composite provider, which reads
            // both fields.
            _labelObserver = subscribeLabelObserver();
            _labelObserverStatus = _labelObserver.GetState().Status;

            _domDataObserver = subscribeDomDataObserver();
            _domDataObserverStatus = _domDataObserver.GetState().Status;

            _compositeStateObserver = subscribeCompositeProvider();

            // Values are taken only from observers already Normal; others are filled in later by
            // their state or value events.
            if (_labelObserverStatus == ObserverStatus.Normal)
            {
                _labelMarketData = _labelObserver.GetLast();
            }

            if (_domDataObserverStatus == ObserverStatus.Normal)
            {
                _domDataSeries = _domDataObserver.GetLast();
            }

            // The initial merge fires LastChanged only if the composite state is already Normal.
            mergeMarketData(toRaiseLastChangedEvent: true);
        }

        /// <summary>
        /// Dom observer value changed.
        /// </summary>
        /// <param name="sender">The invoker.</param>
        /// <param name="e">Event argument.</param>
        private void onDomDataObserverLastChanged(object sender, DataEventArgs<ISeries<VolumeData>> e)
        {
            _domDataSeries = e.Data;
            mergeMarketData(toRaiseLastChangedEvent: true);
        }

        /// <summary>Subscribes on DOM data provider volume data.</summary>
        /// <returns>The DOM data observer.</returns>
        private IObserver<ISeries<VolumeData>> subscribeDomDataObserver()
        {
            var result = _domDataProvider.SubscribeOnVolumeData(
                    _fullSymbol,
                    PRICE_SCALE,
                    DOM_DEPTH,
                    DATA_UPDATE_MODE);

            result.LastChanged += onDomDataObserverLastChanged;
            result.StateChanged += onDomDataObserverStateChanged;

            return result;
        }
        /// <summary>
        /// Dom observer state changed.
        /// </summary>
        /// <param name="sender">The invoker.</param>
        /// <param name="e">Event argument.</param>
        private void onDomDataObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            // The flag passed to the merge is the other observer's status, so a DOM state change
            // raises LastChanged only when label data is already Normal.
            var prevNormal = _labelObserverStatus == ObserverStatus.Normal;
            _domDataObserverStatus = e.Data.Status;
            // A non-Normal DOM state clears the series, so stale bid and ask are dropped from the
            // merge.
            _domDataSeries = _domDataObserverStatus == ObserverStatus.Normal
                            ? _domDataObserver.GetLast()
                            : null;

            mergeMarketData(prevNormal);
        }

        /// <summary>
        /// Releases the dom data observer.
        /// </summary>
        private void releaseDomDataObserver()
        {
            if (_domDataObserver != null)
            {
                _domDataObserver.LastChanged -= onDomDataObserverLastChanged;
                _domDataObserver.StateChanged -= onDomDataObserverStateChanged;
                _domDataObserver.Release();
                _domDataObserver = null;
            }
        }

        /// <summary>Subscribes on Label data provider label data.</summary>
        /// <returns>The label observer.</returns>
        private IObserver<MarketData> subscribeLabelObserver()
        {
            var result = _labelProvider.Subscribe(
                _fullSymbol,
                _labelList,
                PRICE_SCALE,
                _labelDataMapper,
                new LabelSubscriptionParameters { DataUpdateMode = DATA_UPDATE_MODE });

            result.LastChanged += onLabelObserverLastChanged;
            result.StateChanged += onLabelObserverStateChanged;

            return result;
        }
        /// <summary>
        /// Label observer value changed.
        /// </summary>
        /// <param name="sender">The invoker.</param>
        /// <param name="e">Event argument.</param>
        private void onLabelObserverLastChanged(object sender, DataEventArgs<MarketData> e)
        {
            _labelMarketData = e.Data;
            mergeMarketData(toRaiseLastChangedEvent: true);
        }

        /// <summary>
        /// Label observer state changed.
        /// </summary>
        /// <param name="sender">The invoker.</param>
        /// <param name="e">Event argument.</param>
        private void onLabelObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            // Mirrors the DOM handler: a label state change raises LastChanged only when the DOM
            // observer is Normal.
            var prevNormal = _domDataObserverStatus == ObserverStatus.Normal;
            _labelObserverStatus = e.Data.Status;
            // Label data falls back to Empty when not Normal, so the merge then uses DOM data
            // alone.
            _labelMarketData = _labelObserverStatus == ObserverStatus.Normal
                               ? _labelObserver.GetLast()
                               : MarketData.Empty;

            mergeMarketData(prevNormal);
        }

        /// <summary>
        /// Releases the label observer.
        /// </summary>
        private void releaseLabelObserver()
        {
            if (_labelObserver != null)
            {
                _labelObserver.LastChanged -= onLabelObserverLastChanged;
                _labelObserver.StateChanged -= onLabelObserverStateChanged;
                _labelObserver.Release();
                _labelObserver = null;
            }
        }

        /// <summary>
        /// Subscribe on composite observer providers that includes (DOM, label) observers.
        /// </summary>
        /// <returns>The instance of CompositeObserverStateProvider.</returns>
        private CompositeObserverStateProvider subscribeCompositeProvider()
        {
            var stateObserver = CompositeObserverStateProvider.Create(
                new List<IObserverStateProvider>
                {
                    new ObserverStateProvider<ISeries<VolumeData>>(_domDataObserver, "MarketDataObserver._domDataObserver"),
                    new ObserverStateProvider<MarketData>(_labelObserver, "MarketDataObserver._labelObserver"),
                },
                StateAggregator.CreateWeakAggregator());
            stateObserver.StateChanged += onCompositeStateObserverStateChanged;
            return stateObserver;
        }

        /// <summary>
        /// Invokes the method when state has changed.
        /// </summary>
        /// <param name="sender">The invoker.</param>
        /// <param name="e">Event argument.</param>
        private void onCompositeStateObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            EventsHelper.SafeInvoke(StateChanged, this, e);
        }

        /// <summary>
        /// Releases the composite state observer.
        /// </summary>
        private void releaseCompositeStateObserver()
        {
            if (_compositeStateObserver != null)
            {
                _compositeStateObserver.StateChanged -= onCompositeStateObserverStateChanged;
                _compositeStateObserver.Release();
                _compositeStateObserver = null;
            }
        }

        /// <summary>
        /// Merges and compress market data.
        /// </summary>
        /// <param name="toRaiseLastChangedEvent">Should raise LastChanged event.</param>
        private void mergeMarketData(bool toRaiseLastChangedEvent)
        {
            // Best ask and bid with their volumes come from the DOM; every other field comes from
            // labels.
            var domMarketData = convertMarketData(_domDataSeries);
            var isDomMarketDataEmpty = domMarketData == MarketData.Empty;
            var isLabelMarketDataEmpty = _labelMarketData == MarketData.Empty;
            // With both sources empty, LastChanged is raised even when the previous value was
            // already Empty.
            if (isDomMarketDataEmpty && isLabelMarketDataEmpty)
            {
                _marketData = MarketData.Empty;
                if (toRaiseLastChangedEvent)
                {
                    raiseLastChangedEvent();
                }

                return;
            }

            MarketData marketData;
            // When both are present, DOM supplies prices and volumes at the top of book, labels
            // the rest; when only one is present it is used whole.
            if (!isDomMarketDataEmpty && !isLabelMarketDataEmpty)
            {
                marketData = new MarketData(
                    domMarketData.AskPrice,
                    domMarketData.BidPrice,
                    _labelMarketData.LastTrade,
                    _labelMarketData.Settlement,
                    _labelMarketData.LastTradeOrTodaySettlement,
                    _labelMarketData.YesterdaySettlement,
                    _labelMarketData.IndicativeOpenPrice,
                    domMarketData.LastAskVolume,
                    domMarketData.LastBidVolume,
                    _labelMarketData.LastTradeVolume,
                    _labelMarketData.LastTradeOrSettlementVolume,
                    _labelMarketData.IsSessionClosed);
            }
            else if (!isDomMarketDataEmpty)
            {
                marketData = domMarketData;
            }
            else
            {
                marketData = _labelMarketData;
            }

            // Unchanged merged data raises no event, which compresses repeated updates.
            if (!MarketData.AreEqual(_marketData, marketData))
            {
                _marketData = marketData;
                if (toRaiseLastChangedEvent)
                {
                    raiseLastChangedEvent();
                }
            }
        }

        /// <summary>
        /// Gets the Market data.
        /// </summary>
        /// <param name="domDataCollection">The DOM data collection.</param>
        /// <returns>Instance of Market data.</returns>
        private static MarketData convertMarketData(ISeries<VolumeData> domDataCollection)
        {
            // Null covers a DOM observer that is not Normal; both null and empty give Empty.
            if (domDataCollection == null || domDataCollection.Length == 0)
            {
                return MarketData.Empty;
            }

            double? askPrice = null, bidPrice = null;
            decimal? lastAskVolume = null, lastBidVolume = null;
            foreach (var volume in domDataCollection)
            {
                // For each side the last matching entry wins; with depth 1 there is one of each.
                if (volume == VolumeData.Empty)
                {
                    continue;
                }

                if (volume.PriceType == PriceType.BestAsk)
                {
                    askPrice = volume.Price;
                    lastAskVolume = volume.Volume;
                }
                else if (volume.PriceType == PriceType.BestBid)
                {
                    bidPrice = volume.Price;
                    lastBidVolume = volume.Volume;
                }
            }

            return new MarketData(askPrice, bidPrice, lastAskVolume: lastAskVolume, lastBidVolume: lastBidVolume);
        }

        /// <summary>
        /// Invokes LastChanged event.
        /// </summary>
        private void raiseLastChangedEvent()
        {
            // Updates are held back until the combined state is Normal, so listeners never see
            // data from a partly ready source.
            if (_compositeStateObserver.GetState().Status == ObserverStatus.Normal)
            {
                EventsHelper.SafeInvoke(LastChanged, this, new DataEventArgs<MarketData>(_marketData));
            }
        }
        #endregion
    }
}
