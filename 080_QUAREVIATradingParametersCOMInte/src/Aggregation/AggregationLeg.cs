using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop.Aggregation
{
	/// <summary>
	/// Single entry of a aggregation leg collection.
	/// </summary>
	[ComVisible(true)]
	[Guid("DF5DD9EE-90EE-4734-842C-0033918549C4")]
	public struct AggregationLeg
	{
		/// <summary>
		/// Display name.
		/// </summary>
		[MarshalAs(UnmanagedType.BStr)]
		public string DisplayName;
		/// <summary>
		/// New order size.
		/// </summary>
		public uint Size;
		/// <summary>
		/// Pricing preference - type of working order.
		/// </summary>
		public AggregationLegOrderType PreferredOrderType;
		/// <summary>
		/// Hedge type.
		/// </summary>
		public HedgeType HedgeType;
		/// <summary>
		/// Market taking/market making trading distribution
		/// </summary>
		public double MarketTakingTradingDistribution;
		/// <summary>
		/// Market taking/market making trading distribution
		/// </summary>
		public double MarketMakingTradingDistribution;
		/// <summary>
		/// Market taking offset (in ticks).
		/// </summary>
		public int MarketTakingLegOffset;
		/// <summary>
		/// Market making offset (in ticks).
		/// </summary>
		public int MarketMakingLegOffset;
		/// <summary>
		/// Working threshold. Prevents the leg from opening new orders when the remaining size <= WorkingThreshold value.
		/// </summary>
		public decimal WorkingThreshold;
		/// <summary>
		/// Specifies whether new orders in the leg should be marked "short".
		/// </summary>
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool IsShortSale;
		/// <summary>
		/// Specifies whether new orders in the leg should be marked "short" in the event a short locate wasn't found. This
		/// parameter only has an effect when IsShortSale is specified.
		/// </summary>
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool IsShortable;
		/// <summary>
		/// Working order timeout. (in seconds)
		/// </summary>
		public double Timeout;
		/// <summary>
		/// Number of shares to show initially in iceberg orders.
		/// Use the IcebergOrdUnitIsPercent flag to specify whether it is a integer number of shares or percentages.
		/// </summary>
		public decimal IcebergVisibleSize;
		/// <summary>
		/// Specifies whether IcebergVisibleSize is the integer number of shares or a percentage to show initially in iceberg orders.
		/// </summary>
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool IcebergOrdUnitIsPercent;

		/// <summary>
		/// Volume formatting fields, with the same meaning and defaults as in SpreadLeg.
		/// </summary>
		public int VolumeDigitsCount;
		public int VolumeFractDigitsCount;
		public decimal VolumeMinSize;

		/// <summary>
		/// Constructs a new default <see cref="AggregationLeg"/> instance.
		/// </summary>
		public AggregationLeg(string displayName)
		{
			// All fields are assigned; a default struct built without this constructor would have
			// Size 0 and Timeout 0 instead of 1 and 30.
			DisplayName = displayName;
			Size = 1;
			PreferredOrderType = AggregationLegOrderType.Limit;
			// Both distributions default to 100, so neither taking nor making is reduced by
			// default.
			MarketTakingTradingDistribution = 100;
			MarketMakingTradingDistribution = 100;
			MarketTakingLegOffset = 0;
			MarketMakingLegOffset = 0;
			WorkingThreshold = 0;
			IsShortSale = false;
			IsShortable = false;
			Timeout = 30;
			IcebergVisibleSize = 0;
			// With IcebergVisibleSize 0 and percent units, no iceberg size is set by default.
			IcebergOrdUnitIsPercent = true;
			HedgeType = HedgeType.Undefined;
			VolumeDigitsCount = 5;
			VolumeFractDigitsCount = 0;
			VolumeMinSize = 1;
		}
	}
}
