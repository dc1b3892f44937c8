/*
 * Application-wide trading preferences, all read-only: cell and highlight colors as
 * System.Drawing.Color, the default cancel instruction and the default speculation type, and
 * display switches. OrderPlaceInQueueMode picks lots, orders or both, and it sits beside the
 * ShowOrderPlaceInQueue switch.
 */
using System.Drawing;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface IGlobalTradingPreferences
    {
        OrderSpeculationType DefaultSpeculationType { get; }
        bool IsCombinedNetPositionShown { get; }
        Color BuyCellsColor { get; }
        Color SellCellsColor { get; }
        Color BidCellsColor { get; }
        Color AskCellsColor { get; }
        Color WorkingBuyAtBestBidColor { get; }
        Color WorkingSellAtBestAskColor { get; }
        CancelOrderInstruction DefaultCancelOrderInstruction { get; }
        Color AggressiveColor { get; }
        Color ImpliedAskColor { get; }
        Color ImpliedBidColor { get; }
        bool IsRfqEnabled { get; }
        bool ShowDetailedDomView { get; }
        bool ShowOrderPlaceInQueue { get; }
        OrderPlaceInQueueMode OrderPlaceInQueueMode { get; }
        bool ShowSpeculationType { get; }
        bool ShowShortSale { get; }
    }
}
