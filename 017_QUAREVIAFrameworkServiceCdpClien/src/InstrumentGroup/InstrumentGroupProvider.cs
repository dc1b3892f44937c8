/*
 * Turns an option-group subscription request into a CDP query string and returns an observer from
 * a per-provider cache. A request with the same query and mapper can therefore get back an
 * existing observer instead of a new one. Arguments are checked first. InstrumentGroupQuery.Build
 * then produces the query, and RecordsetObserverCache.GetOrCreateItem either returns the cached
 * observer or creates a RecordsetObserver that sends the request.
 */
using System;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Service.CdpClient.InstrumentGroup
{
    using QUAREVIA.Framework.Domain.Data.TimeSeries;
	using QUAREVIA.Framework.Service.CdpClient.CdpManager;
    using QUAREVIA.Framework.Service.CdpClient.Observers;
    using QUAREVIA.Framework.Service.CdpClientContract;
	using QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.DataContract.Observers;

    internal sealed class InstrumentGroupProvider : IInstrumentGroupProvider
    {
		#region Construction and destruction

		public InstrumentGroupProvider(ICdpRequestManager cdpRequestManager)
		{
			m_cdpRequestManager = cdpRequestManager;
			// Each provider instance owns its own cache, so observers are shared only among
			// subscriptions made through this object.
			m_cache = new RecordsetObserverCache();
		}

		#endregion Construction and destruction


		#region IInstrumentGroupProvider

		/// <exception cref="CdpException">When CDP query is invalid.</exception>
		public IObserver<IEnumerable<TData>> SubscribeOnOptionGroup<TData>(String optionSymbol,
			IDataMapper<TData> dataMapper, InstrumentAttributes instrumentAttributes, 
			OptionGroupSubscriptionParameters optionGroupSubscriptionParameters, 
			EntryDuplicationMode entryDuplicationMode, DataUpdateMode dataUpdateMode)
		{
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(optionSymbol, nameof(optionSymbol));
			QUAREVIAUtils.VerifyArgumentNotNull(dataMapper, nameof(dataMapper));
			// None is rejected here so the caller gets the error before any builder or query is
			// created; InstrumentGroupQuery repeats the same check.
			QUAREVIAUtils.VerifyArgument(instrumentAttributes != InstrumentAttributes.None, "Invalid instrument attributes.");

			IObserverValueBuilder<IEnumerable<TData>> observerValueBuilder = new EnumerableValueBuilder<TData>(dataMapper);

			// The query text is half of the cache key and the mapper object is the other half, so
			// the same query with a different mapper instance gets its own observer.
			String cdpQuery = InstrumentGroupQuery.Build(optionSymbol, instrumentAttributes, 
				optionGroupSubscriptionParameters, entryDuplicationMode, dataUpdateMode);

			// Only one observable CDP data for every unique cdpQuery must be created.
			return m_cache.GetOrCreateItem(cdpQuery, m_cdpRequestManager, dataMapper, observerValueBuilder);
		}

		#endregion IInstrumentGroupProvider

		#region Private

		private readonly ICdpRequestManager m_cdpRequestManager;
		private readonly RecordsetObserverCache m_cache;

		#endregion Private
	}
}
