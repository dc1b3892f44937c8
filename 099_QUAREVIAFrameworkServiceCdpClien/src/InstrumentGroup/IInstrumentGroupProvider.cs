/*
 * Subscribes to the instruments in an option group, mapping each into TData with the requested
 * attribute flags and option group parameters. Unless told otherwise, entries are made distinct
 * and the default update mode is used.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup
{
	public interface IInstrumentGroupProvider
	{
		IObserver<IEnumerable<TData>> SubscribeOnOptionGroup<TData>(string optionSymbol, IDataMapper<TData> dataMapper, InstrumentAttributes instrumentAttributes, OptionGroupSubscriptionParameters optionGroupSubscriptionParameters, EntryDuplicationMode entryDuplicationMode = EntryDuplicationMode.Distinct, DataUpdateMode dataUpdateMode = DataUpdateMode.Default);
	}
}
