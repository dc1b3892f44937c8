using System;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Trading.FxQuoteboard.Domain;

namespace QUAREVIA.Trading.FxQuoteboard.UIContract
{
	/// <summary>
	/// An order the user asked for from the buy or sell button of a data source row.
	/// </summary>
	public sealed class OrderPlacementRequestedEventArgs : EventArgs
	{
		public OrderPlacementRequestedEventArgs(int dataSourceRowIndex, OrderSide orderSide, OrderPlacementAction action)
		{
			DataSourceRowIndex = dataSourceRowIndex;
			OrderSide = orderSide;
			Action = action;
		}

		public int DataSourceRowIndex { get; private set; }

		public OrderSide OrderSide { get; private set; }

		public OrderPlacementAction Action { get; private set; }
	}
}
