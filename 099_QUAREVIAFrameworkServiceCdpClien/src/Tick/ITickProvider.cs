/*
 * Subscribes to ticks of a symbol, mapping each into TData with the chosen attribute flags.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Service.CdpClientContract.Tick
{
	public interface ITickProvider
	{
		IObserver<TData> Subscribe<TData>(string legacySymbol, TickAttributes attributes, IDataMapper<TData> dataMapper);
	}
}
