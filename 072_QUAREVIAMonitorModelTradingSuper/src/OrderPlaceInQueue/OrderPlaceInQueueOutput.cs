/*
 * Supplies the place-in-queue figure for one account, symbol and DOM distance, and formats it by
 * the chosen mode. Subscribe opens two observers, one for queue data and one for scale data, and
 * joins them in a composite state provider with a strong aggregator. The Value getter recalculates
 * on each read and returns nothing until both observers are ready. It reuses the previous
 * OutputData instance when neither the number nor its text has changed. A mode change forces a
 * fresh result, and Unsubscribe releases all three handles so that Subscribe can open them again.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Framework.Service.PriceFormatting;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using IPriceFormatter = QUAREVIA.Framework.Service.PriceFormattingContract.IPriceFormatter;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderPlaceInQueue
{
    internal sealed class OrderPlaceInQueueOutput : ISubscribableValueOutput<decimal>
    {
        /// <summary>
        /// Static, so one formatter serves every instance.
        /// </summary>
        private static readonly IPriceFormatter _priceFormatter = new PriceFormatter();

        private readonly IOrderPlaceInQueueByPriceProvider _orderPlaceInQueueByPriceProvider;
        private readonly IContractCustomPriceCalculator _contractPriceCalculator;
        private readonly SymbolSpecification _symbolSpec;
        private readonly AccountId _accountId;
        private readonly int _distance;
        private readonly OrderFilterData _orderFilterData;
        private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<OrderPlaceInQueueData> _orderPlaceInQueueByPriceObserver;
        private OrderPlaceInQueueMode _orderPlaceInQueueMode;
        private readonly IScaleProvider _scaleProvider;
        private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<ScaleData> _scaleDataObserver;
        /// <summary>
        /// Non-null exactly while subscribed; Subscribe, Unsubscribe, State and calculate all test
        /// it to know the subscription state.
        /// </summary>
        private CompositeObserverStateProvider _compositeStateProvider;
        /// <summary>
        /// Scale from the previous calculation; formatVolume compares against it to decide whether
        /// the cached text can be reused.
        /// </summary>
        private ScaleData _lastScaleData;
        /// <summary>
        /// Last result returned. It is kept so that unchanged reads return the same instance and so
        /// formatVolume can reuse its text.
        /// </summary>
        private OutputData<decimal> _lastValue;

        public OutputData<decimal> Value
        {
            get { return calculate(false); }
        }

        public ValueRequestState State
        {
            get
            {
                // Reports NotAvailable before Subscribe and after Unsubscribe; otherwise it
                // converts the combined status of both observers.
                return _compositeStateProvider == null
                    ? ValueRequestState.NotAvailable
                    : ObserverStatusConverter.Convert(_compositeStateProvider.GetState().Status);
            }
        }

        object ISubscribableValueOutput.Value
        {
            get { return Value; }
        }

        public OrderPlaceInQueueOutput(IOrderPlaceInQueueByPriceProvider orderPlaceInQueueByPriceProvider,
                                       IContractCustomPriceCalculator contractPriceCalculator,
                                       SymbolSpecification symbolSpec,
                                       AccountId accountId,
                                       int distance,
                                       OrderFilterData orderFilterData,
                                       OrderPlaceInQueueMode orderPlaceInQueueMode,
                                       IScaleProvider scaleProvider)
        {
            _orderPlaceInQueueByPriceProvider = orderPlaceInQueueByPriceProvider;
            _contractPriceCalculator = contractPriceCalculator;
            _symbolSpec = symbolSpec;
            _accountId = accountId;
            _distance = distance;
            _orderFilterData = orderFilterData;
            _orderPlaceInQueueMode = orderPlaceInQueueMode;
            _scaleProvider = scaleProvider;
        }

        public void Subscribe()
        {
            Log.Info("[OrderPlaceInQueueOutput.Subscribe] Symbol: {0}, account id: {1}, distance: {2}", _symbolSpec.FullSymbol, _accountId, _distance);
            try
            {
                // A repeated Subscribe only logs a warning, which keeps a second set of observers
                // from being opened.
                if (_compositeStateProvider == null)
                {
                    _orderPlaceInQueueByPriceObserver = _orderPlaceInQueueByPriceProvider.Subscribe(_contractPriceCalculator, _symbolSpec.FullSymbol, _accountId, _distance, _orderFilterData);
                    _scaleDataObserver = _scaleProvider.Subscribe(_symbolSpec.LaunchSymbol, DataUpdateMode.OnValueChanged);

                    var observerStateProvidersList = new System.Collections.Generic.List<IObserverStateProvider>
                    {
                        new ObserverStateProvider<OrderPlaceInQueueData>(_orderPlaceInQueueByPriceObserver, "_orderPlaceInQueueByPriceObserver"),
                        new ObserverStateProvider<ScaleData>(_scaleDataObserver, "_scaleDataObserver")
                    };
                    // With a strong aggregator the composite is Ready only when both observers
                    // are; calculate depends on that before reading either one.
                    _compositeStateProvider = CompositeObserverStateProvider.Create(observerStateProvidersList, StateAggregator.CreateStrongAggregator());
                }
                else
                {
                    Log.Warn("[OrderPlaceInQueueOutput.Subscribe] Output already subscribed to symbol {0}. Subscription ignored.", _symbolSpec.FullSymbol);
                }
            }
            catch (InvalidOperationException invalidOperationException)
            {
                // Both exception types are logged and rethrown as a new exception carrying the
                // original as context.
                throw ExceptionUtils.CreateAndLog(GetType().Name, "Subscribe", "Invalid operation exception during subscription on data.", invalidOperationException);
            }
            catch (ArgumentNullException argumentNullException)
            {
                throw ExceptionUtils.CreateAndLog(GetType().Name, "Subscribe", "Argument not null exception during subscription on data.", argumentNullException);
            }
        }

        public void SetOrderPlaceInQueueMode(OrderPlaceInQueueMode orderPlaceInQueueMode)
        {
            if (_orderPlaceInQueueMode == orderPlaceInQueueMode)
                return;

            _orderPlaceInQueueMode = orderPlaceInQueueMode;
            // Forces a new OutputData instance even when the number is unchanged; the result is
            // discarded but updates the cached state.
            calculate(true);
        }

        public void Unsubscribe()
        {
            if (_compositeStateProvider != null)
            {
                // Releases the composite before the observers it wraps and nulls each field, so a
                // later Subscribe starts clean.
                _compositeStateProvider.Release();
                _compositeStateProvider = null;

                _orderPlaceInQueueByPriceObserver.Release();
                _orderPlaceInQueueByPriceObserver = null;

                _scaleDataObserver.Release();
                _scaleDataObserver = null;
            }
        }

        private OutputData<decimal> calculate(bool placeInQueueModeChanged)
        {
            // Returns null until subscribed and both observers report Ready, and also when no
            // queue data has arrived yet.
            if (_compositeStateProvider == null || _compositeStateProvider.GetState().Status != ObserverStatus.Ready)
                return null; // observers not ready

            var orderPlaceInQueueByPriceData = _orderPlaceInQueueByPriceObserver.GetLast();
            if (orderPlaceInQueueByPriceData == null)
                return null;

            // May be null; formatVolume then yields an empty string for the lot figures.
            var scaleData = _scaleDataObserver.GetLast();
            decimal value;
            string formattedValue;
            switch (_orderPlaceInQueueMode)
            {
                case OrderPlaceInQueueMode.Orders:
                    value = orderPlaceInQueueByPriceData.OrdersBeforeCount;
                    // Order counts are shown with plain decimal ToString and without scale
                    // formatting.
                    formattedValue = value.ToString();
                    break;

                case OrderPlaceInQueueMode.Lots:
                    value = orderPlaceInQueueByPriceData.LotsBeforeCount;
                    formattedValue = formatVolume(value, scaleData, placeInQueueModeChanged);
                    break;

                case OrderPlaceInQueueMode.LotsAndOrders:
                    value = orderPlaceInQueueByPriceData.LotsBeforeCount;
                    // Formats lots with the order count in parentheses; for example 12 lots and 3
                    // orders produce "12(3)" when the scale formats 12 as "12".
                    formattedValue = string.Format("{0}({1})", formatVolume(value, scaleData, placeInQueueModeChanged), orderPlaceInQueueByPriceData.OrdersBeforeCount);
                    break;

                default:
                    Log.Error("[OrderPlaceInQueueOutput.calculate] Invalid order place in queue data type: {0}", _orderPlaceInQueueMode);
                    // An unknown mode is logged and yields zero with empty text rather than
                    // throwing.
                    value = default(decimal);
                    formattedValue = string.Empty;
                    break;
            }

            // Stored before the equality check so that the next formatVolume compares against this
            // call's scale.
            _lastScaleData = scaleData;

            // Returning the same instance when neither the number nor its text has changed lets
            // consumers treat the result as unchanged.
            if (!placeInQueueModeChanged &&
                _lastValue != null &&
                _lastValue.Value == value &&
                _lastValue.FormattedValue == formattedValue)
            {
                return _lastValue; // Value and formattedValue the same => no output data update.
            }

            _lastValue = new OutputData<decimal>(value, formattedValue);
            return _lastValue;
        }

        private string formatVolume(decimal value, ScaleData scaleData, bool placeInQueueModeChanged)
        {
            // Reuses the cached text only in Lots mode. In LotsAndOrders mode the cached text also
            // holds the "(n)" order count and is not a bare volume. A forced recalculation or a
            // scale change always reformats.
            if (!placeInQueueModeChanged &&
                _orderPlaceInQueueMode == OrderPlaceInQueueMode.Lots &&
                _lastValue != null &&
                _lastValue.Value == value &&
                Equals(scaleData, _lastScaleData))
            {
                return _lastValue.FormattedValue;
            }

            // Without scale data there is nothing to format with, so the lot text is empty.
            if (scaleData == null)
                return string.Empty;

            // Builds the volume format from every field of the latest scale data; a change in any
            // of them makes the Equals check above fail and triggers reformatting.
            var formatInfoParams = FormatInfoParams.Create(scaleData.ExpressionInfoClass,
                                                           scaleData.Scale,
                                                           scaleData.ExtraResolution,
                                                           scaleData.ExtraResolutionForHighPrecision,
                                                           scaleData.PriceDisplaySpecification);
            return _priceFormatter.FormatVolume(value, formatInfoParams);
        }
    }
}
