/*
 * Supplies order tooltip text and is disposable, so release it after use.
 */
using System;

namespace QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics
{
    public interface IOrderTooltipProvider : IDisposable
    {
        string GetTooltipText();
    }
}
