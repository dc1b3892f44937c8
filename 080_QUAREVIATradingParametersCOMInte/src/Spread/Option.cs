using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop.Spread
{
	// SpreadOverfillManagement, SpreadLegReplaceOrderType and SpreadLegThresholdConditionType are declared
	// in their own files too; those versions are built, as 144 converts these enums by member name to and
	// from the models of 095, whose members they match. The copies here stay out of the build.
#if QUAREVIA_STALE_SPREAD_ENUMS
	/// <summary>
	/// Overfill management mode.
	/// </summary>
	[ComVisible(true)]
	[Guid("B1B9434B-76B0-4909-BE73-827E50DFB4D0")]
	public enum SpreadOverfillManagement
	{
		/// <summary>
		/// Accepting any
		/// </summary>
		Accept = 0,
		/// <summary>
		/// Working leg price protection
		/// </summary>
		ProtectWorkingLegsPrices,
		/// <summary>
		/// Disabled for all
		/// </summary>
		Disable
	}
#endif

	/// <summary>
	/// Align to strategy lots mode.
	/// This parameter defines whether the spork model's lots should be aligned to the strategy lot.
	/// </summary> 
	[ComVisible(true)]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue", Justification = "NOTE: COM Module.")]
	[Guid("DB96F8DE-9AE3-4FDB-BF8D-869F49E85E02")]
	public enum SpreadAlignToStrategyLots
	{
		/// <summary>
		/// Won't align spork model's lots to the strategy lot.
		/// </summary> 
		None = 0,
		/// <summary>
		/// Will align all spork model's lots except the primary to the strategy lot.
		/// </summary> 
		SecondaryOnly,
		/// <summary>
		/// Will align all spork model's lots to the strategy lot.
		/// </summary> 
		All
	}

	/// <summary>
	/// Leg order type enum.
	/// </summary>
	[ComVisible(true)]
	[Guid("E6A90FC9-8F2B-4154-8630-5769760F1264")]
	public enum SpreadLegOrderType
	{
		/// <summary>
		/// Limit order
		/// </summary>
		Limit = 0,
		/// <summary>
		/// Limit order fill-and-kill
		/// </summary>
		LimitFillAndKill,
		/// <summary>
		/// Limit order fill-or-kill
		/// </summary>
		LimitFillOrKill,
		/// <summary>
		/// Market order
		/// </summary>
		Market
	}

#if QUAREVIA_STALE_SPREAD_ENUMS
	/// <summary>
	/// Spread leg replace order type
	/// </summary>
	[ComVisible(true)]
	[Guid("CC20F516-909A-4EBF-A4E2-82E745594894")]
	public enum SpreadLegReplaceOrderType
	{
		/// <summary>
		/// The spread leg will issue a new order at a limit  price equal to the current or most recent bbo for the leg's symbol.
		/// </summary>
		TrailingLimitSameSide = 0,
		/// <summary>
		/// The spread leg will issue a new order at a limit  price equal to the current or most recent bbo for the leg's symbol.
		/// </summary>
		TrailingLimitOppositeSize,
		/// <summary>
		/// The spread leg will issue a new order at a market price. The new order will use  the leg's initial order price type.
		/// </summary>
		JoinMarketSameSide,
		/// <summary>
		/// The spread leg will issue a new order at a market price. The new order will use  the leg's initial order price type.
		/// </summary>
		JoinMarketOppositeSide,
		/// <summary>
		/// The spread leg will issue a new order at a market price. The new order will use  the leg's initial order price type.
		/// </summary>
		TakeFromMarket,
		/// <summary>
		/// Pegs orders to one session tick up/down (PassiveLevelsNumber is disabled)
		/// </summary>
		PegOrderToSessionTick,
	}

	/// <summary>
	/// Spread leg threshold condition type
	/// </summary>
	[ComVisible(true)]
	[Guid("04F671E1-EFB4-454D-AD02-A5E6C765B50D")]
	public enum SpreadLegThresholdConditionType
	{
		/// <summary>
		/// DOM volume.
		/// </summary>
		DOMVolume = 0,
		/// <summary>
		/// BBO/LBE volume.
		/// </summary>
		BBOLBEVolume,
		/// <summary>
		/// Timeout.
		/// </summary>
		Timeout,
	}
#endif

	/// <summary>
	/// What will the spork model do if order's primary price won't fit in the symbol's working price range.
	/// </summary>
	[ComVisible(true)]
	[Guid("5D4E9F20-43CA-4B58-8E4D-6659DA04FB38")]
	public enum SpreadFarFromMarketMode
	{
		/// <summary>
		/// Won't issue any new orders for such leg.
		/// </summary>
		NoOrders = 0,
		/// <summary>
		/// Issues orders (asserting the price rule) even if it's outside of the primary price threshold range.
		/// </summary>
		MoveAwayOnly,
		/// <summary>
		/// Doesn't assert the price rule forcing the lot to stay within the working price range.
		/// </summary>
		DontMove
	}

	/// <summary>
	/// Dom usage mode.
	/// </summary> 
	[ComVisible(true)]
	[Guid("6A2F2A46-41FC-4C82-80C6-470940A9EB71")]
	public enum SpreadDomUsageMode
	{
		/// <summary>
		/// Top Only.
		/// The order price is calculated based on the top of the DOM.
		/// </summary> 
		TopOnly = 0,
		/// <summary>
		/// Multi-Levels.
		/// The order price will be set to the worst possible price to fill  the order size.
		/// </summary> 
		MultiLevels,
		/// <summary>
		/// Full Size Worst Price.
		/// The order price is calculated based upon the size required to fill the spread.
		/// </summary> 
		FullSizeWorstPrice,
		/// <summary>
		/// Full Size Average Price.
		/// The order price is calculated based upon the size required to fill the spread.
		/// </summary> 
		FullSizeAveragePrice,
	}
}
