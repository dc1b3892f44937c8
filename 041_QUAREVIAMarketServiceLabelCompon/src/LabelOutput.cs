/*
 * Subscribes to one label of a symbol through ILabelProvider and exposes the label's latest mapped
 * value and request state. Subscribe, Unsubscribe, Release and ReplaceLabel manage a single
 * observer. State derives readiness from the observer status and its last item. Value turns that
 * item into OutputData and reuses the previous result while the observer returns the same item
 * instance. DateTimeLabelOutput overrides GetValue to post-process the result.
 */
using System;
using System.Collections.Generic;

using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Domain.Data.Enum;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.LabelComponents
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    public class LabelOutput<T> : ISubscribableValueOutput<T>, ISubscribableValueOutput, IReleasable where T : IEquatable<T>, IComparable<T>
    {
        private readonly ILabelProvider _labelProvider;
        /// <summary>
        /// Not readonly because ReplaceLabel can switch the label while symbol, mapper and option
        /// context stay the same.
        /// </summary>
        private string _cdpLabelId;

        //
        // internal state
        //
        private readonly string _fullSymbol;
        /// <summary>
        /// Null whenever no subscription is active; getStatus then reports NotSubscribed.
        /// </summary>
        private IObserver<LabelObserverData<T>> _labelValueObserver;
        private readonly IDataMapper<LabelObserverData<T>> _dataMapper;
        private readonly Guid _optionContextId;
        /// <summary>
        /// Together with _labelObserverData this forms a cache: the last item turned into output
        /// and the output built from it.
        /// </summary>
        private OutputData<T> _outputData;
        private LabelObserverData<T> _labelObserverData;

        //
        // constructor
        //
        public LabelOutput(ILabelProvider labelProvider, string cdpLabelId, string symbol, Guid optionContextId, IDataMapper<LabelObserverData<T>> dataMapper)
        {
            _labelProvider = QUAREVIAUtils.EnsureArgumentNotNull(labelProvider, "labelProvider");
            _cdpLabelId = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(cdpLabelId, "cdpLabelId");
            _fullSymbol = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(symbol, "symbol");
            _dataMapper = QUAREVIAUtils.EnsureArgumentNotNull(dataMapper, "dataMapper");
            QUAREVIAUtils.VerifyArgument(optionContextId != Guid.Empty, "Option context identifier is empty.");
            _optionContextId = optionContextId;
        }

        //
        // ISubscribableValueOutput implementations
        //
        public void ReplaceLabel(string cdpLabelId)
        {
            // An identical identifier is a no-op, so no resubscription happens.
            if (_cdpLabelId.Equals(cdpLabelId, StringComparison.InvariantCulture))
                return;

            // Without an active subscription only the identifier changes, and the new label is
            // used at the next Subscribe.
            if (_labelValueObserver == null)
            {
                _cdpLabelId = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(cdpLabelId, "cdpLabelId");
                return;
            }

            // The old observer is released before the identifier changes, so its unsubscribe log
            // names the old label; the new subscription then uses the new one.
            releaseObserver();
            _cdpLabelId = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(cdpLabelId, "cdpLabelId");
            _labelValueObserver = subscribe();
        }

        public OutputData<T> Value
        {
            get { return GetValue(); }
        }

        public ValueRequestState State
        {
            get { return getStatus(); }
        }

        public void Subscribe()
        {
            _labelValueObserver = subscribe();
        }

        public void Unsubscribe()
        {
            releaseObserver();
        }

        object ISubscribableValueOutput.Value
        {
            get { return Value; }
        }
        #region IReleasable Members

        public void Release()
        {
            releaseObserver();
        }

        #endregion

        //
        // methods
        //
        private ValueRequestState getStatus()
        {
            if (_labelValueObserver == null)
                return ValueRequestState.NotSubscribed;

            ValueRequestState valueRequestState = ObserverStatusConverter.Convert(_labelValueObserver.GetState().Status);
            if (valueRequestState != ValueRequestState.Ready)
                return valueRequestState;

            // Even a ready observer may not have an item yet, and that counts as in progress.
            LabelObserverData<T> data = _labelValueObserver.GetLast();
            if (data == null)
                return ValueRequestState.InProgress;
            // An item without a value counts as ready only when it is completed; e.g.
            // LabelObserverData(false) keeps the state InProgress, while LabelObserverData(true)
            // makes it Ready with a null Value.
            if (data.HasValue || data.IsCompleted)
                return ValueRequestState.Ready;
            else
                return ValueRequestState.InProgress;
        }

        protected virtual OutputData<T> GetValue()
        {
            if (getStatus() != ValueRequestState.Ready)
                return null;

            LabelObserverData<T> data = _labelValueObserver.GetLast();
            // Reference comparison, so a new OutputData is built only when the observer hands out
            // a different item instance; a ready item without a value yields null.
            if (data == _labelObserverData)
                return _outputData;

            _labelObserverData = data;
            _outputData = _labelObserverData.HasValue ? new OutputData<T>(data.Value, data.FormattedValue) : null;
            return _outputData;
        }

        private IList<LabelSubscriptionData> createLabelsForRequest()
        {
            // Requests the same label twice, once unscaled and once with minimal price scale and
            // CDP string formatting. LabelDataMapperBase reads columns 0 and 1 of each row.
            return new List<LabelSubscriptionData>(2)
            {
                new LabelSubscriptionData(_cdpLabelId, new ScaleMode(PriceScale.None)),
                new LabelSubscriptionData(_cdpLabelId, new ScaleMode(
                    PriceScale.Minimal,
                    ScaleStringFormat.Cdp | ScaleStringFormat.ExcludeExchangeSpecificPriceFormatting))
            };
        }

        private IObserver<LabelObserverData<T>> subscribe()
        {
            Log.Debug("[LabelOutput.subscribe] Subscribe to label {0}, symbol {1}", _cdpLabelId, _fullSymbol);
            // Update, notification and error modes are fixed here. Only the label list, symbol,
            // mapper and option context vary between subscriptions.
            return _labelProvider.Subscribe(
                _fullSymbol,
                createLabelsForRequest(),
                _dataMapper,
                new LabelSubscriptionParameters
                {
                    DataUpdateMode = DataUpdateMode.AlwaysDoubleWithInstantIndication,
                    DataUpdateNotificationMode = DataUpdateNotificationMode.SessionInheritedMode,
                    OptionContextId = _optionContextId,
                    ErrorMode = ErrorMode.ReturnLittleInfoNews,
                });
        }

        private void releaseObserver()
        {
            // A second call finds the field null and does nothing, so Unsubscribe, Release and
            // ReplaceLabel can all use this method.
            if (_labelValueObserver != null)
            {
                _labelValueObserver.Release();
                _labelValueObserver = null;
                Log.Debug("[LabelOutput.releaseObserver] Unsubscribe from label {0}, symbol {1}", _cdpLabelId, _fullSymbol);
            }
        }
    }
}
