using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClient.CdpManager;
using QUAREVIA.Framework.Service.CdpClient.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Service.CdpClient.Label
{
    /// <summary>
    /// Defines wrapper for <see cref="IObserver"/> of Cdp recordset.
    /// </summary>
    internal sealed class LabelProvider : ILabelProvider
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public LabelProvider(ICdpRequestManager cdpRequestManager, DataUpdateNotificationMode dataUpdateNotificationMode)
        {
            _cdpRequestManager = cdpRequestManager;
            // Session-wide mode, substituted when a caller's parameters ask for
            // SessionInheritedMode.
            _dataUpdateNotificationMode = dataUpdateNotificationMode;
        }

        /// <summary>
        /// Subscribes for QUAREVIA IC labels of legacy symbol with specified price scale.
        /// </summary>
        /// <typeparam name="TData">Type of labels data.</typeparam>
        /// <param name="legacySymbol">Legacy symbol name.</param>
        /// <param name="labels">Collection of QUAREVIA IC labels.</param>
        /// <param name="priceScale">Scale mode for QUAREVIA IC prices.</param>
        /// <param name="dataMapper">Data mapper.</param>
        /// <param name="parameters">Optional parameters.</param>
        /// <returns>Labels observer.</returns>
        /// <exception cref="CdpArgumentNullException">When legacySymbol, labels, dataMapper or
        /// parameters is null.</exception>
        /// <exception cref="CdpArgumentException">When labels is an empty collection.</exception>
        /// <exception cref="CdpRequestTimeoutException">Thrown as <see cref="CdpContract.AsyncException"/> via events
        /// when timeout is elapsed while waiting for Cdp request confirmation.</exception>
        /// <exception cref="CdpRequestErrorException">Thrown as <see cref="CdpContract.AsyncException"/> via events when
        /// the request was not executed because there were filtering or parsing errors.</exception>
        /// <exception cref="CdpErrorResponseException">Thrown as <see cref="CdpContract.AsyncException"/> via events when
        /// recordset Error property is not null.</exception>
        IObserver<TData> ILabelProvider.Subscribe<TData>(string legacySymbol, IList<string> labels,
            PriceScale priceScale, IDataMapper<TData> dataMapper, LabelSubscriptionParameters parameters)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(legacySymbol, nameof(legacySymbol));
            QUAREVIAUtils.VerifyArgumentNotNull(labels, nameof(labels));
            QUAREVIAUtils.VerifyArgumentNotNull(dataMapper, nameof(dataMapper));
            // An empty label list is rejected, since the request would otherwise carry no labels.
            QUAREVIAUtils.VerifyArgument(labels.Count > 0, "The collection of QUAREVIA IC labels is empty");
            // Parameters are checked after the other arguments, so a null parameters object is
            // reported last.
            verifyParameters(parameters);

            IObserverValueBuilder<TData> valueBuilder = new LatestValueBuilder<TData>(dataMapper);
            // A copy is built with SessionInheritedMode replaced by the session mode, so the
            // caller's parameters object is never modified.
            var requestParameters = new LabelSubscriptionParameters
            {
                DataUpdateMode = parameters.DataUpdateMode,
                DataUpdateNotificationMode =
                    parameters.DataUpdateNotificationMode == DataUpdateNotificationMode.SessionInheritedMode
                        ? _dataUpdateNotificationMode
                        : parameters.DataUpdateNotificationMode,
                SessionNumber = parameters.SessionNumber,
                OptionContextId = parameters.OptionContextId,
                ErrorMode = parameters.ErrorMode
            };
            string request = LabelQuery.Build(legacySymbol, labels, priceScale, requestParameters);

            return _cache.GetOrCreateItem(request, _cdpRequestManager, dataMapper, valueBuilder);
        }

        /// <summary>
        /// Subscribes for QUAREVIA IC labels of legacy symbol.
        /// </summary>
        /// <typeparam name="TData">Type of labels data.</typeparam>
        /// <param name="legacySymbol">Legacy symbol name.</param>
        /// <param name="labels">Collection of QUAREVIA IC labels with scale mode.</param>
        /// <param name="dataMapper">Data mapper.</param>
        /// <param name="parameters">Optional parameters.</param>
        /// <returns>Labels observer.</returns>
        /// <exception cref="CdpArgumentNullException">When legacySymbol, labels, dataMapper or
        /// parameters is null.</exception>
        /// <exception cref="CdpArgumentException">When labels is an empty collection.</exception>
        /// <exception cref="CdpRequestTimeoutException">Thrown as <see cref="CdpContract.AsyncException"/> via events
        /// when timeout is elapsed while waiting for Cdp request confirmation.</exception>
        /// <exception cref="CdpRequestErrorException">Thrown as <see cref="CdpContract.AsyncException"/> via events when
        /// the request was not executed because there were filtering or parsing errors.</exception>
        /// <exception cref="CdpErrorResponseException">Thrown as <see cref="CdpContract.AsyncException"/> via events when
        /// recordset Error property is not null.</exception>
        IObserver<TData> ILabelProvider.Subscribe<TData>(string legacySymbol,
            IList<LabelSubscriptionData> labels, IDataMapper<TData> dataMapper,
            LabelSubscriptionParameters parameters)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(legacySymbol, nameof(legacySymbol));
            QUAREVIAUtils.VerifyArgumentNotNull(labels, nameof(labels));
            QUAREVIAUtils.VerifyArgumentNotNull(dataMapper, nameof(dataMapper));
            QUAREVIAUtils.VerifyArgument(labels.Count > 0, "The collection of QUAREVIA IC labels is empty");
            verifyParameters(parameters);

            IObserverValueBuilder<TData> valueBuilder = new LatestValueBuilder<TData>(dataMapper);

            // Resolves the inherited mode to the mode given at construction; any other mode is
            // used as the caller gave it.
            DataUpdateNotificationMode dataUpdateNotificationMode =
                parameters.DataUpdateNotificationMode == DataUpdateNotificationMode.SessionInheritedMode
                    ? _dataUpdateNotificationMode
                    : parameters.DataUpdateNotificationMode;

            // A copy is built so the caller's parameters object is never modified. The resolved
            // mode ends up in the request text and therefore in the cache key.
            var requestParameters = new LabelSubscriptionParameters
            {
                DataUpdateMode = parameters.DataUpdateMode,
                DataUpdateNotificationMode = dataUpdateNotificationMode,
                SessionNumber = parameters.SessionNumber,
                OptionContextId = parameters.OptionContextId,
                ErrorMode = parameters.ErrorMode
            };

            string request = LabelQuery.Build(legacySymbol, labels, requestParameters);

            // Requests that resolve to the same text share one cached observer.
            return _cache.GetOrCreateItem(request, _cdpRequestManager, dataMapper, valueBuilder);
        }

        private static void verifyParameters(LabelSubscriptionParameters parameters)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(parameters, nameof(parameters));
            QUAREVIAUtils.VerifyArgumentNotNull(parameters.DataUpdateNotificationMode,
                "parameters.DataUpdateNotificationMode");
            // Rule: when DataUpdateMode is None, NoNotificationMode is the only notification mode
            // accepted.
            QUAREVIAUtils.VerifyArgument(
                parameters.DataUpdateMode != DataUpdateMode.None ||
                parameters.DataUpdateNotificationMode == DataUpdateNotificationMode.NoNotificationMode,
                "Data update notification mode is not allowed when data update is disabled.");
        }

        private readonly ICdpRequestManager _cdpRequestManager;
        /// <summary>
        /// Keyed by the full request text, including the optional parameters.
        /// </summary>
        private readonly RecordsetObserverCache _cache = new RecordsetObserverCache();
        private readonly DataUpdateNotificationMode _dataUpdateNotificationMode;
    }
}
