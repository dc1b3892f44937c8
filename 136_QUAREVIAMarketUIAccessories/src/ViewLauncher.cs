/*
 * Opens or activates trading application views through the application object returned by the
 * injected factory. The public methods pick a document type and delegate to one of four private
 * helpers. activateOrLaunchNewQuareviaView reuses an existing view by type and symbol.
 * launchQuareviaView opens a view from a source document with a launch command.
 * launchPreferredTriView opens the preferred view for a document, and
 * activateOrAddDefaultDoubleClickView chooses between symbol-based and document-based opening.
 * Each helper catches and logs every exception, so a failed launch yields null or does nothing
 * instead of throwing to the caller.
 */
using System;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.UI.AccessoriesContract;

namespace QUAREVIA.Market.UI.Accessories
{
	public sealed class ViewLauncher : IViewLauncher
	{
		#region Fields ----------------------------------------------------------
        /// <summary>
        /// Launch commands passed to LaunchView. Charts pass the intraday or historical command,
        /// and the other document-based views pass the empty command.
        /// </summary>
        private const int VIEW_LAUNCHING_COMMAND_EMPTY = 0;
        private const int VIEW_LAUNCHING_COMMAND_CHART_LAST_INTRADAY = 2;
        private const int VIEW_LAUNCHING_COMMAND_CHART_LAST_HISTORICAL = 3;

        private readonly IAoObjectsFactory _aoObjectsFactory;
		#endregion

		#region Properties (private) --------------------------------------------
		/// <summary>
		/// Document type to launch on TRI double click.
		/// </summary>
		private DocType doubleClickViewType
        {
            // Read from the application on each access rather than cached, so a change in the
            // application's setting is seen on the next double click.
            get { return _aoObjectsFactory.GetQuareviaApplication().DoubleClickViewType; }
        }
		#endregion

		#region Properties (private) --------------------------------------------
		/// <summary>
		/// Preferred document type for TRI views.
		/// </summary>
		private DocType preferredTRIViewType
        {
            get { return _aoObjectsFactory.GetQuareviaApplication().PreferredTRIViewType; }
        }
		#endregion

        #region Constructors ----------------------------------------------------
        public ViewLauncher(IAoObjectsFactory aoObjectsFactory)
		{
			// The factory is held rather than the application, and the application is fetched
			// again on every call.
			_aoObjectsFactory = QUAREVIAUtils.EnsureArgumentNotNull(aoObjectsFactory, "aoObjectsFactory");
		}
		#endregion

		#region IViewLauncher Members -------------------------------------------
		public void LaunchOrdersAndPositionsView(string symbol)
		{
			// Reuses an open view of the same type when the application has one; any failure only
			// logs.
			activateOrLaunchNewQuareviaView(DocType.quareviaDocTypeOrderPositionTracker, symbol);
		}

		public void LaunchPreferredTriView(long zallaBexDocumentId)
		{
			launchPreferredTriView(zallaBexDocumentId);
		}

		public void LaunchOrderInfoView(AccountId accountId, string gatewayOrderId)
		{
			// Arguments are checked before any view is opened, so bad input throws here instead of
			// opening an empty order info view.
			QUAREVIAUtils.VerifyArgumentNotNull(accountId, "accountId");
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(gatewayOrderId, "gatewayOrderId");

			// The view is opened with an empty symbol and then pointed at the order. If launching
			// fails or the result is not an order info view, the call silently does nothing.
			var orderInfoView = activateOrLaunchNewQuareviaView(DocType.quareviaDocTypeOrderInfoView, string.Empty) as ICQGOrderInfoView;
			if (orderInfoView != null)
			{
				orderInfoView.SetupOrderInfo(accountId.GatewayAccountId, gatewayOrderId);
			}
		}

		public void LaunchOrderDeskView(string symbol)
		{
			activateOrLaunchNewQuareviaView(DocType.quareviaDocTypeOrderDesk, symbol);
		}

		public void LaunchIntradayChartView(long sourceZallaBexDocumentId)
		{
			// Intraday and historical charts share the chart document type and differ only in the
			// launch command.
			launchQuareviaView(
				sourceZallaBexDocumentId,
				DocType.quareviaDocTypeChart,
				VIEW_LAUNCHING_COMMAND_CHART_LAST_INTRADAY);
		}

		public void LaunchHistoricalChartView(long sourceZallaBexDocumentId)
		{
			launchQuareviaView(
				sourceZallaBexDocumentId,
				DocType.quareviaDocTypeChart,
				VIEW_LAUNCHING_COMMAND_CHART_LAST_HISTORICAL);
		}

		public void LaunchTimeAndSalesView(long sourceZallaBexDocumentId)
		{
			launchQuareviaView(
				sourceZallaBexDocumentId,
				DocType.quareviaDocTypeTimeSales,
				VIEW_LAUNCHING_COMMAND_EMPTY);
		}

		public void LaunchSnapQuoteView(long sourceZallaBexDocumentId)
		{
			launchQuareviaView(
				sourceZallaBexDocumentId,
				DocType.quareviaDocTypeSnapQuote,
				VIEW_LAUNCHING_COMMAND_EMPTY);
		}

		public void LaunchOptionsView(long sourceZallaBexDocumentId)
		{
			launchQuareviaView(
				sourceZallaBexDocumentId,
				DocType.quareviaDocTypeSAOption,
				VIEW_LAUNCHING_COMMAND_EMPTY);
		}

		public IDetailedDomView LaunchDetailedDomView(long sourceZallaBexDocumentId)
		{
			// A null result from launching, whether from an exception or a view of another kind,
			// makes this method return null.
			var detailedDomView = launchQuareviaView(
				sourceZallaBexDocumentId,
				DocType.quareviaDocTypeDetailedDom,
				VIEW_LAUNCHING_COMMAND_EMPTY) as ICQGDetailedDOMView;
			if (detailedDomView != null)
			{
				// The wrapper registers its close handler with the view as it is constructed; its
				// Close detaches that handler and releases the COM object.
				return new DetailedDomView(detailedDomView);
			}

			return null;
		}

		public void ActivateOrLaunchDefaultDoubleClickView(long sourceZallaBexDocumentId, string symbol)
		{
			// Any failure, including reading the application settings, is logged with the symbol
			// and not rethrown.
			activateOrAddDefaultDoubleClickView(sourceZallaBexDocumentId, symbol);
		}
		#endregion

		#region Methods (private) -----------------------------------------------
		/// <summary>
		/// Activates existing view with the same type or launch new one.
		/// </summary>
		/// <param name="viewType">View type.</param>
		/// <param name="symbol">Symbol.</param>
		private object activateOrLaunchNewQuareviaView(DocType viewType, string symbol)
		{
			try
			{
				// The symbol lets the application decide whether an existing view matches.
				return _aoObjectsFactory.GetQuareviaApplication().ActivateOrAddNewView(viewType, symbol);
			}
			catch (Exception e)
			{
				var message = string.Format(
					"[ViewLauncher.activateOrAddNewQuareviaView] Failed to launch view with type {0}.",
					viewType);
				Log.Error(e, message);
			}

			// Reached only when the call threw, so callers must treat null as failure.
			return null;
		}

		private ICQGView launchQuareviaView(long sourceZallaBexDocumentId, DocType viewType, int command)
		{
			try
			{
				// A view that does not implement ICQGView also comes back as null, just like a
				// failed launch.
				return _aoObjectsFactory.GetQuareviaApplication().LaunchView(
					sourceZallaBexDocumentId,
					viewType,
					command) as ICQGView;
			}
			catch (Exception e)
			{
				var message = string.Format(
					"[ViewLauncher.launchQuareviaView] Failed to launch view with type {0}.",
					viewType);
				Log.Error(e, message);
				return null;
			}
		}

		private void activateOrAddDefaultDoubleClickView(long zallaBexDocumentId, string symbol)
		{
			try
			{
				// The chart case is checked first. If the double-click type is chart, the symbol
				// is used even when chart is also the preferred view type. Otherwise the document
				// id path is taken only when the double-click type matches the preferred view
				// type.
				if (doubleClickViewType == DocType.quareviaDocTypeChart)
				{
					_aoObjectsFactory.GetQuareviaApplication().ActivateOrCreateViewOnDoubleClick(symbol);
				}
				else if (doubleClickViewType == preferredTRIViewType)
				{
					// This path catches its own exceptions inside launchPreferredTriView, so the
					// outer catch does not see them.
					launchPreferredTriView(zallaBexDocumentId);
				}
				else
				{
					// A double-click type that is neither chart nor the preferred type opens
					// nothing and is only logged.
					Log.Error("[ViewLauncher.activateOrAddDefaultDoubleClickView] Invalid document type to launch.");
				}
			}
			catch (Exception e)
			{
				var message = string.Format(
					"[ViewLauncher.activateOrAddDefaultDoubleClickView] Failed to activate or launch default double click view for symbol: {0}.",
					symbol);
				Log.Error(e, message);
			}
		}

		private void launchPreferredTriView(long zallaBexDocumentId)
		{
			try
			{
				// The application chooses which view type to open, so this call needs only the
				// document id.
				_aoObjectsFactory.GetQuareviaApplication().LaunchPreferredTRIView(zallaBexDocumentId);
			}
			catch (Exception e)
			{
				var message = string.Format(
					"[ViewLauncher.launchPreferredTriView] Failed to launch preferred TRI view for document {0}.",
					zallaBexDocumentId);
				Log.Error(e, message);
			}
		}
		#endregion
	}
}
