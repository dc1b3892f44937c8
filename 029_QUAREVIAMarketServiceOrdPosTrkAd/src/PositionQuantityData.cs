/*
 * Immutable long and short quantities, current and yesterday, kept in public readonly fields.
 * @long and @short escape the C# keywords, and Empty is all zeros.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
	public sealed class PositionQuantityData
	{
		public static PositionQuantityData Empty =
			new PositionQuantityData(decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero);

		public readonly decimal Long;

		public readonly decimal Short;

		public readonly decimal LongYesterday;

		public readonly decimal ShortYesterday;

		public PositionQuantityData(decimal @long, decimal @short, decimal longYesterday, decimal shortYesterday)
		{
			Long = @long;
			Short = @short;
			LongYesterday = longYesterday;
			ShortYesterday = shortYesterday;
		}
	}
}
