/*
 * Says whether inside-market working orders exist, with their size and icon. The parameterless
 * constructor gives the empty state (false, zero, no icon); the public two-argument one always
 * sets the flag true through the private constructor.
 */
using System.Drawing;

namespace QUAREVIA.Monitor.Domain.Data.CellsData
{
	public sealed class InsideMarketWorkingOrderData
	{
		public InsideMarketWorkingOrderData()
			: this(false, decimal.Zero, null)
		{
		}

		public InsideMarketWorkingOrderData(decimal ordersSize, Image insideMarketIcon)
			: this(true, ordersSize, insideMarketIcon)
		{
		}

		InsideMarketWorkingOrderData(bool isInsideMarketOrdersExist, decimal ordersSize, Image insideMarketIcon)
		{
			IsInsideMarketOrdersExist = isInsideMarketOrdersExist;
			OrdersSize = ordersSize;
			InsideMarketIcon = insideMarketIcon;
		}

		public bool IsInsideMarketOrdersExist { get; private set; }

		public decimal OrdersSize { get; private set; }

		public Image InsideMarketIcon { get; private set; }
	}
}
