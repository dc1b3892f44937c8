/*
 * Wraps one status byte and reads separate bit fields from it: bit 0, bit 7, bit 6, and a two-bit
 * field at bits 4 and 5.
 */
namespace QUAREVIA.Monitor.Domain.Data
{
	public sealed class Bate
	{
		public Bate(byte bate)
		{
			_bate = bate;
		}

		public bool IsFastMarket()
		{
			return (_bate & 0x1) == 1; // check first bit
		}

		/// <summary>
		/// Value 3 in bits 4 and 5 gives Undefined; for example 0x20 gives (0x20 &amp; 0x30)
		/// &gt;&gt; 4 = 2, which is Down.
		/// </summary>
		public TradeChangeType CalculateTradeChangeType()
		{
			// 0 0 - flat
			// 0 1 - up
			// 1 0 - down

			switch ((_bate & 0x30) >> 4)
			{
			case 0x0:
				return TradeChangeType.Flat;
			case 0x1:
				return TradeChangeType.Up;
			case 0x2:
				return TradeChangeType.Down;
			default:
				return TradeChangeType.Undefined;
			}
		}

		public bool IsAskPrice()
		{
			return (_bate & 0x80) == 0x80;
		}

		public bool IsBidPrice()
		{
			return (_bate & 0x40) == 0x40;
		}

		readonly byte _bate;
	}
}
