namespace QUAREVIA.Trading.AlgoOrderMonitor.UIContract
{
using System;

/// <summary>
/// Event arguments for request to copy to clipboard of client order ID of specific order
/// </summary>
public sealed class ClientOrderIdToClipboardCopyingRequestedEventArgs : EventArgs
	{
	/// <summary>
	/// Gets data source row index.
	/// </summary>
	public int DataSourceRowIndex { get; private set; }

	/// <summary>
	/// Initializes new instance.
	/// </summary>
	/// <param name="dataSourceRowIndex"></param>
	public ClientOrderIdToClipboardCopyingRequestedEventArgs(int dataSourceRowIndex)
		{
		// Data source row index, so the copied ID belongs to the same order after the grid is
		// resorted.
		DataSourceRowIndex = dataSourceRowIndex;
		}
	}
}
