/*
 * Carries an order size and an iceberg visible order size to OrderSizeChanged handlers. Both
 * values are set once in the constructor, since their setters are private.
 */
namespace QUAREVIA.Trading.UI.LegacyTradingControlsContract.OrderSizePanel
{
  public sealed class OrderSizeChangedEventArgs : System.EventArgs
  {
    public OrderSizeChangedEventArgs( decimal orderSize, decimal icebergVisibleOrderSize )
    {
      OrderSize = orderSize;
      IcebergVisibleOrderSize = icebergVisibleOrderSize;
    }

    public decimal OrderSize { get; private set; }
    public decimal IcebergVisibleOrderSize { get; private set; }
  }
}
