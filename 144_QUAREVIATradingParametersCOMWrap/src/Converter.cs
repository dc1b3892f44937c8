/*
 * Translates between the trading model's types and their COM interop counterparts in both
 * directions. Small enums are mapped with explicit switches, other enums go through ConvertEnum by
 * member name, color arrays go through OLE color integers, and spread and aggregation legs are
 * copied field by field. On the way out, each nullable model setting is flattened into a value
 * plus an Override flag, and it is only written back when that flag is set. An aggregation leg
 * holds buy and sell settings in one object, so it splits into two COM records going out and needs
 * a buy and sell pair to be rebuilt.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Trading.Parameters.COMInterop;
using QUAREVIA.Trading.Parameters.COMInterop.Aggregation;
using DecimalValue = QUAREVIA.Trading.Parameters.COMInterop.DecimalValue;
using FontSize = QUAREVIA.Trading.UI.ParametersContract.FontSize;
using SpreadLeg = QUAREVIA.Trading.Parameters.COMInterop.Spread.SpreadLeg;
using SpreadLegOrderType = QUAREVIA.Trading.Parameters.COMInterop.Spread.SpreadLegOrderType;
using SpreadLegReplaceOrderType = QUAREVIA.Trading.Parameters.COMInterop.Spread.SpreadLegReplaceOrderType;
using SpreadLegThresholdConditionType = QUAREVIA.Trading.Parameters.COMInterop.Spread.SpreadLegThresholdConditionType;
using SpreadLegType = QUAREVIA.Trading.Parameters.COMInterop.Spread.SpreadLegType;

namespace QUAREVIA.Trading.Parameters.COMWrappers;

internal static class Converter
{
	/// <summary>
	/// Identity overload: returns its argument unchanged, for values whose type is already the one
	/// wanted on the other side.
	/// </summary>
	public static T Convert<T>(this T value) => value;

	public static AppearanceStyle Convert(this ChromeStyle chromeStyle)
	{
		// Maps the three chrome styles one to one onto appearance styles; any other value throws
		// NotSupportedException, and the next method is its exact inverse.
		switch (chromeStyle)
		{
			case ChromeStyle.Flat:
				return AppearanceStyle.Flat;
			case ChromeStyle.SubtleGradient:
				return AppearanceStyle.Office2007;
			case ChromeStyle.DoubleGradient:
				return AppearanceStyle.Office2010;
			default:
				throw new NotSupportedException("Chrome style " + chromeStyle + " is not supported.");
		}
	}

	public static ChromeStyle Convert(this AppearanceStyle appearanceStyle)
	{
		switch (appearanceStyle)
		{
			case AppearanceStyle.Flat:
				return ChromeStyle.Flat;
			case AppearanceStyle.Office2007:
				return ChromeStyle.SubtleGradient;
			case AppearanceStyle.Office2010:
				return ChromeStyle.DoubleGradient;
			default:
				throw new NotSupportedException("Appearance style " + appearanceStyle + " is not supported.");
		}
	}

	/// <summary>
	/// Unknown sizes fall back to ExtraSmall rather than throwing, unlike the style conversions.
	/// </summary>
	public static COMInterop.FontSize Convert(this FontSize fontSize)
	{
		switch (fontSize)
		{
			case FontSize.ExtraSmall:
				return COMInterop.FontSize.ExtraSmall;
			case FontSize.Small:
				return COMInterop.FontSize.Small;
			case FontSize.Medium:
				return COMInterop.FontSize.Medium;
			case FontSize.Large:
				return COMInterop.FontSize.Large;
			default:
				return COMInterop.FontSize.ExtraSmall;
		}
	}

	/// <summary>
	/// Mirror of the FontSize conversion above, with the same ExtraSmall fallback for values
	/// outside the four named sizes.
	/// </summary>
	public static FontSize Convert(this COMInterop.FontSize fontSize)
	{
		switch (fontSize)
		{
			case COMInterop.FontSize.ExtraSmall:
				return FontSize.ExtraSmall;
			case COMInterop.FontSize.Small:
				return FontSize.Small;
			case COMInterop.FontSize.Medium:
				return FontSize.Medium;
			case COMInterop.FontSize.Large:
				return FontSize.Large;
			default:
				return FontSize.ExtraSmall;
		}
	}

	/// <summary>
	/// Maps an enum value to the same-named member of T, not the same number: value.ToString()
	/// gives the member name, which Enum.Parse looks up in T. For example, a source member named
	/// Limit becomes T.Limit regardless of either member's underlying value.
	/// </summary>
	public static T ConvertEnum<T>(this Enum value)
	{
		Type enumType = typeof(T);

		// T has no enum constraint, so a non-enum type argument is rejected here at run time.
		if (!enumType.IsEnum)
		{
			throw new InvalidOperationException("You can't use this method with " + enumType.Name + " template parameter.");
		}

		// For a value that matches no named member, ToString yields its number as text, and
		// Enum.Parse accepts a number string even when T defines no member with that value, so
		// such a value passes through numerically.
		string valueString = value.ToString();

		try
		{
			return (T)Enum.Parse(enumType, valueString);
		}
		catch (ArgumentException e)
		{
			// A name missing from T makes Enum.Parse throw ArgumentException, which is rewrapped
			// as NotSupportedException naming the type and member.
			throw new NotSupportedException(enumType.Name + "." + valueString + " is not supported.", e);
		}
	}

	/// <summary>
	/// Turns OLE color integers into Colors element by element; a null array stays null and an
	/// empty one gives an empty array. OLE colors keep red in the low byte, so 255 becomes red.
	/// </summary>
	public static System.Drawing.Color[] Convert(this int[] colorRefs)
	{
		if (colorRefs == null)
		{
			return null;
		}

		System.Drawing.Color[] colors = new System.Drawing.Color[colorRefs.Length];

		for (int i = 0; i < colorRefs.Length; i++)
		{
			colors[i] = System.Drawing.ColorTranslator.FromOle(colorRefs[i]);
		}

		return colors;
	}

	/// <summary>
	/// Inverse of the array conversion above, with the same null and empty handling; for example,
	/// Color.Red gives 255.
	/// </summary>
	public static int[] Convert(this System.Drawing.Color[] colors)
	{
		if (colors == null)
		{
			return null;
		}

		int[] colorRefs = new int[colors.Length];

		for (int i = 0; i < colors.Length; i++)
		{
			colorRefs[i] = System.Drawing.ColorTranslator.ToOle(colors[i]);
		}

		return colorRefs;
	}

	/// <summary>
	/// Copies a spread leg into its COM form. Each nullable setting becomes a value plus an
	/// Override flag: with DeltaThreshold null, the COM leg gets DeltaThresholdMin and
	/// DeltaThresholdOverride false, so the receiver can tell an unset value from a real one.
	/// </summary>
	public static SpreadLeg Convert(this Trading.Parameters.Spread.Leg leg)
	{
		QUAREVIAUtils.VerifyArgumentNotNull(leg, "leg");

		SpreadLeg spreadLeg = new SpreadLeg(leg.DisplayName)
		{
			Type = ConvertEnum<SpreadLegType>(leg.Type),
			Size = leg.Size,
			Working = leg.Working,
			WatchedOrderType = ConvertEnum<SpreadLegOrderType>(leg.WatchedOrderType),
			InitialOffset = leg.InitialOffset,
			PrimaryBifurcation = leg.PrimaryBifurcation ?? Trading.Parameters.Spread.Leg.PrimaryBifurcationMin,
			PrimaryBifurcationOverride = leg.PrimaryBifurcation.HasValue,
			VolumeMultiplier = leg.VolumeMultiplier,
			IgnoreObservedMarkets = leg.IgnoreObservedMarkets,
			WorkingThreshold = leg.WorkingThreshold,
			MinSizeIncrement = new DecimalValue(leg.MinSizeIncrement,
				leg.MinSizeIncrementIsPercent ? ValueInterpretation.Percent : ValueInterpretation.Absolute),
			ProportionAdjustment = leg.ProportionAdjustment,
			DomUsageMode = ConvertEnum<COMInterop.Spread.SpreadDomUsageMode>(leg.DomUsageMode),
		};

		// With multi-level DOM usage, OrdersForDomUsage travels in the PriceLadderMaxSize slot and
		// the other ladder fields are left as the new SpreadLeg has them; the reverse conversion
		// reads that slot back the same way.
		if (leg.MultiLevelsDomUsage)
		{
			spreadLeg.PriceLadderMaxSize = leg.OrdersForDomUsage;
		}
		else
		{
			spreadLeg.PriceLadderMinSize = leg.PriceLadderMinSize;
			spreadLeg.PriceLadderMaxSize = leg.PriceLadderMaxSize;
			spreadLeg.PassiveLevelsNumber = leg.PassiveLevelsNumber;
			spreadLeg.PriceLevelDistance = leg.PriceLevelDistance;
		}

		spreadLeg.SensitivityChannel = leg.SensitivityChannel ?? Trading.Parameters.Spread.Leg.SensitivityChannelMin;
		spreadLeg.SensitivityChannelOverride = leg.SensitivityChannel.HasValue;
		// A null mode is sent as the enum's default value, zero, converted by name, with the
		// Override flag false marking it as unset.
		spreadLeg.FarFromMarketMode = ConvertEnum<COMInterop.Spread.SpreadFarFromMarketMode>(leg.FarFromMarketMode.GetValueOrDefault());
		spreadLeg.FarFromMarketModeOverride = leg.FarFromMarketMode.HasValue;
		spreadLeg.DeltaThreshold = leg.DeltaThreshold ?? Trading.Parameters.Spread.Leg.DeltaThresholdMin;
		spreadLeg.DeltaThresholdOverride = leg.DeltaThreshold.HasValue;
		spreadLeg.CorrectionPeriod = leg.CorrectionPeriod ?? Trading.Parameters.Spread.Leg.CorrectionPeriodMin;
		spreadLeg.CorrectionPeriodOverride = leg.CorrectionPeriod.HasValue;
		spreadLeg.IncompleteTimeout = leg.IncompleteTimeout;
		spreadLeg.ReplaceOrder = leg.ReplaceOrder;
		spreadLeg.ReplaceOrderType = ConvertEnum<SpreadLegReplaceOrderType>(leg.ReplaceOrderType);
		spreadLeg.MonitorDOMThreshold = leg.MonitorDOMThreshold;
		spreadLeg.ThresholdConditionType = ConvertEnum<SpreadLegThresholdConditionType>(leg.ThresholdConditionType);
		spreadLeg.ReplaceOrderDOMThreshold = leg.ReplaceOrderDOMThreshold;
		spreadLeg.ReplaceOrderSlipTicks = leg.ReplaceOrderSlipTicks;
		spreadLeg.OCOSTP = leg.OCOSTP;
		spreadLeg.OCOSTPTicks = leg.OCOSTPTicks;
		spreadLeg.OCOLMT = leg.OCOLMT;
		spreadLeg.OCOLMTTicks = leg.OCOLMTTicks;
		spreadLeg.LegOffset = leg.LegOffset;
		spreadLeg.HedgeType = ConvertEnum<COMInterop.HedgeType>(leg.HedgeType);
		spreadLeg.IsShortSale = leg.IsShortSale;
		spreadLeg.IsShortable = leg.IsShortable;
		return spreadLeg;
	}

	/// <summary>
	/// Rebuilds a model spread leg from its COM form, taking the volume format from the COM leg's
	/// volume fields. Override-guarded settings are assigned only when their flag is set, so an
	/// unset value keeps whatever the new Leg starts with instead of taking the Min placeholder
	/// sent out.
	/// </summary>
	public static Trading.Parameters.Spread.Leg Convert(this SpreadLeg spreadLeg)
	{
		VolumeFormatInfo volumeFormatInfo
		= new VolumeFormatInfo(spreadLeg.VolumeDigitsCount, spreadLeg.VolumeFractDigitsCount, spreadLeg.VolumeMinSize);
		Trading.Parameters.Spread.Leg leg = new Trading.Parameters.Spread.Leg(spreadLeg.DisplayName, volumeFormatInfo)
		{
			Type = ConvertEnum<Trading.Parameters.Spread.LegType>(spreadLeg.Type),
			Size = spreadLeg.Size,
			Working = spreadLeg.Working,
			WatchedOrderType = ConvertEnum<Trading.Parameters.Spread.LegOrderType>(spreadLeg.WatchedOrderType),
			InitialOffset = spreadLeg.InitialOffset,
		};

		if (spreadLeg.PrimaryBifurcationOverride)
		{
			leg.PrimaryBifurcation = spreadLeg.PrimaryBifurcation;
		}

		leg.VolumeMultiplier = spreadLeg.VolumeMultiplier;
		leg.IgnoreObservedMarkets = spreadLeg.IgnoreObservedMarkets;
		leg.WorkingThreshold = spreadLeg.WorkingThreshold;
		leg.MinSizeIncrementIsPercent = spreadLeg.MinSizeIncrement.Interpretation == ValueInterpretation.Percent;
		leg.MinSizeIncrement = spreadLeg.MinSizeIncrement.Value;
		leg.ProportionAdjustment = spreadLeg.ProportionAdjustment;
		leg.DomUsageMode = ConvertEnum<Trading.Parameters.Spread.DomUsageMode>(spreadLeg.DomUsageMode);

		// The branch reads MultiLevelsDomUsage from the leg being built, after its DomUsageMode
		// has been set. In the multi-level case it takes OrdersForDomUsage from
		// PriceLadderMaxSize, mirroring the outbound conversion.
		if (leg.MultiLevelsDomUsage)
		{
			leg.OrdersForDomUsage = spreadLeg.PriceLadderMaxSize;
		}
		else
		{
			leg.PriceLadderMinSize = spreadLeg.PriceLadderMinSize;
			leg.PriceLadderMaxSize = spreadLeg.PriceLadderMaxSize;
			leg.PassiveLevelsNumber = spreadLeg.PassiveLevelsNumber;
			leg.PriceLevelDistance = spreadLeg.PriceLevelDistance;
		}

		if (spreadLeg.SensitivityChannelOverride)
		{
			leg.SensitivityChannel = spreadLeg.SensitivityChannel;
		}

		if (spreadLeg.FarFromMarketModeOverride)
		{
			leg.FarFromMarketMode = ConvertEnum<Trading.Parameters.Spread.FarFromMarketMode>(spreadLeg.FarFromMarketMode);
		}

		if (spreadLeg.DeltaThresholdOverride)
		{
			leg.DeltaThreshold = spreadLeg.DeltaThreshold;
		}

		if (spreadLeg.CorrectionPeriodOverride)
		{
			leg.CorrectionPeriod = spreadLeg.CorrectionPeriod;
		}

		leg.IncompleteTimeout = spreadLeg.IncompleteTimeout;
		leg.ReplaceOrder = spreadLeg.ReplaceOrder;
		leg.ReplaceOrderType = ConvertEnum<Trading.Parameters.Spread.LegReplaceOrderType>(spreadLeg.ReplaceOrderType);
		leg.MonitorDOMThreshold = spreadLeg.MonitorDOMThreshold;
		leg.ThresholdConditionType = ConvertEnum<Trading.Parameters.Spread.LegThresholdConditionType>(spreadLeg.ThresholdConditionType);
		leg.ReplaceOrderDOMThreshold = spreadLeg.ReplaceOrderDOMThreshold;
		leg.ReplaceOrderSlipTicks = spreadLeg.ReplaceOrderSlipTicks;
		leg.OCOSTP = spreadLeg.OCOSTP;
		leg.OCOSTPTicks = spreadLeg.OCOSTPTicks;
		leg.OCOLMT = spreadLeg.OCOLMT;
		leg.OCOLMTTicks = spreadLeg.OCOLMTTicks;
		leg.LegOffset = spreadLeg.LegOffset;
		leg.HedgeType = ConvertEnum<HedgeType>(spreadLeg.HedgeType);
		leg.IsShortSale = spreadLeg.IsShortSale;
		leg.IsShortable = spreadLeg.IsShortable;
		return leg;
	}

	/// <summary>
	/// Builds the COM record for one side of an aggregation leg; callers invoke it once per side. A
	/// side with iceberg orders turned off reports a visible size of zero, which is how the reverse
	/// conversion recognises it.
	/// </summary>
	public static AggregationLeg Convert(this Trading.Parameters.Aggregation.Leg leg, TradeSide side)
	{
		QUAREVIAUtils.VerifyArgumentNotNull(leg, "leg");

		return new AggregationLeg(leg.DisplayName)
		{
			Size = leg.Size,
			MarketTakingTradingDistribution = leg.GetMarketTakingTradingDistribution(side),
			MarketMakingTradingDistribution = leg.GetMarketMakingTradingDistribution(side),
			MarketTakingLegOffset = leg.GetMarketTakingLegOffset(side),
			MarketMakingLegOffset = leg.GetMarketMakingLegOffset(side),
			PreferredOrderType = ConvertEnum<AggregationLegOrderType>(leg.GetPreferredOrderType(side)),
			WorkingThreshold = leg.GetWorkingThreshold(side),
			Timeout = leg.GetTimeout(side),
			IcebergOrdUnitIsPercent = leg.GetIcebergOrderUnitIsPercent(side),
			IcebergVisibleSize =
				leg.GetUseIcebergOrders(side) ?
					leg.GetIcebergVisibleSize(side) : decimal.Zero,
			HedgeType = ConvertEnum<COMInterop.HedgeType>(leg.GetHedgeType(side)),
			IsShortSale = leg.GetIsShortSale(side),
			IsShortable = leg.GetIsShortable(side),
		};
	}

	/// <summary>
	/// Merges a buy and sell COM pair into one model leg. Name, volume format and size come from
	/// the buy record only; the sell record contributes just its per-side settings.
	/// </summary>
	public static Trading.Parameters.Aggregation.Leg Convert(this AggregationLeg aggregationLegBuy, AggregationLeg aggregationLegSell)
	{
		VolumeFormatInfo volumeFormatInfo = new VolumeFormatInfo(
			aggregationLegBuy.VolumeDigitsCount, aggregationLegBuy.VolumeFractDigitsCount, aggregationLegBuy.VolumeMinSize);
		Trading.Parameters.Aggregation.Leg leg = new Trading.Parameters.Aggregation.Leg(aggregationLegBuy.DisplayName, volumeFormatInfo)
		{
			Size = aggregationLegBuy.Size
		};
		convertLegSide(leg, aggregationLegBuy, TradeSide.Buys);
		convertLegSide(leg, aggregationLegSell, TradeSide.Sells);
		return leg;
	}

	private static void convertLegSide(Trading.Parameters.Aggregation.Leg leg, AggregationLeg aggregationLeg, TradeSide side)
	{
		leg.SetMarketTakingTradingDistribution(side, aggregationLeg.MarketTakingTradingDistribution);
		leg.SetMarketMakingTradingDistribution(side, aggregationLeg.MarketMakingTradingDistribution);
		leg.SetMarketTakingLegOffset(side, aggregationLeg.MarketTakingLegOffset);
		leg.SetMarketMakingLegOffset(side, aggregationLeg.MarketMakingLegOffset);
		leg.SetPreferredOrderType(side, ConvertEnum<Trading.Parameters.Aggregation.LegOrderType>(aggregationLeg.PreferredOrderType));
		leg.SetWorkingThreshold(side, aggregationLeg.WorkingThreshold);
		leg.SetTimeout(side, aggregationLeg.Timeout);

		bool iceberOrdUnitIsPercent = aggregationLeg.IcebergOrdUnitIsPercent;
		leg.SetIcebergOrderUnitIsPercent(side, iceberOrdUnitIsPercent);

		// Zero visible size means icebergs are off: the side stores 10 as its visible size and
		// turns UseIcebergOrders off. A nonzero size such as 25 is stored as is and turns them on.
		// So a model side with icebergs off and a size of 40 comes back with a size of 10.
		decimal iceberVisibleSize =
			aggregationLeg.IcebergVisibleSize == decimal.Zero ? 10 : aggregationLeg.IcebergVisibleSize;
		leg.SetIcebergVisibleSize(side, iceberVisibleSize);

		leg.SetUseIcebergOrders(side, aggregationLeg.IcebergVisibleSize != decimal.Zero);
		leg.SetHedgeType(side, ConvertEnum<HedgeType>(aggregationLeg.HedgeType));
		leg.SetIsShortSale(side, aggregationLeg.IsShortSale);
		leg.SetIsShortable(side, aggregationLeg.IsShortable);
	}
}
