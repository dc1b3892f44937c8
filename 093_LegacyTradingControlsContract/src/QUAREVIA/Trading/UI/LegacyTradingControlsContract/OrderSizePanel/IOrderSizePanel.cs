/*
 * Defines the contract for an order size panel that the host drives by passing it mouse input,
 * bounds and paint calls. The host also pushes symbol, account, size, preference and enablement
 * changes to it. The panel reports edits through OrderSizeChanged and clears through
 * OrderSizeReset.
 */
using System;
using System.Drawing;

namespace QUAREVIA.Trading.UI.LegacyTradingControlsContract.OrderSizePanel
{
  public interface IOrderSizePanel : System.IDisposable
  {
    void OnMouseHover( Point point );
    void OnMouseLeave();
    void OnMouseLeftButtonDown();
    void OnMouseLeftButtonUp();
    void SetBounds( Rectangle bounds );
    void SetIsEnabled( bool isEnabled );
    void Paint( Graphics graphics );
    void SetSymbol( string fullSymbol );
    void SetAccount( int gatewayAccountId );
    void SetOrderSize( decimal orderSize );
    void BeginOrderSizeEditing( int firstOrderSizeDigitCode );
    event System.EventHandler<OrderSizeChangedEventArgs> OrderSizeChanged;
    event System.EventHandler<System.EventArgs> OrderSizeReset;
    void OnPreferencesChanged();
    void OnEnablementChanged();
  }
}
