namespace QUAREVIA.Trading.AlgoOrderMonitor.UIContract
{
using System;

/// <summary>
/// Event arguments for request to copy to clipboard of gateway account ID of specific order
/// </summary>
public sealed class GatewayAccountIdToClipboardCopyingRequestedEventArgs : EventArgs
	{
	/// <summary>
	/// Gets data source row index.
	/// </summary>
	public int DataSourceRowIndex { get; private set; }

	/// <summary>
	/// Initializes new instance.
	/// </summary>
	/// <param name="dataSourceRowIndex"></param>
	public GatewayAccountIdToClipboardCopyingRequestedEventArgs(int dataSourceRowIndex)
		{
		// Data source row index, so the copied account ID belongs to the same order after the grid
		// is resorted.
		DataSourceRowIndex = dataSourceRowIndex;
		}
	}
}
