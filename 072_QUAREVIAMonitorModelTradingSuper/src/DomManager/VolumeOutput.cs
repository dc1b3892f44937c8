/*
 * Produces a formatted, subscribable volume value for one symbol at one price distance, and marks
 * it implied when implied-volume data matches that price. Subscribe opens volume and scale
 * observers, wraps them with the price calculator in a composite state provider, and adds an
 * implied-volume observer when requested; the composite's presence doubles as the subscribed flag.
 * Each read of Value rebuilds the volume from the current calculator and last price, formats it
 * with the latest scale, and hands back the previous result object when nothing visible changed.
 * Unsubscribe releases every observer, and the calculator and implied-volume switch can change
 * while subscribed.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.PriceFormatting;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using DataEntries = QUAREVIA.Framework.Service.CdpClientContract.Dom;
using Timeseries = QUAREVIA.Framework.Domain.Data.TimeSeries;
using IPriceFormatter = QUAREVIA.Framework.Service.PriceFormattingContract.IPriceFormatter;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.DomManager
{
    internal sealed class VolumeOutput : ISubscribableValueOutput<VolumeData>, ISubscribableValueOutput
    {
        /// <summary>
        /// Static, so one formatter is shared by every instance; it is used only by formatVolume.
        /// </summary>
        private static readonly IPriceFormatter _priceFormatter = new PriceFormatter();

        private readonly IMonitorVolumeProvider _volumeProvider;
        private readonly IContractCustomPriceCalculator _contractPriceCalculator;
        private readonly SymbolId _symbolId;
        /// <summary>
        /// Passed to GetLastPrice on every read to pick the price whose volume is shown.
        /// </summary>
        private readonly int _distance;
        private readonly ILabelProvider _labelProvider;
        private readonly ISymbolSupervisor _symbolSupervisor;
        /// <summary>
        /// Picks ask or bid implied-volume labels; any value other than Ask falls through to the
        /// bid labels.
        /// </summary>
        private readonly PriceType _originalPriceType;
        private readonly IScaleProvider _scaleProvider;

        /// <summary>
        /// Not readonly so UpdateVolumeCalculator can swap it; every read of Value calls whichever
        /// calculator is current.
        /// </summary>
        private IVolumeCalculator _volumeCalculator;
        private IObserver<ISeries<DataEntries.VolumeData>> _volumeObserver;
        /// <summary>
        /// Null means not subscribed; Subscribe, Unsubscribe, State, SetToRequestImpliedVolume and
        /// getValue all branch on it.
        /// </summary>
        private CompositeObserverStateProvider _compositeStateProvider;
        private bool _toRequestImpliedVolume;
        /// <summary>
        /// Null when implied volume is off or the output is not subscribed; it is kept out of the
        /// composite state, so its status never blocks a value.
        /// </summary>
        private IObserver<ImpliedVolumeData> _impliedVolumeObserver;
        private IObserver<ScaleData> _scaleDataObserver;
        /// <summary>
        /// The last non-null result and the scale used to format it, so unchanged reads return the
        /// same object and skip formatting.
        /// </summary>
        private OutputData<VolumeData> _lastOutputData;
        private ScaleData _lastScaleData;

        public VolumeOutput(
            IContractCustomPriceCalculator contractPriceCalculator,
            IMonitorVolumeProvider volumeProvider,
            IVolumeCalculator volumeCalculator,
            SymbolId symbolId,
            int distance,
            ILabelProvider labelProvider,
            bool toRequestImpliedVolume,
            ISymbolSupervisor symbolSupervisor,
            PriceType originalPriceType,
            IScaleProvider scaleProvider)
        {
            _contractPriceCalculator = contractPriceCalculator.EnsureValueNotNull("contractPriceCalculator");
            _volumeProvider = volumeProvider.EnsureValueNotNull("volumeProvider");
            _volumeCalculator = volumeCalculator.EnsureValueNotNull("volumeCalculator");
            _symbolId = symbolId.EnsureArgumentNotNull("symbolId");
            _distance = distance;
            _labelProvider = labelProvider.EnsureArgumentNotNull("labelProvider");
            _toRequestImpliedVolume = toRequestImpliedVolume;
            _symbolSupervisor = symbolSupervisor.EnsureArgumentNotNull("symbolSupervisor");
            _originalPriceType = originalPriceType;
            _scaleProvider = scaleProvider.EnsureArgumentNotNull("scaleProvider");
        }

        /// <summary>
        /// Rejects null and ignores a calculator equal to the current one; otherwise swaps it
        /// without resubscribing, and the new calculator applies on the next read of Value.
        /// </summary>
        public void UpdateVolumeCalculator(IVolumeCalculator volumeCalculator)
        {
            volumeCalculator.VerifyArgumentNotNull("volumeCalculator");
            if (volumeCalculator.Equals(_volumeCalculator))
                return;

            _volumeCalculator = volumeCalculator;

            Log.Debug("[VolumeOutput.UpdateVolumeCalculator] New calculator set: {0}.", _volumeCalculator.GetType().Name);
        }

        object ISubscribableValueOutput.Value
        {
            get { return Value; }
        }

        public OutputData<VolumeData> Value
        {
            get { return getValue(); }
        }

        public ValueRequestState State
        {
            get
            {
                // Reports Initial while not subscribed; otherwise maps the composite status built
                // from the price calculator, volume and scale observers.
                if (isCompositeStateProviderReleased) { return ValueRequestState.Initial; }

                return ObserverStatusConverter.Convert(_compositeStateProvider.GetState().Status);
            }
        }

        public void Subscribe()
        {
            Log.Info("[VolumeOutput.Subscribe] SymbolId: {0}, distance: {1}, volumeCalculator: {2}, toRequestImpliedData {3}.",
                     _symbolId, _distance, _volumeCalculator.GetType().Name, _toRequestImpliedVolume);

            try
            {
                // A second Subscribe while subscribed only logs a warning and keeps the existing
                // observers.
                if (isCompositeStateProviderReleased)
                {
                    // The volume and scale observers must exist before the composite provider is
                    // built, because it wraps them.
                    _volumeObserver = _volumeProvider.Subscribe(_symbolId);
                    var launchSymbol = _symbolSupervisor.GetSymbolSpecification(_symbolId).LaunchSymbol;
                    _scaleDataObserver = _scaleProvider.Subscribe(launchSymbol, DataUpdateMode.KeepLatestUpdate);
                    _compositeStateProvider = createCompositeStateProvider();
                    // Created last and left null when implied volume is not requested.
                    _impliedVolumeObserver = createImpliedVolumeObserver();
                }
                else
                    Log.Warn("[VolumeOutput.Subscribe] Output already subscribed to symbol Id {0}. Subscription ignored.", _symbolId);
            }
            catch (System.InvalidOperationException ex)
            {
                // Only these two exception types are wrapped, logged and rethrown; any other
                // exception propagates unchanged.
                throw ExceptionUtils.CreateAndLog("PriceOutput", "Subscribe", "Invalid operation exception during subscription on data.", ex);
            }
            catch (System.ArgumentNullException ex)
            {
                throw ExceptionUtils.CreateAndLog("PriceOutput", "Subscribe", "Argument not null exception during subscription on data.", ex);
            }
        }

        public void Unsubscribe()
        {
            // Does nothing when not subscribed, which also guards releaseVolumeObserver and
            // releaseCompositeStateProvider, since neither checks for null.
            if (isCompositeStateProviderReleased) { return; }

            // The composite is released before the volume and scale observers it wraps.
            releaseImpliedDataObserver();
            releaseCompositeStateProvider();
            releaseVolumeObserver();
            releaseScaleDataObserver();

            Log.Debug("[VolumeOutput.Unsubscribe] SymbolId: {0}, distance: {1}, volumeCalculator: {2}, toRequestImpliedData {3}.",
                      _symbolId, _distance, _volumeCalculator.GetType().Name, _toRequestImpliedVolume);
        }

        public void SetToRequestImpliedVolume(bool toRequestImpliedVolume)
        {
            // The flag is stored even when not subscribed, so the next Subscribe uses it.
            if (_toRequestImpliedVolume == toRequestImpliedVolume)
                return;

            _toRequestImpliedVolume = toRequestImpliedVolume;

            if (isCompositeStateProviderReleased)
                return;

            // Rebuilt rather than toggled: when the flag is now false, createImpliedVolumeObserver
            // returns null and the observer is simply dropped.
            releaseImpliedDataObserver();
            _impliedVolumeObserver = createImpliedVolumeObserver();
        }

        private OutputData<VolumeData> getValue()
        {
            // Returns null when not subscribed, when the composite state is not Valid, or when
            // there is no last price at _distance.
            if (isCompositeStateProviderReleased) { return null; }

            if (_compositeStateProvider.GetState().Status != ObserverStatus.Valid)
                return null;

            var priceKey = _contractPriceCalculator.GetLastPrice(_distance);
            if (priceKey == null) return null;

            // Implied data is only read when its own observer exists and is Valid.
            var impliedVolumeData = _impliedVolumeObserver != null &&
                                    _impliedVolumeObserver.GetState().Status == ObserverStatus.Valid ? _impliedVolumeObserver.GetLast() : null;
            // Example: a non-custom price of 100.25 with implied data at 100.25 and
            // IsVolumeImplied true gives an implied volume; a custom price, or implied data at
            // 100.5, gives false.
            var isImpliedVolume = !priceKey.Value.IsCustom && impliedVolumeData != null &&
                                  DoubleUtility.Compare(impliedVolumeData.Price, priceKey.Value.PriceValue) == 0 &&
                                  impliedVolumeData.IsVolumeImplied;

            // Recomputed on every read from the latest volume series and the chosen price, so a
            // swapped calculator shows at once.
            var volumeValue = _volumeCalculator.Calculate(_volumeObserver.GetLast(), priceKey.Value.PriceValue);
            var scaleData = _scaleDataObserver.GetLast();
            var valueString = formatVolume(volumeValue, scaleData);
            // Stored only after formatVolume has compared the new scale against the previous one.
            _lastScaleData = scaleData;

            if (_lastOutputData != null)
            {
                // Returns the cached instance when volume, implied flag and text all match, so
                // repeated reads yield the same object.
                if (volumeValue == _lastOutputData.Value.Volume &&
                    isImpliedVolume == _lastOutputData.Value.IsVolumeImplied &&
                    _lastOutputData.FormattedValue == valueString)
                    return _lastOutputData;
            }

            // A null volume returns null and leaves the cache as it was.
            if (volumeValue == null)
            {
                return null;
            }
            else
            {
                _lastOutputData = new OutputData<VolumeData>(new VolumeData(volumeValue.Value, isImpliedVolume),
                                                             valueString);

                return _lastOutputData;
            }
        }

        private string formatVolume(decimal? volume, ScaleData scaleData)
        {
            // Reuses the cached text when volume and scale equal the previous ones; the static
            // Equals treats two null scales as equal.
            if (_lastOutputData != null)
            {
                if (volume == _lastOutputData.Value.Volume &&
                    Equals(scaleData, _lastScaleData))
                    return _lastOutputData.FormattedValue;
            }

            // Formats only when both scale and volume are present; if either is missing the text
            // is an empty string.
            if (scaleData != null && volume != null)
            {
                FormatInfoParams formatInfoParams = FormatInfoParams.Create(scaleData.ExpressionInfoClass, scaleData.Scale,
                                                                            scaleData.ExtraResolution, scaleData.ExtraResolutionForHighPrecision,
                                                                            scaleData.PriceDisplaySpecification);
                return _priceFormatter.FormatVolume(volume.Value, formatInfoParams);
            }
            return string.Empty;
        }

        private IObserver<ImpliedVolumeData> createImpliedVolumeObserver()
        {
            // Returns null when not requested, which both Subscribe and SetToRequestImpliedVolume
            // rely on to leave the observer unset.
            if (!_toRequestImpliedVolume)
                return null;

            var labels = _originalPriceType == PriceType.Ask ? ImpliedDataMapper.ImpliedAskLabels :
                                                               ImpliedDataMapper.ImpliedBidLabels;
            // Subscribes by the symbol's launch symbol, like the scale subscription, and keeps
            // only the latest update.
            var launchSymbol = _symbolSupervisor.GetSymbolSpecification(_symbolId).LaunchSymbol;
            return _labelProvider.Subscribe(launchSymbol, labels, Timeseries.PriceScale.SecondsDouble, new ImpliedDataMapper(),
                                            new LabelSubscriptionParameters { DataUpdateMode = DataUpdateMode.KeepLatestUpdate });
        }

        private void releaseImpliedDataObserver()
        {
            if (_impliedVolumeObserver != null)
            {
                _impliedVolumeObserver.Release();
                _impliedVolumeObserver = null;
            }
        }

        private void releaseVolumeObserver()
        {
            // No null check; it is reached only from Unsubscribe after its subscribed test.
            _volumeObserver.Release();
            _volumeObserver = null;
        }

        private void releaseScaleDataObserver()
        {
            if (_scaleDataObserver != null)
            {
                _scaleDataObserver.Release();
                _scaleDataObserver = null;
            }
        }

        private bool isCompositeStateProviderReleased
        {
            get { return _compositeStateProvider == null; }
        }

        private CompositeObserverStateProvider createCompositeStateProvider()
        {
            // The price calculator, volume observer and scale observer each contribute a state;
            // the implied-volume observer is deliberately left out.
            return CompositeObserverStateProvider.Create(
                new List<IObserverStateProvider>
                {
                    _contractPriceCalculator,
                    new ObserverStateProvider<ISeries<DataEntries.VolumeData>>(_volumeObserver, "VolumeOutput._volumeObserver"),
                    new ObserverStateProvider<ScaleData>(_scaleDataObserver, "VolumeOutput._scaleDataObserver")
                },
                StateAggregator.CreateStrongAggregator());
        }

        private void releaseCompositeStateProvider()
        {
            _compositeStateProvider.Release();
            _compositeStateProvider = null;
        }
    }
}
