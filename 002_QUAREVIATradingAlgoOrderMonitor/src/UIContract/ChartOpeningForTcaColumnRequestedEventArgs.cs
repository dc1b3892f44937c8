namespace QUAREVIA.Trading.AlgoOrderMonitor.UIContract
{
using System;

/// <summary>
/// Event arguments for request for charting one TCA column of specific order.
/// </summary>
public sealed class ChartOpeningForTcaColumnRequestedEventArgs : EventArgs
	{
	/// <summary>
	/// Gets data source row index.
	/// </summary>
	public int DataSourceRowIndex { get; private set; }

	/// <summary>
	/// Gets data source column index.
	/// </summary>
	public int DataSourceColumnIndex { get; private set; }

	/// <summary>
	/// Initializes new instance.
	/// </summary>
	/// <param name="dataSourceRowIndex"></param>
	/// <param name="dataSourceColumnIndex"></param>
	public ChartOpeningForTcaColumnRequestedEventArgs(int dataSourceRowIndex, int dataSourceColumnIndex)
		{
		// Both indexes are in data source terms, independent of the visible order of rows and
		// columns.
		DataSourceRowIndex = dataSourceRowIndex;
		DataSourceColumnIndex = dataSourceColumnIndex;
		}
	}
}
