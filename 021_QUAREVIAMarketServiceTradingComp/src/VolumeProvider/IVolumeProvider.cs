using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;

namespace QUAREVIA.Market.Service.TradingComponentsContract.VolumeProvider
{
    /// <summary>
    /// Unlike the other providers here, a subscription also takes the DOM depth, so one symbol can
    /// be requested at several depths.
    /// </summary>
    public interface IVolumeProvider
    {
        /// <summary>
        /// Subscribes to the series of volume data.
        /// </summary>
        /// <param name="symbol">Symbol to subscribe.</param>
        /// <param name="domDepth">Depth of DOM.</param>
        /// <returns>Observer for the series of volumes.</returns>
        IObserver<ISeries<VolumeData>> Subscribe(string symbol, int domDepth);
    }
}
