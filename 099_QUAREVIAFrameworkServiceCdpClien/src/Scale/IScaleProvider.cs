/*
 * Subscribes to scale data for an expression, either as ScaleData with a default update mode or
 * mapped into TData from the requested columns.
 */
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Service.CdpClientContract.Scale
{
	public interface IScaleProvider
	{
		IObserver<ScaleData> Subscribe(string expression, DataUpdateMode dataUpdateMode = DataUpdateMode.Default);
		IObserver<TData> Subscribe<TData>(string expression, string requestedColumns, DataUpdateMode dataUpdateMode, IDataMapper<TData> dataMapper);
	}
}
