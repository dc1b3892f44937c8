/*
 * Pairs an overall position quantity with one PositionQuantityData per leg, both stored as given.
 */
using System.Collections.Generic;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
	public sealed class CompositePositionQuantityData
	{
		public CompositePositionQuantityData(PositionQuantityData positionQuantityData,
			IEnumerable<PositionQuantityData> legsPositionQuantityData)
		{
			PositionQuantityData = positionQuantityData;
			LegsPositionQuantityData = legsPositionQuantityData;
		}

		public PositionQuantityData PositionQuantityData { get; private set; }

		public IEnumerable<PositionQuantityData> LegsPositionQuantityData { get; private set; }

		/// <summary>
		/// Empty's leg sequence is an empty list rather than null, so callers can enumerate it
		/// without a null check.
		/// </summary>
		public static CompositePositionQuantityData Empty =
			new CompositePositionQuantityData(PositionQuantityData.Empty, new List<PositionQuantityData>());
	}
}
