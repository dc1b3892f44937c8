namespace QUAREVIA.Trading.FxQuoteboard.Model
{
	/// <summary>
	/// The label values <see cref="AuxiliaryPriceOutput"/> computes net change and spread from.
	/// </summary>
	internal sealed class AuxiliaryLabelData
	{
		public static readonly AuxiliaryLabelData Empty = new AuxiliaryLabelData(null, null, null, null);

		public AuxiliaryLabelData(double? netChange, double? lastPrice, double? bid, double? ask)
		{
			NetChange = netChange;
			LastPrice = lastPrice;
			Bid = bid;
			Ask = ask;
		}

		public double? NetChange { get; private set; }
		public double? LastPrice { get; private set; }
		public double? Bid { get; private set; }
		public double? Ask { get; private set; }
	}
}
