/*
 * Groups the nugget's drawing and data contracts. A layout paints a SpreadNugget and maps a point
 * to a SpreadNuggetRegion. A price-data source exposes quotes as text and as numbers, along with
 * volumes and order and position data, and raises DataChanged. TradeOperation composes the kind of
 * order from flags, SpreadNuggetLayoutType names the layout variants, and SpreadNuggetRegion gives
 * every hit-test area a fixed number.
 */
using System.Drawing;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Controls.ToolTipController;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
  public interface ISpreadNuggetLayout
  {
    void PaintSpreadNugget(Graphics g, SpreadNugget nugget, NuggetRenderFlags renderFlags);

    /// <summary>
    /// Maps a point to the region under it; callers compare the result against the region enum,
    /// where OutsideRegion is zero.
    /// </summary>
    SpreadNuggetRegion GetRegion(Point point);

    Size Size { get; }
  }

  public enum SpreadNuggetLayoutType
  {
    VerticalOutright,
    HorizontalOutright,
    Outright,
    Spread,
    CornerOutright,
    /// <summary>
    /// An inner cell of the table that holds no instrument (TableCellStorage).
    /// </summary>
    Empty,
  }

  internal interface ISpreadNuggetPriceData
  {
    /// <summary>
    /// Each quote side is exposed both as display text and as a number, so painting and comparisons
    /// can use whichever form fits.
    /// </summary>
    string AskString { get; }
    string BidString { get; }
    double AskPrice { get; }
    double BidPrice { get; }
    string AskVolumeString { get; }
    string ImpliedAskVolumeString { get; }
    string ExplicitAskVolumeString { get; }
    string BidVolumeString { get; }
    string ImpliedBidVolumeString { get; }
    string ExplicitBidVolumeString { get; }
    decimal AskVolume { get; }
    decimal BidVolume { get; }

    decimal TradedVolumeToMaximumRatio { get; }

    /// <summary>
    /// This is the only settable property of the price data; other state changes go through
    /// AdjustSubscription and UpdateData.
    /// </summary>
    bool AreVolumesDisplayedOnButtons { get; set; }

    decimal AskImpliedToCombinedRatio { get; }

    bool AreAskImpliedExplicitAvailable { get; }

    decimal BidImpliedToCombinedtRatio { get; }

    bool AreBidImpliedExplicitAvailable { get; }

    decimal TradedVolume { get; }

    string TradedVolumeString { get; }

    OrdersPositionData OrdersPosition { get; }

    WorkingOrdersData WorkingBuyOrdersData { get; } 

    WorkingOrdersData WorkingSellOrdersData { get; }

    void AdjustSubscription( MarketDataSubscriptionLevel level );

    void UpdateData();

    ChangeDirection TickDirection { get; }

    double High { get; }

    double Low { get; }

    bool ArePricesNotEmpty { get; }

    event EventHandler DataChanged;
  }

  /// <summary>
  /// Values are explicit and contiguous from 0 to 28. For each of ask and bid there are synthetic,
  /// native and best-price variants of the price, label, price-cell and market-button regions.
  /// </summary>
  public enum SpreadNuggetRegion
  {
    OutsideRegion = 0,
    InsideRegion = 1,
    SyntheticAskPriceRegion = 2,
    SyntheticBidPriceRegion = 3,
    SyntheticAskLabelRegion = 4,
    SyntheticBidLabelRegion = 5,
    NativeAskPriceRegion = 6,
    NativeBidPriceRegion = 7,
    NativeAskLabelRegion = 8,
    NativeBidLabelRegion = 9,
    AskPriceRegionInBestPriceMode = 10,
    BidPriceRegionInBestPriceMode = 11,
    AskLabelRegionInBestPriceMode = 12,
    BidLabelRegionInBestPriceMode = 13,
    ThermometerRegion = 14,
    SyntheticMarketBuyButtonRegion = 15,
    SyntheticMarketSellButtonRegion = 16,
    NativeMarketBuyButtonRegion = 17,
    NativeMarketSellButtonRegion = 18,
    MarketBuyButtonRegionInBestPriceMode = 19,
    MarketSellButtonRegionInBestPriceMode = 20,
    SymbolRegion = 21,
    SyntheticAskPriceCellRegion = 22,
    SyntheticBidPriceCellRegion = 23,
    NativeAskPriceCellRegion = 24,
    NativeBidPriceCellRegion = 25,
    AskPriceCellRegionInBestPriceMode = 26,
    BidPriceCellRegionInBestPriceMode = 27,
    TradedVolumeBarRegion = 28
  }

  /// <summary>
  /// The bits fall into three groups: source (Native 0x1, Synthetic 0x2), order type (Market 0x4,
  /// Limit 0x8) and side (Sell 0x10, Buy 0x20). Each named combination sets one bit from each
  /// group; for example, NativeBuyMKT = 0x1 | 0x4 | 0x20 = 0x25.
  /// </summary>
  [Flags]
  public enum TradeOperation
  {
    None = 0,
    Native = 0x1,
    Synthetic = 0x2,
    Market = 0x4,
    Limit = 0x8,
    Sell = 0x10,
    Buy = 0x20,
    NativeMarket = Native | Market,
    NativeLimit = Native | Limit,
    SyntheticMarket = Synthetic | Market,
    SyntheticLimit = Synthetic | Limit,
    SyntheticBuyMKT = SyntheticMarket | Buy,
    SyntheticSellMKT = SyntheticMarket | Sell,
    NativeBuyMKT = NativeMarket | Buy,
    NativeSellMKT = NativeMarket | Sell,
    SyntheticBuyLMT = SyntheticLimit | Buy,
    SyntheticSellLMT = SyntheticLimit | Sell,
    NativeBuyLMT = NativeLimit | Buy,
    NativeSellLMT = NativeLimit | Sell
  }
}
