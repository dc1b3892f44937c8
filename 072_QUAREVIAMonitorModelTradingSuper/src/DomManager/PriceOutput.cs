/*
 * Exposes one price row of a depth-of-market ladder as a subscribable value: the row's price comes
 * from a per-contract price calculator at a fixed distance, enriched with position quantity, best
 * bid and ask, formatting and trade highlighting. Subscribe opens observers for position, scale,
 * optional implied volume and optional trade status, plus a composite state provider whose
 * presence marks the output as subscribed. Value recomputes the row only when one of its inputs
 * changed and otherwise returns the cached OutputData. Unsubscribe releases everything in reverse,
 * and the two setters swap optional observers while subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.PriceFormatting;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisor.PriceCalculatorManager;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.DomManager
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    using PositionTrackingType = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.PositionTrackingType;
    using IPriceFormatter = QUAREVIA.Framework.Service.PriceFormattingContract.IPriceFormatter;
    using PriceScale = QUAREVIA.Framework.Domain.Data.TimeSeries.PriceScale;
    using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;
    internal sealed class PriceOutput : IPriceOutput
    {
        /// <summary>
        /// One formatter instance shared by every PriceOutput; it is used for display formatting,
        /// plain-text formatting, parsing back and volume formatting.
        /// </summary>
        private static readonly IPriceFormatter _priceFormatter = new PriceFormatter();

        /// <summary>
        /// Fetched once in the constructor for this symbol and original price type, so every later
        /// price, market data and rounding query goes to the same calculator.
        /// </summary>
        private readonly IContractCustomPriceCalculator _contractPriceCalculator;

        private readonly int _distance;

        /// <summary>
        /// Non-null exactly while subscribed; isCompositeObserverReleased, and through it
        /// Subscribe, Unsubscribe, the setters and getValue, all test this field.
        /// </summary>
        private CompositeObserverStateProvider _compositeStateProvider;

        private readonly IAggregatingPositionProvider _aggregatingPositionProvider;

        private readonly AccountId _tradingAccountId;

        private IObserver<PositionData> _positionObserver;

        private readonly bool _isTradingConnectionEstablished;

        private readonly PriceType _originalPriceType;

        private readonly IPriceCalculatorManager _calculatorManager;

        private readonly SymbolId _symbolId;

        /// <summary>
        /// Price key of the last built row; together with _scaleData and the fields of _outputData
        /// it lets getValue skip rebuilding when nothing changed. Read only when _outputData is
        /// non-null.
        /// </summary>
        private PriceKey _priceKey;

        private OutputData<PriceData> _outputData;

        private readonly IScaleProvider _scaleProvider;

        private IObserver<ScaleData> _scaleDataObserver;

        /// <summary>
        /// Scale snapshot that was current when _outputData was built; compared with Equals against
        /// the newest snapshot.
        /// </summary>
        private ScaleData _scaleData;

        private readonly ILabelProvider _labelProvider;

        /// <summary>
        /// Not readonly because SetToRequestImpliedVolume can change it; the value is read by
        /// createImpliedVolumeObserver at subscription time.
        /// </summary>
        private bool _toRequestImpliedVolume;

        private readonly bool _isPriceIncreasedWithDistance;

        private IObserver<ImpliedVolumeData> _impliedVolumeObserver;

        private readonly SymbolSpecification _symbolSpec;

        private readonly PositionTrackingType _positionTrackingType;

        private IObserver<TradeStatus> _tradeStatusObserver;

        /// <summary>
        /// Changed by SetToRequestTradeStatus; read by createTradeStatusObserver.
        /// </summary>
        private bool _requestTradeStatus;

        /// <exception cref="QUAREVIAArgumentException">
        /// One of specified arguments is <c>null</c> or <paramref name="originalPriceType"/> is undefined.
        /// </exception>
        public PriceOutput(
            IPriceCalculatorManager calculatorManager,
            SymbolId symbolId,
            PriceType originalPriceType,
            ISymbolSupervisor symbolSupervisor,
            int distance,
            IAggregatingPositionProvider aggregatingPositionProvider,
            AccountId tradingAccountId,
            bool isTradingConnectionEstablished,
            IScaleProvider scaleProvider,
            ILabelProvider labelProvider,
            PositionTrackingType positionTrackingType,
            bool toRequestImpliedVolume,
            bool isPriceIncreasedWithDistance,
            bool requestTradeStatus)
        {
            // Validation and symbol-spec lookup happen here, so a failing argument throws before
            // any subscription exists.
            _calculatorManager = calculatorManager.EnsureArgumentNotNull(nameof(calculatorManager));
            _symbolId = symbolId.EnsureArgumentNotNull(nameof(symbolId));
            _aggregatingPositionProvider = aggregatingPositionProvider.EnsureValueNotNull(nameof(aggregatingPositionProvider));
            _scaleProvider = scaleProvider.EnsureArgumentNotNull(nameof(scaleProvider));
            _labelProvider = labelProvider.EnsureArgumentNotNull(nameof(labelProvider));

            symbolSupervisor.VerifyArgumentNotNull(nameof(symbolSupervisor));
            // The original price type selects the calculator, the implied-volume labels and the
            // highlighting rule, so Undefined is rejected up front.
            QUAREVIAUtils.VerifyArgument(originalPriceType != PriceType.Undefined, "Undefined price type");

            _originalPriceType            = originalPriceType;
            _tradingAccountId             = tradingAccountId;
            _isTradingConnectionEstablished = isTradingConnectionEstablished;
            _distance                     = distance;
            _positionTrackingType         = positionTrackingType;
            _toRequestImpliedVolume       = toRequestImpliedVolume;
            _isPriceIncreasedWithDistance = isPriceIncreasedWithDistance;
            _requestTradeStatus           = requestTradeStatus;

            // A missing symbol specification throws here, because FullSymbol and LaunchSymbol are
            // needed for every later subscription and log line.
            _symbolSpec = symbolSupervisor.GetSymbolSpecification(symbolId).EnsureValueNotNull("Symbol spec");

            _contractPriceCalculator = _calculatorManager.GetContractPriceCalculator(symbolId, originalPriceType);
        }

        #region ISubscribableValueOutput<PriceData> Members

        object ISubscribableValueOutput.Value => Value;

        public OutputData<PriceData> Value => getValue();

        /// <summary>
        /// Disabled before Subscribe and after Unsubscribe; while subscribed, the composite status,
        /// which reflects only the contract price calculator, is mapped to a request state.
        /// </summary>
        public ValueRequestState State => _compositeStateProvider == null ?
            ValueRequestState.Disabled : ObserverStatusConverter.Convert(_compositeStateProvider.GetState().Status);

        #endregion

        #region IPriceOutput Members

        public void Subscribe()
        {
            Log.Info(
                "[PriceOutput.Subscribe] FullSymbol: {0}, symbolId {1}, distance: {2}, tradingAccountId: {3}, isLoggedOn: {4}, originalPriceType: {5}, toRequestImpliedData {6}.",
                _symbolSpec.FullSymbol,
                _symbolId,
                _distance,
                _tradingAccountId,
                _isTradingConnectionEstablished,
                _originalPriceType,
                _toRequestImpliedVolume);

            try
            {
                // A non-null composite provider means a subscription is already active, so a
                // second call only logs and returns without opening duplicate observers.
                if (!isCompositeObserverReleased)
                {
                    Log.Warn(
                        "[PriceOutput.Subscribe] Output already subscribed to {0}. Subscription ignored.",
                        _symbolSpec.FullSymbol);
                    return;
                }

                // May be null when there is no valid account or no trading connection;
                // getPositionQuantity then reports zero.
                _positionObserver   = subscribePositionObserver();
                _scaleDataObserver  = _scaleProvider.Subscribe(_symbolSpec.LaunchSymbol, DataUpdateMode.Snapshot);
                // Created after the position and scale observers; it is the last required step,
                // and its existence is what later calls treat as subscribed.
                _compositeStateProvider         = createCompositeStateProvider();
                // Optional observers come last and return null when their request flags are off.
                _impliedVolumeObserver = createImpliedVolumeObserver();
                _tradeStatusObserver = createTradeStatusObserver();
            }
            catch (InvalidOperationException ex)
            {
                // Only these two exception types are logged and rethrown in wrapped form; others
                // propagate unchanged.
                throw ex.CreateAndLog(nameof(PriceOutput), nameof(Subscribe), "Invalid operation exception during subscription on data.");
            }
            catch (ArgumentNullException ex)
            {
                throw ex.CreateAndLog(nameof(PriceOutput), nameof(Subscribe), "Argument not null exception during subscription on data.");
            }
        }

        public void Unsubscribe()
        {
            // Nothing to release when not subscribed; this keeps releaseCompositeStateProvider
            // from being called on a null field.
            if (isCompositeObserverReleased)
            {
                Log.Warn(
                    "[PriceOutput.Unsubscribe] Output already unsubscribed from {0}. Unsubscription ignored.",
                    _symbolSpec.FullSymbol);
                return;
            }

            // Releases happen in reverse of Subscribe's creation order; each release helper nulls
            // its field, so later checks see the observer as gone.
            releaseTradeStatusObserver();
            releaseImpliedVolumeObserver();
            releaseCompositeStateProvider();
            unsubscribePositionObserver();
            unsubscribeScaleObserver();

            Log.Debug(
                "[PriceOutput.Unsubscribe] FullSymbol: {0}, symbolId {1}, distance: {2}, tradingAccountId: {3}, isTradingConnectionEstablished: {4}, originalPriceType: {5}, toRequestImpliedData {6}.",
                _symbolSpec.FullSymbol,
                _symbolId,
                _distance,
                _tradingAccountId,
                _isTradingConnectionEstablished,
                _originalPriceType,
                _toRequestImpliedVolume);
        }

        #endregion

        public void SetToRequestImpliedVolume(bool toRequestImpliedVolume)
        {
            // Same value means nothing to do, which avoids tearing down and recreating a live
            // label subscription.
            if (_toRequestImpliedVolume == toRequestImpliedVolume)
            {
                return;
            }

            // The flag is stored even when unsubscribed, so the next Subscribe picks it up through
            // createImpliedVolumeObserver.
            _toRequestImpliedVolume = toRequestImpliedVolume;
            if (isCompositeObserverReleased)
            {
                return;
            }

            // While subscribed the observer is replaced at once; with the flag now false,
            // createImpliedVolumeObserver returns null and the field ends up null.
            releaseImpliedVolumeObserver();
            _impliedVolumeObserver = createImpliedVolumeObserver();
        }

        public void SetToRequestTradeStatus(bool requestTradeStatus)
        {
            // Mirrors SetToRequestImpliedVolume for the trade-status label subscription.
            if (_requestTradeStatus == requestTradeStatus)
            {
                return;
            }

            _requestTradeStatus = requestTradeStatus;
            if (isCompositeObserverReleased)
            {
                return;
            }

            // Replaces the live observer; a false flag leaves _tradeStatusObserver null, so
            // isTradeSideHighlightingNeeded returns false.
            releaseTradeStatusObserver();
            _tradeStatusObserver = createTradeStatusObserver();
        }

        public FormattedPriceData GetFormattedPriceData()
        {
            // Returns null when the calculator has no market data yet; otherwise each field is
            // formatted, and any missing price or volume, or unavailable scale, yields an empty
            // string for that field.
            if (MarketData.AreEqual(MarketData.Empty, _contractPriceCalculator.MarketData))
            {
                return null;
            }

            return new FormattedPriceData(
                    getFormattedPrice(_contractPriceCalculator.MarketData.AskPrice),
                    getFormattedPrice(_contractPriceCalculator.MarketData.BidPrice),
                    getFormattedPrice(_contractPriceCalculator.MarketData.LastTrade),
                    getFormattedPrice(_contractPriceCalculator.MarketData.Settlement),
                    getFormattedVolume(_contractPriceCalculator.MarketData.LastAskVolume),
                    getFormattedVolume(_contractPriceCalculator.MarketData.LastBidVolume),
                    getFormattedVolume(_contractPriceCalculator.MarketData.LastTradeVolume));
        }

        /// <summary>
        /// Formats the price to plain text with the current scale and parses it back, giving the
        /// value rounded to what the scale can display; null when parsing fails.
        /// </summary>
        private double? getPriceAsNormalized(double price)
        {
            var priceAsString = getPriceAsNormalizedString(price, true);
            double priceAsNormalized;
            if (!_priceFormatter.UnformatFromPlainText(priceAsString, out priceAsNormalized))
            {
                return null;
            }

            return priceAsNormalized;
        }

        /// <summary>
        /// Converts double DOM price to the normalized string representation.
        /// </summary>
        /// <param name="price">DOM price.</param>
        /// <param name="usePlainTextFormat">
        /// Indicates of plain text format should be used instead specifies format&#x002E;
        /// </param>
        /// <returns>
        /// Normalized string representation of the <paramref name="price"/>. Empty string if underlying
        /// scale integral part observer is not available or does not have marketData data.
        /// </returns>
        private string getPriceAsNormalizedString(
            double price,
            bool usePlainTextFormat)
        {
            // Both checks guard against the scale subscription being absent, not yet Ok, or having
            // no snapshot.
            if (!isScaleObserverAvailable)
            {
                return string.Empty;
            }

            var scaleData = _scaleDataObserver.GetLast();
            if (scaleData == null)
            {
                return string.Empty;
            }

            // Display text uses PriceDisplaySpecification while plain text uses
            // AdaptivePriceDisplaySpecification, so the two strings for one price may differ.
            if (!usePlainTextFormat)
            {
                return _priceFormatter.Format(
                    price,
                    scaleData.Scale,
                    scaleData.PriceDisplaySpecification,
                    scaleData.ExpressionInfoClass);
            }

            return _priceFormatter.FormatToPlainText(
                price,
                scaleData.Scale,
                scaleData.AdaptivePriceDisplaySpecification,
                scaleData.ExpressionInfoClass);
        }

        private OutputData<PriceData> getValue()
        {
            // No row is produced unless subscribed and the calculator state is Ok; callers get
            // null rather than stale data.
            if (isCompositeObserverReleased
                || _compositeStateProvider.GetState().Status != ObserverStatus.Ok)
            {
                return null;
            }

            // The calculator supplies the key for this row's distance; a null key, for example
            // when there is no price at that distance yet, yields no row.
            var key = _contractPriceCalculator.GetLastPrice(_distance);
            if (key == null)
            {
                return null;
            }

            var price = key.Value.PriceValue;
            var positionQty = getPositionQuantity(price);
            var bestBid = _contractPriceCalculator.MarketData.GetOriginPrice(PriceType.BestBid);
            var bestAsk = _contractPriceCalculator.MarketData.GetOriginPrice(PriceType.BestAsk);
            var priceTypeInfo = getPriceTypeInfo(key.Value);

            var scaleData = isScaleObserverAvailable
                ? _scaleDataObserver.GetLast()
                : null;

            var impliedVolumeData = _impliedVolumeObserver != null
                                        && _impliedVolumeObserver.GetState().Status == ObserverStatus.Ok
                                            ? _impliedVolumeObserver.GetLast()
                                            : null;

            // Implied-volume marking applies only to non-custom keys, and only when the observed
            // implied price equals this row's price and the data flags the volume as implied.
            var isVolumeImplied = !key.Value.IsCustom
                                  && impliedVolumeData != null
                                  && impliedVolumeData.Price.Compare(price) == 0
                                  && impliedVolumeData.IsVolumeImplied;

            var isTradeSideHighlightingNeeded = this.isTradeSideHighlightingNeeded();

            // Cache check: every input that feeds PriceData except the custom price data is
            // compared, and if all match the previous OutputData instance is returned unchanged,
            // so consumers can detect no change by reference.
            if (_outputData != null
                && _priceKey.Equals(key.Value)
                && _outputData.Value.PositionQuantity == positionQty
                && _outputData.Value.BestBidPrice.Compare(bestBid) == 0
                && _outputData.Value.BestAskPrice.Compare(bestAsk) == 0
                && _outputData.Value.PriceTypeInfo == priceTypeInfo
                && Equals(_scaleData, scaleData)
                && _outputData.Value.IsVolumeImplied == isVolumeImplied
                && _outputData.Value.IsTradeSideHighlightingNeeded == isTradeSideHighlightingNeeded)
            {
                return _outputData;
            }

            // Computed only on a cache miss; when it returns null, the row gets no distance,
            // PriceType.Undefined and the plain-text price formatted locally instead.
            var customData = _calculatorManager.CalculateCustomPrice(_symbolId, key.Value, _originalPriceType);
            // The key and scale are remembered before building so the next call can compare
            // against them.
            _priceKey    = key.Value;
            _scaleData = scaleData;

            var priceAsNormalized = getPriceAsNormalized(price);

            _outputData = new OutputData<PriceData>(
                new PriceData(
                    price,
                    priceAsNormalized,
                    bestBid,
                    bestAsk,
                    priceTypeInfo,
                    positionQty,
                    customData?.Distance,
                    customData?.PriceType ?? PriceType.Undefined,
                    customData != null ? customData.PlainTextPrice : getPlainTextPrice(price),
                    isVolumeImplied,
                    _isPriceIncreasedWithDistance,
                    isTradeSideHighlightingNeeded),
                getFormattedPrice(price));

            return _outputData;
        }

        private bool isTradeSideHighlightingNeeded()
        {
            // Highlighting needs an active trade-status subscription in Ok state; otherwise it is
            // off.
            if (_tradeStatusObserver == null
                || _tradeStatusObserver.GetState().Status != ObserverStatus.Ok)
            {
                return false;
            }

            var tradeStatus = _tradeStatusObserver.GetLast();

            // && binds tighter than ||, so this reads: call auction highlights ask-origin rows,
            // continuous trading highlights bid-origin rows, and no other price type is ever
            // highlighted.
            return tradeStatus.Contains(TradeStatus.CallAuction) && _originalPriceType == PriceType.BestAsk
                   || tradeStatus.Contains(TradeStatus.Continuous) && _originalPriceType == PriceType.BestBid;
        }

        private PriceTypeInfo getPriceTypeInfo(PriceKey priceKey)
        {
	        // Only custom keys are classified; every non-custom key reports Undefined.
	        if (!priceKey.IsCustom)
	        {
				return PriceTypeInfo.Undefined;
	        }

	        var price = priceKey.PriceValue;

			// For an ask-origin row the ask is tested before the bid, so if ask and bid are equal,
			// say both 100.5, the row is tagged BestAsk; the bid-origin branch below tests the bid
			// first and tags BestBid.
			if (_originalPriceType == PriceType.BestAsk)
			{
				 if (price.Compare(_contractPriceCalculator.MarketData.AskPrice) == 0)
				 {
					 return PriceTypeInfo.BestAsk;
				 }

				 if (price.Compare(_contractPriceCalculator.MarketData.BidPrice) == 0)
				 {
					 return PriceTypeInfo.BestBid;
				 }
			}

	        if (_originalPriceType == PriceType.BestBid)
	        {
		        if (price.Compare(_contractPriceCalculator.MarketData.BidPrice) == 0)
		        {
			        return PriceTypeInfo.BestBid;
		        }

		        if (price.Compare(_contractPriceCalculator.MarketData.AskPrice) == 0)
		        {
			        return PriceTypeInfo.BestAsk;
		        }
			}


			// Reached for other price types, or when the price matches neither quote; an earlier
			// quote match wins, so a price equal to both the ask and the last trade is tagged
			// BestAsk.
			if (price.Compare(_contractPriceCalculator.MarketData.LastTrade) == 0)
		    {
			    return PriceTypeInfo.LastTrade;
		    }

		    if (price.Compare(_contractPriceCalculator.MarketData.Settlement) == 0)
		    {
			    return PriceTypeInfo.Settlement;
		    }

		    return PriceTypeInfo.Undefined;
	    }

        /// <summary>
        /// Null prices become empty strings; otherwise the display format of the current scale is
        /// used.
        /// </summary>
        private string getFormattedPrice(double? price)
        {
            if (price == null)
            {
                return string.Empty;
            }

            return getPriceAsNormalizedString(price.Value, false);
        }

        /// <summary>
        /// Formats volume for DOM.
        /// </summary>
        /// <param name="volume">Volume.</param>
        /// <returns>Formatted volume.</returns>
        private string getFormattedVolume(decimal? volume)
        {
            // Volume formatting needs the same scale snapshot as prices, since its format
            // parameters include the scale, extra resolution and display specification.
            if (volume == null || !isScaleObserverAvailable)
            {
                return string.Empty;
            }

            var scaleData = _scaleDataObserver.GetLast();
            if (scaleData == null)
            {
                return string.Empty;
            }

            var formatInfoParams = FormatInfoParams.Create(
                scaleData.ExpressionInfoClass,
                scaleData.Scale,
                scaleData.ExtraResolution,
                scaleData.ExtraResolutionForHighPrecision,
                scaleData.PriceDisplaySpecification);

            return _priceFormatter.FormatVolume(volume.Value, formatInfoParams);
        }

        /// <summary>
        /// Plain-text counterpart of getFormattedPrice, used when the calculator manager returns no
        /// custom data.
        /// </summary>
        private string getPlainTextPrice(double? price)
        {
            if (price == null)
            {
                return string.Empty;
            }

            return getPriceAsNormalizedString(price.Value, true);
        }

        /// <summary>
        /// Reports the position only on the row whose price equals the position's average price
        /// rounded by the calculator; if RoundToNearest maps 100.37 to 100.25, only the 100.25 row
        /// shows the quantity and every other row shows 0.
        /// </summary>
        private decimal getPositionQuantity(double price)
        {
            decimal positionQty = 0;
            // A null observer (no account or connection) and a non-Ok one, including the error
            // placeholder from subscribePositionObserver, both leave the quantity at zero.
            if (!isPositionObserverReleased && _positionObserver.GetState().Status == ObserverStatus.Ok)
            {
                var positionData = _positionObserver.GetLast();

                if (positionData.AveragePrice != null)
                {
                    var roundedPrice = _contractPriceCalculator.RoundToNearest(positionData.AveragePrice.Value);
                    if (roundedPrice != null && price.Compare(roundedPrice.Value) == 0)
                    {
                        positionQty = positionData.Quantity;
                    }
                }
            }

            return positionQty;
        }

        private IObserver<ImpliedVolumeData> createImpliedVolumeObserver()
        {
            if (!_toRequestImpliedVolume)
            {
                return null;
            }

            // Ask-origin rows subscribe to ask labels; every other original price type, not just
            // BestBid, gets the bid labels.
            var labels = _originalPriceType == PriceType.BestAsk
                ? ImpliedDataMapper.ImpliedAskLabels
                : ImpliedDataMapper.ImpliedBidLabels;
            return _labelProvider.Subscribe(
                _symbolSpec.LaunchSymbol,
                labels,
                PriceScale.Expiration,
                new ImpliedDataMapper(),
                new LabelSubscriptionParameters { DataUpdateMode = DataUpdateMode.Snapshot });
        }

        /// <summary>
        /// Safe to call when nothing is subscribed; the field is nulled so the observer is released
        /// only once.
        /// </summary>
        private void releaseImpliedVolumeObserver()
        {
            if (_impliedVolumeObserver == null)
            {
                return;
            }

            _impliedVolumeObserver.Release();
            _impliedVolumeObserver = null;
        }

        private IObserver<TradeStatus> createTradeStatusObserver()
        {
            if (!_requestTradeStatus)
            {
                return null;
            }

            // Subscribes to the single TradeStatus label as a snapshot; TradeStatusDataMapper
            // turns the label values into the TradeStatus value tested in
            // isTradeSideHighlightingNeeded.
            return _labelProvider.Subscribe(
                _symbolSpec.LaunchSymbol,
                new[] { "TradeStatus" },
                PriceScale.Expiration,
                new TradeStatusDataMapper(),
                new LabelSubscriptionParameters { DataUpdateMode = DataUpdateMode.Snapshot });
        }

        /// <summary>
        /// Same release-and-null pattern as releaseImpliedVolumeObserver.
        /// </summary>
        private void releaseTradeStatusObserver()
        {
            if (_tradeStatusObserver == null)
            {
                return;
            }

            _tradeStatusObserver.Release();
            _tradeStatusObserver = null;
        }

        /// <exception cref="QUAREVIAStateException">State has failed to be formed due to impossibility of any state resolution.</exception>
        private CompositeObserverStateProvider createCompositeStateProvider()
        {
            // The composite tracks just the contract price calculator, combined with the strong
            // aggregator, and its status gates getValue and State.
            return CompositeObserverStateProvider.Create(
                new List<IObserverStateProvider> { _contractPriceCalculator },
                StateAggregator.CreateStrongAggregator());
        }

        private bool isCompositeObserverReleased => _compositeStateProvider == null;

        /// <exception cref="QUAREVIAStateException">State has failed to be formed due to impossibility of any state resolution.</exception>
        private void releaseCompositeStateProvider()
        {
            // Called only after Unsubscribe has confirmed the provider is non-null; nulling it
            // marks the output as unsubscribed.
            _compositeStateProvider.Release();
            _compositeStateProvider = null;
        }

        private bool isPositionObserverReleased => _positionObserver == null;

        /// <summary>
        /// Scale is usable only when subscribed and Ok; formatting methods still check GetLast for
        /// null because Ok does not by itself guarantee a snapshot.
        /// </summary>
        private bool isScaleObserverAvailable => _scaleDataObserver != null
                                                     && _scaleDataObserver.GetState().Status == ObserverStatus.Ok;

        private IObserver<PositionData> subscribePositionObserver()
        {
            try
            {
                // Without a valid account or an established trading connection no position
                // subscription is attempted and null is returned.
                if (!_tradingAccountId.IsValid() || !_isTradingConnectionEstablished)
                {
                    return null;
                }

                // Subscribes to the total position over both order sides for the full symbol and
                // the chosen tracking type.
                return _aggregatingPositionProvider.Subscribe(
                    _symbolSpec.FullSymbol,
                    _tradingAccountId,
                    _positionTrackingType,
                    OrderSide.Both,
                    PositionTrackingDay.Total,
                    false,
                    true);
            }
            catch (OrdPosTrkException ex)
            {
                Log.Error(
                   ex,
                   $"[{nameof(PriceOutput)}.{nameof(subscribePositionObserver)}] Cannot subscribe to PositionProvider " +
                   $"with symbol: {_symbolSpec.FullSymbol}, account Id: {_tradingAccountId}.");

                // On a provider failure an error-state constant observer is returned instead of
                // null, so the output stays subscribable, rows show zero position, and Unsubscribe
                // still releases this observer.
                return new ConstantObserver<PositionData>(
                    PositionData.Empty,
                    new ObserverState(ObserverStatus.Error, string.Empty));
            }
        }

        /// <exception cref="QUAREVIAObserverOperationException">
        /// The <see cref="PositionProvider"/> has failed to close the subscription properly.
        /// </exception>
        private void unsubscribePositionObserver()
        {
            // A null field means there was never a position subscription, either because of no
            // account or connection or because it was already released.
            if (isPositionObserverReleased)
            {
                return;
            }

            _positionObserver.Release();
            _positionObserver = null;
        }

        /// <exception cref="QUAREVIAObserverOperationException">
        /// The <see cref="IScaleProvider"/> has failed to close the subscription properly.
        /// </exception>
        private void unsubscribeScaleObserver()
        {
            // Release and null the scale observer; after this, isScaleObserverAvailable is false
            // and all formatting returns empty strings.
            if (_scaleDataObserver == null)
            {
                return;
            }

            _scaleDataObserver.Release();
            _scaleDataObserver = null;
        }
    }
}
