using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Market.UI.AccessoriesContract
{
	/// <summary>
	/// Interface to provide set of required interactions between view and presenter to manage stacked orders view
	/// </summary>
	public interface IStackedOrdersView
	{
		/// <summary>
		/// Method to show stacked orders view as an entry point for presenter
		/// </summary>
		/// <param name="location">location in screen</param>
		/// <param name="caption">caption to be shown in header</param>
		/// <param name="orders">list of <see cref="IOrderState"/> interface objects those form corresponding view's state</param>
		void Show(Point location, string caption, IEnumerable<IOrderState> orders);

		/// <summary>
		/// Method to update content and caption of stacked orders in runtime
		/// </summary>
		/// <param name="caption">caption to be shown in header</param>
		/// <param name="orders">list of <see cref="IOrderState"/> interface objects those form corresponding view's state</param>
		void Update(string caption, IEnumerable<IOrderState> orders);

		/// <summary>
		/// This read-only property indicate whether view is visible or not
		/// </summary>
		bool Visible { get; }

		/// <summary>
		/// Indicates that Presenter is currently processing "drag & release"-sequence
		/// </summary>
		bool IsDraggingFromView { get; set; }

		/// <summary>
		/// Gets or sets color for Stacked Orders View background
		/// </summary>
		Color BackColor { get; set; }

		/// <summary>
		/// Method to perform closing / disposing
		/// </summary>
		void Close();

		/// <summary>
		/// Method to relay character from DOM to stacked orders
		/// </summary>
		/// <remarks>This is a hack to have "e.Handler = true" from DOM, otherwise, we might observe that DOM is processing "press any key" event as usual too</remarks>
		/// <param name="charToRelay">character to relay from DOM to stacked orders</param>
		void RelayChar(char charToRelay);

		/// <summary>
		/// Provider of accounts to let view filter orders (the only those with specified account should be shown)
		/// </summary>
		/// <param name="accountProvider">account provider to be stored</param>
		void SetAccountProvider(IAccountProvider accountProvider);

		/// <summary>
		/// Provider of order graphics to create orders marks those are shown near orders
		/// </summary>
		/// <param name="orderGraphics">order graphics to be stored</param>
		void SetOrderGraphics(IOrderGraphics orderGraphics);

		/// <summary>
		/// EventHandler to raise cancel event. Cancel request is known to expire before result is received. Not cancelled order should be shown again to prevent user from accidental 'sure order cancellation' mislead, once its been discovered order cancellation didn't happen.
		/// </summary>
		event EventHandler<CancelOrderEventArgs> CancelOrder;

		/// <summary>
		/// EventHandler to raise when view requests to modify order (non-DOM or DOM mode (window or page mode) is used) after advanced dialog is already perfomed and New Price, New Size and Order are provided in method's arguments
		/// </summary>
		event EventHandler<ModifyOrderEventArgs> ModifyOrder;

		/// <summary>
		/// EventHandler to raise when view requests to modify order price by distance (DOM mode is used to drag order further or closer to market bid/ask). Distance change, formatted price and Order are provided in method's arguments
		/// </summary>
		event EventHandler<RequestPriceByDistanceEventArgs> RequestPriceByDistance;

		/// <summary>
		/// EventHandler to raise when view requests to close itself
		/// </summary>
		event EventHandler Closed;

		/// <summary>
		/// Event to request additional information for an order. Any event handlers need to be able to handle a null order image object
		/// </summary>
		event EventHandler<RequestOrderInfoEventArgs> RequestAdditionalOrderInfo;

		/// <summary>
		/// Event to inform that stacked orders are about to lose focus and stacked orders will be closed
		/// </summary>
		event EventHandler<CancelEventArgs> DismissingByFocusChange;

		/// <summary>
		/// Event raised when a double click occurs on an order. The Data field provides the order that has been double clicked
		/// </summary>
		event DataEventHandler<IOrderState> OrderDoubleClicked;

		/// <summary>
		/// The EventHandler for drag orders
		/// </summary>
		event DataEventHandler<object> DragOrder;

		/// <summary>
		/// Gets whether a point is in Stacked Orders View (client / screen coordinates)
		/// </summary>
		/// <param name="point">point to be processed</param>
		bool IsPointInView(Point point);
	}
}
