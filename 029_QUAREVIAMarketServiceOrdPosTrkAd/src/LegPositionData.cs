/*
 * Immutable position of one leg: symbol, tracking day, side, quantity, and optional price and
 * profit figures.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
	public sealed class LegPositionData
	{
		/// <summary>
		/// The double and int parameters are nullable, so a leg can carry a quantity while
		/// AveragePrice, Ote, ProfitLoss or CurrencyDecimalPlaces are unknown; no argument is
		/// validated.
		/// </summary>
		public LegPositionData(string symbol, PositionTrackingDay positionTrackingDay, OrderSide orderSide,
			decimal quantity, double? averagePrice, double? ote, double? profitLoss, int? currencyDecimalPlaces,
			bool wereManualFillsInvolved)
		{
			Symbol = symbol;
			PositionTrackingDay = positionTrackingDay;
			OrderSide = orderSide;
			Quantity = quantity;
			AveragePrice = averagePrice;
			Ote = ote;
			ProfitLoss = profitLoss;
			CurrencyDecimalPlaces = currencyDecimalPlaces;
			WereManualFillsInvolved = wereManualFillsInvolved;
		}

		public string Symbol { get; private set; }

		public PositionTrackingDay PositionTrackingDay { get; private set; }

		public OrderSide OrderSide { get; private set; }

		public decimal Quantity { get; private set; }

		public double? AveragePrice { get; private set; }

		public double? Ote { get; private set; }

		public double? ProfitLoss { get; private set; }

		public int? CurrencyDecimalPlaces { get; private set; }

		public bool WereManualFillsInvolved { get; private set; }

		/// <summary>
		/// Empty uses Undefined for day and side, a zero quantity and null for every optional
		/// value.
		/// </summary>
		public static LegPositionData Empty =
			new LegPositionData(string.Empty, PositionTrackingDay.Undefined, OrderSide.Undefined, decimal.Zero,
				null, null, null, null, false);

	}
}
