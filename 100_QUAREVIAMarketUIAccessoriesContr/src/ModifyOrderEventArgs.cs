using System;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.UI.AccessoriesContract
{
	/// <summary>
	/// EventHandler's event arguments for ModifyOrder event 
	/// </summary>
	public sealed class ModifyOrderEventArgs : System.ComponentModel.CancelEventArgs
	{
		#region Public/internal members

		/// <summary>
		/// Gets object that implements <see cref="IOrderState"/> interface to indicate modified order
		/// </summary>
		public IOrderState Order { get; private set; }

		/// <summary>
		/// Gets new order price
		/// </summary>
		public string NewOrderPrice { get; private set; }

		/// <summary>
		/// Gets new order size
		/// </summary>
		public string NewOrderSize { get; private set; }

		/// <summary>
		/// ModifyOrderEventArgs constructor
		/// </summary>
		/// <param name="order">object that implements <see cref="IOrderState"/> interface to indicate modified order</param>
		/// <param name="newOrderPrice">new order price</param>
		/// <param name="newOrderSize">new order size</param>
		public ModifyOrderEventArgs(IOrderState order, string newOrderPrice, string newOrderSize)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			// Empty strings fail here just as null does, and both raise ArgumentNullException, so
			// callers cannot tell the two cases apart by exception type.
			if (string.IsNullOrEmpty(newOrderPrice))
			{
				throw new ArgumentNullException(nameof(newOrderPrice));
			}

			if (string.IsNullOrEmpty(newOrderSize))
			{
				throw new ArgumentNullException(nameof(newOrderSize));
			}

			// The price and size stay as the text the user entered; any parsing or range check is
			// left to the handler.
			Order = order;
			NewOrderPrice = newOrderPrice;
			NewOrderSize = newOrderSize;
		}

		#endregion
	}
}
