/*
 * Produces a formatted grouped trade volume for one symbol from two subscriptions: scale data, and
 * a label stream carrying contract volume and trade status that the grouped-volume mapper turns
 * into GroupedTradeVolumeData. Both observers feed a composite state provider, and a change in
 * either observer's last value or in the combined state triggers calculateLast. calculateLast
 * keeps a baseline equal to the raw volume last seen with the trade flag off, publishes raw volume
 * minus baseline while trading is recent, and formats the result with the current scale data.
 * Subscribe must run before any value appears; Release and Unsubscribe tear both subscriptions
 * down.
 */
using System;
using System.Collections.Generic;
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
using PriceScale = QUAREVIA.Framework.Domain.Data.TimeSeries.PriceScale;

namespace QUAREVIA.Market.Service.LabelComponents.GroupedTradeVolume
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    public sealed class GroupedTradeVolumeOutput : ISubscribableValueOutput<GroupedTradeVolumeData>, ISubscribableValueOutput, IReleasable
    {
        private const string CONTRACT_VOLUME_LABEL_ID = @"T_CVol";

        private static readonly IPriceFormatter _priceFormatter = new PriceFormatter();
        private readonly ILabelProvider _labelProvider;
        private readonly IScaleProvider _scaleProvider;
        private readonly IDataMapper<GroupedTradeVolumeData> _dataMapper;

        private readonly string _fullSymbol;

        private IObserver<ScaleData> _scaleDataObserver;
        private IObserver<GroupedTradeVolumeData> _labelValueObserver;

        private CompositeObserverStateProvider _compositeStateProvider;

        /// <summary>
        /// Raw contract volume at the last point the trade flag was off; subtracted from later raw
        /// volumes.
        /// </summary>
        private decimal _lastEndGroupedVolume;
        /// <summary>
        /// Last raw value accepted; stays the Empty marker until a value without the recent-trade
        /// flag sets the first baseline.
        /// </summary>
        private GroupedTradeVolumeData _lastRawValue;
        /// <summary>
        /// Last published output; null until a first grouped value is computed, and null again
        /// whenever scale or volume data is missing.
        /// </summary>
        private OutputData<GroupedTradeVolumeData> _lastValue;

        public GroupedTradeVolumeOutput(ILabelProvider labelProvider, IScaleProvider scaleProvider, string fullSymbol)
        {
            _labelProvider = labelProvider.EnsureArgumentNotNull("labelProvider");
            _scaleProvider = scaleProvider.EnsureArgumentNotNull("scaleProvider");
            _fullSymbol = fullSymbol.EnsureArgumentNotNullOrEmpty("symbol");

            _dataMapper = new GroupedTradeVolumeDataMapper();

            _lastEndGroupedVolume = 0;
            _lastRawValue = _dataMapper.Empty;
            _lastValue = null;
        }

        public OutputData<GroupedTradeVolumeData> Value
        {
            get { return _lastValue; }
        }

        public ValueRequestState State
        {
            get
            {
                // None while not subscribed, since the composite provider exists only between
                // subscribe and release.
                return _compositeStateProvider != null
                    ? _compositeStateProvider.GetState().Status.Convert()
                    : ValueRequestState.None;
            }
        }

        public void Subscribe()
        {
            subscribe();
        }

        public void Unsubscribe()
        {
            release();
        }

        #region IOutputProvider members

        object ISubscribableValueOutput.Value
        {
            get { return Value; }
        }

        public void Release()
        {
            release();
        }

        #endregion

        #region Observer management

        private void subscribe()
        {
            Log.Info("[GroupedTradeVolumeOutput.Subscribe] Subscribe to symbol {0}", _fullSymbol);

            // The composite provider doubles as the subscribed flag, so a second Subscribe is only
            // logged.
            if (_compositeStateProvider == null)
            {
                _scaleDataObserver = _scaleProvider.Subscribe(_fullSymbol, DataUpdateMode.UPDATE_WITH_FORWARD_FILL);
                _scaleDataObserver.LastChanged += onScaleDataObserverLastChanged;

                var labels = new List<LabelSubscriptionData>(2);
                // Label order fixes the row layout: contract volume is column 0 and trade status
                // is column 1, which are the columns the grouped-volume mapper reads.
                labels.Add(new LabelSubscriptionData(CONTRACT_VOLUME_LABEL_ID,
                    new ScaleMode(PriceScale.RoundScaleAdjustedToCurrencyValue)));
                labels.Add(new LabelSubscriptionData(GroupedTradeVolumeDataMapper.TRADE_STATUS_LABEL,
                    new ScaleMode(PriceScale.RoundScaleAdjustedToCurrencyValue)));

                var parameters = new LabelSubscriptionParameters
                {
                    DataUpdateMode = DataUpdateMode.UPDATE_WITH_FORWARD_FILL,
                    DataUpdateNotificationMode = DataUpdateNotificationMode.SessionInheritedMode,
                    ErrorMode = ErrorMode.ErrorIfCompletedBeforeFirstData,
                };

                _labelValueObserver = _labelProvider.Subscribe(_fullSymbol, labels, _dataMapper, parameters);
                _labelValueObserver.LastChanged += onLabelValueObserverLastChanged;

                var observerStateProviders = new List<IObserverStateProvider>();

                observerStateProviders.Add(
                    new ObserverStateProvider<ScaleData>(_scaleDataObserver, "GroupedTradeVolumeOutput._scaleDataObserver"));

                observerStateProviders.Add(
                    new ObserverStateProvider<GroupedTradeVolumeData>(_labelValueObserver,
                        "GroupedTradeVolumeOutput._labelValueObserver"));

                _compositeStateProvider = CompositeObserverStateProvider.Create(
                    observerStateProviders, StateAggregator.CreateStrongAggregator());
                _compositeStateProvider.StateChanged += onCompositeObserverStateChanged;

                calculateLast();
            }
            else
            {
                Log.Warn(
                    "[GroupedTradeVolumeOutput.subscribe] "
                    + "Output already subscribed to symbol {0}. Subscription ignored.", _fullSymbol);
            }
        }

        /// <summary>
        /// The baseline, last raw value and Value are not reset here, so Value still returns the
        /// last output after release and a new subscription continues from the old baseline.
        /// </summary>
        private void release()
        {
            // The state handler is detached before the providers are released, and each field is
            // nulled, so release can run any number of times and a later Subscribe passes its
            // guard again.
            if (_compositeStateProvider != null)
            {
                _compositeStateProvider.StateChanged -= onCompositeObserverStateChanged;
                _compositeStateProvider.Release();

                _compositeStateProvider = null;
            }

            if (_labelValueObserver != null)
            {
                _labelValueObserver.LastChanged -= onLabelValueObserverLastChanged;
                _labelValueObserver.Release();

                _labelValueObserver = null;
            }

            if (_scaleDataObserver != null)
            {
                _scaleDataObserver.LastChanged -= onScaleDataObserverLastChanged;
                _scaleDataObserver.Release();

                _scaleDataObserver = null;
            }

            Log.Debug("[GroupedTradeVolumeOutput.ReleaseObserver] Unsubscribe from symbol {0}", _fullSymbol);
        }

        #endregion

        #region Handlers

        /// <summary>
        /// All three handlers recompute from the observers' current last values; the event
        /// arguments are ignored.
        /// </summary>
        private void onCompositeObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            calculateLast();
        }

        private void onLabelValueObserverLastChanged(object sender, DataEventArgs<GroupedTradeVolumeData> e)
        {
            calculateLast();
        }

        private void onScaleDataObserverLastChanged(object sender, DataEventArgs<ScaleData> e)
        {
            calculateLast();
        }

        #endregion

        #region Data production

        private void calculateLast()
        {
            // 1. Не producting-data state.
            if (State != ValueRequestState.ProductingData)
            {
                // Value is left as it was while the state is anything else.
                return;
            }

            GroupedTradeVolumeData contractVolume = _labelValueObserver.GetLast();
            ScaleData scaleData = _scaleDataObserver.GetLast();

            // 2. Неполучены данные для вычислений.
            if (scaleData == null || contractVolume == _dataMapper.Empty)
            {
                // Clearing Value here means a gap in scale or volume data hides the output; the
                // baseline is kept for when data returns.
                _lastValue = null;
                return;
            }

            // 3. Первоначальная инициализация значения.
            if (_lastRawValue == _dataMapper.Empty)
            {
                // A first value that is already flagged as recently traded cannot serve as a
                // baseline, so nothing is stored until an unflagged one arrives.
                if (contractVolume.WasTradedRecently == false)
                {
                    _lastEndGroupedVolume = contractVolume.Volume;
                    _lastRawValue = contractVolume;
                }

                return;
            }

            GroupedTradeVolumeData groupedTradeVolumeData = null;

            // Example with a baseline of 1000: raw 1250 flagged gives 250, raw 1400 flagged gives
            // 400, raw 1400 unflagged moves the baseline to 1400 and keeps 400 with the flag off,
            // and raw 1500 flagged then gives 100.
            if (_lastRawValue.Volume == contractVolume.Volume)
            {
                // Пришло значение, которое уже было ранее получено.
                if (_lastRawValue.WasTradedRecently == true && contractVolume.WasTradedRecently == false)
                {
                    _lastRawValue = contractVolume;
                    _lastEndGroupedVolume = contractVolume.Volume;

                    // The published volume is kept and only the flag changes; with no earlier
                    // output, nothing new is produced.
                    groupedTradeVolumeData = _lastValue == null
                        ? null
                        : new GroupedTradeVolumeData(_lastValue.Value.Volume, contractVolume.WasTradedRecently);
                }

                // Иначе: WasTradedRecently == true && contractVolume.WasTradedRecently == true
                // или: WasTradedRecently == false && contractVolume.WasTradedRecently == false
                // в любом случае нет необходимости пересчитывать значения.
            }
            else
            {
                // Пришли новые данные.
                if (contractVolume.WasTradedRecently == true)
                {
                    // _lastEndGroupedVolume is not moved here, so each flagged update is measured
                    // from the same baseline until the flag drops.
                    groupedTradeVolumeData = new GroupedTradeVolumeData(contractVolume.Volume - _lastEndGroupedVolume,
                        contractVolume.WasTradedRecently);

                    _lastRawValue = contractVolume;
                }
                else if (_lastRawValue.WasTradedRecently == true)
                {
                    Log.Warn("[GroupedTradeVolumeOutput.calculateLast] "
                        + "Volume changed, but `WasTradedRecently` flag is turned off at the same time.");

                    // The new volume becomes the baseline, and Value is left unchanged.
                    _lastRawValue = contractVolume;
                    _lastEndGroupedVolume = contractVolume.Volume;

                    return;
                }
                // Иначе: WasTradedRecently == false && contractVolume.WasTradedRecently == false
            }

            // Reached with no new data when nothing needed recomputing, including an unflagged
            // volume change after an unflagged value, which updates neither the baseline nor the
            // last raw value.
            if (groupedTradeVolumeData == null)
            {
                if (_lastValue == null)
                    return;

                // The previous output is reused but formatted again below, so a change in scale
                // data alone re-renders the same volume.
                groupedTradeVolumeData = _lastValue.Value;
            }

            var formatInfoParams = FormatInfoParams.Create(
                scaleData.ExpressionInfoClass,
                scaleData.Scale,
                scaleData.ExtraResolution,
                scaleData.ExtraResolutionForHighPrecision,
                scaleData.PriceDisplaySpecification);

            string formattedVolume = _priceFormatter.FormatVolume(groupedTradeVolumeData.Volume, formatInfoParams);

            _lastValue = new OutputData<GroupedTradeVolumeData>(groupedTradeVolumeData, formattedVolume);
        }

        #endregion
    }
}
