using System;

namespace QUAREVIA.Trading.FxQuoteboard.UIContract
{
	/// <summary>
	/// A new order size entered on the order size panel of a data source row.
	/// </summary>
	public sealed class OrderSizeChangeRequestedEventArgs : EventArgs
	{
		public OrderSizeChangeRequestedEventArgs(int dataSourceRowIndex, decimal orderSize, decimal icebergVisibleOrderSize)
		{
			DataSourceRowIndex = dataSourceRowIndex;
			OrderSize = orderSize;
			IcebergVisibleOrderSize = icebergVisibleOrderSize;
		}

		public int DataSourceRowIndex { get; private set; }

		public decimal OrderSize { get; private set; }

		public decimal IcebergVisibleOrderSize { get; private set; }
	}
}
