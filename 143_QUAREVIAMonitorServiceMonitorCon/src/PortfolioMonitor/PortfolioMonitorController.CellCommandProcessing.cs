/*
 * Turns commands raised on portfolio monitor grid cells, headers and context menus into calls on
 * the trading controller, the column-name, user-value and visual-parameter managers, and the alert
 * helpers. Each handler reads its input from contextData.ContextInfo and its Tag, and most find
 * the grid row through getRow. Several handlers then overwrite that same Tag with a result, so the
 * caller reads the outcome from the context object it passed in. Handlers that change what the
 * grid shows finish by calling ProcessDataLayoutChanged or ProcessModelDataChanged. The click
 * handlers and the custom price handler catch MonitorModelException and only log it, so a failed
 * trading call never reaches the grid event that raised it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.DataContract;
using QUAREVIA.Market.UI.AccessoriesContract;
using QUAREVIA.Monitor.Domain.Data;
using OrderFillEffect = QUAREVIA.Monitor.Domain.Data.OrderFillEffect;
using OrderSpeculationType = QUAREVIA.Monitor.Domain.Data.OrderSpeculationType;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.Export;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.Filters;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.Invalidation;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.State;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Printing;
using QUAREVIA.Monitor.Service.MonitorControllerContract.ResizablePanel;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Style;
using QUAREVIA.Monitor.Domain.Data.Style;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Monitor.Service.Resources;
using QUAREVIA.Market.Service.LabelComponents.DataContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.ChildViews.Monitors;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract.OutputOptions;
using QUAREVIA.Monitor.Model.LabelSupervisorContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.Grid;
using QUAREVIA.Monitor.Service.MonitorControllerContract.UserValues;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
	internal sealed partial class PortfolioMonitorController : MonitorControllerBase, IPortfolioMonitorController
	{
		#region Can be public

		#region Button-like cells
	    
		/// <summary>
		/// Places a market order for the clicked row's symbol. A left click passes false as the
		/// third argument and a middle click passes true, but the middle click acts only when
		/// middle-click trading is enabled. Any other button does nothing. The whole method does
		/// nothing unless fast click is enabled in the trading preferences.
		/// </summary>
		private void processMarketButtonClick(PortfolioMonitorContextData contextData)
		{
			try
			{
				// Fast click gates every action below, so no argument checks run when it is off.
				if (!_tradingPreferences.IsFastClickEnabled)
				{
					return;
				}

				// These checks run before the Tag is cast to MouseButtonInfo further down, so a
				// Tag of the wrong type fails here rather than at the cast.
				QUAREVIAUtils.VerifyArgumentNotNull(contextData, "contextData");
				QUAREVIAUtils.Verify(contextData.HasTradingInfo, "Trading entity should be initialized.");
				QUAREVIAUtils.VerifyNotNull(contextData.ContextInfo.Tag, "Tag should not be null.");
				QUAREVIAUtils.VerifyArgument(contextData.ContextInfo.Tag is MouseButtonInfo, "Tag shall be MouseButtonInfo.");
				QUAREVIAUtils.Verify(contextData.HasDistance, "Distance shall not be null.");

				var mouseButtonInfo = (MouseButtonInfo) contextData.ContextInfo.Tag;
				IPortfolioMonitorRow row = getRow(contextData.ContextInfo);
				// Only the left and middle buttons have cases; a right click or any other button
				// leaves the switch without placing an order.
				switch (mouseButtonInfo.MouseButtons)
				{
					case MouseButtons.Left:
						_tradingController.PlaceMarketOrder(contextData.TradingEntityId, row.SymbolId, false);
						break;
					case MouseButtons.Middle:
						if (_tradingPreferences.IsMiddleClickEnabled)
						{
							_tradingController.PlaceMarketOrder(contextData.TradingEntityId, row.SymbolId, true);
						}
						break;
				}
			}
	        catch (MonitorModelException exception)
	        {
	            Log.Error(
	                exception,
	                "[PortfolioMonitorController.processMarketButtonClick] Failed to process button click.");
	        }
		}

		/// <summary>
		/// Sends an RFQ request for the row's symbol on a left click only. Unlike the other click
		/// handlers it does not check the fast-click preference. Instead it acts only while the
		/// grid shows RFQ buttons.
		/// </summary>
		private void processRfqButtonClick(PortfolioMonitorContextData contextData)
		{
			try
			{
				QUAREVIAUtils.VerifyArgumentNotNull(contextData, "contextData");
				QUAREVIAUtils.Verify(contextData.HasTradingInfo, "Trading entity should be initialized.");
				QUAREVIAUtils.VerifyNotNull(contextData.ContextInfo.Tag, "Tag should not be null.");
				QUAREVIAUtils.VerifyArgument(contextData.ContextInfo.Tag is MouseButtonInfo, "Tag shall be MouseButtonInfo.");
				QUAREVIAUtils.Verify(contextData.HasDistance, "Distance shall not be null.");

				// This visibility check comes after the argument checks, so a malformed context
				// still fails verification even while RFQ buttons are hidden.
				if (!_portfolioMonitorControl.GridControl.AreRfqButtonsVisible)
				{
					return;
				}

				var mouseButtonInfo = (MouseButtonInfo) contextData.ContextInfo.Tag;
				IPortfolioMonitorRow row = getRow(contextData.ContextInfo);
				switch (mouseButtonInfo.MouseButtons)
				{
				    case MouseButtons.Left:
				        _tradingController.SendRfqRequest(row.SymbolId);
				        break;
				}
			}
	        catch (MonitorModelException exception)
	        {
	            Log.Error(
	                  exception,
	                  "[PortfolioMonitorController.processRfqButtonClick] Failed to process button click.");
	        }
		}

		/// <summary>
		/// Maps a button and modifier pair to a default order at the row's distance. Left with no
		/// modifier places a Limit buy and left with Control an IOC buy. Right with no modifier
		/// places an IOC sell. Middle, when enabled, places the same Limit or IOC buy as left but
		/// passes true instead of false as the fourth argument. Any other combination, such as
		/// Shift or right with Control, places nothing.
		/// </summary>
		private void processButtonClick(PortfolioMonitorContextData contextData)
		{
			if (!_tradingPreferences.IsFastClickEnabled)
			{
				return;
			}
			try
			{
				QUAREVIAUtils.VerifyArgumentNotNull(contextData, "contextData");
				QUAREVIAUtils.Verify(contextData.HasTradingInfo, "Trading entity should be initialized.");
				QUAREVIAUtils.VerifyNotNull(contextData.ContextInfo.Tag, "Tag should not be null.");
				QUAREVIAUtils.VerifyArgument(contextData.ContextInfo.Tag is MouseButtonInfo, "Tag shall be MouseButtonInfo.");
				QUAREVIAUtils.Verify(contextData.HasDistance, "Distance shall not be null.");

				IPortfolioMonitorRow row = getRow(contextData.ContextInfo);

				var mouseButtonInfo = (MouseButtonInfo) contextData.ContextInfo.Tag;

				// contextData.Distance.Value is safe in every branch because HasDistance was
				// verified above.
				switch (mouseButtonInfo.MouseButtons)
				{
					case MouseButtons.Left:
						// ModifierKeys is compared by exact value, so Control+Shift matches
						// neither case and is ignored.
						switch (mouseButtonInfo.ModifierKeys)
						{
							case Keys.None:
								_tradingController.PlaceDefaultOrder(
									DefaultOrderType.Limit,
									contextData.TradingEntityId,
									row.SymbolId,
									false,
									contextData.Distance.Value,
									OrderSideMode.PlaceBuyOrder);
								break;
							case Keys.Control:
								_tradingController.PlaceDefaultOrder(
									DefaultOrderType.Ioc,
									contextData.TradingEntityId,
									row.SymbolId,
									false,
									contextData.Distance.Value,
									OrderSideMode.PlaceBuyOrder);
								break;
						}
						break;
					case MouseButtons.Right:
						// The right button has no Control variant; any modifier held with a right
						// click skips the sell order.
						if (mouseButtonInfo.ModifierKeys == Keys.None)
						{
                            _tradingController.PlaceDefaultOrder(
                                    DefaultOrderType.Ioc,
                                    contextData.TradingEntityId,
                                    row.SymbolId,
                                    false,
                                    contextData.Distance.Value,
                                    OrderSideMode.PlaceSellOrder);
						}
						break;
					case MouseButtons.Middle:
						// The break leaves only the outer switch, so a disabled middle click ends
						// processing without trying any modifier case.
						if (!_tradingPreferences.IsMiddleClickEnabled)
						{
							break;
						}

						switch (mouseButtonInfo.ModifierKeys)
						{
							case Keys.None:
								_tradingController.PlaceDefaultOrder(
										DefaultOrderType.Limit,
										contextData.TradingEntityId,
										row.SymbolId,
										true,
										contextData.Distance.Value,
										OrderSideMode.PlaceBuyOrder);
								break;
							case Keys.Control:
								_tradingController.PlaceDefaultOrder(
										DefaultOrderType.Ioc,
										contextData.TradingEntityId,
										row.SymbolId,
										true,
										contextData.Distance.Value,
										OrderSideMode.PlaceBuyOrder);
								break;
						}
						break;
				}
			}
	        catch (MonitorModelException exception)
	        {
	            Log.Error(
	                exception,
	                "[PortfolioMonitorController.processButtonClick] Failed to process button click.");
	        }
		}

		/// <summary>
		/// Shows the stacked-orders popup for the clicked cell and returns what the trading
		/// controller returns. It returns false when the cell bounds are empty or when one of the
		/// three caught exception types is thrown.
		/// </summary>
		private bool tryShowStackedOrders(PortfolioMonitorContextData contextData)
		{
			try
			{
				IPortfolioMonitorRow row = getRow(contextData.ContextInfo);
				IPortfolioMonitorColumn column = getColumn(contextData.ContextInfo);
				// The distance comes from the row object itself here, unlike the other handlers,
				// which read contextData.Distance.
				var distance = ((PortfolioMonitorRow) row).GetDistance();
				// The cell rectangle is handed to the trading controller below together with the
				// Tag, which is passed through unchanged as the anchor.
				Rectangle cellRectangle = _portfolioMonitorControl.GridControl.GetCellBounds(row, column);
				// An empty rectangle means the grid could not give bounds for this row and column,
				// so no popup is requested.
				if (cellRectangle.IsEmpty)
				{
					Log.Error("[PortfolioMonitorController.tryShowStackedOrders] Cannot retrieve bounds of the object to show stacked orders for.");
					return false;
				}
				var anchor = contextData.ContextInfo.Tag;
				return _tradingController.ShowStackedOrders(contextData.TradingEntityId, row.SymbolId, distance, cellRectangle, anchor);
			}
			catch (OrdPosTrkException exception)
			{
				Log.Error(exception, "[PortfolioMonitorController.tryShowStackedOrders] Exception during stacked orders show.");
			}
			catch (InvalidOperationException exception)
			{
				Log.Error(exception, "[PortfolioMonitorController.tryShowStackedOrders] Invalid operation exception during stacked orders show.");
			}
			catch (ArgumentNullException exception)
			{
				Log.Error(exception, "[PortfolioMonitorController.tryShowStackedOrders] Argument not null exception during stacked orders show.");
			}

			return false;
		}

        /// <summary>
        /// A click on a volume cell always places a Limit buy order at the row's distance with
        /// false as the fourth argument. The Tag is never read, so the mouse button and modifiers
        /// play no part. Fast click must be enabled.
        /// </summary>
        private void processVolumeCellClick(PortfolioMonitorContextData contextData)
        {
            if (!_tradingPreferences.IsFastClickEnabled)
            {
                return;
            }

            try
            {
                QUAREVIAUtils.VerifyArgumentNotNull(contextData, "contextData");
                QUAREVIAUtils.Verify(contextData.HasTradingInfo, "Trading entity should be initialized.");
                QUAREVIAUtils.Verify(contextData.HasDistance, "Distance is not be null.");

                IPortfolioMonitorRow row = getRow(contextData.ContextInfo);
                _tradingController.PlaceDefaultOrder(
                    DefaultOrderType.Limit,
                    contextData.TradingEntityId,
                    row.SymbolId,
                    false,
                    contextData.Distance.Value,
                    OrderSideMode.PlaceBuyOrder);
            }
            catch (MonitorModelException exception)
            {
                Log.Error(
                    exception,
                    "[PortfolioMonitorController.processVolumeCellClick] Failed to process volume cell click.");
            }
        }
        #endregion Button-like cells

		/// <summary>
		/// 	Processes request to rename column.
		/// </summary>
		/// <param name="contextData">
		/// 	Context data to process.
		/// </param>
		private void processRenameColumn(PortfolioMonitorContextData contextData)
		{
			// The Tag carries the new name and ColumnId picks the column; both are checked before
			// the casts below.
			QUAREVIAUtils.VerifyArgumentNotNull(contextData, "contextData");
			QUAREVIAUtils.VerifyArgument(contextData.ContextInfo.Tag is string, "Tag shall be of string type.");
		    QUAREVIAUtils.VerifyArgument(contextData.ContextInfo.ColumnId.HasValue, "Column id shall have value set.");

            var newName = (string)contextData.ContextInfo.Tag;
            // The name is stored per column, context and current group style. The two refreshes
            // come after it so that the visual parameters dialog and the filtering model structure
            // read the new name.
            _columnCustomNameManager.SetColumnName(contextData.ContextInfo.ColumnId.Value, newName, contextData.ContextInfo.Context, _portfolioMonitorControl.GridControl.GroupStyle);
            _visualParametersContextHolder.RefreshContextInDialog();
            _filteringParametersContextHolder.RefreshModelStructure();
		}

        /// <summary>
        /// Renames an indicator column. The column is converted with 'as', so a column that is not
        /// a PortfolioMonitorIndicatorColumn reaches the manager as null. This handler does not
        /// refresh the dialog or the filter structure as processRenameColumn does.
        /// </summary>
        private void processApplyCustomIndicatorColumnName(PortfolioMonitorContextData contextData)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(contextData, "contextData");
            QUAREVIAUtils.VerifyArgument(contextData.ContextInfo.Tag is string, "Tag shall be of string type.");
            QUAREVIAUtils.VerifyArgument(contextData.ContextInfo.ColumnId.HasValue, "Column id shall have value set.");

            var newName = (string)contextData.ContextInfo.Tag;
		    var column = getColumn(contextData.ContextInfo);
            _columnCustomNameManager.SetIndicatorColumnName(column as PortfolioMonitorIndicatorColumn, newName, contextData.ContextInfo.Context);
        }

        /// <summary>
        /// 	Processes change of point/dom mode and compression.
        /// </summary>
        /// <param name="contextData">
        /// 	Context data to process.
        /// </param>
		private void processDomCompressionModeChanged(PortfolioMonitorContextData contextData)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(contextData, "contextData");
            QUAREVIAUtils.VerifyArgument(contextData.ContextInfo.Tag is bool, "Tag shall be of boolean type.");

            // A true Tag increases DOM compression and false decreases it. The symbol comes from
            // contextData rather than from the row, and no trading entity is required.
            if ((bool)contextData.ContextInfo.Tag)
            {
                _tradingController.IncreaseDomCompression(contextData.SymbolId);
            }
            else
            {
                _tradingController.DecreaseDomCompression(contextData.SymbolId);
            }
        }

        #region Processing commands

        #region Order management

        /// <summary>
        /// 	Processes cancelling working orders context menu command.
        /// </summary>
        /// <param name="contextData">
        /// 	Remembered context.
        /// </param>
        /// <param name="orderCancellationType">
        /// 	Order cancellation type.
        /// </param>
        private void processCancelWorkingOrder(PortfolioMonitorContextData contextData, OrderCancellationType orderCancellationType)
		{
			// Cancels orders at the row's distance for the trading entity. The cancellation type
			// is passed straight through from the calling command.
			QUAREVIAUtils.VerifyArgumentNotNull(contextData, "contextData");
			QUAREVIAUtils.Verify(contextData.HasTradingInfo, "Trading entity should be initialized.");
            QUAREVIAUtils.Verify(contextData.HasDistance, "Distance is not be null.");

			IPortfolioMonitorRow row = getRow(contextData.ContextInfo);
			_tradingController.CancelOrder(contextData.TradingEntityId, row.SymbolId, contextData.Distance.Value, orderCancellationType);
		}

		#endregion

		#region Spin edit

		/// <summary>
		/// A left click advances to the next custom order size and a right click resets the size;
		/// both then refresh the layout so the new size shows. A middle click is accepted but does
		/// nothing. No fast-click check applies here.
		/// </summary>
		private void processSpinEditClick(PortfolioMonitorContextData contextData)
		{
            QUAREVIAUtils.VerifyArgumentNotNull(contextData, "contextData");
            QUAREVIAUtils.Verify(contextData.HasTradingInfo, "Trading entity should be initialized.");
            QUAREVIAUtils.VerifyArgument(contextData.ContextInfo.Tag is MouseButtonInfo, "Tag shall be MouseButtonInfo.");

            IPortfolioMonitorRow row = getRow(contextData.ContextInfo);
            switch (((MouseButtonInfo)contextData.ContextInfo.Tag).MouseButtons)
            {
                case MouseButtons.Left:
                    _tradingController.SetNextCustomOrderSize(contextData.TradingEntityId, row.SymbolId);
                    ProcessDataLayoutChanged();
                    break;
                case MouseButtons.Middle:
                    break;
                case MouseButtons.Right:
                    _tradingController.ResetOrderSize(contextData.TradingEntityId, row.SymbolId);
                    ProcessDataLayoutChanged();
                    break;
            }
		}

		/// <summary>
		/// Reads an OrderSizeChangeInfo from the Tag and replaces the Tag with the formatted,
		/// incremented size the trading controller returns. The caller reads the result back from
		/// the same context. The distance used comes from the info object, not from contextData.
		/// The layout is not refreshed here.
		/// </summary>
		private void incrementAndFormatOrderSize(PortfolioMonitorContextData contextData)
		{
            QUAREVIAUtils.VerifyArgumentNotNull(contextData, "contextData");
            QUAREVIAUtils.Verify(contextData.HasTradingInfo, "Trading entity should be initialized.");
            QUAREVIAUtils.VerifyNotNull(contextData.ContextInfo.Tag, "Tag should not be null.");
            QUAREVIAUtils.VerifyArgument(contextData.ContextInfo.Tag is OrderSizeChangeInfo, "Tag shall be int.");

            IPortfolioMonitorRow row = getRow(contextData.ContextInfo);
            var info = (OrderSizeChangeInfo)contextData.ContextInfo.Tag;

            contextData.ContextInfo.Tag =
                _tradingController.IncrementAndFormatOrderSize(
                    contextData.TradingEntityId,
                    row.SymbolId,
                    info.CurrentOrderSizeText,
                    info.Distance);
        }

    	/// <summary>
    	/// Replaces the Tag with the number of fractional order-size places the trading controller
    	/// reports for the row's symbol. No arguments are checked first.
    	/// </summary>
    	private void requestFractionalOrderSizePlaces(PortfolioMonitorContextData contextData)
    	{
    		IPortfolioMonitorRow row = getRow(contextData.ContextInfo);
    		contextData.ContextInfo.Tag = _tradingController.RequestFractionalOrderSizePlaces(row.SymbolId);
    	}

    	/// <summary>
    	/// Takes the requested size text from the Tag and replaces it with the result of
    	/// SetOrderSize, then refreshes the layout so the grid shows the stored size.
    	/// </summary>
    	private void processOrderSizeChange(PortfolioMonitorContextData contextData)
    	{
			QUAREVIAUtils.VerifyArgumentNotNull(contextData, "contextData");
			QUAREVIAUtils.Verify(contextData.HasTradingInfo, "Trading entity should be initialized.");
			QUAREVIAUtils.VerifyNotNull(contextData.ContextInfo.Tag, "Tag should not be null.");
            
			IPortfolioMonitorRow row = getRow(contextData.ContextInfo);
			var orderSizeToSet = (string)contextData.ContextInfo.Tag;

            contextData.ContextInfo.Tag = 
				_tradingController.SetOrderSize(
					contextData.TradingEntityId,
					row.SymbolId,
					orderSizeToSet);
			ProcessDataLayoutChanged();
    	}

    	#endregion

    	#region Non selectable behavior

    	/// <summary>
		/// 	Processes quote mode command.
		/// </summary>
		/// <param name="command">
		/// 	Command.
		/// </param>
		/// <param name="contextData">
		/// 	Remembered context.
		/// </param>
        private void processOrderSpeculationTypeNewValue(MonitorCommand command, PortfolioMonitorContextData contextData)
        {
			QUAREVIAUtils.VerifyArgumentNotNull(contextData, "contextData");
			QUAREVIAUtils.Verify(contextData.HasTradingInfo, "Trading entity should be initialized.");

			IPortfolioMonitorRow row = getRow(contextData.ContextInfo);

        	OrderSpeculationType speculationType;
			// Only the three quote-mode commands map to a speculation type. Any other command is
			// logged and returns before the controller is called, so nothing changes and no
			// refresh happens.
			switch (command)
			{
				case MonitorCommand.QuoteModeBidAsk:
					speculationType = OrderSpeculationType.BidAsk;
					break;

				case MonitorCommand.QuoteModeBidAskMidpoint:
					speculationType = OrderSpeculationType.BidAskMidpoint;
					break;

				case MonitorCommand.QuoteModeSpokenBidAsk:
					speculationType = OrderSpeculationType.SpokenBidAsk;
					break;

				default:
					Log.Error("[PortfolioMonitorController.processOrderSpeculationTypeNewValue] Invalid monitor command: {0}", command);
					return;
			}

			_tradingController.SetOrderSpeculationType(row.SymbolId, speculationType);
			ProcessDataLayoutChanged();
        }

		/// <summary>
		/// 	Processes quote mode command.
		/// </summary>
		/// <param name="command">
		/// 	Command.
		/// </param>
		/// <param name="contextData">
		/// 	Remembered context.
		/// </param>
		private void processOrderFillEffectNewValue(MonitorCommand command, PortfolioMonitorContextData contextData)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(contextData, "contextData");
			QUAREVIAUtils.Verify(contextData.HasTradingInfo, "Trading entity should be initialized.");

			IPortfolioMonitorRow row = getRow(contextData.ContextInfo);

			OrderFillEffect fillEffect;
			// Each fill-effect command maps to one OrderFillEffect value. An unknown command is
			// logged and the method returns without setting anything or refreshing the layout.
			switch (command)
			{
			    case MonitorCommand.ShowMidPoint:
			        fillEffect = OrderFillEffect.MidPoint;
                    break;
			    case MonitorCommand.PlusOneBid:
                    fillEffect = OrderFillEffect.PlusOne;
                    break;
			    case MonitorCommand.Minus1:
                    fillEffect = OrderFillEffect.Minus1;
                    break;
			    case MonitorCommand.Minus2:
                    fillEffect = OrderFillEffect.Minus2;
                    break;
			    case MonitorCommand.Minus3:
                    fillEffect = OrderFillEffect.Minus3;
                    break;
			    default:
			        Log.Error("[PortfolioMonitorController.processOrderFillEffectNewValue] Invalid monitor command: {0}", command);
					return;
			}
            _tradingController.SetOrderFillEffectType(row.SymbolId, fillEffect);
            ProcessDataLayoutChanged();
		}

    	#endregion

        #region User values

    	/// <summary>
    	/// 	Handles action on setting new user value.
    	/// </summary>
    	/// <param name="contextData">
    	/// 	Context with necessary information.
    	/// </param>
    	private void processNewUserValue(PortfolioMonitorContextData contextData)
    	{
            QUAREVIAUtils.VerifyArgumentNotNull(contextData, "contextData");
            QUAREVIAUtils.VerifyNotNull(contextData.ContextInfo.Tag, "Tag should not be null.");
            QUAREVIAUtils.VerifyArgument(contextData.ContextInfo.Tag is string, "Tag shall be string.");

            IPortfolioMonitorRow row = getRow(contextData.ContextInfo);
            var userValue = (string)contextData.ContextInfo.Tag;
			// A context without a distance stores the user value at distance 0, so a row with no
			// distance and a row at distance 0 share one stored value.
			int rowDistance = contextData.Distance.HasValue ? contextData.Distance.Value : 0;
			_userValueEntityManager.SetUserValue(row.SymbolId, rowDistance, contextData.UserValueEntityId, userValue);
       	    ProcessDataLayoutChanged();
    	}

        #endregion

        #region Price alert

        /// <summary>
        /// Handles action on add price alerts.
        /// </summary>
        private void processCommandAddPriceAlerts(IEnumerable<MonitorContextData> multiContextData)
        {
	        // Starts with the symbols resolved from the selected contexts and the charts of
	        // contexts that carry chart info. With no charts it falls back to every distinct chart
	        // of the indicator columns. With no symbols it falls back to every resolved symbol.
	        // For example, a selection with neither gives alerts for all resolved symbols on all
	        // charted indicator columns.
	        var symbolIds = getResolvedSymbolIds(multiContextData);
	        IList<ChartId> chartIds = new List<ChartId>();
            foreach (MonitorContextData contextData in multiContextData)
            {
                if (contextData.HasChartInfo)
	            {
					chartIds.Add(contextData.ChartId);
	            }
            }
			// The fallback loop checks Contains, so each chart is added once even when several
			// indicator columns share it.
			if (chartIds.Count == 0)
            {
                foreach (IPortfolioMonitorIndicatorColumn indicatorColumn in _dataSourceManager.DataSource.GetColumns(ColumnTypeFilter.IndicatorColumnFilter))
                {
                    if (!chartIds.Contains(indicatorColumn.ChartId))
                    {
                        chartIds.Add(indicatorColumn.ChartId);
                    }
                }
            }

	        if (symbolIds.Count == 0)
				symbolIds = SymbolSupervisor.GetResolvedSymbolIds();

			AddPriceAlerts(symbolIds, chartIds, false);
        }

        /// <summary>
        /// Handles action on add chart alert.
        /// </summary>
        private void processCommandAddAlerts(IEnumerable<MonitorContextData> multiContextData, bool toUseOutputs)
        {
            // Alerts are collected per symbol and chart pair by the add helpers across all
            // contexts, then created in a single AddIndicatorsAlerts call after the loop.
            IDictionary<Pair<SymbolId, ChartId>, IList<IndicatorData>> chartsIndicatorsInfo = 
								new Dictionary<Pair<SymbolId, ChartId>, IList<IndicatorData>>();

			foreach (MonitorContextData contextData in multiContextData)
			{
			    switch (contextData.ContextInfo.Context)
			    {
                    //add indicator alert
                    case MonitorContext.ColumnHeaderContextMenu:
			        case MonitorContext.ChartHeaderContextMenu:
                        // A click on a child band targets only that one indicator column, added
                        // cell by cell for every row.
                        if (isChildBandClicked(contextData.ContextInfo))
                        {
                            IPortfolioMonitorIndicatorColumn indicatorColumn = getIndicatorColumn(contextData.ContextInfo);
                            foreach (IPortfolioMonitorRow row in _dataSourceManager.DataSource.Rows)
                            {
                                addCellIndicatorForAlerts(row, indicatorColumn, toUseOutputs, chartsIndicatorsInfo);
                            }
                        }
                        else
						{
							// The predicate lambdas capture this local. A chart header selects
							// every indicator column of that chart, and a column header selects
							// every column with the same indicator key.
							MonitorContextData localContextData = contextData;
							Predicate<IPortfolioMonitorIndicatorColumn> columnPredicate;
							if (contextData.ContextInfo.Context == MonitorContext.ChartHeaderContextMenu)
								columnPredicate = column => column.ChartId == localContextData.ChartId;
							else
								columnPredicate = column => column.IndicatorKey == localContextData.IndicatorData.Value.IndicatorKey;

                            foreach (IPortfolioMonitorIndicatorColumn indicatorColumn in
								_dataSourceManager.DataSource.FindAllColumns(ColumnTypeFilter.IndicatorColumnFilter, columnPredicate))
                            {
                                foreach (IPortfolioMonitorRow row in _dataSourceManager.DataSource.Rows)
                                {
                                    // Column header clicks go through the cell variant of the
                                    // helper, while chart header clicks go through the variant
                                    // used for whole rows.
                                    if (contextData.ContextInfo.Context == MonitorContext.ColumnHeaderContextMenu)
										addCellIndicatorForAlerts(row, indicatorColumn, toUseOutputs, chartsIndicatorsInfo);
                                    else
                                        addIndicatorForAlerts(row, indicatorColumn, toUseOutputs, chartsIndicatorsInfo);
                                }
                            }
                        }
                        break;
			        // A body click adds every indicator column for the clicked row, but only when
			        // that row has no parent, so a child row adds nothing.
			        case MonitorContext.Body:
			            foreach (IPortfolioMonitorIndicatorColumn column in _dataSourceManager.DataSource.GetColumns(ColumnTypeFilter.IndicatorColumnFilter))
			            {
			                IPortfolioMonitorRow row = getRow(contextData.ContextInfo);
			                if (row.ParentRow == null)
			                    addIndicatorForAlerts(row, column, toUseOutputs, chartsIndicatorsInfo);
			            }
			            break;
			        // A single cell adds just that row and indicator column.
			        case MonitorContext.Cell:
                        IPortfolioMonitorIndicatorColumn pmcolumn = getIndicatorColumn(contextData.ContextInfo);
                        var pmrow = getRow(contextData.ContextInfo);
                        addCellIndicatorForAlerts(pmrow, pmcolumn, toUseOutputs, chartsIndicatorsInfo);
			            break;
			        default:
			            // Any other context fails verification.
			            QUAREVIAUtils.Verify(false, "Wrong monitor context {0} is provided.", contextData.ContextInfo.Context);
			            break;
			    }
			}
			AddIndicatorsAlerts(chartsIndicatorsInfo, toUseOutputs);
        }
        #endregion

        #region Visual parameters

		/// <summary>
		/// Handles action to copy visual parameters.
		/// </summary>
		private void processCommandCopyVisualParameters()
        {
            // Copying needs a selected monitor context; without one the command does nothing.
            IVisualParametersContext selectedContext = _visualParametersContextHolder.GetSelectedMonitorContext();
			if (selectedContext != null)
			{
                _visualParametersManager.Copy(selectedContext);
			}
        }

		/// <summary>
		/// Handles action to paste visual parameters.
		/// </summary>
		private void processCommandPasteVisualParameters()
        {
            IVisualParametersContext selectedContext = _visualParametersContextHolder.GetSelectedMonitorContext();
	        if (selectedContext == null)
	        {
	            return;
	        }

            // A null merge result means nothing is applied. Otherwise the merged parameters are
            // applied with false as the third argument and the dialog is refreshed to show them.
            VisualParameters mergedParameters = _visualParametersManager.MergeCopiedParameters(selectedContext);

            if (mergedParameters != null)
            {
                _visualParametersContextHolder.Apply(selectedContext, mergedParameters, false);
                _visualParametersContextHolder.RefreshContextInDialog();
            }
        }
        #endregion

        /// <summary>
        /// The Tag goes in as the price text and comes back as a bool telling whether the price was
        /// set. An empty string sets the Tag to false without calling the controller. Model data is
        /// refreshed only after a successful set.
        /// </summary>
        private void processSetCustomContractPrice(PortfolioMonitorContextData contextData)
        {
            try
            {
                ExceptionUtils.VerifyArgumentNotNull(contextData, "contextData");
                ExceptionUtils.Verify(contextData.HasTradingInfo, "Trading entity should be initialized.");
                ExceptionUtils.VerifyNotNull(contextData.ContextInfo.Tag, "Tag should not be null.");
                ExceptionUtils.Verify(contextData.ContextInfo.Tag is string, "Tag shall be string.");

                IPortfolioMonitorRow row = getRow(contextData.ContextInfo);
                var customPrice = (string)contextData.ContextInfo.Tag;

                if (customPrice.Equals(string.Empty))
                {
                    contextData.ContextInfo.Tag = false;
                    return;
                }

                bool wasCustomPriceSet = _tradingController.SetCustomPrice(contextData.TradingEntityId, row.SymbolId, customPrice);
                if (wasCustomPriceSet)
                {
                    ProcessModelDataChanged();
                }
                contextData.ContextInfo.Tag = wasCustomPriceSet;
            }
            catch (MonitorModelException exception)
            {
                Log.Error(
                    exception,
                    "[PortfolioMonitorController.processSetContractPrice] Failed to process setting new custom contract price.");
            }
        }
        #endregion

		#endregion
	}
}
