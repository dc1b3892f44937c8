namespace QUAREVIA.Trading.AlgoOrderMonitor.UIContract
{
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;

/// <summary>
/// Data of column sorting.
/// </summary>
public sealed class ColumnSortingData
	{
	/// <summary>
	/// Gets sorting column data source index.
	/// </summary>
	public int DataSourceColumnIndex { get; private set; }

	/// <summary>
	/// Gets sorting column direction.
	/// </summary>
	public SortingDirection ColumnSortingDirection { get; private set; }
	
	/// <summary>
	/// Initializes new instance.
	/// </summary>
	/// <param name="dataSourceColumnIndex"></param>
	/// <param name="columnSortingDirection"></param>
	public ColumnSortingData(int dataSourceColumnIndex, SortingDirection columnSortingDirection)
		{
		// The column is given by its data source index, so sorting survives column reordering in
		// the grid.
		DataSourceColumnIndex = dataSourceColumnIndex;
		ColumnSortingDirection = columnSortingDirection;
		}
	}
}
