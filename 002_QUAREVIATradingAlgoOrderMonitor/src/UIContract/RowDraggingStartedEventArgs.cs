namespace QUAREVIA.Trading.AlgoOrderMonitor.UIContract
{
using System;

/// <summary>
/// Event arguments for row dragging event.
/// </summary>
public sealed class RowDraggingStartedEventArgs : EventArgs
	{
	/// <summary>
	/// Gets data source row index of dragged row.
	/// </summary>
	public int DataSourceRowIndex { get; private set; }

	/// <summary>
	/// Initializes new instance.
	/// </summary>
	/// <param name="dataSourceRowIndex"></param>
	public RowDraggingStartedEventArgs(int dataSourceRowIndex)
		{
		// Data source row index of the dragged order, independent of its visible position.
		DataSourceRowIndex = dataSourceRowIndex;
		}
	}
}
