/*
 * Wraps a detailed DOM view object, passing symbol, account, price and color calls straight
 * through to it. The constructor registers an events handler with the view. When that handler
 * reports the closed event type, the wrapper raises Closing, detaches the handler and releases the
 * view. Close detaches the handler first, then closes and releases the view. Because of that
 * order, an explicit Close never raises Closing. Colors arrive as a contract object, are converted
 * to COM color values and are copied into a DetailedDomColorSettings table before being applied.
 */
using System;
using System.Drawing;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.Accessories;
using QUAREVIA.Market.UI.AccessoriesContract;

namespace QUAREVIA.Market.UI.Accessories
{
	internal sealed class DetailedDomView : IDetailedDomView
	{
		#region Fields ----------------------------------------------------------
		/// <summary>
		/// Sent by ResetSelectedPrice in place of a real price; as a double it equals -2147483648.
		/// </summary>
		private const double INVALID_PRICE = int.MinValue;
		/// <summary>
		/// The event type that onQuareviaObjectEventsHandlerObjectChanged treats as the view having
		/// closed; all other event types are ignored.
		/// </summary>
		private const int OBJECT_EVENT_CLOSED = 107;

		private readonly ICQGDetailedDOMView _detailedDomView;
		/// <summary>
		/// Kept in a field so that release can unsubscribe from the same handler instance that was
		/// given to the view.
		/// </summary>
		private readonly QuareviaObjectEventsHandler _closeHandler;
		#endregion

		#region Properties (public) ---------------------------------------------
		public bool IsVerticalLayout
		{
            // The view reports flags as integers, so any nonzero value maps to true.
            get { return _detailedDomView.IsVerticalLayout() != 0; } 
		}

		public bool IsInPage
		{
            get { return _detailedDomView.IsInPage() != 0; } 
		}

		public int HeightForVerticalLayout
		{
            get { return _detailedDomView.GetHeightForVerticalLayout(); } 
		}

		public int WidthForHorizontalLayout
		{
            get { return _detailedDomView.GetWidthForHorizontalLayout(); }
		}

		public Rectangle Rectangle
		{
			get
			{
				int x, y, cx, cy;
				// The last two outputs are used as the rectangle's width and height, not as a
				// right and bottom edge.
				_detailedDomView.GetWindowRect(out x, out y, out cx, out cy);
				return new Rectangle(x, y, cx, cy);
			}
		}
		#endregion

		#region Constructors ----------------------------------------------------
		/// <summary>
		/// Initializes a new instance of the <see cref="DetailedDomView"/> class.
		/// </summary>
		/// <param name="detailedDomView">Ao detailed DOM view.</param>
		public DetailedDomView(ICQGDetailedDOMView detailedDomView)
		{
			_detailedDomView = QUAREVIAUtils.EnsureArgumentNotNull(
				detailedDomView,
				"detailedDomView");

			_closeHandler = new QuareviaObjectEventsHandler();
			// Subscribing before SetEventsHandler makes sure no event the view raises through this
			// handler is missed.
			_closeHandler.ObjectChanged += onQuareviaObjectEventsHandlerObjectChanged;
            _detailedDomView.SetEventsHandler(_closeHandler);
		}
		#endregion

		#region IDetailedDomView Members ----------------------------------------
		public event EventHandler<EventArgs> Closing;

		public void SetAccount(int gatewayAccountId, string subAccount)
		{
			_detailedDomView.SetAccount(gatewayAccountId, subAccount);
		}

		public void SetColorSettings(AccessoriesContract.DetailedDomColorSettings detailedDOMColorSettings)
		{
			// Twelve colors are copied, one entry per contract property. Each System.Drawing color
			// goes through ToColorRef to become the uint value the table stores.
			var detailedDomColorSettings = new DetailedDomColorSettings();
			detailedDomColorSettings.SetColor(EDetailedDomColors.quareviaVolumeAskBackColor,
				detailedDOMColorSettings.VolumeAskBackgroundColor.ToColorRef());
			detailedDomColorSettings.SetColor(EDetailedDomColors.quareviaVolumeAskFontColor,
				detailedDOMColorSettings.VolumeAskTextColor.ToColorRef());
			detailedDomColorSettings.SetColor(EDetailedDomColors.quareviaVolumeBidBackColor,
				detailedDOMColorSettings.VolumeBidBackgroundColor.ToColorRef());
			detailedDomColorSettings.SetColor(EDetailedDomColors.quareviaVolumeBidFontColor,
				detailedDOMColorSettings.VolumeBidTextColor.ToColorRef());
			detailedDomColorSettings.SetColor(EDetailedDomColors.quareviaQueueAskFontColor,
				detailedDOMColorSettings.QueueAskFontColor.ToColorRef());
			detailedDomColorSettings.SetColor(EDetailedDomColors.quareviaQueueInMarketFontColor,
				detailedDOMColorSettings.QueueInMarketFontColor.ToColorRef());
			detailedDomColorSettings.SetColor(EDetailedDomColors.quareviaQueueBidFontColor,
				detailedDOMColorSettings.QueueBidFontColor.ToColorRef());
			detailedDomColorSettings.SetColor(EDetailedDomColors.quareviaQueueAskBackColor,
				detailedDOMColorSettings.QueueAskBackgroundColor.ToColorRef());
			detailedDomColorSettings.SetColor(EDetailedDomColors.quareviaQueueBidBackColor,
				detailedDOMColorSettings.QueueBidBackgroundColor.ToColorRef());
			detailedDomColorSettings.SetColor(EDetailedDomColors.quareviaDOMAskBackColor,
				detailedDOMColorSettings.DomAskBackgroundColor.ToColorRef());
			detailedDomColorSettings.SetColor(EDetailedDomColors.quareviaDOMInMarketBackColor,
				detailedDOMColorSettings.DomInMarketBackgroundColor.ToColorRef());
			detailedDomColorSettings.SetColor(EDetailedDomColors.quareviaDOMBidBackColor,
				detailedDOMColorSettings.DomBidBackgroundColor.ToColorRef());

			// The view receives the whole table in one call after every entry is filled.
			_detailedDomView.SetColorSettings(detailedDomColorSettings);
		}

		public void SetSelectedPrice(double price)
		{
			_detailedDomView.SetPrice(price);
		}

		public void ResetSelectedPrice()
		{
			_detailedDomView.SetPrice(INVALID_PRICE);
		}

		public void SetSymbol(string symbol)
		{
			// A null symbol becomes an empty string, so the view never receives null.
			_detailedDomView.SetSymbol(symbol ?? string.Empty);
		}

		public void Close()
		{
			// Detaching before Close means a closed event that follows the explicit close no
			// longer reaches the handler, so Closing is not raised.
			release();
            _detailedDomView.Close();
            // Releases the COM wrapper after the view is closed, because the wrapper must not be
            // used afterwards.
            RcwProxy.Release(_detailedDomView);
		}
		#endregion

		#region Methods (private) -----------------------------------------------
		private void onQuareviaObjectEventsHandlerObjectChanged(object sender, ObjectChangedEventArgs e)
		{
			if (e.EventType == OBJECT_EVENT_CLOSED)
			{
				// Subscribers are notified while the view object is still attached, before release
				// and the COM release run.
				EventsHelper.InvokeEventHandler(Closing, this, EventArgs.Empty);
				release();
				RcwProxy.Release(_detailedDomView);
			}
		}

		private void release()
		{
			_closeHandler.ObjectChanged -= onQuareviaObjectEventsHandlerObjectChanged;
            // Clears the view's reference to the handler as well, so the view and the handler no
            // longer point at each other.
            _detailedDomView.SetEventsHandler(null);
        }
		#endregion
	}
}
