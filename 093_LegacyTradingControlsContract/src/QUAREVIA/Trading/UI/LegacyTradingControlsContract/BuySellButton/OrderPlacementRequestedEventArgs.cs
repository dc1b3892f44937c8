/*
 * Carries the order side and the order action of a button's request to OrderPlacementRequested
 * handlers. Both values are fixed in the constructor, since their setters are private.
 */
namespace QUAREVIA.Trading.UI.LegacyTradingControlsContract.BuySellButton
{
  public sealed class OrderPlacementRequestedEventArgs : System.EventArgs
  {
    public OrderPlacementRequestedEventArgs( OrderSide orderSide, PlaceOrderAction placeOrderAction )
    {
      this.OrderSide = orderSide;
      this.PlaceOrderAction = placeOrderAction;
    }

    public OrderSide OrderSide { get; private set; }
    public PlaceOrderAction PlaceOrderAction { get; private set; }
  }
}
