using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
{
	/// <summary>
	/// Provides an ability to subscribe to specified by symbol id market volumes.
	/// </summary>
	public interface IMonitorVolumeProvider
	{
		/// <summary>
		/// Returns an observer of volume series for one symbol. Call once for each symbol needed.
		/// </summary>
		IObserver<ISeries<VolumeData>> Subscribe(SymbolId symbolId);
	}
}
