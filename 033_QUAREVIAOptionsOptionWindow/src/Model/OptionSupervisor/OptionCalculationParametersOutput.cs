/*
 * Combines market calculation parameters with what-if overrides for one option symbol and context.
 * Subscribe opens a five-label subscription through the shared static mapper, and the observer's
 * status drives State. On each call, GetValue merges the observer's latest row with what-if data
 * fetched from the context manager. The merged result is cached and is still returned while no
 * value is available. Unlike OptionPriceStatusOutput, subscriptions are not counted: each
 * Subscribe replaces the observer, and a single Unsubscribe releases it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Options.OptionWindow.Controller.Contract;
using QUAREVIA.Options.OptionWindow.Domain;
using QUAREVIA.Options.OptionWindow.Model.Contract;

using DomainParameterData = QUAREVIA.Options.OptionWindow.Domain.OptionCalculationParameterData;

namespace QUAREVIA.Options.OptionWindow.Model.OptionSupervisor
{
    /// <summary>
    /// Provides output with calculation parameters.
    /// </summary>
    internal sealed class OptionCalculationParametersOutput : IOptionValueOutput<DomainParameterData>
    {
        #region Public members

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionCalculationParametersOutput"/> class.
        /// </summary>
        /// <param name="labelProvider">Provides labels for cdp labels.</param>
        /// <param name="optionValueCalculationContextManager">The option value calculation context manager.</param>
        /// <param name="symbol">Full symbol.</param>
        /// <param name="optionContextId">The option context identifier.</param>        
        public OptionCalculationParametersOutput(
            ILabelProvider labelProvider, 
            IOptionValueCalculationContextManager optionValueCalculationContextManager,
            string symbol, 
            Guid optionContextId)
        {
            _optionValueCalculationContextManager = QUAREVIAUtils.EnsureArgumentNotNull(optionValueCalculationContextManager, "optionValueCalculationContextManager");
            _labelProvider = QUAREVIAUtils.EnsureArgumentNotNull(labelProvider, "labelProvider");
            _fullSymbol = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(symbol, "symbol");
            _optionContextId = optionContextId;

            // Starts from the domain Empty so that GetValue has something to return before the
            // first value arrives.
            _lastAggregatedParameterData = DomainParameterData.Empty;
        }

        #endregion

        public DomainParameterData GetValue()
        {
            // In any state other than HaveValue, including NotSubscribed, the previous aggregate
            // is returned unchanged. Because Unsubscribe does not reset it, it persists after
            // unsubscribing.
            if (State != ValueRequestState.HaveValue)
            {
                return _lastAggregatedParameterData;
            }

            // A null latest row is treated like a failed mapping: both cases become the shared
            // Empty instance.
            OptionCalculationParameterData parameterData = _observer.GetLast() ?? OptionCalculationParameterData.Empty;

            var whatIfParameters = _optionValueCalculationContextManager.GetWhatIfParameterData(_optionContextId) ??
                                   WhatIfParameterData.Empty;

            // The supervisor data type does not overload ==, so this is a reference comparison. A
            // mapped row whose five strings are all empty is therefore not Empty and still
            // produces a full aggregate. The result collapses to the domain Empty only when both
            // sources are their Empty instances.
            if (whatIfParameters == WhatIfParameterData.Empty && parameterData == OptionCalculationParameterData.Empty)
            {
                _lastAggregatedParameterData = DomainParameterData.Empty;
            }
            else
            {
                // Arguments are positional, and days to expiration comes before expiration date
                // here, the reverse of the supervisor type's constructor order. The fixed implied
                // volatility shift is "0.00".
                _lastAggregatedParameterData = new DomainParameterData(
                    parameterData.UnderlyingPrice,
                    parameterData.DaysToExpiration,
                    parameterData.ExpirationDate,
                    parameterData.Volatility,
                    _impliedVolatilityShift, // We don't have designated label for this option parameter, but it is always 0.
                    parameterData.InterestRate,
                    whatIfParameters.FormattedUnderlyingPrice,
                    whatIfParameters.FormattedDaysToExpiration,
                    whatIfParameters.FormattedVolatility,
                    whatIfParameters.FormattedImpliedVolatilityShift,
                    whatIfParameters.FormattedInterestRate
                );
            }

            return _lastAggregatedParameterData;
        }

        public ValueRequestState State
        {
            get
            {
                if (_observer != null)
                {
                    // Once an observer exists, State follows its status. Only a released or
                    // never-created observer gives NotSubscribed.
                    return _observer.GetState().Status.Convert();
                }

                return ValueRequestState.NotSubscribed;
            }
        }

        public void Subscribe()
        {
            // Releasing any existing observer first keeps at most one live subscription per
            // instance, so repeated Subscribe calls replace the observer rather than stack.
            Unsubscribe();

            // The observer receives rows already converted by the static mapper. OptionContextId
            // ties the label data to this option context.
            _observer = _labelProvider.Subscribe(_fullSymbol, _labelSubscriptionData, _dataMapper, new LabelSubscriptionParameters
            {
                DataUpdateMode = Framework.Domain.Data.TimeSeries.DataUpdateMode.Immediately,
                DataUpdateNotificationMode = DataUpdateNotificationMode.SessionInheritedMode,
                OptionContextId = _optionContextId,
                ErrorMode = ErrorMode.NotifyAboutDataIntegrityProblems
            });
        }

        public void Unsubscribe()
        {
            releaseObserver();
        }

        #endregion

        #region Private members

        #region Constants

        /// <summary>
        /// Implied volatility shift value.
        /// </summary>
        private static readonly string _impliedVolatilityShift = ((double)0).ToString("F2", CultureInfo.InvariantCulture);

        #endregion

        /// <summary>
        /// Releases observer.
        /// </summary>
        private void releaseObserver()
        {
            if (_observer != null)
            {
                _observer.Release();
                // Clearing the field makes State report NotSubscribed and lets Subscribe or
                // Unsubscribe run again without a second Release.
                _observer = null;
            }
        }

        /// <summary>
        /// Defines labels requests to be used to obtain cdp data.
        /// </summary>
        /// <returns>Label requests.</returns>
        private static IList<LabelSubscriptionData> createLabelsForRequest()
        {
            // The label order fixes the column indices read by
            // OptionCalculationParametersDataMapper, from underlying price at 0 to days to
            // expiration at 4. Only the underlying price uses the source price scale; the other
            // labels request integral scaling.
            return new List<LabelSubscriptionData>
            {
                new LabelSubscriptionData(
                    "underlyingprice", 
                    new ScaleMode(
                        Framework.Domain.Data.TimeSeries.PriceScale.UseSourceDataPriceScale, 
                        ScaleStringFormat.ShowMinimalPriceWithTrailingZero
                    )
                ),
                new LabelSubscriptionData(
                    "expirationdate", 
                    new ScaleMode(Framework.Domain.Data.TimeSeries.PriceScale.ShowAsIntegral)
                ),
                new LabelSubscriptionData(
                    "averagevolatility", 
                    new ScaleMode(Framework.Domain.Data.TimeSeries.PriceScale.ShowAsIntegral)
                ),
                new LabelSubscriptionData(
                    "optionintrate", 
                    new ScaleMode(Framework.Domain.Data.TimeSeries.PriceScale.ShowAsIntegral)
                ),
                new LabelSubscriptionData(
                    "optiondaystoexp", 
                    new ScaleMode(Framework.Domain.Data.TimeSeries.PriceScale.ShowAsIntegral)
                )
            };
        }

        private readonly ILabelProvider _labelProvider;
        private readonly string _fullSymbol;
        private readonly Guid _optionContextId;
        /// <summary>
        /// Holds the result of the last GetValue that had data. Unsubscribe does not reset it.
        /// </summary>
        private DomainParameterData _lastAggregatedParameterData;
        private Framework.Domain.DataContract.Observers.IObserver<OptionCalculationParameterData> _observer;
        private readonly IOptionValueCalculationContextManager _optionValueCalculationContextManager;

        /// <summary>
        /// The mapper and label list are static and shared by every instance. The mapper keeps no
        /// per-call state.
        /// </summary>
        private static readonly IDataMapper<OptionCalculationParameterData> _dataMapper = new OptionCalculationParametersDataMapper();
        private static readonly IList<LabelSubscriptionData> _labelSubscriptionData = createLabelsForRequest();

        #endregion
    }

}
