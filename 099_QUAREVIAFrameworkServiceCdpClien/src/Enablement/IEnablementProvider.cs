/*
 * Subscribes to enablement values for a list of ids, mapping each row into TData through
 * IDataMapper. The ids come as strings or as EnablementId objects, and updates follow either a
 * DataUpdateMode or a numeric update period, which gives four overloads.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Service.CdpClientContract.Enablement
{
	public interface IEnablementProvider
	{
		IObserver<TData> Subscribe<TData>(IList<string> enablementIds, DataUpdateMode dataUpdateMode, IDataMapper<TData> dataMapper);
		IObserver<TData> Subscribe<TData>(IList<string> enablementIds, uint updatePeriod, IDataMapper<TData> dataMapper);

		IObserver<TData> Subscribe<TData>(IList<EnablementId> enablementIds, DataUpdateMode dataUpdateMode, IDataMapper<TData> dataMapper);
		IObserver<TData> Subscribe<TData>(IList<EnablementId> enablementIds, uint updatePeriod, IDataMapper<TData> dataMapper);
	}
}
