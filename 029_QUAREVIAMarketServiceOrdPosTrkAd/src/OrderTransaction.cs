/*
 * Wraps a transaction id, which the constructor rejects when it is null or empty.
 */
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
	public sealed class OrderTransaction
	{
		public OrderTransaction(string transactionId)
		{
			Id = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(transactionId, nameof(transactionId));
		}

		public string Id { get; private set; }
	}
}
