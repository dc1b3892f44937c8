/*
 * Resolves commodity series asynchronously through a callback, which also identifies the request
 * when trying to cancel it.
 */
using System;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    internal interface ICommodityInfoResolver
    {
        void ResolveCommoditySeries(CommodityInfo commodityInfo, EventHandler<AsyncResolveEventArgs<CommodityInfo>> callback);
        bool TryCancelResolution(EventHandler<AsyncResolveEventArgs<CommodityInfo>> callback);

    }
}
