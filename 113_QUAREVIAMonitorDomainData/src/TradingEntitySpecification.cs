/*
 * EntitySpecification that also carries a TradingEntityType. The base constructor checks the three
 * names and trims the description before the type is stored.
 */
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;

namespace QUAREVIA.Monitor.Domain.Data
{
	[DebuggerStepThrough]
	public sealed class TradingEntitySpecification : EntitySpecification
	{
		public TradingEntitySpecification(string name, string shortName, string longName, string description,
			TradingEntityType tradingEntityType)
			: base(name, shortName, longName, description)
		{
			TradingEntityType = tradingEntityType;
		}

		public TradingEntityType TradingEntityType { get; private set; }
	}
}
