/*
 * Declares a tick size subscription for a full symbol; each update is a collection of tick size
 * entries, the same input IPriceCalculator.SetTickSizeData takes.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using TickSizeInfo = QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;

namespace QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider
{
    public interface ITickSizeProvider
    {
        IObserver<IEnumerable<TickSizeInfo.TickSizeData>> Subscribe(string fullSymbol);
    }
}
