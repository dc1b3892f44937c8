/*
 * Immutable snapshot of an order's place in a price queue: its price, plus the lots and orders
 * ahead of it. Empty uses an empty id and zeros.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
	public sealed class OrderPlaceInQueueData
	{
		public static readonly OrderPlaceInQueueData Empty =
			new OrderPlaceInQueueData(string.Empty, 0.0D, decimal.Zero, 0);

		public readonly string OrderId;

		public readonly double Price;

		public readonly decimal LotsBeforeCount;

		public readonly int OrdersBeforeCount;
		public OrderPlaceInQueueData(string orderId, double price, decimal lotsBeforeCount, int ordersBeforeCount)
		{
			OrderId = orderId;
			Price = price;
			LotsBeforeCount = lotsBeforeCount;
			OrdersBeforeCount = ordersBeforeCount;
		}
	}
}
