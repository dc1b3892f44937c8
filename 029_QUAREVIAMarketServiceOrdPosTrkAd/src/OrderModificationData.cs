/*
 * Holds a requested size and price change plus the interface that makes it. Both values are
 * nullable and are stored without checks, even when both are null.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public sealed class OrderModificationData
	{
		public OrderModificationData(decimal? size, double? price, OrderModificationInterfaceId orderModificationInterfaceId)
		{
			Size = size;
			Price = price;
			OrderModificationInterfaceId = orderModificationInterfaceId;
		}

		public double? Price { get; private set; }

		public decimal? Size { get; private set; }

		public OrderModificationInterfaceId OrderModificationInterfaceId { get; private set; }
	}
}
