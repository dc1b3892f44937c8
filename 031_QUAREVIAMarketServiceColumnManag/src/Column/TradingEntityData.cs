/*
 * Column display texts plus their TradingEntityType; the base constructor checks the texts, and
 * DebuggerStepThrough makes the debugger step over this class.
 */
#region using

using System.Diagnostics;

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract.Column
{
	#region TradingEntityData

	[DebuggerStepThrough]
	public sealed class TradingEntityData : RawColumnData
	{
		public TradingEntityData(string name, string shortName, string longName, string description, TradingEntityType tradingEntityType)
			: base(name, shortName, longName, description)
		{
			TradingEntityType = tradingEntityType;
		}

		public TradingEntityType TradingEntityType { get; private set; }
	}

	#endregion
}
