/*
 * Holds one aggregation leg's settings: one Size shared by both trade sides, plus a separate
 * LegData record for buys and one for sells. Each per-side setter first rounds and clamps its
 * input into the allowed range. It then stores the value and raises an AggrLegChangedEventArgs
 * only when the stored value really changes; that event names the property and the side. Changing
 * the iceberg unit calls the visible-size setter again, so the stored size is re-validated for the
 * new unit. Clone writes every field straight into a new leg's records without going through the
 * setters.
 */
namespace QUAREVIA.Trading.Parameters.Aggregation
{
    using System.Diagnostics;

    [DebuggerDisplay("DisplayName = {DisplayName}, Size = {Size}")]
    public class Leg : LegBase<Leg>, System.ICloneable
    {
        #region Internal members

        /// <summary>
        /// Size stays within 0..SIZE_MAX. Because it is a uint, only the upper bound needs
        /// clamping, and too-large input is cut down rather than rejected: 12000 becomes 9999.
        /// </summary>
        internal const uint SIZE_DEFAULT = 1;
        internal const uint SIZE_MAX = 9999;

        internal const LegOrderType PREFERRED_ORDER_TYPE_DEFAULT = LegOrderType.Limit;
        /// <summary>
        /// Distributions use the 0..100 scale that Model sums and compares against
        /// TradingDistributionMax - TradingDistributionMin, so every new leg starts at the full 100
        /// on both sides.
        /// </summary>
        internal const double TRADING_DISTRIBUTION_DEFAULT = 100.0;
        internal const double TIMEOUT_DEFAULT = 0.0;
        internal const double TIMEOUT_MIN = 0.0;
        /// <summary>
        /// SetTimeout rounds the timeout to TimeoutFractionPrecision digits and then clamps it into
        /// TIMEOUT_MIN..TIMEOUT_MAX.
        /// </summary>
        internal const double TIMEOUT_MAX = 30;
        internal const bool ICEBERG_ORDER_UNIT_IS_PERCENT_DEFAULT = true;
        internal const bool USE_ICEBERG_ORDERS_DEFAULT = false;
        internal const HedgeType HedgeTypeDefault = HedgeType.Undefined;
        internal const bool IsShortSaleDefault = false;
        internal const bool IsShortableDefault = false;

        #endregion
        #region SetGet methods

        /// <summary>
        /// Distribution setters round to TradingDistributionFractionPrecision digits before
        /// clamping to these bounds. For example, 33.333 becomes 33.3 and 150 becomes 100.
        /// </summary>
        public static readonly double TradingDistributionMin = 0.0;
        public static readonly double TradingDistributionMax = 100.0;
        public static readonly int TradingDistributionFractionPrecision = 1;

        /// <summary>
        /// SetWorkingThreshold rounds to the volume format's fraction digits and then clamps into
        /// WorkingThresholdMin..WorkingThresholdMax.
        /// </summary>
        internal static readonly decimal WORKING_THRESHOLD_DEFAULT = 0;
        public static readonly decimal WorkingThresholdMax = 1000000;
        public static readonly decimal WorkingThresholdMin = 0;

        public static readonly int TimeoutFractionPrecision = 3;

        /// <summary>
        /// Visible size has two meanings, chosen by the per-side unit flag. As a percent it is
        /// clamped to 1..100 and made whole; as a volume it is clamped to 0..int.MaxValue.
        /// ShouldSerializeIcebergVisibleSize and Model's reset compare against this default.
        /// </summary>
        public static readonly decimal ICEBERG_VISIBLE_SIZE_DEFAULT = 10;
        public static readonly decimal IcebergVisibleSizePercentMin = 1;
        public static readonly decimal IcebergVisibleSizePercentMax = 100;

        /// <summary>
        /// Both market-taking and market-making offsets are clamped to -99..99, so 150 becomes 99.
        /// Model resets every market-making offset to LegOffsetDefault when no leg is in
        /// market-making mode.
        /// </summary>
        internal static readonly int LegOffsetDefault = 0;
        internal static readonly int LegOffsetMin = -99;
        internal static readonly int LegOffsetMax = 99;

        #endregion
        #region Instance fields

        /// <summary>
        /// These two records are created once and are readonly, so Clone copies their fields
        /// instead of replacing them. getLegData picks between them by side.
        /// </summary>
        private uint _size = SIZE_DEFAULT;
        private readonly LegData _legDataBuys = new LegData();
        private readonly LegData _legDataSells = new LegData();

        #endregion

        public Leg(string displayName)
            : base(displayName)
        {
        }

        public Leg(string displayName, VolumeFormatInfo volumeFormat)
            : base(displayName, volumeFormat)
        {
        }

        #region Public members

        /// <summary>
        /// Size raises the base class's plain property change, not the side-aware event that the
        /// per-side setters use.
        /// </summary>
        public uint Size
        {
            [DebuggerStepThrough]
            get { return _size; }
            set
            {
                // Clamping happens before the equality check. Setting 10000 while Size is already
                // 9999 therefore changes nothing and raises no event.
                if (value > SIZE_MAX)
                    value = SIZE_MAX;

                if (_size == value)
                    return;

                _size = value;
                OnPropertyChanged("Size");
            }
        }

        public LegOrderType GetPreferredOrderType(TradeSide side)
        {
            return getLegData(side).PreferredOrderType;
        }

        public void SetPreferredOrderType(TradeSide side, LegOrderType value)
        {
            var data = getLegData(side);
            if (data.PreferredOrderType != value)
            {
                data.PreferredOrderType = value;
                onChanged("PreferredOrderType", side);
            }
        }

        public decimal GetWorkingThreshold(TradeSide side)
        {
            return getLegData(side).WorkingThreshold;
        }

        /// <summary>
        /// correctVolume rounds first, using the volume format's digit count with midpoints away
        /// from zero, and then clamps. With 2 digits, 1.005 becomes 1.01, and -5 becomes 0.
        /// </summary>
        public void SetWorkingThreshold(TradeSide side, decimal value)
        {
            correctVolume(ref value, WorkingThresholdMin, WorkingThresholdMax);
            var data = getLegData(side);
            if (data.WorkingThreshold != value)
            {
                data.WorkingThreshold = value;
                onChanged("WorkingThreshold", side);
            }
        }

        public double GetMarketTakingTradingDistribution(TradeSide side)
        {
            return getLegData(side).MarketTakingTradingDistribution;
        }

        /// <summary>
        /// Math.Round on a double uses the default to-even midpoint rule, unlike correctVolume. A
        /// NaN input stays NaN after rounding, and correctValue then turns it into the minimum, 0.
        /// </summary>
        public void SetMarketTakingTradingDistribution(TradeSide side, double value)
        {
            value = System.Math.Round(value, TradingDistributionFractionPrecision);
            correctValue(ref value, TradingDistributionMin, TradingDistributionMax);
            var data = getLegData(side);
            if (data.MarketTakingTradingDistribution != value)
            {
                data.MarketTakingTradingDistribution = value;
                onChanged("MarketTakingTradingDistribution", side);
            }
        }

        public double GetMarketMakingTradingDistribution(TradeSide side)
        {
            return getLegData(side).MarketMakingTradingDistribution;
        }

        /// <summary>
        /// The market-making share follows the same rounding and clamping as the market-taking one.
        /// Model sums these values to decide whether Avoid overfill management is possible.
        /// </summary>
        public void SetMarketMakingTradingDistribution(TradeSide side, double value)
        {
            value = System.Math.Round(value, TradingDistributionFractionPrecision);
            correctValue(ref value, TradingDistributionMin, TradingDistributionMax);
            var data = getLegData(side);
            if (data.MarketMakingTradingDistribution != value)
            {
                data.MarketMakingTradingDistribution = value;
                // Model's LegChanged handler matches this exact property name to re-check overfill
                // management and market-making offsets for the side. A renamed string would
                // silently skip those checks.
                onChanged("MarketMakingTradingDistribution", side);
            }
        }

        public int GetMarketTakingLegOffset(TradeSide side)
        {
            return getLegData(side).MarketTakingLegOffset;
        }

        /// <summary>
        /// Clamping gives 150 → 99 and -120 → -99. No rounding is needed because the value is an
        /// int.
        /// </summary>
        public void SetMarketTakingLegOffset(TradeSide side, int value)
        {
            correctValue(ref value, LegOffsetMin, LegOffsetMax);
            var data = getLegData(side);
            if (data.MarketTakingLegOffset != value)
            {
                data.MarketTakingLegOffset = value;
                onChanged("MarketTakingLegOffset", side);
            }
        }

        public int GetMarketMakingLegOffset(TradeSide side)
        {
            return getLegData(side).MarketMakingLegOffset;
        }

        public void SetMarketMakingLegOffset(TradeSide side, int value)
        {
            correctValue(ref value, LegOffsetMin, LegOffsetMax);
            var data = getLegData(side);
            if (data.MarketMakingLegOffset != value)
            {
                data.MarketMakingLegOffset = value;
                onChanged("MarketMakingLegOffset", side);
            }
        }

        public bool GetIsShortSale(TradeSide side)
        {
            return getLegData(side).IsShortSale;
        }

        public void SetIsShortSale(TradeSide side, bool value)
        {
            var data = getLegData(side);
            if (data.IsShortSale != value)
            {
                data.IsShortSale = value;
                onChanged("IsShortSale", side);
            }
        }

        public bool GetIsShortable(TradeSide side)
        {
            return getLegData(side).IsShortable;
        }

        public void SetIsShortable(TradeSide side, bool value)
        {
            var data = getLegData(side);
            if (data.IsShortable != value)
            {
                data.IsShortable = value;
                onChanged("IsShortable", side);
            }
        }

        public double GetTimeout(TradeSide side)
        {
            return getLegData(side).Timeout;
        }

        /// <summary>
        /// The timeout is rounded to three digits and then clamped, so 45.12345 → 45.123 → 30. As
        /// with distributions, NaN ends up as TIMEOUT_MIN.
        /// </summary>
        public void SetTimeout(TradeSide side, double value)
        {
            value = System.Math.Round(value, TimeoutFractionPrecision);
            correctValue(ref value, TIMEOUT_MIN, TIMEOUT_MAX);
            var data = getLegData(side);
            if (data.Timeout != value)
            {
                data.Timeout = value;
                onChanged("Timeout", side);
            }
        }

        public bool GetUseIcebergOrders(TradeSide side)
        {
            return getLegData(side).UseIcebergOrders;
        }

        public void SetUseIcebergOrders(TradeSide side, bool value)
        {
            var data = getLegData(side);
            if (data.UseIcebergOrders != value)
            {
                data.UseIcebergOrders = value;
                onChanged("UseIcebergOrders", side);
            }
        }

        public bool GetIcebergOrderUnitIsPercent(TradeSide side)
        {
            return getLegData(side).IcebergOrdUnitIsPercents;
        }

        /// <summary>
        /// The event name "IcebergOrderUnit" differs from the getter and setter names, so listeners
        /// must match this string.
        /// </summary>
        public void SetIcebergOrderUnitIsPercent(TradeSide side, bool value)
        {
            var data = getLegData(side);
            if (data.IcebergOrdUnitIsPercents != value)
            {
                data.IcebergOrdUnitIsPercents = value;
                onChanged("IcebergOrderUnit", side);
                // The unit flag is stored before this call because SetIcebergVisibleSize reads it
                // to pick its range. Switching to percent turns a stored volume of 500 into 100;
                // switching to volume keeps 10, rounded to the volume digits.
                SetIcebergVisibleSize(side, GetIcebergVisibleSize(side));
            }
        }

        public decimal GetIcebergVisibleSize(TradeSide side)
        {
            return getLegData(side).IcebergVisibleSize;
        }

        /// <summary>
        /// The visible size is validated under whichever unit the side currently has. It raises an
        /// event only if the corrected value differs from the stored one.
        /// </summary>
        public void SetIcebergVisibleSize(TradeSide side, decimal value)
        {
            var data = getLegData(side);

            if (data.IcebergOrdUnitIsPercents)
            {
                // Clamping runs before rounding to whole percents. So 0.4 → 1, 99.6 → 100, and
                // 50.5 → 50, because Math.Round on a decimal rounds midpoints to even.
                correctValue(ref value, IcebergVisibleSizePercentMin, IcebergVisibleSizePercentMax);
                value = System.Math.Round(value);
            }
            else
            {
                // In volume mode the value is rounded to the volume format's fraction digits and
                // capped at int.MaxValue; negative values become 0.
                correctVolume(ref value, 0m, int.MaxValue);
            }

            if (data.IcebergVisibleSize != value)
            {
                data.IcebergVisibleSize = value;
                onChanged("IcebergVisibleSize", side);
            }
        }

        public HedgeType GetHedgeType(TradeSide side)
        {
            return getLegData(side).HedgeType;
        }

        public void SetHedgeType(TradeSide side, HedgeType value)
        {
            var data = getLegData(side);
            if (data.HedgeType != value)
            {
                data.HedgeType = value;
                onChanged("HedgeType", side);
            }
        }

        /// <summary>
        /// Returns true only when the side's unit is volume rather than the percent default.
        /// </summary>
        public bool ShouldSerializeIcebergOrdersUnit(TradeSide side)
        {
            return !GetIcebergOrderUnitIsPercent(side);
        }

        /// <summary>
        /// Compares against 10 whatever the unit, so 10 is treated as the default in both percent
        /// and volume mode.
        /// </summary>
        public bool ShouldSerializeIcebergVisibleSize(TradeSide side)
        {
            return GetIcebergVisibleSize(side) != ICEBERG_VISIBLE_SIZE_DEFAULT;
        }

        #endregion
        #region ICloneable interface implementation

        /// <summary>
        /// The copy is built with the display-name constructor, then _size and every LegData field
        /// for both sides are assigned directly. No setter runs, so there is no clamping and no
        /// change event. A field added to LegData must also be copied here, or the clone keeps its
        /// default.
        /// </summary>
        public object Clone()
        {
            var leg = new Leg(DisplayName);
            leg._size = _size;
            leg._legDataBuys.PreferredOrderType = _legDataBuys.PreferredOrderType;
            leg._legDataSells.PreferredOrderType = _legDataSells.PreferredOrderType;
            leg._legDataBuys.MarketTakingTradingDistribution = _legDataBuys.MarketTakingTradingDistribution;
            leg._legDataSells.MarketTakingTradingDistribution = _legDataSells.MarketTakingTradingDistribution;
            leg._legDataBuys.MarketMakingTradingDistribution = _legDataBuys.MarketMakingTradingDistribution;
            leg._legDataSells.MarketMakingTradingDistribution = _legDataSells.MarketMakingTradingDistribution;
            leg._legDataBuys.MarketTakingLegOffset = _legDataBuys.MarketTakingLegOffset;
            leg._legDataSells.MarketTakingLegOffset = _legDataSells.MarketTakingLegOffset;
            leg._legDataBuys.MarketMakingLegOffset = _legDataBuys.MarketMakingLegOffset;
            leg._legDataSells.MarketMakingLegOffset = _legDataSells.MarketMakingLegOffset;
            leg._legDataBuys.WorkingThreshold = _legDataBuys.WorkingThreshold;
            leg._legDataSells.WorkingThreshold = _legDataSells.WorkingThreshold;
            leg._legDataBuys.Timeout = _legDataBuys.Timeout;
            leg._legDataSells.Timeout = _legDataSells.Timeout;
            leg._legDataBuys.UseIcebergOrders = _legDataBuys.UseIcebergOrders;
            leg._legDataSells.UseIcebergOrders = _legDataSells.UseIcebergOrders;
            leg._legDataBuys.IcebergVisibleSize = _legDataBuys.IcebergVisibleSize;
            leg._legDataSells.IcebergVisibleSize = _legDataSells.IcebergVisibleSize;
            leg._legDataBuys.IcebergOrdUnitIsPercents = _legDataBuys.IcebergOrdUnitIsPercents;
            leg._legDataSells.IcebergOrdUnitIsPercents = _legDataSells.IcebergOrdUnitIsPercents;
            leg._legDataBuys.HedgeType = _legDataBuys.HedgeType;
            leg._legDataSells.HedgeType = _legDataSells.HedgeType;
            leg._legDataBuys.IsShortSale = _legDataBuys.IsShortSale;
            leg._legDataSells.IsShortSale = _legDataSells.IsShortSale;
            leg._legDataBuys.IsShortable = _legDataBuys.IsShortable;
            leg._legDataSells.IsShortable = _legDataSells.IsShortable;
            return leg;
        }

        #endregion
        #region Private members

        /// <summary>
        /// Any side value other than Buys, including an undefined enum value, selects the sells
        /// record.
        /// </summary>
        private LegData getLegData(TradeSide side)
        {
            return side == TradeSide.Buys ? _legDataBuys : _legDataSells;
        }

        /// <summary>
        /// A plain clamp through IComparable that never rounds. Double.CompareTo ranks NaN below
        /// every number, so a NaN double is replaced by min.
        /// </summary>
        private static void correctValue<T>(ref T value, T min, T max) where T : System.IComparable<T>
        {
            if (value.CompareTo(min) < 0)
                value = min;
            else if (value.CompareTo(max) > 0)
                value = max;
        }

        /// <summary>
        /// Depends on the VolumeFormat the leg was constructed with, which comes from the base
        /// class. The clamp uses Max and Min after rounding, so a rounded value just past a bound
        /// still ends up inside it.
        /// </summary>
        private void correctVolume(ref decimal value, decimal min, decimal max)
        {
            value = System.Math.Round(value, VolumeFormat.FractDigitsCount, System.MidpointRounding.AwayFromZero);
            value = System.Math.Max(min, System.Math.Min(max, value));
        }

        /// <summary>
        /// Wraps the base OnChanged so listeners get the side along with the property name. Model
        /// reads it back by casting to AggrLegChangedEventArgs.
        /// </summary>
        private void onChanged(string propertyName, TradeSide side)
        {
            OnChanged(new AggrLegChangedEventArgs(this, propertyName, side));
        }

        /// <summary>
        /// A plain mutable field holder with one instance per side. Its initializers define a new
        /// leg's defaults.
        /// </summary>
        private sealed class LegData
        {
            public LegOrderType PreferredOrderType = PREFERRED_ORDER_TYPE_DEFAULT;
            /// <summary>
            /// Has no initializer, so it starts at decimal zero, which equals
            /// WORKING_THRESHOLD_DEFAULT.
            /// </summary>
            public decimal WorkingThreshold;
            public bool IsShortSale = IsShortSaleDefault;
            public bool IsShortable = IsShortableDefault;
            public double Timeout = TIMEOUT_DEFAULT;
            public bool UseIcebergOrders = USE_ICEBERG_ORDERS_DEFAULT;
            public HedgeType HedgeType = HedgeTypeDefault;
            public double MarketTakingTradingDistribution = TRADING_DISTRIBUTION_DEFAULT;
            public double MarketMakingTradingDistribution = TRADING_DISTRIBUTION_DEFAULT;
            public int MarketTakingLegOffset = LegOffsetDefault;
            public int MarketMakingLegOffset = LegOffsetDefault;
            public bool IcebergOrdUnitIsPercents = ICEBERG_ORDER_UNIT_IS_PERCENT_DEFAULT;
            public decimal IcebergVisibleSize = ICEBERG_VISIBLE_SIZE_DEFAULT;
        }

        #endregion
    }
}
