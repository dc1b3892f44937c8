/*
 * Exposes a subscribable position output for one symbol, account, tracking type, order side and
 * tracking day. Subscribe opens three observers (position data, composite position quantities and
 * the symbol's scale) and a composite state provider over them; Unsubscribe releases all of them.
 * Value reads the latest data from each observer and passes it to the shared PositionConverter,
 * returning null until scale and quantity data exist. Whether the composite provider is present is
 * the single flag for whether the output is subscribed.
 */
using System;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
using static QUAREVIA.Framework.Core.Utility.QUAREVIAUtils;
using static QUAREVIA.Framework.Core.Utility.Log;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PositionManager
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;
    using PositionTrackingType = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.PositionTrackingType;
    internal sealed class PositionQuantityOutput : ISubscribableValueOutput<decimal>
    {
        // ReSharper disable UnusedMember.Local
        private static readonly PositionConverter _positionDataConverter;
        // ReSharper restore UnusedMember.Local

        readonly IAggregatingPositionProvider _aggregatingPositionProvider;

        /// <summary>
        /// Observers are null until Subscribe assigns them and again after Unsubscribe.
        /// </summary>
        IObserver<PositionData> _positionObserver;
        IObserver<CompositePositionQuantityData> _positionQuantityDataObserver;

        readonly IScaleProvider _scaleProvider;
        IObserver<ScaleData> _scaleObserver;

        /// <summary>
        /// Non-null exactly while subscribed; isCompositeObserverReleased and State both read it.
        /// </summary>
        CompositeObserverStateProvider _compositeStateProvider;

        private readonly AccountId _tradingAccountId;
        private readonly SymbolSpecification _symbolSpec;
        private readonly PositionTrackingType _positionTrackingType;
        private readonly OrderSide _orderSide;
        private readonly PositionTrackingDay _positionTrackingDay;
        private readonly SymbolId _symbolId;
        private readonly IOrderSizeAndPositionFormatter _orderSizeAndPositionFormatter;

        // ReSharper disable RedundantAssignment
        static PositionQuantityOutput()
        {
            _positionDataConverter = new PositionConverter();
        }
        // ReSharper restore RedundantAssignment

        public PositionQuantityOutput(
            IAggregatingPositionProvider aggregatingPositionProvider, 
            IScaleProvider scaleProvider, 
            IOrderSizeAndPositionFormatter orderSizeAndPositionFormatter,
            AccountId tradingAccountId, 
            SymbolId symbolId,
            SymbolSpecification symbolSpec, 
            PositionTrackingType positionTrackingType, 
            OrderSide orderSide, 
            PositionTrackingDay positionTrackingDay)
        {
            // Every reference argument is checked; the enum arguments are stored as given.
            _aggregatingPositionProvider = aggregatingPositionProvider.EnsureValueNotNull(nameof(aggregatingPositionProvider));
            _scaleProvider = scaleProvider.EnsureArgumentNotNull(nameof(scaleProvider));
            _tradingAccountId = tradingAccountId.EnsureArgumentNotNull(nameof(tradingAccountId));
            _symbolSpec = symbolSpec.EnsureArgumentNotNull(nameof(symbolSpec));
            _symbolId = symbolId.EnsureArgumentNotNull(nameof(_symbolId));
            _orderSizeAndPositionFormatter = orderSizeAndPositionFormatter.EnsureArgumentNotNull(nameof(orderSizeAndPositionFormatter));
            _positionTrackingType = positionTrackingType;
            _orderSide = orderSide;
            _positionTrackingDay = positionTrackingDay;
        }

        #region ISubscribableValueOutput Members

        /// <summary>
        /// The untyped interface member returns the same typed output.
        /// </summary>
        object ISubscribableValueOutput.Value => Value;

        public OutputData<decimal> Value => getValue();

        /// <summary>
        /// While unsubscribed the state is Dead; otherwise the combined status of the three
        /// observers is mapped to a request state.
        /// </summary>
        public ValueRequestState State => isCompositeObserverReleased
            ? ValueRequestState.Dead
            : ObserverStatusConverter.Convert(_compositeStateProvider.GetState().Status);

        public void Subscribe()
        {
            try
            {
                // A second Subscribe while subscribed only logs a warning, so the existing
                // observers are kept.
                if (!isCompositeObserverReleased)
                {
                    Warn(
                        "[PositionQuantityOutput.Subscribe] Output already subscribed to {0}, tradingAccountId {1}, position tracking type {2}, order side {3}, position tracking day {4}. Subscription ignored.",
                        _symbolSpec.FullSymbol, _tradingAccountId, _positionTrackingType, _orderSide,
                        _positionTrackingDay);
                    return;
                }

                Info("[PositionQuantityOutput.Subscribe] Subscribe to symbol {0}, tradingAccountId {1}, position tracking type {2}, order side {3}, position tracking day {4}.",
                     _symbolSpec.FullSymbol, _tradingAccountId, _positionTrackingType, _orderSide, _positionTrackingDay);

                _positionObserver = _aggregatingPositionProvider.Subscribe(_symbolSpec.FullSymbol, _tradingAccountId, _positionTrackingType, _orderSide, _positionTrackingDay, false, true);
                // Quantity data is requested for symbol, account and tracking type only, without
                // side or day; getValue uses it to detect a combined long and short position.
                _positionQuantityDataObserver = _aggregatingPositionProvider.Subscribe(_symbolSpec.FullSymbol, _tradingAccountId, _positionTrackingType, false, true, false);
                // Scale data is keyed by the launch symbol, not the full symbol used for
                // positions.
                _scaleObserver = _scaleProvider.Subscribe(_symbolSpec.LaunchSymbol, Framework.Domain.Data.TimeSeries.DataUpdateMode.OnChange);

                // Assigned last, so the output counts as subscribed only once all three observers
                // exist.
                _compositeStateProvider = createCompositeStateProvider();
            }
            catch (OrdPosTrkException exc)
            {
                // Each caught type is logged and rethrown as the exception
                // ExceptionUtils.CreateAndLog builds; other exception types pass through
                // unchanged.
                throw ExceptionUtils.CreateAndLog(exc, nameof(PositionQuantityOutput), nameof(Subscribe),
                    "Exception during subscription on position observer");
            }
            catch (InvalidOperationException exc)
            {
                throw ExceptionUtils.CreateAndLog(exc, nameof(PositionQuantityOutput), nameof(Subscribe),
                    "Invalid operation exception during subscription on position and scale observer.");
            }
            catch (ArgumentNullException exc)
            {
                throw ExceptionUtils.CreateAndLog(exc, nameof(PositionQuantityOutput), nameof(Subscribe),
                    "Argument null exception during subscription on position observer and scale observer.");
            }
        }

        public void Unsubscribe()
        {
            // Unsubscribing when not subscribed does nothing.
            if (isCompositeObserverReleased)
            {
                return;
            }

            // Clearing the composite provider first marks the output unsubscribed; each observer
            // is then released and cleared so a later Subscribe starts fresh.
            _compositeStateProvider.Release();
            _compositeStateProvider = null;

            _scaleObserver.Release();
            _scaleObserver = null;

            _positionObserver.Release();
            _positionObserver = null;

            _positionQuantityDataObserver.Release();
            _positionQuantityDataObserver = null;

            Info("[PositionQuantityOutput.Unsubscribe] Unsubscribed from symbol {0}, tradingAccountId {1}.",
                 _symbolSpec.FullSymbol, _tradingAccountId);
        }

        #endregion

        private bool isCompositeObserverReleased => _compositeStateProvider == null;

        private OutputData<decimal> getValue()
        {
            if (isCompositeObserverReleased)
            {
                return null;
            }

            // No value is returned until the scale observer has delivered data; the converter
            // reads scale fields for the average price.
            var scaleData = _scaleObserver.GetLast();
            if (scaleData == null)
            {
                return null;
            }

            // Position data is read but not checked here; the converter verifies it and returns
            // null for the empty position.
            var positionData = _positionObserver.GetLast();
            var lastPositionQuantityData = _positionQuantityDataObserver.GetLast();
            // A null value is also returned until the quantity observer has delivered data.
            if (lastPositionQuantityData == null)
            {
                return null;
            }
            var positionQuantity = lastPositionQuantityData.PositionQuantityData;
            // Combined means no side filter, all tracking days, some long quantity (today or
            // yesterday) and some short quantity. For example, Long 5 with Short -3 is combined,
            // and Long 5 with Short 0 is not.
            var isCombinedPosition = (_orderSide == OrderSide.Unknown && _positionTrackingDay == PositionTrackingDay.All) &&
                                     (positionQuantity.Long > 0 || positionQuantity.LongYesterday > 0) &&
                                     (positionQuantity.Short < 0 || positionQuantity.ShortYesterday < 0);

            // For a combined position the text omits the average price; its "N: " prefix comes
            // from positionData.IsCombinedPosition, not from this local flag.
            return _positionDataConverter.Create(positionData, scaleData, !isCombinedPosition, _symbolId, _orderSizeAndPositionFormatter);
        }

        private CompositeObserverStateProvider createCompositeStateProvider()
        {
            // The state of all three observers is combined by the aggregator from
            // StateAggregator.CreateStrongAggregator.
            return CompositeObserverStateProvider.Create(
                new System.Collections.Generic.List<IObserverStateProvider>
                {
                    new ObserverStateProvider<ScaleData>(_scaleObserver, "PositionQuantityOutput._scaleObserver"),
                    new ObserverStateProvider<PositionData>(_positionObserver, "PositionQuantityOutput._positionObserver"),
                    new ObserverStateProvider<CompositePositionQuantityData>(_positionQuantityDataObserver,
                        "PositionQuantityOutput._positionQuantityDataObserver")
                },
                StateAggregator.CreateStrongAggregator());
        }
    }
}
