using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop.Spread
{
	/// <summary>
	/// Single entry of a spread leg collection.
	/// </summary>
	[ComVisible(true)]
	[Guid("1BC04CAD-15C1-4E5A-8EEF-94B912E76647")]
	public struct SpreadLeg
	{
		/// <summary>
		/// Display name
		/// </summary>
		[MarshalAs(UnmanagedType.BStr)]
		public string DisplayName;
		/// <summary>
		/// Symbol volume digits count
		/// </summary>
		public int VolumeDigitsCount;
		/// <summary>
		/// Symbol volume fractional digits count
		/// </summary>
		public int VolumeFractDigitsCount;
		/// <summary>
		/// Smallest volume for the leg; the constructor defaults it to 1.
		/// </summary>
		public decimal VolumeMinSize;
		public SpreadLegType Type;
		public HedgeType HedgeType;
		/// <summary>
		/// Double, unlike the decimal volume fields, so fractional leg ratios such as 0.5 can be
		/// expressed.
		/// </summary>
		public double Size;
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool Working;
		public SpreadLegOrderType WatchedOrderType;
		public int InitialOffset;
		/// <summary>
		/// Each Override flag below marks whether the value beside it is applied; all default to
		/// false.
		/// </summary>
		public uint PrimaryBifurcation;
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool PrimaryBifurcationOverride;
		public double VolumeMultiplier;
		public decimal WorkingThreshold;
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool IsShortSale;
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool IsShortable;
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool IgnoreObservedMarkets;
		/// <summary>
		/// The size the model will attempt to decrement by when reducing the size of  working  orders in this leg. If the symbol trades at a fixed decrement this parameter is typically specified in ticks. Otherwise it can be specified in a percentage of the  current order size.
		/// </summary>
		public DecimalValue MinSizeIncrement;
		/// <summary>
		/// Defaults to uint.MaxValue (4294967295), the largest value the field can hold.
		/// </summary>
		public uint SensitivityChannel;
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool SensitivityChannelOverride;
		public SpreadFarFromMarketMode FarFromMarketMode;
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool FarFromMarketModeOverride;
		public uint DeltaThreshold;
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool DeltaThresholdOverride;
		public uint CorrectionPeriod;
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool CorrectionPeriodOverride;
		public SpreadDomUsageMode DomUsageMode;
		public uint ProportionAdjustment;
		public uint PriceLadderMinSize;
		public uint PriceLadderMaxSize;
		public uint PassiveLevelsNumber;
		public uint PriceLevelDistance;
		/// <summary>
		/// Default is 1; no unit is stated in this contract.
		/// </summary>
		public double IncompleteTimeout;
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool ReplaceOrder;
		public SpreadLegReplaceOrderType ReplaceOrderType;
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool MonitorDOMThreshold;
		public SpreadLegThresholdConditionType ThresholdConditionType;
		public decimal ReplaceOrderDOMThreshold;
		public int ReplaceOrderSlipTicks;
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool OCOSTP;
		public uint OCOSTPTicks;
		[MarshalAs(UnmanagedType.VariantBool)]
		public bool OCOLMT;
		public uint OCOLMTTicks;
		/// <summary>
		/// Offset of the leg; defaults to 0.
		/// </summary>
		public int LegOffset;

		/// <summary>
		/// Constructs a new default <see cref="SpreadLeg"/> instance.
		/// </summary>
		public SpreadLeg(string displayName)
		{
			DisplayName = displayName;

			// Every field is set here because a struct constructor must assign all fields; a
			// default SpreadLeg built without this constructor has all of them zero, null or false
			// instead.
			Type = SpreadLegType.Price;
			Size = 1.0;
			Working = false;
			WatchedOrderType = SpreadLegOrderType.Limit;
			InitialOffset = 0;
			PrimaryBifurcation = 0;
			PrimaryBifurcationOverride = false;
			VolumeMultiplier = 1.0;
			WorkingThreshold = 0;
			IsShortSale = false;
			IsShortable = false;
			IgnoreObservedMarkets = false;
			// Defaults to a decrement of one whole unit rather than a percentage.
			MinSizeIncrement = new DecimalValue(1, ValueInterpretation.Absolute);
			SensitivityChannel = uint.MaxValue;
			SensitivityChannelOverride = false;
			FarFromMarketMode = SpreadFarFromMarketMode.NoOrders;
			FarFromMarketModeOverride = false;
			DeltaThreshold = 1;
			DeltaThresholdOverride = false;
			CorrectionPeriod = 1;
			CorrectionPeriodOverride = false;
			DomUsageMode = SpreadDomUsageMode.FullSizeAveragePrice;
			// 100 keeps the proportion unchanged if this is read as a percentage.
			ProportionAdjustment = 100;
			PriceLadderMinSize = 1;
			PriceLadderMaxSize = 1;
			PassiveLevelsNumber = 0;
			PriceLevelDistance = 1;
			IncompleteTimeout = 1;
			ReplaceOrder = false;
			ReplaceOrderType = SpreadLegReplaceOrderType.TrailingLimitSameSide;
			MonitorDOMThreshold = false;
			ThresholdConditionType = SpreadLegThresholdConditionType.DOMVolume;
			ReplaceOrderDOMThreshold = 1;
			ReplaceOrderSlipTicks = 1;
			OCOSTP = false;
			OCOSTPTicks = 1;
			OCOLMT = false;
			OCOLMTTicks = 1;
			LegOffset = 0;
			HedgeType = HedgeType.Undefined;

			// Volume formatting defaults: 5 digits, no fraction digits, minimum size 1, so volumes
			// are whole numbers.
			VolumeDigitsCount = 5;
			VolumeFractDigitsCount = 0;
			VolumeMinSize = 1;
		}
	}
}
