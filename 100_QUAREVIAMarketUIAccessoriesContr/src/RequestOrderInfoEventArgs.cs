using System;
using System.Drawing;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.UI.AccessoriesContract
{
	/// <summary>
	/// EventHandler's event arguments for RequestAdditionalOrderInfo event 
	/// </summary>
	public class RequestOrderInfoEventArgs : EventArgs
	{
		#region Public/internal members

		/// <summary>
		/// Gets object that implements <see cref="IOrderState"/> interface to indicate order for which additional info is requested
		/// </summary>
		public IOrderState Order { get; private set; }

		/// <summary>
		/// Gets the requested size of additional icon
		/// </summary>
		public Size IconSize { get; private set; }

		/// <summary>
		/// Gets or sets data about order
		/// </summary>
		public OrderInfoIconData OrderInfoIconData { get; set; }

		/// <summary>
		/// Gets or sets an order type image
		/// </summary>
		public Image OrderTypeIcon { get; set; }

		/// <summary>
		/// Gets or sets the price of an order
		/// </summary>
		public string Price { get; set; }

		/// <summary>
		/// Gets or sets the size of an order
		/// </summary>
		public string Size { get; set; }

		/// <summary>
		/// Gets or sets the filled size of an order
		/// </summary>
		public string FilledSize { get; set; }

		/// <summary>
		/// Gets or sets an order type string
		/// </summary>
		public string OrderTypeString { get; set; }

		/// <summary>
		/// Gets or sets an order side string
		/// </summary>
		public string OrderSideString { get; set; }

		/// <summary>
		/// Gets or sets whether an order is allowed to modify
		/// </summary>
		public bool IsAllowedToModifyOrder { get; set; }

		/// <summary>
		/// Gets or sets whether an event was handled or not (if false default icon should be shown)
		/// </summary>
		public bool Handled { get; set; }

		/// <summary>
		/// RequestOrderInfoEventArgs constructor
		/// </summary>
		/// <param name="order">object that implements <see cref="IOrderState"/> interface to indicate order for which additional info is requested</param>
		/// <param name="iconSize">requested size of additional icon</param>
		public RequestOrderInfoEventArgs(IOrderState order, Size iconSize)
		{
			// Only the order is checked; IconSize is a struct and is stored as given, so a zero
			// size passes through unchanged.
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			// The handler fills in the settable members; everything else keeps its default, so
			// strings and images stay null and the flags false until a handler sets them.
			Order = order;
			// IconSize is read-only, so the requested size stays fixed for every handler that sees
			// this event.
			IconSize = iconSize;

			// OrderInfoIconData is created up front so handlers can set its members straight away
			// without a null check, unless a handler replaces it with null.
			OrderInfoIconData = new OrderInfoIconData();
		}

		#endregion
	}
}
