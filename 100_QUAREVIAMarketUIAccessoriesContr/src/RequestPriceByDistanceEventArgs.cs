using System;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.UI.AccessoriesContract
{
	/// <summary>
	/// EventHandler's event arguments for RequestPriceByDistance event 
	/// </summary>
	public sealed class RequestPriceByDistanceEventArgs : System.ComponentModel.CancelEventArgs
	{
		/// <summary>
		/// Get or sets the related QUAREVIA data model order
		/// </summary>
		public IOrderState Order;

		#region Public/internal members

		/// <summary>
		/// Gets value that indicates distance change: positive value increases price and negative value decreases price
		/// </summary>
		public int DistanceChange { get; private set; }

		/// <summary>
		/// Gets or sets text of price formatted according options so ready to put into UI
		/// </summary>
		public string FormattedPrice { get; set; }

		/// <summary>
		/// RequestPriceByDistanceEventArgs constructor
		/// </summary>
		/// <param name="order">related QUAREVIA data model order</param>
		/// <param name="distanceChange">price change distance to request, positive value increases price and negative value decreases price</param>
		/// <param name="formattedPrice">initial formatted by default price (that may be modified if event is cancelled)</param>
		public RequestPriceByDistanceEventArgs(IOrderState order, int distanceChange, string formattedPrice)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			// An empty price is rejected as well as null, because the view shows FormattedPrice as
			// it stands and a blank value would leave nothing to show.
			if (string.IsNullOrEmpty(formattedPrice))
			{
				throw new ArgumentException(nameof(formattedPrice));
			}

			// Order is a public field, unlike the read-only properties, so a handler can replace
			// it after construction.
			Order = order;
			DistanceChange = distanceChange;
			// FormattedPrice starts as the default text and stays settable, so a handler can
			// overwrite it when it cancels the event.
			FormattedPrice = formattedPrice;
		}

		#endregion
	}
}
