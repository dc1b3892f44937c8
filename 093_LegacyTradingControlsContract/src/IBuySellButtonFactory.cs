/*
 * Declares a factory that creates buy/sell buttons and order size panels, each attached to a
 * parent handle passed as an IntPtr and sized by font and layout values.
 */
using System;

using QUAREVIA.
  Trading.UI.
    LegacyTradingControlsContract.
      OrderSizePanel;

namespace QUAREVIA.
  Trading.UI.
    LegacyTradingControlsContract.
      BuySellButton
{
  public interface IBuySellButtonFactory
  {
    IBuySellButton CreateBuySellButton( IntPtr parentHandle, ButtonType type, int fontSize, int cornerRadius );

    IOrderSizePanel CreateOrderSizePanel( IntPtr parentHandle, int buySellButtonWidth, int fontSize );
  }
}
