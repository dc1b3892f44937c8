/*
 * Decorates another instrument group provider so that the option group observer it returns is
 * wrapped by RefreshableObserver.Create with the shared refreshable-items repository.
 */
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Service.CdpClient.InstrumentGroup
{
    internal sealed class RefreshableInstrumentGroupProvider : IInstrumentGroupProvider
    {
        private readonly IInstrumentGroupProvider _instrumentGroupProvider;
        private readonly IRefreshableItemsRepository _refreshableRepository;

        public RefreshableInstrumentGroupProvider(IInstrumentGroupProvider instrumentGroupProvider, IRefreshableItemsRepository refreshableRepository)
        {
            this._instrumentGroupProvider = instrumentGroupProvider;
            this._refreshableRepository = refreshableRepository;
        }

        public IObserver<IEnumerable<TData>> SubscribeOnOptionGroup<TData>(string optionSymbol, IDataMapper<TData> dataMapper, InstrumentAttributes instrumentAttributes, OptionGroupSubscriptionParameters optionGroupSubscriptionParameters, EntryDuplicationMode entryDuplicationMode, DataUpdateMode dataUpdateMode)
        {
            // All arguments, including the duplication mode and the update mode, pass to the inner
            // provider unchanged. The inner call runs first, and only its returned observer is
            // wrapped, keeping the IEnumerable<TData> item type.
            return RefreshableObserver<IEnumerable<TData>>.Create(_instrumentGroupProvider.SubscribeOnOptionGroup(optionSymbol, dataMapper, instrumentAttributes, optionGroupSubscriptionParameters, entryDuplicationMode, dataUpdateMode), _refreshableRepository);
        }
    }
}
