/*
 * Decorates an ITickProvider: the inner provider does the subscribing, and the observer it returns
 * is passed to RefreshableObserver.Create along with the shared refreshable repository. Callers
 * get the wrapped observer.
 */
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Tick;

namespace QUAREVIA.Framework.Service.CdpClient.Tick
{
	internal sealed class RefreshableTickProvider : ITickProvider
	{
		private readonly ITickProvider _tickProvider;
		private readonly IRefreshableItemsRepository _refreshableRepository;

		public RefreshableTickProvider(ITickProvider tickProvider, IRefreshableItemsRepository refreshableRepository)
		{
			_tickProvider = tickProvider;
			_refreshableRepository = refreshableRepository;
		}

		public IObserver<TData> Subscribe<TData>(string legacySymbol, TickAttributes attributes, IDataMapper<TData> dataMapper)
		{
			// Neither constructor argument is checked, so a null inner provider throws here.
			var observer = _tickProvider.Subscribe(legacySymbol, attributes, dataMapper);
			return RefreshableObserver<TData>.Create(observer, _refreshableRepository);
		}
	}
}
