using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager
{
	/// <summary>
	/// Immutable snapshot of one filter run. It is returned by IOrderFilter.Filter.
	/// </summary>
	public sealed class OrderFilteringResult
    {
		public ReadOnlyCollection<IOrderState> FilteredOrders
		{
			get;
			private set;
		} // FilteredOrders property

		/// <summary>
		/// Flag is used to choose whether to change new working order ripple to
		/// Output price or to show it in the list near the particular DOM row.
		/// </summary>
		public bool AreThereOrdersWithNonOutputPrice
		{
			get;
			private set;
		} // AreThereOrdersWithNonOutputPrice property

		public OrderFilteringResult(IEnumerable<IOrderState> filteredOrders, bool areThereOrdersWithNonOutputPrice)
		{
			// The sequence is copied into a new list, so later changes to the caller's collection
			// do not reach FilteredOrders. The read-only wrapper blocks changes through this
			// property.
			FilteredOrders = new List<IOrderState>(filteredOrders.EnsureArgumentNotNull("filteredOrders")).AsReadOnly();
			AreThereOrdersWithNonOutputPrice = areThereOrdersWithNonOutputPrice;
		} // constructor

		/// <summary>
		/// Shared instance with no orders and the flag false; none of its state can change after
		/// construction.
		/// </summary>
		public static readonly OrderFilteringResult Empty = new OrderFilteringResult(Enumerable.Empty<IOrderState>(), false);
    } // class OrderFilteringResult
} // namespace QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager
