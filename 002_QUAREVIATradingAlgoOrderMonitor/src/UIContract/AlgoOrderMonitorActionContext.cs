namespace QUAREVIA.Trading.AlgoOrderMonitor.UIContract
{
using System.Drawing;

/// <summary>
/// Mouse click location context.
/// </summary>
public sealed class AlgoOrderMonitorActionContext
	{
	/// <summary>
	/// Defines data of empty context.
	/// </summary>
	public static AlgoOrderMonitorActionContext Empty = new AlgoOrderMonitorActionContext(AlgoOrderMonitorAreaType.Default, null, null, Point.Empty);

	/// <summary>
	/// Gets mouse click area type.
	/// </summary>
	public AlgoOrderMonitorAreaType AreaType { get; private set; }

	/// <summary>
	/// Gets data source row index.
	/// </summary>
	public int? DataSourceRowIndex { get; private set; }
	
	/// <summary>
	/// Gets data source column index.
	/// </summary>
	public int? DataSourceColumnIndex { get; private set; }

	/// <summary>
	/// Gets mouse click location relative to grid control.
	/// </summary>
	public Point HitLocation { get; private set; }

	/// <summary>
	/// Initializes new instance.
	/// </summary>
	/// <param name="areaType"></param>
	/// <param name="dataSourceRowIndex"></param>
	/// <param name="dataSourceColumnIndex"></param>
	/// <param name="hitLocation"></param>
	public AlgoOrderMonitorActionContext(AlgoOrderMonitorAreaType areaType, int? dataSourceRowIndex, int? dataSourceColumnIndex, Point hitLocation)
		{
		// Row and column indexes are null when the click did not land on a cell; the Empty
		// instance uses the Default area with both null.
		AreaType = areaType;
		DataSourceRowIndex = dataSourceRowIndex;
		DataSourceColumnIndex = dataSourceColumnIndex;
		HitLocation = hitLocation;
		}
	}
}
