namespace QUAREVIA.Options.Domain.Data
{
	using System;

	/// <summary>
	/// Represents market data price time filter parameter which allows to control loaded data.
	/// </summary>
	[Flags]
	public enum PriceFilterFlags
	{
		/// <summary>
		/// None price filter flags.
		/// </summary>
		None = 0,

		/// <summary>
		/// Include ask quote record.
		/// </summary>
		Ask = 0x01,

		/// <summary>
		/// Include bid quote record.
		/// </summary>
		Bid = 0x02,

		/// <summary>
		/// Include bid/ask average quote record.
		/// </summary>
		BidAskAverage = 0x04,

		/// <summary>
		/// Include trade quote record.
		/// </summary>
		Trade = 0x08,

		/// <summary>
		/// Include today settlement quote record.
		/// </summary>
		TodaySettlement = 0x0010,

		/// <summary>
		/// Include yesterday settlement quote record.
		/// </summary>
		YesterdaySettlement = 0x20,

		/// <summary>
		/// Include day before yesterday settlement quote record.
		/// </summary>
		DayBeforeYesterdaySettlement = 0x40,

		/// <summary>
		/// Include settlement records (today, yesterday, day before yesterday).
		/// </summary>
		RecentSettlement = 0x70
	}
}
