/*
 * Subscribes to the tick size rows of a symbol, either as TickSizeData or mapped into TData with
 * the fields chosen by TickInfo flags.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo
{
	public interface ITickSizeInfoProvider
	{
		IObserver<ISeries<TickSizeData>> Subscribe(string legacySymbol);

		IObserver<ISeries<TData>> Subscribe<TData>(string legacySymbol, IDataMapper<TData> dataMapper, TickInfo tickInfo);
	}
}
