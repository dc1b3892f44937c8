/*
 * Shows a stacked list of orders in a popup form and turns the grid's actions into the component's
 * own events. Show converts each IOrderState into an OrderStateView by raising
 * RequestAdditionalOrderInfo, builds a new StackedOrdersForm, wires its grid events and opens it
 * through PopupWindowHelper; Update merges freshly converted orders into the list the grid is
 * already bound to. Modify and cancel requests from the grid are posted to the owner's message
 * loop before ModifyOrder or CancelOrder is raised. Closing the popup disposes the form and drops
 * the data, so both exist only between Show and close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.UI.AccessoriesContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;

namespace QUAREVIA.Market.UI.Accessories.StackedOrders
{
	public sealed class StackedOrdersPopup : Component, IStackedOrdersView
	{
		private static readonly Size ORDER_ICON_SIZE = new Size(16, 16);

		private List<OrderStateView> _data;

		private readonly Control _owner;

		private StackedOrdersForm _form;
		private IAccountProvider _accountProvider;
		/// <summary>
		/// Shows and closes the form; its closing and closed events drive the optional veto in
		/// onPopupCanceling and the release of the form.
		/// </summary>
		private PopupWindowHelper _popupHelper = new PopupWindowHelper();

		public StackedOrdersPopup(IContainer container, Control owner)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(container, "container");
			_owner = QUAREVIAUtils.EnsureArgumentNotNull(owner);

			container.Add(this);

			initialize();
		}

		public StackedOrdersPopup(Control owner)
		{
			_owner = QUAREVIAUtils.EnsureArgumentNotNull(owner);

			initialize();
		}

		public event EventHandler Closed;
		public event DataEventHandler<IOrderState> OrderDoubleClicked;

		public event EventHandler<RequestOrderInfoEventArgs> RequestAdditionalOrderInfo;
		public event EventHandler<CancelEventArgs> DismissingByFocusChange;

		public void Show(Point location, string caption, IEnumerable<IOrderState> orders)
		{
			// Nothing is shown until the owner has a window handle, which the BeginInvoke calls
			// below also need.
			if (!_owner.IsHandleCreated)
			{
				return;
			}

			// An open popup is closed before a new form replaces _form.
			if (Visible)
			{
				Close();
			}

			// Materializes the conversion once, so RequestAdditionalOrderInfo is raised for each
			// order here, and this list becomes the grid's data source that later merges edit.
			_data = new List<OrderStateView>(convert(orders));

			_form = new StackedOrdersForm() { Text = caption };
			initializeForm();

			_popupHelper.ShowPopup(_owner, _form, location);
		}

		public void Update(string caption, IEnumerable<IOrderState> orders)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(orders, "orders");

			if (_form != null)
			{
				_form.Text = caption;
			}

			// Runs even when no popup is open; the orders are then still converted but nothing is
			// merged.
			updateData(orders);
		}

		public Boolean Visible
		{
			get
			{
				return _popupHelper != null && _popupHelper.IsPopupShown;
			}
		}

		public Boolean IsDraggingFromView
		{
			get
			{
				// Dragging from the view is expressed as turning off the helper's mouse-move
				// filtering.
				return !_popupHelper.ToFilterMouseMoveMessages;
			}

			set
			{
				_popupHelper.ToFilterMouseMoveMessages = !value;
			}
		}

		public Boolean IsPointInView(Point point)
		{
			if (this.Visible && _form != null)
				return _form.Bounds.Contains(point);
			else
				return false;
		}

		public Color BackColor
		{
			get
			{
				return _form.BackColor;
			}
			set
			{
				_form.BackColor = value;
			}
		}

		public event DataEventHandler<Object> DragOrder;
		public event EventHandler<CancelOrderEventArgs> CancelOrder;
		public event EventHandler<ModifyOrderEventArgs> ModifyOrder;

		public event EventHandler<RequestPriceByDistanceEventArgs> RequestPriceByDistance;

		public void Close()
		{
			if (_popupHelper != null)
			{
				_popupHelper.ClosePopup();
			}
		}

		public void RelayChar(Char charToRelay)
		{
			if (this.Visible)
			{
				// Typed characters reach the grid's size editor only while the popup is shown.
				_form.OrdersGrid.RelayCharToSizeEdit(charToRelay);
			}
		}

		public void SetAccountProvider(IAccountProvider accountProvider)
		{
			_accountProvider = QUAREVIAUtils.EnsureArgumentNotNull(accountProvider);
		}

		public void SetOrderGraphics(IOrderGraphics orderGraphics)
		{
			// Needs a form, so it is meant to be called after Show and before the popup closes.
			_form.OrdersGrid.SetOrderGraphics(orderGraphics);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				releaseForm();
				releasePopupHelper();
				clearData();
			}
		}

		private void initialize()
		{
			_popupHelper.PopupClosed += onPopupClosed;
			_popupHelper.PopupCanceling += onPopupCanceling;
		}

		private void onPopupClosed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			releaseForm();
			clearData();

			// Closed goes through the owner's message queue only when focus moved to another
			// application; otherwise it is raised right away.
			if (e.CloseReason == ToolStripDropDownCloseReason.AppFocusChange)
			{
				// Asynchronous event to avoid possible deadlock - the event may be raised as a result of project explorer position binding.
				EventHandler closed = Closed;
				if (closed != null)
				{
					_owner.BeginInvoke(closed, this, e);
				}
			}
			else
			{
				EventsHelper.InvokeEventHandler(Closed, this, e);
			}
		}

		private void initializeForm()
		{
			_form.SuspendLayout();

			_form.OrdersGrid.CancelOrderRequested += onGridCancelOrderRequested;
			_form.OrdersGrid.ModifyOrderRequested += onGridModifyOrderRequested;
			_form.OrdersGrid.OrderPriceRequested += onGridOrderPriceRequested;
			_form.OrdersGrid.OrderDragged += onGridOrderDragged;
			_form.OrdersGrid.OrderDoubleClicked += onGridOrderDoubleClicked;

			// Resizing the grid refits the form, as does each merge that changes rows.
			_form.OrdersGrid.Resize += onGridResize;

			// The grid is bound to _data itself, which MergeToDataSource later edits in place.
			_form.OrdersGrid.SetData(_data);
			_form.AdjustSize();         // Resize form so that it can hold all rows without a scrollbar

			_form.ResumeLayout(true);
		}

		private void onGridOrderDoubleClicked(object sender, DataEventArgs<OrderStateView> e)
		{
			EventsHelper.SafeInvoke(OrderDoubleClicked, this, new DataEventArgs<IOrderState>(e.Data.OrderState));
		}

		private void onGridOrderDragged(object sender, DataEventArgs<OrderStateView> e)
		{
			if (DragOrder != null)
			{
				DragOrder(this, new DataEventArgs<Object>(e.Data.OrderState));
			}
		}

		private void onGridModifyOrderRequested(object sender, DataEventArgs<OrderStateView> e)
		{
			// Need to obtain UI-thread async execution to prevent UI from
			// becoming unresponsive during order modify transaction. Similar
			// change was made for the "cancel order" event.
			_owner.BeginInvoke(new Action<OrderStateView>(doModifyOrder), e.Data);
		}

		private void doModifyOrder(OrderStateView orderStateView)
		{
			ModifyOrderEventArgs modifyOrderEventArgs = new ModifyOrderEventArgs(orderStateView.OrderState, orderStateView.Price, orderStateView.Size);

			EventsHelper.InvokeEventHandler(ModifyOrder, this, modifyOrderEventArgs);

			if (_form == null || _form.IsDisposed) // Graph may be closed in the handlers.
			{
				return;
			}

			// When a handler cancels the modify, the row's size and price edits are discarded and
			// the grid is refreshed so the received values show again.
			if (modifyOrderEventArgs.Cancel)
			{
				orderStateView.Reset();

				if (!_form.OrdersGrid.IsDisposed)
				{
					_form.OrdersGrid.RefreshData();
				}
			}

			// Focus returns to the popup after the handlers have run.
			_form.Activate();
		}

		private void onGridCancelOrderRequested(object sender, CancelOrderEventArgs e)
		{
			// Need to obtain UI-thread async execution to prevent UI from
			// becoming unresponsive during order cancel transaction.
			_owner.BeginInvoke(new Action<CancelOrderEventArgs>(doCancelOrder), e);
		}

		private void doCancelOrder(CancelOrderEventArgs cancelOrderViewEventArgs)
		{
			if (CancelOrder != null)
			{
				// The form is activated only when a handler is subscribed, and only if that
				// handler did not close it.
				CancelOrder(this, cancelOrderViewEventArgs);

				if (_form != null && !_form.IsDisposed)
				{
					_form.Activate();
				}
			}
		}

		private void onGridOrderPriceRequested(object sender, RequestPriceByDistanceEventArgs e)
		{
			EventsHelper.InvokeEventHandler(RequestPriceByDistance, this, e);
		}

		private void onGridResize(object sender, EventArgs e)
		{
			_form.AdjustSize();
		}

		private void releaseForm()
		{
			if ((_form != null) && (_form.OrdersGrid != null))
			{
				_form.OrdersGrid.CancelOrderRequested -= onGridCancelOrderRequested;
				_form.OrdersGrid.ModifyOrderRequested -= onGridModifyOrderRequested;
				_form.OrdersGrid.OrderPriceRequested -= onGridOrderPriceRequested;
				_form.OrdersGrid.OrderDragged -= onGridOrderDragged;
				_form.OrdersGrid.OrderDoubleClicked -= onGridOrderDoubleClicked;

				_form.OrdersGrid.Resize -= onGridResize;
			}

			// Handlers are detached before disposal so the old grid keeps no references to this
			// component.
			DisposeUtility.Dispose(ref _form);
		}

		private void releasePopupHelper()
		{
			if (_popupHelper != null)
			{
				_popupHelper.PopupClosed -= onPopupClosed;
				_popupHelper.PopupCanceling -= onPopupCanceling;
			}

			DisposeUtility.Dispose(ref _popupHelper);
		}

		private void clearData()
		{
			_data = null;
		}

		/// <summary>
		/// Lazy: runs only when the result is enumerated. Orders that no handler marked Handled are
		/// left out, and the account provider must be set by then to name each row's account.
		/// </summary>
		private IEnumerable<OrderStateView> convert(IEnumerable<IOrderState> orders)
		{
			foreach (IOrderState order in orders)
			{
				RequestOrderInfoEventArgs orderInfoArgs = retrieveAdditionalInfo(order, ORDER_ICON_SIZE);
				if (orderInfoArgs.Handled)
				{
					AccountData account = _accountProvider.GetAccount(order.AccountId);

					yield return new OrderStateView(orderInfoArgs, account.Name);
				}
			}
		}

		private RequestOrderInfoEventArgs retrieveAdditionalInfo(IOrderState orderState, Size iconSize)
		{
			RequestOrderInfoEventArgs requestOrderInfoEventArgs = new RequestOrderInfoEventArgs(orderState, iconSize);

			EventsHelper.InvokeEventHandler(RequestAdditionalOrderInfo, this, requestOrderInfoEventArgs);

			return requestOrderInfoEventArgs;
		}

		private void updateData(IEnumerable<IOrderState> orders)
		{
			List<OrderStateView> newData = new List<OrderStateView>(convert(orders));
			// Merging happens only while data is held, between Show and close; the refresh and
			// resize follow only when the merge reported a change.
			if ((_data != null)
				&& OrderStateView.MergeToDataSource(_data, newData)
				&& (_form != null)
				&& !_form.IsDisposed)
			{
				_form.OrdersGrid.RefreshData();

				_form.AdjustSize();
			}
		}

		private void onPopupCanceling(object sender, ToolStripDropDownClosingEventArgs e)
		{
			// In case of any other close reason we honour the caller's intent to eventually close the window.
			if (e.CloseReason == ToolStripDropDownCloseReason.AppFocusChange ||
				e.CloseReason == ToolStripDropDownCloseReason.AppClicked ||
				e.CloseReason == ToolStripDropDownCloseReason.Keyboard)
			{
				// Forward the query to w/p  who can prevent the window from closing.
				CancelEventArgs args = new CancelEventArgs();
				EventsHelper.InvokeEventHandler(DismissingByFocusChange, this, args);
				e.Cancel = args.Cancel;
			}
		}
	}
}
