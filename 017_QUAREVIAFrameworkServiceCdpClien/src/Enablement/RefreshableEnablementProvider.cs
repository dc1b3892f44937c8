/*
 * Decorates another enablement provider. Each overload forwards its arguments unchanged to the
 * inner provider and wraps the returned observer with RefreshableObserver.Create, using the shared
 * refreshable-items repository. Validation and query building stay in the inner provider, whose
 * call completes before the wrap.
 */
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Enablement;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Service.CdpClient.Enablement
{
    internal sealed class RefreshableEnablementProvider : IEnablementProvider
    {
        /// <summary>
        /// The field is typed as the interface, and the inner provider's explicit interface
        /// implementations are reachable only through such a reference.
        /// </summary>
        private readonly IEnablementProvider _enablementProvider;
        private readonly IRefreshableItemsRepository _refreshableRepository;

        public RefreshableEnablementProvider(IEnablementProvider enablementProvider, IRefreshableItemsRepository refreshableRepository)
        {
            this._enablementProvider = enablementProvider;
            this._refreshableRepository = refreshableRepository;
        }

        IObserver<TData> IEnablementProvider.Subscribe<TData>(IList<string> enablementIds, DataUpdateMode dataUpdateMode, IDataMapper<TData> dataMapper)
        {
            // The call goes to the field, not to this object, so the compiler picks the matching
            // inner overload from the static argument types and there is no recursion.
            return RefreshableObserver<TData>.Create(_enablementProvider.Subscribe(enablementIds, dataUpdateMode, dataMapper), _refreshableRepository);
        }

        IObserver<TData> IEnablementProvider.Subscribe<TData>(IList<string> enablementIds, uint updatePeriod, IDataMapper<TData> dataMapper)
        {
            return RefreshableObserver<TData>.Create(_enablementProvider.Subscribe(enablementIds, updatePeriod, dataMapper), _refreshableRepository);
        }

        IObserver<TData> IEnablementProvider.Subscribe<TData>(IList<EnablementId> enablementIds, DataUpdateMode dataUpdateMode, IDataMapper<TData> dataMapper)
        {
            return RefreshableObserver<TData>.Create(_enablementProvider.Subscribe(enablementIds, dataUpdateMode, dataMapper), _refreshableRepository);
        }

        IObserver<TData> IEnablementProvider.Subscribe<TData>(IList<EnablementId> enablementIds, uint updatePeriod, IDataMapper<TData> dataMapper)
        {
            return RefreshableObserver<TData>.Create(_enablementProvider.Subscribe(enablementIds, updatePeriod, dataMapper), _refreshableRepository);
        }
    }
}
