using System;
using System.Drawing;

namespace QUAREVIA.Trading.UI.LegacyTradingControlsContract.BuySellButton
{
  public enum ButtonMode
  {
    Market,
    PriceSelection,

    /// <summary>Same as Market: the button shows the market price (032 BuySellField).</summary>
    Default = Market,

    /// <summary>Same as PriceSelection: the button shows a price the user set (032 BuySellField).</summary>
    Custom = PriceSelection,

    /// <summary>No price to trade at (032 BuySellData.Empty).</summary>
    Disabled,
  }

  public enum ButtonType
  {
    Buy,
    Sell
  }

  /// <summary>
  /// Undefined comes first, so default(OrderSide) is Undefined rather than Buy.
  /// </summary>
  public enum OrderSide
  {
    Undefined,
    Buy,
    Sell
  }

  public enum MarketDirection
  {
    None,
    Down,
    Up,

    /// <summary>Same as None (032 BuySellData.Empty).</summary>
    Flat = None,
  }

  public enum LastTradeType
  {
    None,
    Bid,
    Ask,

    /// <summary>Same as Ask: last trade above the market price (032 BuySellField).</summary>
    Up = Ask,

    /// <summary>Same as Bid: last trade below the market price (032 BuySellField).</summary>
    Down = Bid,
  }

  public enum PlaceOrderAction
  {
    Market,
    AtBidPrice,
    AtAskPrice,

    LmtPrice,
    LmtPriceGtc,
    LmtPriceDay,

    StpPrice,
    StpPriceGtc,
    StpPriceDay,

    PriceExactlyStp,
    PriceExactlyStl,

    /// <summary>
    /// None is last, so default(PlaceOrderAction) is Market, not None.
    /// </summary>
    None,

    /// <summary>Same as Market (032 FxQuoteboardControl).</summary>
    OpenAtMarket = Market,

    /// <summary>Same as AtBidPrice (032 FxQuoteboardControl).</summary>
    OpenAtBid = AtBidPrice,

    /// <summary>Same as AtAskPrice (032 FxQuoteboardControl).</summary>
    OpenAtAsk = AtAskPrice,

    /// <summary>Same as LmtPrice (032 FxQuoteboardControl).</summary>
    OpenAtLimit = LmtPrice,

    /// <summary>Same as LmtPriceGtc (032 FxQuoteboardControl).</summary>
    OpenAtLimitGTC = LmtPriceGtc,

    /// <summary>Same as LmtPriceDay (032 FxQuoteboardControl).</summary>
    OpenAtLimitDay = LmtPriceDay,

    /// <summary>Same as StpPrice (032 FxQuoteboardControl).</summary>
    OpenAtStop = StpPrice,

    /// <summary>Same as StpPriceGtc (032 FxQuoteboardControl).</summary>
    OpenAtStopGTC = StpPriceGtc,

    /// <summary>Same as StpPriceDay (032 FxQuoteboardControl).</summary>
    OpenAtStopDAY = StpPriceDay,

    /// <summary>Same as PriceExactlyStp (032 FxQuoteboardControl).</summary>
    OpenAtStop2At = PriceExactlyStp,

    /// <summary>Same as PriceExactlyStl (032 FxQuoteboardControl).</summary>
    OpenAtStopLimit2At = PriceExactlyStl,
  }

  /// <summary>
  /// The host drives this control: it forwards mouse input, sets bounds and calls Paint with its
  /// own Graphics.
  /// </summary>
  public interface IBuySellButton : System.IDisposable
  {
    event EventHandler<OrderPlacementRequestedEventArgs> OrderPlacementRequested;
    void OnMouseHover( Point point );
    void OnMouseLeave();
    void OnMouseLeftButtonDown();
    void OnMouseLeftButtonUp();
    void SetBounds( Rectangle bounds );
    void SetIsEnabled( bool isEnabled );
    void Paint( Graphics graphics );
    /// <summary>
    /// Price and volume arrive as preformatted strings, and the button does not parse them.
    /// </summary>
    void SetData( ButtonMode mode, MarketDirection marketDirection, LastTradeType lastTradeType, String price, String volume );
    void SetOrderSize( decimal orderSize );
    void SetSymbol( string fullSymbol );
    void SetAccount( int gatewayAccountId );
    void OnPreferencesChanged();
    void OnEnablementChanged();
  }
}
