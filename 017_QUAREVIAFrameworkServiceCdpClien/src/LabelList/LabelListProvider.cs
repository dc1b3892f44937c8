/*
 * Serves label-list subscriptions by building a LabelList query and starting a new
 * RecordsetObserver for it on each call, with no caching, so every call sends its own CDP request.
 * No release delegate is passed, so releasing such an observer unsubscribes it immediately.
 */
namespace QUAREVIA.Framework.Service.CdpClient.LabelList
{
	using System.Collections.Generic;
	using QUAREVIA.Framework.Service.CdpClient.CdpManager;
	using QUAREVIA.Framework.Service.CdpClient.Observers;
	using QUAREVIA.Framework.Service.CdpClientContract;
	using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.DataContract.Observers;

    internal sealed class LabelListProvider : ILabelListProvider
    {
		#region Construction and destruction

		public LabelListProvider(ICdpRequestManager cdpRequestManager)
		{
			m_cdpRequestManager = cdpRequestManager;
		}

		#endregion Construction and destruction


		#region ILabelListProvider

		/// <exception cref="CdpException">When CDP query is invalid.</exception>
		IObserver<IEnumerable<TData>> ILabelListProvider.Subscribe<TData>(IDataMapper<TData> dataMapper, 
			LabelAttributes labelAttributes)
		{
			// Both Subscribe methods are explicit interface implementations, reachable only
			// through an ILabelListProvider reference; this one lets the caller choose the mapper
			// and the columns.
			QUAREVIAUtils.VerifyArgumentNotNull(dataMapper, nameof(dataMapper));
			QUAREVIAUtils.VerifyArgument(labelAttributes != LabelAttributes.None, "Invalid label attributes.");

			IObserverValueBuilder<IEnumerable<TData>> observerValueBuilder = 
				new EnumerableValueBuilder<TData>(dataMapper);

			return RecordsetObserver<IEnumerable<TData>>.Create(LabelListQuery.Build(labelAttributes), m_cdpRequestManager,
				observerValueBuilder);
		}

		/// <exception cref="CdpException">When CDP query is invalid.</exception>
		IObserver<IEnumerable<LabelData>> ILabelListProvider.Subscribe()
		{
			// The parameterless form pairs LabelListDataMapper with the attributes from
			// LabelListQuery.Build(), which requests LabelListRequestMask.
			IObserverValueBuilder<IEnumerable<LabelData>> observerValueBuilder =
				new EnumerableValueBuilder<LabelData>(new LabelListDataMapper());

			return RecordsetObserver<IEnumerable<LabelData>>.Create(LabelListQuery.Build(), m_cdpRequestManager,
				observerValueBuilder);
		}
		#endregion ILabelListProvider

		#region Fields

		private readonly ICdpRequestManager m_cdpRequestManager;

		#endregion Fields
	}	
}
