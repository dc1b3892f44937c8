/*
 * Exposes one symbol's best bid and ask prices and volumes, traded volume, order position and
 * working buy and sell orders. Events announce changes to these, and listeners then read the
 * matching properties. TradingPermissions is the only member that can be set. The Format methods
 * turn prices and volumes into display text.
 */
using System;

using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    public interface IQuoteDispatcher
    {
        event EventHandler BestBidAskVolumeChanged;  // only volumes are changed (not event fired)
        event EventHandler BestBidAskPriceChanged;  // only prices are changed (not event fired)
        event EventHandler TradedVolumeChanged;
        event EventHandler TradingPermissionsChanged;
        event EventHandler OrdersPositionChanged;
        event EventHandler WorkingOrdersStateChanged;

        string Symbol { get; }

        string LaunchSymbol { get; }
        bool IsSymbolResolved { get; }

        string Description { get; }
        double AskPrice { get; }
        /// <summary>
        /// Each side's volume comes in three forms: combined, explicit and implied.
        /// </summary>
        decimal AskCombinedVolume { get; }
        decimal AskExplicitVolume { get; }
        decimal AskImpliedVolume { get; }
        double BidPrice { get; }
        decimal BidCombinedVolume { get; }
        decimal BidExplicitVolume { get; }
        decimal BidImpliedVolume { get; }
        decimal TotalTradedVolume { get; }

        OrdersPositionData OrdersPosition { get; }
        WorkingOrdersData WorkingBuyOrdersData { get; }
        WorkingOrdersData WorkingSellOrdersData { get; }

        int LegsCount { get; }

        TradingPermissions TradingPermissions { get; set; }

        ChangeDirection TickDirection { get; }

        /// <summary>
        /// Takes no arguments and returns nothing, so any effect shows only through the properties
        /// and events above.
        /// </summary>
        void AdjustSubscription();

        string FormatPrice(double price);

        string FormatVolume(decimal volume);

        string FormatVolumeHiPrecision(decimal volume);
    }
}
