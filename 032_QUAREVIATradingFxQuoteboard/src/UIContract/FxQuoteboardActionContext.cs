using System.Drawing;

namespace QUAREVIA.Trading.FxQuoteboard.UIContract
{
	/// <summary>
	/// Where on the board a context menu was asked for: the area, the data source row (int.MinValue
	/// outside the rows) and the point hit.
	/// </summary>
	public sealed class FxQuoteboardActionContext
	{
		public FxQuoteboardActionContext(FxQuoteboardAreaType areaType, int dataSourceRowIndex, Point hitLocation)
		{
			AreaType = areaType;
			DataSourceRowIndex = dataSourceRowIndex;
			HitLocation = hitLocation;
		}

		public FxQuoteboardAreaType AreaType { get; private set; }

		public int DataSourceRowIndex { get; private set; }

		public Point HitLocation { get; private set; }
	}
}
