using System;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.UI.AccessoriesContract
{
	/// <summary>
	/// Defines possible user actions that may cause such events as CancelOrder
	/// </summary>
	public enum StackedOrdersUserActions
	{
		/// <summary>
		/// Delete key is pressed in stacked orders
		/// </summary>
		DeleteKeyPressed,

		/// <summary>
		/// 'X' button is clicked in top-right corner of stacked orders
		/// </summary>
		XButtonClicked,
		/// <summary>Used by 143's StackedOrdersController.</summary>
		CancelAllOrders = 2,
		/// <summary>Used by 143's StackedOrdersController.</summary>
		CancelAllOrdersOfSameSideOnly = 3
	}

	/// <summary>
	/// EventHandler's event arguments for CancelOrder event 
	/// </summary>
	public sealed class CancelOrderEventArgs : System.ComponentModel.CancelEventArgs
	{
		#region Public/internal members

		/// <summary>
		/// Gets object that implements <see cref="IOrderState"/> interface to indicate cancelled order
		/// </summary>
		public IOrderState Order { get; private set; }

		/// <summary>
		/// Gets <see cref="StackedOrdersUserActions"/> value which related to this object
		/// </summary>
		public StackedOrdersUserActions RelatedUserAction { get; private set; }

		/// <summary>
		/// Gets value that indicates whether shift key was pressed during cancellation instruction request or not
		/// </summary>
		public bool InvertCancellationInstruction { get; private set; }

		/// <summary>
		/// CancelOrderEventArgs constructor
		/// </summary>
		/// <param name="order">object that implements <see cref="IOrderState"/> interface to indicate cancelled order</param>
		/// <param name="relatedUserAction">
		/// this member can help invoker that handling result depends on user action (otherwise it is impossible to
		/// track what actually did user to lead order cancellation instruction)
		/// </param>
		/// <param name="invertCancellationInstruction">
		/// value that indicates whether shift key was pressed during cancellation instruction request or not
		/// </param>
		public CancelOrderEventArgs(IOrderState order, StackedOrdersUserActions relatedUserAction, bool invertCancellationInstruction)
		{
			// Order is required because handlers act on the order itself; a null order is rejected
			// here so the event is never raised without a target.
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			// The properties have private setters, so these values are fixed once the event is
			// built; handlers can only flip Cancel, inherited from CancelEventArgs.
			Order = order;
			RelatedUserAction = relatedUserAction;
			// This flag records whether shift was held, so a handler can reverse its usual cancel
			// behaviour for that one request.
			InvertCancellationInstruction = invertCancellationInstruction;
		}

		#endregion
	}
}
