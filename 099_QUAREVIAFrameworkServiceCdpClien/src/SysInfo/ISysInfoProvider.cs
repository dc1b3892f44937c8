/*
 * Subscribes to system information selected by SystemInfoIds flags, mapping each row into TData.
 */
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Service.CdpClientContract.SysInfo
{
	public interface ISysInfoProvider
	{
		IObserver<TData> Subscribe<TData>(SystemInfoIds ids, DataUpdateMode dataUpdateMode, IDataMapper<TData> dataMapper);
	}
}
