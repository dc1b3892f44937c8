/*
 * Defines the flag sets a price-table layout uses to decide what it draws: DisplayedElements for
 * areas and labels, DisplayedPrices for which ask and bid prices appear, and EmptyCellsPosition
 * for where empty cells go.
 */
using System;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Controls.ToolTipController;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget.PriceVolumeTable {
  [Flags]
  internal enum DisplayedElements {
    None = 0,
    HorizontalClickArea = 0x1,
    VerticalClickArea = 0x2,
    EmptyNativeTradedVolumeBar = 0x4,
    SymbolLabel = 0x8,
    /// <summary>
    /// Combines three bits, including Quotes, which is declared further down; C# allows that. The
    /// value is 0x4 | 0x1 | 0x20 = 0x25.
    /// </summary>
    NativeTradedVolumeBarInHorizontalClickArea = EmptyNativeTradedVolumeBar | HorizontalClickArea | Quotes,
    SymbolLabelInHorizontalClickArea = SymbolLabel | HorizontalClickArea,
    EmptyPriceVolumeArea = 0x10,
    Quotes = 0x20,
    PriceVolumeAreaWithQuotes = EmptyPriceVolumeArea | Quotes,
    OrdersPosition = 0x40,
    OrdersPositionQuote = OrdersPosition | Quotes,
    /// <summary>
    /// Expands to OrdersPosition, Quotes, SymbolLabel and HorizontalClickArea, giving 0x40 | 0x20 |
    /// 0x8 | 0x1 = 0x69.
    /// </summary>
    OrdersPositionQuoteInHorizontalClickArea = OrdersPositionQuote | SymbolLabelInHorizontalClickArea,
    NetChangeSymbol = 0x80,
    /// <summary>
    /// Click area text of a spread layout (SpreadNuggetLayout).
    /// </summary>
    ClickAreaTextForSpreadLayout = 0x100,
    /// <summary>
    /// Click area text of an outright layout (SpreadNuggetLayout).
    /// </summary>
    ClickAreaTextForOutrightLayout = 0x200,
  }

  [Flags]
  internal enum DisplayedPrices : ushort {
    None = 0,
    NativeAsk = 0x1,
    NativeBid = 0x2,
    SyntheticAsk = 0x4,
    SyntheticBid = 0x8,
    BestAsk = 0x10,
    BestBid = 0x20,
    EmptyAsk = 0x40,
    EmptyBid = 0x80,
    EmptyPrices = EmptyAsk | EmptyBid,
    NativePrices = NativeAsk | NativeBid,
    SyntheticPrices = SyntheticAsk | SyntheticBid,
    AllPrices = NativeAsk | NativeBid | SyntheticAsk | SyntheticBid,
    BestPrices = BestAsk | BestBid,
    BidPrices = NativeBid | SyntheticBid | BestBid,
    AskPrices = NativeAsk | SyntheticAsk | BestAsk,
    All = AllPrices | BestPrices | EmptyPrices
  }

  internal enum EmptyCellsPosition {
    AlongTheEdges,
    AtTheBeginning,
    AtTheEnd,
    /// <summary>
    /// Outright layouts that show the symbol (SpreadNuggetLayout); the table lists no empty cell for it.
    /// </summary>
    EmptyTopCell
  }
}
