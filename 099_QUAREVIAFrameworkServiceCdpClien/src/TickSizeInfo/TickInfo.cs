/*
 * Flags choosing tick size fields, one each on bits 0 to 6.
 */
using System;

namespace QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo
{
	[Flags]
	public enum TickInfo
	{
		None = 0,
		TickSizeType = 1 << 0,
		LowerPriceBound = 1 << 1,
		UpperPriceBound = 1 << 2,
		LowerMonthBound = 1 << 3,
		UpperMonthBound = 1 << 4,
		TickSize = 1 << 5,
		TickValue = 1 << 6,
		/// <summary>
		/// All unites the seven flags and must be extended whenever a flag is added.
		/// </summary>
		All = TickSizeType | LowerPriceBound | UpperPriceBound | LowerMonthBound | UpperMonthBound | TickSize | TickValue,
	}
}
