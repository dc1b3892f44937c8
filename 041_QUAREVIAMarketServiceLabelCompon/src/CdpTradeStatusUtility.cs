/*
 * Turns a nullable numeric trade status into a TradeStatus built from its two lowest bits. It
 * yields None when the value is missing or lies outside the int range.
 */
using System;

using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.LabelComponents
{
    public static class CdpTradeStatusUtility
    {
        public static TradeStatus GetTradeStatus(double? rawTradeStatus)
        {
            if (!rawTradeStatus.HasValue)
                return TradeStatus.None;

            try
            {
                int intValue = Convert.ToInt32(rawTradeStatus);
                // Example: 6.0 converts to 6, and 6 & 3 gives 2.
                return (TradeStatus)(intValue & 3);
            }
            catch (OverflowException ex)
            {
                Log.Error(ex, "[CdpTradeStatusUtility.GetTradeStatus] Failed to convert trade status.");
            }

            return TradeStatus.None;
        }
    }
}
