/*
 * Exposes the option price status label for one symbol and option context as
 * OptionPriceStatusData. Subscriptions are reference counted: only the first Subscribe creates the
 * label observer, and only the matching last Unsubscribe releases it and clears the cached values.
 * GetValue converts the raw status code through LabelUtility and reuses the previous conversion
 * while the code is unchanged.
 */
using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Options.OptionWindow.Model.Contract;

namespace QUAREVIA.Options.OptionWindow.Model.OptionSupervisor
{
    /// <summary>
    /// Link to output of option price status information.
    /// </summary>
    internal sealed class OptionPriceStatusOutput : IOptionValueOutput<OptionPriceStatusData>
    {
        public OptionPriceStatusOutput(ILabelProvider labelProvider, string symbol, Guid optionValueCalculationContextId)
        {
            _labelProvider = labelProvider;
            _fullSymbol = symbol;
            _optionValueCalculationContextId = optionValueCalculationContextId;

            _lastOptionPriceStatus = null;
            _lastData = OptionPriceStatusData.Empty;
        }

        public ValueRequestState State
        {
            get
            {
                if (_observer != null)
                {
                    return _observer.GetState().Status.Convert();
                }

                return ValueRequestState.NotSubscribed;
            }
        }

        public OptionPriceStatusData GetValue()
        {
            // Nothing stale is returned here: without a value, the result is always Empty,
            // whatever is cached.
            if (State != ValueRequestState.HaveValue)
            {
                return OptionPriceStatusData.Empty;
            }

            int? optionCalculateStatus = _observer.GetLast();
            // This is a nullable comparison, so a change to or from null also triggers a new
            // conversion. An unchanged code skips the LabelUtility call.
            if (_lastOptionPriceStatus != optionCalculateStatus)
            {
                _lastOptionPriceStatus = optionCalculateStatus;
                _lastData = LabelUtility.ConvertCdpOptionPriceStatus(optionCalculateStatus);
            }

            return _lastData;
        }

        public void Subscribe()
        {
            // Counting comes first. With two callers, the second Subscribe only raises the count
            // to 2 and shares the existing observer.
            _subscriptionCount++;
            if (_subscriptionCount != 1)
            {
                return;
            }

            // This is a single-label request using the overload that takes one price scale. The
            // mapper reads column 0 of each row.
            _observer = _labelProvider.Subscribe(_fullSymbol, new[] { OPTION_PRICE_STATUS_CDP_LABEL_TYPE }, Framework.Domain.Data.TimeSeries.PriceScale.ShowAsIntegral, _dataMapper, new LabelSubscriptionParameters
                {
                    DataUpdateMode = Framework.Domain.Data.TimeSeries.DataUpdateMode.Immediately,
                    DataUpdateNotificationMode = DataUpdateNotificationMode.SessionInheritedMode,
                    OptionContextId = _optionValueCalculationContextId,
                    ErrorMode = ErrorMode.NotifyAboutDataIntegrityProblems
                });
        }

        public void Unsubscribe()
        {
            // Decrementing comes first. A count still above zero means other subscribers remain. A
            // negative count means more unsubscriptions than subscriptions; it is logged but
            // otherwise ignored.
            _subscriptionCount--;
            if (_subscriptionCount != 0)
            {
                if (_subscriptionCount < 0)
                {
                    Log.Error("[OptionPriceStatusOutput.Unsubscribe] Number of unsubscriptions exceeded number of subscriptions.");
                }

                return;
            }

            if (_observer != null)
            {
                _observer.Release();
                _observer = null;

                // Resetting the cache means the next subscription cannot return data converted
                // during the previous one.
                _lastOptionPriceStatus = null;
                _lastData = OptionPriceStatusData.Empty;
            }
        }

        #region Private members

        #region Constants

        /// <summary>
        /// CDP label type that we use to get option price status.
        /// </summary>
        private const string OPTION_PRICE_STATUS_CDP_LABEL_TYPE = "optionpricestatus";

        #endregion

        private readonly ILabelProvider _labelProvider;
        private readonly string _fullSymbol;
        private readonly Guid _optionValueCalculationContextId;
        private Framework.Domain.DataContract.Observers.IObserver<int?> _observer;
        private int? _lastOptionPriceStatus;
        private OptionPriceStatusData _lastData;
        /// <summary>
        /// Number of outstanding Subscribe calls. The observer exists only while this count is
        /// positive.
        /// </summary>
        private int _subscriptionCount;

        private static readonly IDataMapper<int?> _dataMapper = new OptionPriceStatusDataMapper();

        #endregion

    }

}
