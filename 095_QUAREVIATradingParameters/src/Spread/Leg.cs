/*
 * Holds the editable settings of one spread leg: a size plus many order-handling options, each
 * kept in a private field behind a property. Setters round and clamp incoming values where a range
 * applies, using the constants below or limits from the base class VolumeFormat. They skip
 * unchanged values and otherwise store the value and call OnPropertyChanged with the property
 * name. Several setters cascade into others: a zero Size resets most strategy settings, the ladder
 * min/max sizes keep each other ordered and re-clamp PassiveLevelsNumber, and changing
 * ReplaceOrderType, ThresholdConditionType or MinSizeIncrementIsPercent re-normalizes the value
 * that depends on it. ShouldSerializeX/ResetX pairs report and restore defaults, and Clone copies
 * raw fields without running setters.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace QUAREVIA.Trading.Parameters.Spread
{
    /// <summary>
    /// Settings for one leg. DisplayName, VolumeFormat, VolumeFormatDefault and OnPropertyChanged
    /// are not declared here and come from the LegBase&lt;Leg&gt; base class. ICloneable is met by
    /// Clone, which builds a new Leg with the same field values.
    /// </summary>
    [DebuggerDisplay("DisplayName = {DisplayName}, Working = {Working}, Size = {Size}")]
    public class Leg : LegBase<Leg>, ICloneable
    {
        #region Constants

        #region Leg

        internal const LegType TYPE_DEFAULT = LegType.Price;
        internal const double SIZE_DEFAULT = 1.0;
        /// <summary>
        /// Has six fraction digits to match SIZE_FRACTION_PRECISION, so a Size rounded in the
        /// setter can land exactly on the maximum.
        /// </summary>
        public static readonly double SizeMax = 999999.999999;
		
		/// <summary>
		/// Size is rounded to this many decimals before it is clamped, e.g. 2.1234567 becomes
		/// 2.123457.
		/// </summary>
		internal const int SIZE_FRACTION_PRECISION = 6;

		#endregion Leg

		#region StrategySettings

		/// <summary>
		/// Null means no bifurcation is set. The nullable correctValue overload leaves null
		/// untouched and clamps only real values into 0..99.
		/// </summary>
		public static readonly uint? PrimaryBifurcationDefault = null;
        public static readonly uint PrimaryBifurcationMin = 0;
        public static readonly uint PrimaryBifurcationMax = 99;
		internal const bool WORKING_DEFAULT = false;
		internal const LegOrderType WATCHED_ORDER_TYPE_DEFAULT = LegOrderType.Limit;

		public static readonly int InitialOffsetDefault = 0;
		/// <summary>
		/// InitialOffset is clamped into -99..99, so -150 is stored as -99.
		/// </summary>
		internal const int INITIAL_OFFSET_MIN = -99;
		internal const int INITIAL_OFFSET_MAX = 99;

		internal const double VOLUME_MULTIPLIER_DEFAULT = 1.0;
		/// <summary>
		/// VolumeMultiplier is first rounded to VOLUME_MULTIPLIER_FRACTION_PRECISION (one) decimal
		/// and then clamped, so 0.04 rounds to 0.0 and is raised to 0.1, while 12.34 is stored as
		/// 12.3.
		/// </summary>
		internal const double VOLUME_MULTIPLIER_MIN = 0.1;
		internal const double VOLUME_MULTIPLIER_MAX = 99999.9;
		internal const int VOLUME_MULTIPLIER_FRACTION_PRECISION = 1;
		internal const bool IGNORE_OBSERVED_MARKETS_DEFAULT = false;

		internal static readonly decimal WORKING_THRESHOLD_DEFAULT = 0.0m;
		/// <summary>
		/// WorkingThreshold is rounded to VolumeFormat.FractDigitsCount digits by correctVolume and
		/// then held inside -1,000,000..1,000,000.
		/// </summary>
		public static readonly decimal WorkingThresholdMin = -1000000;
		public static readonly decimal WorkingThresholdMax = 1000000;

        internal const bool MIN_SIZE_INCREMENT_IS_PERCENT_DEFAULT = false;
        /// <summary>
        /// In percent mode MinSizeIncrement is a whole number from 1 to 9999, and switching into
        /// that mode starts it at 1. In volume mode its floor is VolumeFormat.MinSize instead.
        /// MinSizeIncrementMax caps both modes.
        /// </summary>
        internal static readonly decimal MIN_SIZE_INCREMENT_PERCENT_DEFAULT = 1.0m;
		internal static readonly decimal MIN_SIZE_INCREMENT_PERCENT_MIN = 1.0m;
		public static readonly decimal MinSizeIncrementMax = 9999;

		internal static readonly uint? SensitivityChannelDefault = null;
		public static readonly uint SensitivityChannelMin = 0;
		public static readonly uint SensitivityChannelMax = 99;
		/// <summary>
		/// The SensitivityChannel setter does not clamp this value, so uint.MaxValue can be stored
		/// even though it is far above SensitivityChannelMax (99).
		/// </summary>
		public static readonly uint SensitivityChannelInfinity = uint.MaxValue;

		internal static readonly FarFromMarketMode? FarFromMarketModeDefault = null;

		internal static readonly DomUsageMode DomUsageModeDefault = DomUsageMode.FullSizeAveragePrice;
		internal static readonly uint OrdersForDomUsageDefault = 1;

		internal static readonly uint? DeltaThresholdDefault = null;
		/// <summary>
		/// DeltaThreshold, when not null, is clamped into 1..9, so 0 becomes 1 and 12 becomes 9.
		/// </summary>
		public static readonly uint DeltaThresholdMin = 1;
		public static readonly uint DeltaThresholdMax = 9;

		internal static readonly uint? CorrectionPeriodDefault = null;
		public static readonly uint CorrectionPeriodMin = 1;
		/// <summary>
		/// CorrectionPeriod, when not null, is clamped into 1..3600.
		/// </summary>
		public static readonly uint CorrectionPeriodMax = 3600;

		public static readonly uint ProportionAdjustmentMin = 1;
        internal const uint PROPORTION_ADJUSTMENT_DEFAULT = 100;
		/// <summary>
		/// The maximum equals the default, so ProportionAdjustment starts at the top of its 1..100
		/// range and can only be lowered.
		/// </summary>
		public static readonly uint ProportionAdjustmentMax = PROPORTION_ADJUSTMENT_DEFAULT;

		public static readonly uint PriceLadderMinSizeDefault = 1;
		public static readonly uint PriceLadderMaxSizeDefault = 1;
		public static readonly uint PriceLadderSizeMin = 1;
		/// <summary>
		/// Both ladder sizes are clamped into 1..10. The Min setter raises Max when needed, and the
		/// Max setter lowers Min when needed, so Min &lt;= Max holds after each set.
		/// </summary>
		public static readonly uint PriceLadderSizeMax = 10;

		/// <summary>
		/// OrdersForDomUsage reuses the ladder bounds, so it is clamped into 1..10 as well.
		/// </summary>
		public static readonly uint OrdersForDomUsageMin = PriceLadderSizeMin;
		public static readonly uint OrdersForDomUsageMax = PriceLadderSizeMax;

		internal const uint PASSIVE_LEVELS_NUMBER_DEFAULT = 0;
		/// <summary>
		/// Works out to 10 - 1 = 9. The PassiveLevelsNumber setter itself bounds the value by the
		/// current PriceLadderMinSize - 1.
		/// </summary>
		public static readonly uint PassiveLevelsNumberMax = PriceLadderSizeMax - PriceLadderSizeMin;

		internal const uint PRICE_LEVEL_DISTANCE_DEFAULT = 1;
		public static readonly uint PriceLevelDistanceMax = 5;
		internal const uint PRICE_LEVEL_DISTANCE_MIN = 1;

		/// <summary>
		/// IncompleteTimeout is rounded to one decimal and clamped into 0.0..3600.0, so 2.46 is
		/// stored as 2.5.
		/// </summary>
		internal const double INCOMPLETE_TIMEOUT_DEFAULT = 0.0;
		internal const double INCOMPLETE_TIMEOUT_MIN = 0.0;
		internal const double INCOMPLETE_TIMEOUT_MAX = 3600.0;
		public static readonly int IncompleteTimeoutFractionPrecision = 1;

		internal const bool REPLACE_ORDER_DEFAULT = false;
		internal const LegReplaceOrderType REPLACE_ORDER_TYPE_DEFAULT = LegReplaceOrderType.TrailingLimitSameSide;
		internal const bool MONITOR_THRESHOLD_DEFAULT = false;
		internal const LegThresholdConditionType THRESHOLD_CONDITION_TYPE_DEFAULT = LegThresholdConditionType.DOMVolume;
		/// <summary>
		/// Used by adjustReplaceOrderDOMThreshold while ThresholdConditionType is DOMVolume. That
		/// branch allows thresholds from VolumeFormat.MinSize up to this volume.
		/// </summary>
		internal static readonly decimal REPLACE_ORDER_DOM_THRESHOLD_VOL_MAX = 1000000m;
		/// <summary>
		/// The decimal(lo, mid, hi, isNegative, scale) constructor with scale 1 makes these 0.1 and
		/// 999.9. They bound the threshold under every ThresholdConditionType except DOMVolume.
		/// </summary>
		internal static readonly decimal REPLACE_ORDER_DOM_THRESHOLD_RATIO_MIN = new decimal(1, 0, 0, false, 1);
		internal static readonly decimal REPLACE_ORDER_DOM_THRESHOLD_RATIO_MAX = new decimal(9999, 0, 0, false, 1);
		internal const int REPLACE_ORDER_DOM_THRESHOLD_FRACTION_PRECISION = 1;
		internal const int REPLACE_ORDER_SLIP_TICKS_DEFAULT = 1;
		internal const int REPLACE_ORDER_SLIP_TICKS_MIN = 1;
		/// <summary>
		/// This is the lower bound only while ReplaceOrderType is Payups. Negative slip is then
		/// allowed, but the setter turns 0 into 1.
		/// </summary>
		internal const int REPLACE_ORDER_SLIP_TICKS_MIN_PAYUPS = -9999;
		internal const int REPLACE_ORDER_SLIP_TICKS_MAX = 9999;
		internal const uint OCOSTP_TICKS_DEFAULT = 1;
		/// <summary>
		/// OCOSTPTicks and OCOLMTTicks are capped at 99. Because they are uint, their lowest
		/// possible value is 0.
		/// </summary>
		internal const uint OCOSTP_TICKS_MAX = 99;
		internal const bool OCOLMT_DEFAULT = false;
		internal const uint OCOLMT_TICKS_DEFAULT = 1;
		internal const uint OCOLMT_TICKS_MAX = 99;
		internal const bool OCOSTP_DEFAULT = false;

		internal const int LEG_OFFSET_DEFAULT = 0;
		internal const int LEG_OFFSET_MAX = 99;
		internal const int LEG_OFFSET_MIN = -99;

		internal const HedgeType HedgeTypeDefault = QUAREVIA.Trading.Parameters.HedgeType.Undefined;

		internal const bool IsShortSaleDefault = false;
		internal const bool IsShortableDefault = false;
		#endregion StrategySettings
		#endregion Constants

		#region Fields

		/// <summary>
		/// Fields without an initializer start at the CLR default (false, 0, or enum value 0), not
		/// at the matching *_DEFAULT constant. The constructor seeds _minSizeIncrement and
		/// _replaceOrderDomThreshold because their defaults depend on the volume format.
		/// </summary>
		private LegType _type;
		private bool _working;
		private LegOrderType _watchedOrderType;
		private decimal _workingThreshold;
		private int _legOffset;
		private HedgeType _hedgeType;
		public bool _isShortSale;
		public bool _isShortable;
		private decimal _minSizeIncrement;
		private bool _minSizeIncrementIsPercent;
		private uint _passiveLevelsNumber;
		private double _incompleteTimeout;
		private bool _replaceOrder;
		private LegReplaceOrderType _replaceOrderType;
		private bool _ocostp;
		private bool _ocolmt;
		private decimal _replaceOrderDomThreshold;
		private bool _ignoreObservedMarkets;
		private bool _monitorDOMThreshold;
		private LegThresholdConditionType _thresholdConditionType;
		/// <summary>
		/// Fields with an initializer start at their named defaults. The setters are not run here,
		/// so no notifications fire during construction.
		/// </summary>
		private double _size = SIZE_DEFAULT;
		private int _initialOffset = InitialOffsetDefault;
		private uint? _primaryBifurcation = PrimaryBifurcationDefault;
		private DomUsageMode _domUsageMode = DomUsageModeDefault;
		private uint _ordersForDomUsage = OrdersForDomUsageDefault;
		private double _volumeMultiplier = VOLUME_MULTIPLIER_DEFAULT;
		private uint? _sensitivityChannel = SensitivityChannelDefault;
		private FarFromMarketMode? _farFromMarketMode = FarFromMarketModeDefault;
		private uint? _deltaThreshold = DeltaThresholdDefault;
		private uint? _correctionPeriod = CorrectionPeriodDefault;
		private uint _proportionAdjustment = PROPORTION_ADJUSTMENT_DEFAULT;
		private uint _priceLadderMinSize = PriceLadderMinSizeDefault;
		private uint _priceLadderMaxSize = PriceLadderMaxSizeDefault;
		private uint _priceLevelDistance = PRICE_LEVEL_DISTANCE_DEFAULT;
		private int _replaceOrderSlipTicks = REPLACE_ORDER_SLIP_TICKS_DEFAULT;
		private uint _ocostpTicks = OCOSTP_TICKS_DEFAULT;
		private uint _ocolmtTicks = OCOLMT_TICKS_DEFAULT;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Uses the base class VolumeFormatDefault, so the MinSize-based defaults come from that
		/// format.
		/// </summary>
		public Leg(string displayName) : this(displayName, VolumeFormatDefault) { }

        public Leg(string displayName, VolumeFormatInfo volumeFormat) : base(displayName, volumeFormat)
        {
            // Both fields are written directly, skipping their setters, so they start exactly at
            // volumeFormat.MinSize. This is also the value their ShouldSerialize methods treat as
            // the default.
            _minSizeIncrement = volumeFormat.MinSize;
            _replaceOrderDomThreshold = volumeFormat.MinSize;
        }

		#endregion

		#region Public properties
		#region Leg

		public LegType Type
		{
			[DebuggerStepThrough]
			get
			{
				return _type;
			}
			[DebuggerStepThrough]
			set
			{
				if (_type == value)
				{
					return;
				}

				_type = value;

				OnPropertyChanged("Type");
			}
		}

		public double Size
		{
			[DebuggerStepThrough]
			get
			{
				return _size;
			}
			set
			{
				// Rounding happens before the clamp, so a value just above SizeMax rounds first
				// and is then capped at 999999.999999. A negative value is raised to 0.
				value = Math.Round(value, SIZE_FRACTION_PRECISION);
				correctValue(ref value, 0, SizeMax);
				// The early return means the reset below runs only when Size changes to zero from
				// some other value, not on a repeated zero.
				if (_size == value) return;
				// Each reset goes through its property setter, so clamps, cascades and
				// notifications all run. Type, InitialOffset, SensitivityChannel,
				// FarFromMarketMode, LegOffset, HedgeType, IsShortSale and IsShortable are left
				// unchanged.
				if (value == 0)
				{
					// The resets run before _size is assigned, so any handler reacting to them
					// still reads the old Size.
					Working = false;
					WatchedOrderType = WATCHED_ORDER_TYPE_DEFAULT;
                    PrimaryBifurcation = PrimaryBifurcationDefault;
                    DomUsageMode = DomUsageModeDefault;
					OrdersForDomUsage = OrdersForDomUsageDefault;
					VolumeMultiplier = VOLUME_MULTIPLIER_DEFAULT;
					IgnoreObservedMarkets = IGNORE_OBSERVED_MARKETS_DEFAULT;
					WorkingThreshold = WORKING_THRESHOLD_DEFAULT;
					// The flag is reset before MinSizeIncrement so that the increment is clamped
					// under volume-mode rules, with VolumeFormat.MinSize as its floor.
					MinSizeIncrementIsPercent = MIN_SIZE_INCREMENT_IS_PERCENT_DEFAULT;
					MinSizeIncrement = VolumeFormat.MinSize;
					DeltaThreshold = DeltaThresholdDefault;
					CorrectionPeriod = CorrectionPeriodDefault;
					ProportionAdjustment = PROPORTION_ADJUSTMENT_DEFAULT;
					// Both ladder sizes become 1. When Min is set to 1 its setter re-clamps
					// PassiveLevelsNumber to 0 before the explicit reset on the next lines.
					PriceLadderMinSize = PriceLadderSizeMin;
					PriceLadderMaxSize = PriceLadderSizeMin;
					PassiveLevelsNumber = PASSIVE_LEVELS_NUMBER_DEFAULT;
					PriceLevelDistance = PRICE_LEVEL_DISTANCE_DEFAULT;
					IncompleteTimeout = INCOMPLETE_TIMEOUT_DEFAULT;
					// ReplaceOrder is switched off before ReplaceOrderType is reset. Turning it
					// off is never refused, unlike turning it on.
					ReplaceOrder = REPLACE_ORDER_DEFAULT;
					ReplaceOrderType = REPLACE_ORDER_TYPE_DEFAULT;
                    MonitorDOMThreshold = MONITOR_THRESHOLD_DEFAULT;
					// ThresholdConditionType is reset first so that the ReplaceOrderDOMThreshold
					// assignment below is clamped by DOMVolume rules. ReplaceOrderType is likewise
					// reset before ReplaceOrderSlipTicks so the slip uses the non-Payups range.
					ThresholdConditionType = THRESHOLD_CONDITION_TYPE_DEFAULT;
					ReplaceOrderDOMThreshold = VolumeFormat.MinSize;
					ReplaceOrderSlipTicks = REPLACE_ORDER_SLIP_TICKS_DEFAULT;
					OCOSTP = OCOSTP_DEFAULT;
					OCOSTPTicks = OCOSTP_TICKS_DEFAULT;
					OCOLMT = OCOLMT_DEFAULT;
					OCOLMTTicks = OCOLMT_TICKS_DEFAULT;
				}
				_size = value;

				OnPropertyChanged("Size");
			}
		}

		/// <summary>Rounding leg size according to <paramref name="roundingMode"/> and return the analogue of <see cref="Size"/>property as unsigned integer</summary>
		/// <param name="roundingMode">Defines the direction of leg size rounding</param>
		/// <returns>Rounded leg size according to <paramref name="roundingMode"/> as unsigned integer</returns>
		public uint GetSizeRounded(RoundingMode roundingMode)
		{
			// Size is within 0..999999.999999, so each cast fits in uint. Math.Round(double)
			// rounds halves to even: for Size 2.5, Up gives 3, Math gives 2 and Down gives 2,
			// while 3.5 gives 4 under Math.
			switch (roundingMode)
			{
				case RoundingMode.Up: { return (uint)Math.Ceiling(Size); }
				case RoundingMode.Math: { return (uint)Math.Round(Size); }
				case RoundingMode.Down: { return (uint)Math.Floor(Size); }
				default: { throw new NotSupportedException(String.Format("Leg size rounding not supported for {0}.", roundingMode)); }
			}
		}
		#endregion Leg
		#region StrategySettings
		/// <summary>
		/// Only a working leg can report MultiLevelsDomUsage, and a zero Size forces this flag back
		/// to false.
		/// </summary>
		public bool Working
		{
			[DebuggerStepThrough]
			get
			{
				return _working;
			}
			[DebuggerStepThrough]
			set
			{
				if (_working == value)
				{
					return;
				}

				_working = value;

				OnPropertyChanged("Working");
			}
		}

		public LegOrderType WatchedOrderType
		{
			[DebuggerStepThrough]
			get
			{
				return _watchedOrderType;
			}
			set
			{
				if (_watchedOrderType == value)
				{
					return;
				}

				// ReplaceOrder is cleared before the new type is stored. The ReplaceOrder setter
				// refuses to become true while the type is Market, but it accepts false at any
				// time.
				if ((value == LegOrderType.Market) && ReplaceOrder)
				{
					ReplaceOrder = false;
				}

				_watchedOrderType = value;

				OnPropertyChanged("WatchedOrderType");
			}
		}

		public int InitialOffset
		{
			[DebuggerStepThrough]
			get
			{
				return _initialOffset;
			}
			set
			{
				correctValue(ref value, INITIAL_OFFSET_MIN, INITIAL_OFFSET_MAX);
				if (_initialOffset == value)
				{
					return;
				}
				
				_initialOffset = value;

				OnPropertyChanged("InitialOffset");
			}
		}

        public uint? PrimaryBifurcation
        {
            [DebuggerStepThrough]
            get
            {
                return _primaryBifurcation;
            }
            set
            {
                // uint? selects the nullable correctValue overload, so null stays null and 150 is
                // stored as 99.
                correctValue(ref value, PrimaryBifurcationMin, PrimaryBifurcationMax);
                if (_primaryBifurcation == value)
                {
                    return;
                }

                _primaryBifurcation = value;

                OnPropertyChanged("PrimaryBifurcation");
            }
        }

		public double VolumeMultiplier
		{
			[DebuggerStepThrough]
			get
			{
				return _volumeMultiplier;
			}
			set
			{
				value = Math.Round(value, VOLUME_MULTIPLIER_FRACTION_PRECISION);
				correctValue(ref value, VOLUME_MULTIPLIER_MIN, VOLUME_MULTIPLIER_MAX);
				if (_volumeMultiplier == value)
				{
					return;
				}

				_volumeMultiplier = value;

				OnPropertyChanged("VolumeMultiplier");
			}
		}
		/// <summary>
		/// ShouldSerializeX/ResetX follow the System.ComponentModel naming convention. The first
		/// says whether the value differs from its default, and the second assigns the default
		/// through the setter so that clamps and notifications apply.
		/// </summary>
		public bool ShouldSerializeVolumeMultiplier()
		{
			return VolumeMultiplier != VOLUME_MULTIPLIER_DEFAULT;
		}
		public void ResetVolumeMultiplier()
		{
			VolumeMultiplier = VOLUME_MULTIPLIER_DEFAULT;
		}

		public bool IgnoreObservedMarkets
		{
			[DebuggerStepThrough]
			get
			{
				return _ignoreObservedMarkets;
			}
			set
			{
				if (_ignoreObservedMarkets == value)
				{
					return;
				}

				_ignoreObservedMarkets = value;

				OnPropertyChanged("IgnoreObservedMarkets");
			}
		}
		public bool ShouldSerializeIgnoreObservedMarkets()
		{
			// The default is false, so the flag itself says whether it differs from the default.
			return IgnoreObservedMarkets;
		}
		public void ResetIgnoreObservedMarkets()
		{
			IgnoreObservedMarkets = IGNORE_OBSERVED_MARKETS_DEFAULT;
		}

		public decimal WorkingThreshold
		{
			[DebuggerStepThrough]
			get
			{
				return _workingThreshold;
			}
			set
			{
				// With VolumeFormat.FractDigitsCount = 2, an input of 1.005 rounds away from zero
				// to 1.01 before the range check.
				correctVolume(ref value, WorkingThresholdMin, WorkingThresholdMax);
				if (_workingThreshold == value)
				{
					return;
				}

				_workingThreshold = value;

				OnPropertyChanged("WorkingThreshold");
			}
		}
		public bool ShouldSerializeWorkingThreshold()
		{
			return WorkingThreshold != WORKING_THRESHOLD_DEFAULT;
		}
		public void ResetWorkingThreshold()
		{
			WorkingThreshold = WORKING_THRESHOLD_DEFAULT;
		}

		public decimal MinSizeIncrement
		{
			[DebuggerStepThrough]
			get
			{
				return _minSizeIncrement;
			}
			set
			{
				// The branch depends on the current mode, so MinSizeIncrementIsPercent must be set
				// before the increment. That setter re-assigns the increment for this reason.
				if (MinSizeIncrementIsPercent)
				{
					// Percent values are clamped before rounding, and decimal Math.Round rounds
					// halves to even. So 0.4 becomes 1, 12.5 becomes 12, and 13.5 becomes 14.
					correctValue(ref value, MIN_SIZE_INCREMENT_PERCENT_MIN, MinSizeIncrementMax);
					value = Math.Round(value);
				}
				else
				{
					// In volume mode the floor is the instrument's MinSize, so any value below it
					// is raised to MinSize after rounding to the format's digits.
					correctVolume(ref value, VolumeFormat.MinSize, MinSizeIncrementMax);
				}

				if (_minSizeIncrement == value)
				{
					return;
				}

				_minSizeIncrement = value;

				OnPropertyChanged("MinSizeIncrement");
			}
		}
		public bool ShouldSerializeMinSizeIncrement()
		{
			return MinSizeIncrement != VolumeFormat.MinSize;
		}
		public void ResetMinSizeIncrement()
		{
			MinSizeIncrement = VolumeFormat.MinSize;
		}

		public bool MinSizeIncrementIsPercent
		{
			[DebuggerStepThrough]
			get
			{
				return _minSizeIncrementIsPercent;
			}
			set
			{
				if (_minSizeIncrementIsPercent == value)
				{
					return;
				}

				// The flag is stored first so that the MinSizeIncrement assignment below takes the
				// branch for the new mode. Switching to percent sets the increment to 1, and
				// switching back sets it to VolumeFormat.MinSize.
				_minSizeIncrementIsPercent = value;

				OnPropertyChanged("MinSizeIncrementIsPercent");

				MinSizeIncrement = (_minSizeIncrementIsPercent)
					? MIN_SIZE_INCREMENT_PERCENT_DEFAULT
					: VolumeFormat.MinSize;
			}
		}
		public bool ShouldSerializeMinSizeIncrementIsPercent()
		{
			return MinSizeIncrementIsPercent != MIN_SIZE_INCREMENT_IS_PERCENT_DEFAULT;
		}
		public void ResetMinSizeIncrementIsPercent()
		{
			MinSizeIncrementIsPercent = MIN_SIZE_INCREMENT_IS_PERCENT_DEFAULT;
		}

		public uint? SensitivityChannel
		{
			[DebuggerStepThrough]
			get
			{
				return _sensitivityChannel;
			}
			set
			{
				// Only uint.MaxValue skips the clamp. Any other non-null value is held within
				// 0..99, and null passes through unchanged.
				if (value != SensitivityChannelInfinity)
				{
					correctValue(ref value, SensitivityChannelMin, SensitivityChannelMax);
				}
				if (_sensitivityChannel == value)
				{ return; }
				_sensitivityChannel = value;
				OnPropertyChanged("SensitivityChannel");
			}
		}
		public bool ShouldSerializeSensitivityChannel()
		{
			// The default is null, so any assigned channel, including 0, counts as non-default.
			return SensitivityChannel != SensitivityChannelDefault;
		}
		public void ResetSensitivityChannel()
		{
			SensitivityChannel = SensitivityChannelDefault;
		}

		public FarFromMarketMode? FarFromMarketMode
		{
			[DebuggerStepThrough]
			get
			{
				return _farFromMarketMode;
			}
			set
			{
				if (_farFromMarketMode == value)
				{
					return;
				}

				_farFromMarketMode = value;

				OnPropertyChanged("FarFromMarketMode");
			}
		}
		public bool ShouldSerializeFarFromMarketMode()
		{
			return FarFromMarketMode != FarFromMarketModeDefault;
		}
		public void ResetFarFromMarketMode()
		{
			FarFromMarketMode = FarFromMarketModeDefault;
		}


		public DomUsageMode DomUsageMode
		{
			[DebuggerStepThrough]
			get
			{
				return _domUsageMode;
			}
			set
			{
				if (_domUsageMode == value)
				{
					return;
				}

				_domUsageMode = value;

				OnPropertyChanged("DomUsageMode");
			}
		}

		public uint OrdersForDomUsage
		{
			[DebuggerStepThrough]
			get
			{
				return _ordersForDomUsage;
			}
			set
			{
				// The value is clamped into 1..10, so 0 is stored as 1.
				correctValue(ref value, OrdersForDomUsageMin, OrdersForDomUsageMax);
				if (_ordersForDomUsage == value)
				{
					return;
				}

				_ordersForDomUsage = value;

				OnPropertyChanged("OrdersForDomUsage");
			}
		}

		public uint? DeltaThreshold
		{
			[DebuggerStepThrough]
			get
			{
				return _deltaThreshold;
			}
			set
			{
				// Null is left as null. Otherwise 0 becomes 1 and 12 becomes 9.
				correctValue(ref value, DeltaThresholdMin, DeltaThresholdMax);
				if (_deltaThreshold == value)
				{
					return;
				}

				_deltaThreshold = value;

				OnPropertyChanged("DeltaThreshold");
			}
		}
		public bool ShouldSerializeDeltaThreshold()
		{
			return DeltaThreshold != DeltaThresholdDefault;
		}
		public void ResetDeltaThreshold()
		{
			DeltaThreshold = DeltaThresholdDefault;
		}


		public uint? CorrectionPeriod
		{
			[DebuggerStepThrough]
			get
			{
				return _correctionPeriod;
			}
			set
			{
				// Null means no correction period. Non-null values are held within 1..3600.
				correctValue(ref value, CorrectionPeriodMin, CorrectionPeriodMax);
				if (_correctionPeriod == value)
				{
					return;
				}

				_correctionPeriod = value;

				OnPropertyChanged("CorrectionPeriod");
			}
		}
		public bool ShouldSerializeCorrectionPeriod()
		{
			return CorrectionPeriod != CorrectionPeriodDefault;
		}
		public void ResetCorrectionPeriod()
		{
			CorrectionPeriod = CorrectionPeriodDefault;
		}


		public uint ProportionAdjustment
		{
			[DebuggerStepThrough]
			get
			{
				return _proportionAdjustment;
			}
			set
			{
				// The value is clamped into 1..100, so 0 becomes 1 and 150 becomes 100.
				correctValue(ref value, ProportionAdjustmentMin, ProportionAdjustmentMax);
				if (_proportionAdjustment == value)
				{
					return;
				}

				_proportionAdjustment = value;

				OnPropertyChanged("ProportionAdjustment");
			}
		}
		public bool ShouldSerializeProportionAdjustment()
		{
			return ProportionAdjustment != PROPORTION_ADJUSTMENT_DEFAULT;
		}
		public void ResetProportionAdjustment()
		{
			ProportionAdjustment = PROPORTION_ADJUSTMENT_DEFAULT;
		}

		public uint PriceLadderMinSize
		{
			[DebuggerStepThrough]
			get
			{
				return _priceLadderMinSize;
			}
			set
			{
				correctValue(ref value, PriceLadderSizeMin, PriceLadderSizeMax);
				if (_priceLadderMinSize == value)
				{
					return;
				}
				_priceLadderMinSize = value;

				OnPropertyChanged("PriceLadderMinSize");

				// When Min is raised above Max, Max is raised to match. For example, Min 5 with
				// Max 3 makes Max 5, and Max's own cascade then finds Min <= Max.
				if (PriceLadderMinSize > PriceLadderMaxSize)
				{
					PriceLadderMaxSize = PriceLadderMinSize;
				}

				// Assigning the property to itself re-runs its setter against the new Min. For
				// example, PassiveLevelsNumber 4 becomes 1 when Min drops to 2.
				PassiveLevelsNumber = PassiveLevelsNumber;
			}
		}
		public bool ShouldSerializePriceLadderMinSize()
		{
			return PriceLadderMinSize != PriceLadderMinSizeDefault;
		}
		public void ResetPriceLadderMinSize()
		{
			PriceLadderMinSize = PriceLadderMinSizeDefault;
		}

		public uint PriceLadderMaxSize
		{
			[DebuggerStepThrough]
			get
			{
				return _priceLadderMaxSize;
			}
			set
			{
				correctValue(ref value, PriceLadderSizeMin, PriceLadderSizeMax);
				if (_priceLadderMaxSize == value)
				{
					return;
				}

				_priceLadderMaxSize = value;

				// Lowering Max below Min pulls Min down to the same value, which in turn re-clamps
				// PassiveLevelsNumber. Here OnPropertyChanged for Max fires only after these
				// cascades.
				if (PriceLadderMaxSize < PriceLadderMinSize)
				{
					PriceLadderMinSize = PriceLadderMaxSize;
				}

				PassiveLevelsNumber = PassiveLevelsNumber;

				OnPropertyChanged("PriceLadderMaxSize");
			}
		}
		public bool ShouldSerializePriceLadderMaxSize()
		{
			return PriceLadderMaxSize != PriceLadderMaxSizeDefault;
		}
		public void ResetPriceLadderMaxSize()
		{
			PriceLadderMaxSize = PriceLadderMaxSizeDefault;
		}


		public uint PassiveLevelsNumber
		{
			[DebuggerStepThrough]
			get
			{
				return _passiveLevelsNumber;
			}
			set
			{
				// The bound is one below the current PriceLadderMinSize. Because that size is at
				// least 1, the unsigned subtraction gives 0 or more. With Min 3, an input of 7 is
				// stored as 2.
				if (value > PriceLadderMinSize - 1)
				{
					value = PriceLadderMinSize - 1;
				}
				if (_passiveLevelsNumber == value)
				{
					return;
				}

				_passiveLevelsNumber = value;

				OnPropertyChanged("PassiveLevelsNumber");
			}
		}
		public bool ShouldSerializePassiveLevelsNumber()
		{
			return PassiveLevelsNumber != PASSIVE_LEVELS_NUMBER_DEFAULT;
		}
		public void ResetPassiveLevelsNumber()
		{
			PassiveLevelsNumber = PASSIVE_LEVELS_NUMBER_DEFAULT;
		}

		public uint PriceLevelDistance
		{
			[DebuggerStepThrough]
			get
			{
				return _priceLevelDistance;
			}
			set
			{
				// The value is clamped into 1..5.
				correctValue(ref value, PRICE_LEVEL_DISTANCE_MIN, PriceLevelDistanceMax);
				if (_priceLevelDistance == value)
				{
					return;
				}
				_priceLevelDistance = value;

				OnPropertyChanged("PriceLevelDistance");
			}
		}
		public bool ShouldSerializePriceLevelDistance()
		{
			return PriceLevelDistance != PRICE_LEVEL_DISTANCE_DEFAULT;
		}
		public void ResetPriceLevelDistance()
		{
			PriceLevelDistance = PRICE_LEVEL_DISTANCE_DEFAULT;
		}

		public double IncompleteTimeout
		{
			[DebuggerStepThrough]
			get
			{
				return _incompleteTimeout;
			}
			set
			{
				// The value is rounded to one decimal before the clamp. A negative input ends at
				// 0.0 and 5000 ends at 3600.0.
				value = Math.Round(value, IncompleteTimeoutFractionPrecision);
				correctValue(ref value, INCOMPLETE_TIMEOUT_MIN, INCOMPLETE_TIMEOUT_MAX);
				if (_incompleteTimeout == value)
				{
					return;
				}

				_incompleteTimeout = value;

				OnPropertyChanged("IncompleteTimeout");
			}
		}
		public bool ShouldSerializeIncompleteTimeout()
		{
			return IncompleteTimeout != INCOMPLETE_TIMEOUT_DEFAULT;
		}
		public void ResetIncompleteTimeout()
		{
			IncompleteTimeout = INCOMPLETE_TIMEOUT_DEFAULT;
		}

		public bool ReplaceOrder
		{
			[DebuggerStepThrough]
			get
			{
				return _replaceOrder;
			}
			set
			{
				// A switch to false always passes the check below, which is why WatchedOrderType
				// and the zero-Size reset can clear ReplaceOrder without conditions.
				if (_replaceOrder == value)
				{
					return;
				}

				//We have to disable the ability to set ReplaceOrder = true if WatchedOrderType == Market, since a Market order will be replaced only after its execution, which is pointless.
				if (value && WatchedOrderType == LegOrderType.Market)
				{
					return;
				}

				_replaceOrder = value;

				OnPropertyChanged("ReplaceOrder");
			}
		}
		public bool ShouldSerializeReplaceOrder()
		{
			return ReplaceOrder != REPLACE_ORDER_DEFAULT;
		}
		public void ResetReplaceOrder()
		{
			ReplaceOrder = REPLACE_ORDER_DEFAULT;
		}

		public LegReplaceOrderType ReplaceOrderType
		{
			[DebuggerStepThrough]
			get
			{
				return _replaceOrderType;
			}
			set
			{
				if (_replaceOrderType == value)
				{
					return;
				}
				// Payups allows slip ticks from -9999 to 9999 excluding 0, while the other types
				// allow 1..9999. So moving into or out of Payups resets the slip to 1 instead of
				// carrying over a value from the old range.
				bool wasPayups = (_replaceOrderType == LegReplaceOrderType.Payups);
				bool isPayups = (value == LegReplaceOrderType.Payups);

				// The new type is stored before the slip is assigned so that the slip setter's
				// IsPayup check sees it. When Payups is not involved, the slip is re-assigned to
				// itself and is unchanged, because it is already within range.
				_replaceOrderType = value;
				ReplaceOrderSlipTicks = (wasPayups || isPayups)
					? REPLACE_ORDER_SLIP_TICKS_DEFAULT
					: ReplaceOrderSlipTicks;

				OnPropertyChanged("ReplaceOrderType");
			}
		}
		public bool ShouldSerializeReplaceOrderType()
		{
			return ReplaceOrderType != REPLACE_ORDER_TYPE_DEFAULT;
		}
		public void ResetReplaceOrderType()
		{
			ReplaceOrderType = REPLACE_ORDER_TYPE_DEFAULT;
		}

		public bool MonitorDOMThreshold
		{
			[DebuggerStepThrough]
			get
			{
				return _monitorDOMThreshold;
			}
			set
			{
				if (_monitorDOMThreshold == value)
				{
					return;
				}

				_monitorDOMThreshold = value;

				OnPropertyChanged("MonitorDOMThreshold");
			}
		}
		public bool ShouldSerializeMonitorDOMThreshold()
		{
			return MonitorDOMThreshold != MONITOR_THRESHOLD_DEFAULT;
		}
		public void ResetMonitorDOMThreshold()
		{
			MonitorDOMThreshold = MONITOR_THRESHOLD_DEFAULT;
		}

		public LegThresholdConditionType ThresholdConditionType
		{
			[DebuggerStepThrough]
			get
			{
				return _thresholdConditionType;
			}
			set
			{
				if (_thresholdConditionType == value)
				{
					return;
				}

				// For example, a DOMVolume threshold of 5000 becomes 999.9 after switching to
				// DOMVolumeRelative, because the ratio branch caps it.
				_thresholdConditionType = value;

				ReplaceOrderDOMThreshold = ReplaceOrderDOMThreshold; // Correct stored value for type of threshold based on new ThresholdConditionType

				OnPropertyChanged("ThresholdConditionType");
			}
		}
		public bool ShouldSerializeThresholdConditionType()
		{
			return ThresholdConditionType != THRESHOLD_CONDITION_TYPE_DEFAULT;
		}
		public void ResetThresholdConditionType()
		{
			ThresholdConditionType = THRESHOLD_CONDITION_TYPE_DEFAULT;
		}

		public decimal ReplaceOrderDOMThreshold
		{
			[DebuggerStepThrough]
			get
			{
				return _replaceOrderDomThreshold;
			}
			set
			{
				// The limits depend on ThresholdConditionType, so setting the condition type first
				// and the threshold second gives the intended clamp.
				adjustReplaceOrderDOMThreshold(ref value);
				if (_replaceOrderDomThreshold == value)
				{
					return;
				}

				_replaceOrderDomThreshold = value;

				OnPropertyChanged("ReplaceOrderDOMThreshold");
			}
		}
		public bool ShouldSerializeReplaceOrderDOMThreshold()
		{
			// The baseline is the volume format's MinSize, the same value the constructor seeds,
			// rather than a constant.
			return ReplaceOrderDOMThreshold != VolumeFormat.MinSize;
		}
		public void ResetReplaceOrderDOMThreshold()
		{
			ReplaceOrderDOMThreshold = VolumeFormat.MinSize;
		}

		public int ReplaceOrderSlipTicks
		{
			[DebuggerStepThrough]
			get
			{
				return _replaceOrderSlipTicks;
			}
			set
			{
				// For example, outside Payups -5 becomes 1, and under Payups -5 is kept. Under
				// either type, 10000 becomes 9999.
				int valueMin = IsPayup ? REPLACE_ORDER_SLIP_TICKS_MIN_PAYUPS : REPLACE_ORDER_SLIP_TICKS_MIN;
				correctValue(ref value, valueMin, REPLACE_ORDER_SLIP_TICKS_MAX);
				// Under Payups the clamp alone would allow 0, so 0 is replaced with 1 and the
				// stored slip is never zero.
				value = IsPayup && value == 0 ? REPLACE_ORDER_SLIP_TICKS_MIN : value; //0 is excluded
				if (_replaceOrderSlipTicks == value)
				{
					return;
				}

				_replaceOrderSlipTicks = value;

				OnPropertyChanged("ReplaceOrderSlipTicks");
			}
		}
		public bool ShouldSerializeReplaceOrderSlipTicks()
		{
			return ReplaceOrderSlipTicks != REPLACE_ORDER_SLIP_TICKS_DEFAULT;
		}
		public void ResetReplaceOrderSlipTicks()
		{
			ReplaceOrderSlipTicks = REPLACE_ORDER_SLIP_TICKS_DEFAULT;
		}

		public bool OCOSTP
		{
			[DebuggerStepThrough]
			get
			{
				return _ocostp;
			}
			[DebuggerStepThrough]
			set
			{
				if (_ocostp == value)
				{
					return;
				}

				_ocostp = value;

				OnPropertyChanged("OCOSTP");
			}
		}
		public uint OCOSTPTicks
		{
			[DebuggerStepThrough]
			get
			{
				return _ocostpTicks;
			}
			set
			{
				// Only an upper cap applies, so 0 can be stored and 150 becomes 99.
				if (value > OCOSTP_TICKS_MAX)
				{
					value = OCOSTP_TICKS_MAX;
				}
				if (_ocostpTicks == value)
				{
					return;
				}

				_ocostpTicks = value;

				OnPropertyChanged("OCOSTPTicks");
			}
		}
		public bool OCOLMT
		{
			[DebuggerStepThrough]
			get
			{
				return _ocolmt;
			}
			[DebuggerStepThrough]
			set
			{
				if (_ocolmt == value)
				{
					return;
				}

				_ocolmt = value;

				OnPropertyChanged("OCOLMT");
			}
		}
		public uint OCOLMTTicks
		{
			[DebuggerStepThrough]
			get
			{
				return _ocolmtTicks;
			}
			set
			{
				// Same cap as OCOSTPTicks: values above 99 are lowered to 99, and 0 can be stored.
				if (value > OCOLMT_TICKS_MAX)
				{
					value = OCOLMT_TICKS_MAX;
				}
				if (_ocolmtTicks == value)
				{
					return;
				}

				_ocolmtTicks = value;

				OnPropertyChanged("OCOLMTTicks");
			}
		}

		public int LegOffset
		{
			[DebuggerStepThrough]
			get
			{
				return _legOffset;
			}
			set
			{
				// This clamps into -99..99 with Math.Min/Math.Max instead of correctValue, with
				// the same effect: 150 becomes 99.
				value = Math.Min(LEG_OFFSET_MAX, Math.Max(LEG_OFFSET_MIN, value));

				if (_legOffset != value)
				{
					_legOffset = value;

					OnPropertyChanged("LegOffset");
				}
			}
		}

		public bool IsShortSale
		{
			[DebuggerStepThrough]
			get
			{
				return _isShortSale;
			}
			set
			{
				if (_isShortSale != value)
				{
					_isShortSale = value;
					OnPropertyChanged("IsShortSale");
				}
			}
		}

		public bool IsShortable
		{
			[DebuggerStepThrough]
			get
			{
				return _isShortable;
			}
			set
			{
				if (_isShortable != value)
				{
					_isShortable = value;
					OnPropertyChanged("IsShortable");
				}
			}
		}

		public HedgeType HedgeType
		{
			[DebuggerStepThrough]
			get
			{
				return _hedgeType;
			}
			set
			{
				if (_hedgeType != value)
				{
					_hedgeType = value;
					OnPropertyChanged("HedgeType");
				}
			}
		}

		#endregion StrategySettings
		#endregion Public properties

        #region Read-only properties

		public bool IsPayup
		{
			[DebuggerStepThrough]
			get
			{
				// The ReplaceOrderSlipTicks setter reads this to choose its lower bound and to
				// refuse 0.
				return ReplaceOrderType == LegReplaceOrderType.Payups;
			}
		}

		public bool IsRatioDOMThreshold
		{
			get
			{
				// True for exactly two condition types. adjustReplaceOrderDOMThreshold, however,
				// applies the ratio limits to every type other than DOMVolume.
				return ThresholdConditionType == LegThresholdConditionType.DOMVolumeRelative ||
					ThresholdConditionType == LegThresholdConditionType.DOMBBARatio;
			}
		}

		public bool IsWatchedOrderTypeFillKill
		{
			[DebuggerStepThrough]
			get
			{
				return WatchedOrderType == LegOrderType.LimitFillAndKill || WatchedOrderType == LegOrderType.LimitFillOrKill;
			}
		}

		public bool MultiLevelsDomUsage
		{
			[DebuggerStepThrough]
			get
			{
				// False whenever the leg is not working, whatever DomUsageMode holds.
				return Working && DomUsageMode == DomUsageMode.MultiLevels;
			}
		}

        #endregion

		#region Public methods

		public object Clone()
		{
			// The initializer writes backing fields directly, so no setter logic runs: nothing is
			// clamped, cascaded or notified. It lists every field declared in this class, so a new
			// field must be added here to be copied. The constructor's MinSize seeding is
			// overwritten by the copied values.
			return new Leg(DisplayName, VolumeFormat)
				   {
					   _type = _type,
					   _size = _size,
					   _working = _working,
					   _watchedOrderType = _watchedOrderType,
					   _initialOffset = _initialOffset,
					   _volumeMultiplier = _volumeMultiplier,
					   _ignoreObservedMarkets = _ignoreObservedMarkets,
					   _domUsageMode = _domUsageMode,
					   _ordersForDomUsage = _ordersForDomUsage,
					   _workingThreshold = _workingThreshold,
					   _minSizeIncrement = _minSizeIncrement,
					   _minSizeIncrementIsPercent = _minSizeIncrementIsPercent,
					   _proportionAdjustment = _proportionAdjustment,
					   _priceLadderMinSize = _priceLadderMinSize,
					   _priceLadderMaxSize = _priceLadderMaxSize,
					   _priceLevelDistance = _priceLevelDistance,
					   _passiveLevelsNumber = _passiveLevelsNumber,
					   _incompleteTimeout = _incompleteTimeout,
					   _replaceOrder = _replaceOrder,
					   _replaceOrderType = _replaceOrderType,
					   _monitorDOMThreshold = _monitorDOMThreshold,
					   _thresholdConditionType = _thresholdConditionType,
					   _replaceOrderDomThreshold = _replaceOrderDomThreshold,
					   _replaceOrderSlipTicks = _replaceOrderSlipTicks,
					   _ocostp = _ocostp,
					   _ocostpTicks = _ocostpTicks,
					   _ocolmt = _ocolmt,
					   _ocolmtTicks = _ocolmtTicks,
					   _legOffset = _legOffset,
					   _hedgeType = _hedgeType,
					   _isShortSale = _isShortSale,
					   _isShortable = _isShortable,
					   _primaryBifurcation = _primaryBifurcation,
					   _sensitivityChannel = _sensitivityChannel,
					   _farFromMarketMode = _farFromMarketMode,
					   _deltaThreshold = _deltaThreshold,
					   _correctionPeriod = _correctionPeriod
				   };
		}
        #endregion


        #region Private methods

        private void correctVolume(ref decimal value, decimal min, decimal max)
        {
            // Rounds to the format's fraction digits with halves away from zero, then clamps. With
            // two digits and range 0.01..9999, 0.004 rounds to 0.00 and is raised to 0.01.
            value = Math.Round(value, VolumeFormat.FractDigitsCount, MidpointRounding.AwayFromZero);
            value = Math.Max(min, Math.Min(max, value));
        }

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
        private static void correctValue<T>(ref T value, T min, T max) where T : IComparable<T>
        {
            // Used for double, int, uint and decimal values. Values below min become min, values
            // above max become max, and values in range are kept.
            if (value.CompareTo(min) == -1)
            {
                value = min;
            }
            else if (value.CompareTo(max) == 1)
            {
                value = max;
            }
        }

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
        private static void correctValue<T>(ref T? value, T min, T max) where T : struct, IComparable<T>
        {
            // Null is returned unchanged, which keeps the "not set" meaning of the nullable
            // settings. Other values are clamped exactly as in the non-nullable overload.
            if (value == null)
            {
                return;
            }
            if (value.Value.CompareTo(min) == -1)
            {
                value = min;
            }
            else if (value.Value.CompareTo(max) == 1)
            {
                value = max;
            }
        }

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
        private void adjustReplaceOrderDOMThreshold(ref decimal value)
        {
            // DOMVolume thresholds are volumes, so they use the format's rounding and range
            // MinSize..1,000,000. Every other condition type is treated as a ratio: it is rounded
            // to one decimal and kept within 0.1..999.9.
            if (ThresholdConditionType == LegThresholdConditionType.DOMVolume)
            {
                correctVolume(ref value, VolumeFormat.MinSize, REPLACE_ORDER_DOM_THRESHOLD_VOL_MAX);
            }
            else
            {
                value = Math.Round(value, REPLACE_ORDER_DOM_THRESHOLD_FRACTION_PRECISION, MidpointRounding.AwayFromZero);
                correctValue(ref value, REPLACE_ORDER_DOM_THRESHOLD_RATIO_MIN, REPLACE_ORDER_DOM_THRESHOLD_RATIO_MAX);
            }
        }

        #endregion private methods
    }
}
