/*
 * Trailing variant of the stop request. The stop price goes to StopOrderPlacementData, which keeps
 * OrderType.Stop and a zero visible iceberg size, and a trailing stop price and offset are stored
 * here.
 */
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
	public sealed class TrailingStopOrderPlacementData : StopOrderPlacementData
	{
		/// <summary>
		/// stopPrice, trailingStopPrice and trailingStopOffset are adjacent doubles, so a swap
		/// still compiles; no relation among them is checked.
		/// </summary>
		public TrailingStopOrderPlacementData(
			string clientOrderId,
			OrderSide side,
			string symbol,
			AccountId accountId,
			decimal size,
			double stopPrice,
			double trailingStopPrice,
			double trailingStopOffset,
			OrderPlacementInterfaceId orderPlacementInterfaceId,
			OrderDuration duration,
			ExecuteInstructions executeInstructions,
			AggressiveFlag aggressiveFlag,
			string algoStrategy,
			OrderSpeculationType orderSpeculationType,
			OrderFillEffect orderFillEffect,
			ExtendedOrderSide extendedOrderSide,
			string orderLocateId)
			: base(clientOrderId,
				side,
				symbol,
				accountId,
				size,
				stopPrice,
				orderPlacementInterfaceId,
				duration,
				executeInstructions,
				aggressiveFlag,
				algoStrategy,
				orderSpeculationType,
				orderFillEffect,
				extendedOrderSide,
				orderLocateId)
		{
			TrailingStopPrice = trailingStopPrice;
			TrailingStopOffset = trailingStopOffset;
		}

		public double TrailingStopPrice { get; private set; }

		public double TrailingStopOffset { get; private set; }

		/// <summary>
		/// The stop string under "Base" already nests the OrderPlacementData string, so the output
		/// has three levels.
		/// </summary>
		public override string ToString()
		{
			return new ToStringUtility(typeof(TrailingStopOrderPlacementData))
				.Append("Base", base.ToString())
				.Append("TrailingStopPrice", TrailingStopPrice)
				.Append("TrailingStopOffset", TrailingStopOffset)
				.ToString();
		}
	}
}
