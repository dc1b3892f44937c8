/*
 * Trading entity identifier over EntityId. Unlike the other ids, its constructor that takes a raw
 * Guid is public.
 */
using System;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Monitor.Domain.Data.Identifiers
{
	public sealed class TradingEntityId : EntityId
	{
		public TradingEntityId()
		{
		}

		public TradingEntityId(IBitReader archive)
			: base(archive)
		{
		}

		public TradingEntityId(TradingEntityId tradingEntityId) : base(tradingEntityId)
		{
		}

		public TradingEntityId(Guid id) : base(id)
		{
		}
	}
}
