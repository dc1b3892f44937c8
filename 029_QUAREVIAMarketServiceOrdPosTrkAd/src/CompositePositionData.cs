/*
 * Pairs an overall position with the per-leg positions; Empty holds PositionData.Empty and an
 * empty leg list, and the constructor stores both references without checks.
 */
using System.Collections.Generic;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
	public sealed class CompositePositionData
	{
		public CompositePositionData(PositionData positionData, IEnumerable<LegPositionData> legsPositionData)
		{
			PositionData = positionData;
			LegsPositionData = legsPositionData;
		}

		public PositionData PositionData { get; private set; }

		public IEnumerable<LegPositionData> LegsPositionData { get; private set; }

		public static CompositePositionData Empty =
			new CompositePositionData(PositionData.Empty, new List<LegPositionData>());

	}
}
