/*
 * Decorates another ILabelListProvider. Each Subscribe first calls the wrapped provider, which
 * starts its subscription, and then passes the returned observer to RefreshableObserver.Create
 * together with the shared refreshable-items repository. Both overloads follow the same path and
 * add no argument checks of their own, leaving them to the wrapped provider.
 */
namespace QUAREVIA.Framework.Service.CdpClient.LabelList
{
	using System.Collections.Generic;
	using QUAREVIA.Framework.Domain.Data.Observers;
	using QUAREVIA.Framework.Domain.DataContract.Observers;
	using QUAREVIA.Framework.Service.CdpClientContract;
	using QUAREVIA.Framework.Service.CdpClientContract.LabelList;

	internal sealed class RefreshableLabelListProvider : ILabelListProvider
	{
		#region Construction and destruction

		public RefreshableLabelListProvider(ILabelListProvider labelListProvider, IRefreshableItemsRepository refreshableRepository)
		{
			m_labelListProvider = labelListProvider;
			m_refreshableRepository = refreshableRepository;
		}

		#endregion Construction and destruction

		#region ILabelListProvider

		public IObserver<IEnumerable<TData>> Subscribe<TData>(IDataMapper<TData> dataMapper, 
			LabelAttributes labelAttributes)
		{
			// The inner observer already exists before the wrapper is created, because it is
			// evaluated as an argument to Create.
			return RefreshableObserver<IEnumerable<TData>>.Create(m_labelListProvider.Subscribe(dataMapper, labelAttributes), m_refreshableRepository);
		}

		public IObserver<IEnumerable<LabelData>> Subscribe()
		{
			return RefreshableObserver<IEnumerable<LabelData>>.Create(m_labelListProvider.Subscribe(), m_refreshableRepository);
		}

		#endregion ILabelListProvider

		#region Fields

		private readonly ILabelListProvider m_labelListProvider;
		private readonly IRefreshableItemsRepository m_refreshableRepository;

		#endregion Fields
	}
}
