using System;
using System.Drawing;

namespace QUAREVIA.Trading.UI.LegacyTradingControlsContract.BuySellButton
{
  public enum ButtonMode
  {
    Market,
    PriceSelection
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
    Up
  }

  public enum LastTradeType
  {
    None,
    Bid,
    Ask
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
    None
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
