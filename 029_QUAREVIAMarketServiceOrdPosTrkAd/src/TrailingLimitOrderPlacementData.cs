/*
 * Trailing variant of the limit request. It passes every limit argument, including the visible
 * iceberg size and the limit price, to LimitOrderPlacementData, so its order type stays
 * OrderType.Limit. It adds a trailing limit price, a TrailingPeg and an offset.
 */
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
	public sealed class TrailingLimitOrderPlacementData : LimitOrderPlacementData
	{
		/// <summary>
		/// limitPrice and trailingLimitPrice are adjacent doubles, so swapping them still compiles;
		/// no relation among the three price values is checked.
		/// </summary>
		public TrailingLimitOrderPlacementData(
			string clientOrderId,
			OrderSide side,
			string symbol,
			AccountId accountId,
			decimal size,
			decimal visibleIcebergSize,
			double limitPrice,
			double trailingLimitPrice,
			TrailingPeg trailingPeg,
			double trailingLimitOffset,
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
				visibleIcebergSize,
				limitPrice,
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
			TrailingLimitPrice = trailingLimitPrice;
			TrailingPeg = trailingPeg;
			TrailingLimitOffset = trailingLimitOffset;
		}

		public double TrailingLimitPrice { get; private set; }

		public TrailingPeg TrailingPeg { get; private set; }

		public double TrailingLimitOffset { get; private set; }

		/// <summary>
		/// Its "Base" entry holds the limit string, which itself nests the OrderPlacementData
		/// string, so the output has two levels of nesting.
		/// </summary>
		public override string ToString()
		{
			return new ToStringUtility(typeof(TrailingLimitOrderPlacementData))
				.Append("Base", base.ToString())
				.Append("TrailingLimitPrice", TrailingLimitPrice)
				.Append("TrailingPeg", TrailingPeg)
				.Append("TrailingLimitOffset", TrailingLimitOffset)
				.ToString();
		}
	}
}
