/*
 * Flags naming which legs are working; AllLegs, 0x07, contains MostAndLeast, 0x03.
 */
using System;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.TradingControls
{
	[Flags]
	internal enum WorkingLegs : byte
	{
		AllLegs = 0x07,
		MostAndLeast = MostLiquid | LeastLiquid,
		MostLiquid = 0x02,
		LeastLiquid = 0x01,
		None = 0
	}
}
