using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Service.CdpClient.Label
{
    /// <summary>
    /// Defines refreshable labels provider.
    /// </summary>
    internal sealed class RefreshableLabelProvider : ILabelProvider
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public RefreshableLabelProvider(ILabelProvider labelProvider,
            IRefreshableItemsRepository refreshableRepository)
        {
            // Stored as given, with no null checks at construction.
            _labelProvider = labelProvider;
            _refreshableRepository = refreshableRepository;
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
            // The inner provider validates, builds the request and caches it; the returned
            // observer is then wrapped for on-demand refresh. Create runs on every call.
            return RefreshableObserver<TData>.Create(_labelProvider.Subscribe
                (legacySymbol, labels, priceScale, dataMapper, parameters),
                _refreshableRepository);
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
            IList<LabelSubscriptionData> labels, IDataMapper<TData> dataMapper, LabelSubscriptionParameters parameters)
        {
            // Session-mode resolution happens inside the inner provider before the observer is
            // wrapped here. Argument errors from the inner call are thrown before any wrapper
            // exists.
            return RefreshableObserver<TData>.Create(_labelProvider.Subscribe
                (legacySymbol, labels, dataMapper, parameters),
                _refreshableRepository);
        }

        /// <summary>
        /// Inner provider that does the subscribing; this class only adds refresh wrapping.
        /// </summary>
        private readonly ILabelProvider _labelProvider;
        /// <summary>
        /// Receives every wrapped label observer through RefreshableObserver.Create.
        /// </summary>
        private readonly IRefreshableItemsRepository _refreshableRepository;
    }
}
