/*
 * Immutable holder pairing a price type and an integer distance with one price as plain and as
 * formatted text; the constructor stores its arguments unchanged, nulls included.
 */
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.Monitor.Domain.Data.CellsData
{
    public sealed class CustomPriceData
    {
		public CustomPriceData(int distance, PriceType priceType, string plainPrice, string formattedPrice)
		{
			PlainTextPrice = plainPrice;
			Distance = distance;
		    PriceType = priceType;
			FormattedPrice = formattedPrice;
        }

        public int Distance { get; private set; }
        public PriceType PriceType { get; private set; }
		public string PlainTextPrice { get; private set; }
		public string FormattedPrice { get; private set; }
    }
}
