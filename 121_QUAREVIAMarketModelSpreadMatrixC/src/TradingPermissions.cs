/*
 * Holds bit flags for what trading is allowed, combined with | and tested with &.
 */
using System;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    [Flags]
    public enum TradingPermissions
    {
        /// <summary>No trading allowed.</summary>
        NoPermissions = 0,
        MarketOrdersAllowed = 1,
        LimitOrdersAllowed = 2,
        /// <summary>Market and Limit allowed.</summary>
        All = MarketOrdersAllowed | LimitOrdersAllowed,
        /// <summary>
        /// The values from 4 up sit apart from the order-type bits. A value can therefore grant
        /// entry, order handling or a tradable side independently, for example 2 | 16 = 18.
        /// </summary>
        EntryAllowed = 4,
        PlacingModifyingCancelingOrdersAllowed = 8,
        IsBidTradable = 16,
        IsAskTradable = 32,

        #region Other names of the same bits

        None = NoPermissions,
        NoTrading = NoPermissions,
        Untradable = NoPermissions,
        MarketOrder = MarketOrdersAllowed,
        MarketOrders = MarketOrdersAllowed,
        LimitOrder = LimitOrdersAllowed,
        LimitOrders = LimitOrdersAllowed,

        #endregion
    }
}
