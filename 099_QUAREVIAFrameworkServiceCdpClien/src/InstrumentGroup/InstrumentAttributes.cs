/*
 * Bit flags choosing which instrument attributes a SubscribeOnOptionGroup call returns.
 */
using System;

namespace QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup
{
	/// <summary>
	/// Flag bits start at 1 &lt;&lt; 1, so bit 0 is unused; AllAvailable is the union of every
	/// defined flag, AllExceptSymbol the same without the symbol names.
	/// </summary>
	[Flags]
	public enum InstrumentAttributes
	{
		None = 0,
		ExpirationDate = 1 << 1,
		Prefix = 1 << 2,
		Country = 1 << 3,
		Commodity = 1 << 4,
		Month = 1 << 5,
		Year = 1 << 6,
		Strike = 1 << 7,
		InvariantId = 1 << 8,
		CommodityInvariantId = 1 << 9,
		CommodityDescription = 1 << 10,
		ExchangeAbbr = 1 << 11,
		LongSymbol = 1 << 12,
		ShortSymbol = 1 << 13,
		ExchangeId = 1 << 14,
		OptionDaysToExp = 1 << 15,
		OptionUndSymbol = 1 << 16,
		InitialMargin = 1 << 17,
		MaintenanceMargin = 1 << 18,
		Currency = 1 << 19,
		IsAtTheMoney = 1 << 20,
		QuareviaLongSymbol = 1 << 21,
		DialectSymbol = 1 << 22,
		OptionType = 1 << 23,
		AtTheMoneyStrike = 1 << 24,
		/// <summary>
		/// AdditionalProperties takes bit 25, the highest in use.
		/// </summary>
		AdditionalProperties = 1 << 25,
		/// <summary>
		/// None is 0 and adds nothing to the union. A new flag must be listed here as well, or both
		/// AllAvailable and AllExceptSymbol will omit it.
		/// </summary>
		AllAvailable = None |
			ExpirationDate |
			Prefix |
			Country |
			Commodity |
			Month |
			Year |
			Strike |
			InvariantId |
			CommodityInvariantId |
			CommodityDescription |
			ExchangeAbbr |
			LongSymbol |
			ShortSymbol |
			ExchangeId |
			OptionDaysToExp |
			OptionUndSymbol |
			InitialMargin |
			MaintenanceMargin |
			Currency |
			IsAtTheMoney |
			QuareviaLongSymbol |
			DialectSymbol |
			OptionType |
			AtTheMoneyStrike |
			AdditionalProperties,
		/// <summary>
		/// For example, AllAvailable sets the 25 flags on bits 1 to 25; clearing bits 12, 13, 21
		/// and 22 leaves 21 flags.
		/// </summary>
		AllExceptSymbol = AllAvailable & ~(LongSymbol | ShortSymbol | QuareviaLongSymbol | DialectSymbol),
	}
}
