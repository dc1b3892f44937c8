namespace QUAREVIA.Trading.AlgoOrderMonitor.UIContract
{
using System;

/// <summary>
/// Event arguments for request for charting TCA columns of specific order.
/// </summary>
public sealed class ChartOpeningForAllTcaColumnsRequestedEventArgs : EventArgs
	{
	/// <summary>
	/// Gets data source row index.
	/// </summary>
	public int DataSourceRowIndex { get; private set; }

	/// <summary>
	/// Initializes new instance.
	/// </summary>
	/// <param name="dataSourceRowIndex"></param>
	public ChartOpeningForAllTcaColumnsRequestedEventArgs(int dataSourceRowIndex)
		{
		// The index refers to the data source row, not the visible grid row, so it stays valid
		// when the grid is sorted.
		DataSourceRowIndex = dataSourceRowIndex;
		}
	}
}
