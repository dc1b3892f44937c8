/*
 * Drives a popup view that lists the working orders at one cell of a bid or ask trading column and
 * passes the user's cancel, modify and price-step requests on to the trading supervisor.
 * ShowStackedOrders chooses a display mode from the clicked cell's data and collects the matching
 * orders into a StackedOrdersData. It subscribes that set to order and market-data updates and
 * then shows the view just below the cell. List changes then refresh or close the view, and the
 * view's per-row info requests are answered from the current order set. The fields _orders,
 * _lastSymbol and _lastMode describe the one popup currently shown; they are replaced on each show
 * and cleared when the view closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
using QUAREVIA.Market.UI.AccessoriesContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;
using QUAREVIA.Monitor.Service.Resources;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.StackedOrders
{
    /// <summary>
    /// Keeps one view for its whole lifetime: the view's events are hooked in the constructor and
    /// unhooked only in Dispose, while order subscriptions are made and released for each show.
    /// </summary>
    internal sealed class StackedOrdersController : IDisposable
    {
        /// <summary>
        /// Every dependency is null-checked before it is stored, and the order filter factory is
        /// read from the trading supervisor and checked as well.
        /// </summary>
        public StackedOrdersController(IStackedOrdersView stackedOrdersView,
                                       ITradingController tradingController,
                                       ISymbolSupervisor symbolSupervisor,
                                       ITradingEnablementsHolder tradingEnablementsHolder,
                                       ITradingSupervisor tradingSupervisor,
                                       IDomDepthManager domDepthManager,
                                       IPriceFormatter priceFormatter,
                                       IOrderGraphics orderGraphics,
                                       IMarketDataProvider marketDataProvider,
                                       IViewLauncher viewLauncher,
                                       IAccountProvider accountProvider,
                                       IWorkingOrderProvider workingOrderProvider,
                                       IOrdPosTrkUtility ordPosTrkUtility,
                                       IOrderSizeAndPositionFormatter orderSizeAndPositionFormatter)
        {
            _ordPosTrkUtility = QUAREVIAUtils.EnsureArgumentNotNull(ordPosTrkUtility);
            _view = QUAREVIAUtils.EnsureArgumentNotNull(stackedOrdersView);
            _tradingController = QUAREVIAUtils.EnsureArgumentNotNull(tradingController);
            _symbolSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(symbolSupervisor);
            _tradingEnablementsHolder = QUAREVIAUtils.EnsureArgumentNotNull(tradingEnablementsHolder);
            _orderGraphics = QUAREVIAUtils.EnsureArgumentNotNull(orderGraphics);
            _tradingSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(tradingSupervisor);
            _domDepthManager = QUAREVIAUtils.EnsureArgumentNotNull(domDepthManager);
            _priceFormatter = QUAREVIAUtils.EnsureArgumentNotNull(priceFormatter);
            _marketDataProvider = QUAREVIAUtils.EnsureArgumentNotNull(marketDataProvider);
            _viewLauncher = QUAREVIAUtils.EnsureArgumentNotNull(viewLauncher);
            _accountProvider = QUAREVIAUtils.EnsureArgumentNotNull(accountProvider);
            _workingOrderProvider = QUAREVIAUtils.EnsureArgumentNotNull(workingOrderProvider, "workingOrderProvider");
            _orderFilterFactory = QUAREVIAUtils.EnsureValueNotNull(_tradingSupervisor.OrderFilterFactory, "_tradingSupervisor.OrderFilterFactory");
            _orderSizeAndPositionFormatter = QUAREVIAUtils.EnsureValueNotNull(orderSizeAndPositionFormatter, "orderSizeAndPositionFormatter");
            // View events are wired once here; calling subscribeView again would attach every
            // handler twice.
            subscribeView();
        }

        /// <summary>
        /// Returns false without showing anything when the column is not a bid or ask type, the
        /// symbol is unresolved, no price calculator or price is available, or the cell yields
        /// NoDisplay. The previous popup is closed and its orders released before any of these
        /// checks.
        /// </summary>
        public bool ShowStackedOrders(TradingEntityId tradingEntityId, SymbolId symbolId, AccountId accountId, int distance, Rectangle targetBounds, object tag)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(tradingEntityId, "tradingEntityId");
            QUAREVIAUtils.VerifyArgumentNotNull(symbolId, "symbolId");

            // Releasing unhooks the previous StackedOrdersData, so a late list change from it
            // cannot reach the view being prepared.
            _view.Close();
            releaseOrders();

            // The column type picks the price side: detail bid columns give Bid, detail ask
            // columns give Ask, and anything else gives None.
            PriceType priceType = getPriceType(_tradingController.GetTradingEntitySpecification(tradingEntityId));
            if(priceType == PriceType.None)
                return false;

            SymbolSpecification symbolSpec = _symbolSupervisor.GetSymbolSpecification(symbolId);
            if(symbolSpec.ResolveState != ResolveState.Resolved)
            {
                Log.Error("[StackedOrdersController.ShowStackedOrders] Cannot show orders for unresolved symbol.");
                return false;
            }

            IContractCustomPriceCalculator priceCalculator = _tradingSupervisor.GetPriceCalculator(symbolId, priceType);
            if(priceCalculator == null)
            {
                Log.Error("[StackedOrdersController.ShowStackedOrders] Cannot retrieve price providers.");
                return false;
            }

            // The price at the clicked distance anchors the popup; without it there is no cell
            // price for the caption or for TryGetOrderPrice.
            PriceKey? priceKeyValue = priceCalculator.GetLastPrice(distance);
            if(null == priceKeyValue)
            {
                Log.Error("[StackedOrdersController.ShowStackedOrders] Cannot retrieve price for stacked orders.");
                return false;
            }

            // May be null when the cell output is unavailable; calcDisplayMode then returns
            // NoDisplay.
            WorkingOrderTradingCellData cellData = getCellData(_tradingSupervisor, tradingEntityId, symbolId, distance);

            bool isSymbolCollapsed = DomDepthMode.Collapsed == _domDepthManager.GetDomDepthMode(symbolId);
            // The tag carries how the popup was opened. "tag is char" flags a typed key, and "tag
            // as bool?" gives null for any tag that is not a bool. For example, tag 'a' gives
            // tagIsChar true and isInsideMarketOrders null.
            DisplayMode mode = calcDisplayMode(cellData, isSymbolCollapsed, tag is char, tag as bool?);
            if(DisplayMode.NoDisplay == mode)
                return false;

            IOrderFilter filter = getFilter(symbolId, mode);
            IEnumerable<IOrderState> ordersFound;
            // Inside-market mode takes its orders from a separate supervisor query; every other
            // mode uses the ordinary order states for the cell.
            if(mode == DisplayMode.InsideMarketOrders)
            {
                ordersFound = _tradingSupervisor.GetInsideMarketOrderStates(tradingEntityId, symbolId, distance);
            }
            else
            {
                ordersFound = _tradingSupervisor.GetOrderStates(tradingEntityId, symbolId, distance);
            }

            // The filter, calculator, side and cell price are kept together, so later list changes
            // and price lookups use the same settings as this show.
            _orders = new StackedOrdersData(filter,
                                            priceCalculator,
                                            priceType,
                                            priceKeyValue.Value,
                                            ordersFound);

            // Needs the _orders assignment above and runs before the view is shown.
            subscribeOrders(symbolSpec, accountId);

            // Anchors the popup at the bottom-left corner of the target bounds, just below the
            // cell; bounds at x 100, y 40 with height 20 give the point (100, 60).
            Point topLeftPoint = new Point(targetBounds.Left, targetBounds.Bottom);
            // _lastSymbol must be set before getViewCaption runs, because formatPrice returns an
            // empty string while it is null.
            _lastSymbol = symbolId;
            _lastMode = mode;

            _view.SetAccountProvider(_accountProvider);
            _view.Show(topLeftPoint,
                       getViewCaption(_orders, _lastMode),
                       ordersFound);

            _view.SetOrderGraphics(_orderGraphics);

            // EditOrderSize is chosen only when the tag is a char, so the unboxing cast holds
            // here; the keystroke that opened the editor is relayed into it.
            if(mode == DisplayMode.EditOrderSize && null != tag)
                _view.RelayChar((char)tag);

            return true;
        }

        /// <summary>
        /// Returns null when nothing is shown or the order is not in the current set. In stacked
        /// and edit-size modes all listed orders sit at the clicked cell, so the stored cell price
        /// is returned; in other modes each order's own price is wrapped as a market price.
        /// </summary>
        public PriceKey? TryGetOrderPrice(IOrderState orderState)
        {
            if(_orders == null || !_orders.List.Contains(orderState))
                return null;
           
            if(_lastMode == DisplayMode.StackedOrders || _lastMode == DisplayMode.EditOrderSize)
                return _orders.Price;
            else
                return PriceKey.GetMarketPrice(_orders.GetOrderPrice(orderState));
        }

        /// <summary>
        /// Matches by placed-order client id, so a caller can map a newer order state object onto
        /// the instance held in the current list; returns null when nothing is shown or no order
        /// matches.
        /// </summary>
        public IOrderState GetOrderState(IOrderState orderState)
        {
            if(_orders != null)
                return _orders.List.Find(oldOrder => oldOrder.PlacedOrder.ClientId == orderState.PlacedOrder.ClientId);

            return null;
        }

        /// <summary>
        /// Releases the per-show order subscription first, then unhooks the view events added in
        /// the constructor.
        /// </summary>
        public void Dispose()
        {
            releaseOrders();
            unsubscribeView();
        }

        /// <summary>
        /// Builds a filter for the symbol's full name over all accounts when the supervisor is in
        /// all-accounts mode, and over the given account otherwise, limited by
        /// OrderStatusFilter.HangOnly.
        /// </summary>
        private void subscribeOrders(SymbolSpecification symbolSpec, AccountId accountId)
        {
            string fullSymbol = symbolSpec.FullSymbol;
            // Hooked per show and unhooked in releaseOrders, so the view gets no row details once
            // the orders are released.
            _view.RequestAdditionalOrderInfo += onViewRequestInfo;
            _orders.ListChanged += onOrdersListChanged;

            OrderFilterData orderFilterData = new OrderFilterData(
                _tradingSupervisor.WorkingOrdersForAllAccountsMode ? AccountCollection.FromAllAccounts() : AccountCollection.FromAccount(accountId),
                fullSymbol,
                null,
                null,
                OrderStatusFilter.HangOnly);

            _orders.Subscribe(_workingOrderProvider, _marketDataProvider, orderFilterData);
        }

        private void releaseOrders()
        {
            // Unhooked even when _orders is null; in C# removing a handler that was never added
            // does nothing, so repeated releases are harmless.
            _view.RequestAdditionalOrderInfo -= onViewRequestInfo;
            if(_orders != null)
            {
                _orders.ListChanged -= onOrdersListChanged;
                _orders.Unsubscribe();
                // With _orders null, the info handler, TryGetOrderPrice and GetOrderState all
                // behave as if no popup were shown.
                _orders = null;
            }
        }

        private void subscribeView()
        {
            _view.CancelOrder += onViewCancelOrder;
            _view.ModifyOrder += onViewModifyOrder;
            _view.RequestPriceByDistance += onViewRequestPriceByDistance;
            _view.Closed += onViewClosed;
            _view.DismissingByFocusChange += onViewDismissingByFocusChange;
            _view.OrderDoubleClicked += onViewOrderDoubleClicked;
        }

        private void unsubscribeView()
        {
            if(null != _view)
            {
                _view.CancelOrder -= onViewCancelOrder;
                _view.ModifyOrder -= onViewModifyOrder;
                _view.RequestPriceByDistance -= onViewRequestPriceByDistance;
                _view.Closed -= onViewClosed;
                _view.DismissingByFocusChange -= onViewDismissingByFocusChange;
                _view.OrderDoubleClicked -= onViewOrderDoubleClicked;
            }
        }

        /// <summary>
        /// Opens the order info view for the order's account and client id, then closes the popup;
        /// a null order is logged and ignored.
        /// </summary>
        private void onViewOrderDoubleClicked(object sender, DataEventArgs<IOrderState> e)
        {
            IOrderState order = e.Data;
            if(order == null)
            {
                Log.Error("[StackedOrdersController.onViewOrderDoubleClicked] Failed to launch view cause the order is null.");
                return;
            }

            _viewLauncher.LaunchOrderInfoView(order.AccountId, order.PlacedOrder.ClientId);
            _view.Close();
        }

        private void onViewDismissingByFocusChange(object sender, CancelEventArgs e)
        {
            // The |= keeps a cancel already set by another handler and adds one only while a
            // trading call is running.
            e.Cancel |= _toPreventPopupDismiss;
        }

        private void onViewClosed(object sender, EventArgs e)
        {
            // Clearing the symbol makes formatPrice and formatSize return empty strings until the
            // next show.
            _lastSymbol = null;
            _lastMode = DisplayMode.NoDisplay;
            releaseOrders();
        }

        /// <summary>
        /// Fills one row: info and type icons, hang state, price, remaining and filled size, modify
        /// permission, and type and side text. Handled tells the view the data was supplied; with
        /// no orders held, the method returns and Handled is not set.
        /// </summary>
        private void onViewRequestInfo(object sender, RequestOrderInfoEventArgs e)
        {
            if(_orders == null)
                return;

            e.OrderInfoIconData.OrderInfoIcon = _orderGraphics.GetOrderInfoIcon(
                    new List<IOrderState>(new[] { e.Order })
                    );

            e.OrderInfoIconData.IsOrderHang = _ordPosTrkUtility.IsOrderHang(e.Order);
            e.OrderTypeIcon = _orderGraphics.GetOrderTypeIconsAccessor(e.Order, false, false).GetIconBySize(e.IconSize);
            // The price comes from the order set, which applies the calculator kept for this show,
            // and is then formatted for _lastSymbol.
            double orderPrice = (double)_orders.GetOrderPrice(e.Order);
            e.Price = formatPrice(orderPrice);
            e.Size = formatSize(e.Order.RemainSize);
            // A fill size of 0 shows as an empty cell; a fill of 5 is formatted as 5.
            e.FilledSize = (e.Order.FillSize > 0) ? formatSize(e.Order.FillSize) : string.Empty;
            e.IsAllowedToModifyOrder = isAllowedToModifyOrder(e.Order);
            e.OrderTypeString = _orderGraphics.GetOrderTypeShortName(new OrderParameters(e.Order.Type, e.Order.PlacedOrder.ExecuteInstructions, -1, e.Order.PlacedOrder.AggressiveFlag));
            e.OrderSideString = _orderGraphics.GetOrderSideText(e.Order);
            e.Handled = true;
        }

        /// <summary>
        /// Cancels only when cancellation is enabled and the order can be cancelled; otherwise the
        /// request is dropped without a message.
        /// </summary>
        private void onViewCancelOrder(object sender, CancelOrderEventArgs e)
        {
            // Held true for the duration of the call so a focus change cannot dismiss the popup
            // meanwhile; finally resets it even if the call throws.
            _toPreventPopupDismiss = true;
            try
            {
                if(_tradingEnablementsHolder.IsOrderCancellationEnabled && _ordPosTrkUtility.CanOrderBeCancelled(e.Order))
                    _tradingSupervisor.CancelOrder(_lastSymbol, e.Order, convertFromStackedOrdersUserAction(e.RelatedUserAction));
            }
            finally
            {
                _toPreventPopupDismiss = false;
            }
        }

        /// <summary>
        /// Maps the view's cancel choice to all orders or same side only; any other value fails the
        /// Verify and yields None.
        /// </summary>
        private static OrderCancellationType convertFromStackedOrdersUserAction(StackedOrdersUserActions stackedOrdersUserAction)
        {
            switch(stackedOrdersUserAction)
            {
                case StackedOrdersUserActions.CancelAllOrders:
                    return OrderCancellationType.CancelAllOrders;
                case StackedOrdersUserActions.CancelAllOrdersOfSameSideOnly:
                    return OrderCancellationType.CancelAllOrdersOfSameSideOnly;                
                default:
                    QUAREVIAUtils.Verify(false, "Undefined stacked orders view user action.");
                    return OrderCancellationType.None;
            }
        }

        /// <summary>
        /// Parses the typed size, with -1 marking a failed parse. A size of 0 cancels the order
        /// when cancellation is enabled; otherwise the order is modified with the parsed price and
        /// with the size only when it is positive. For example, "10" modifies to 10, while "abc" or
        /// a disabled-cancel "0" sends a null size.
        /// </summary>
        private void onViewModifyOrder(object sender, ModifyOrderEventArgs e)
        {
            _toPreventPopupDismiss = true;
            try
            {
                if(isAllowedToModifyOrder(e.Order))
                {
                    decimal newOrderSize = -1;
                    // TryParseOrderSize writes the out value either way, so the ternary forces -1
                    // on failure.
                    newOrderSize = _orderGraphics.TryParseOrderSize(e.NewOrderSize, out newOrderSize) ? newOrderSize : -1;

                    if(_tradingEnablementsHolder.IsOrderCancellationEnabled && newOrderSize == 0)
                    {
                        _tradingSupervisor.CancelOrder(_lastSymbol, e.Order, OrderCancellationType.CancelAllOrders);
                    }
                    else
                    {
                        // The edited price arrives as normalized text and is converted back to a
                        // number for _lastSymbol.
                        double? newPrice = _priceFormatter.GetPriceAsDecimalFromNormalized(_lastSymbol, e.NewOrderPrice);
                        _tradingSupervisor.ModifyOrder(
                            _lastSymbol,
                            e.Order,
                            newPrice,
                            newOrderSize > 0 ? newOrderSize : (decimal?)null,
                            OrderModificationType.ModifyBothPriceAndSize);
                    }
                }
                else
                {
                    // Cancel tells the view to reject the edit when modification is not allowed.
                    e.Cancel = true;
                }
            }
            catch(OrdPosTrkException ex)
            {
                // Both trading exception types are logged as warnings and the edit is rejected;
                // other exceptions propagate after the flag is reset.
                OrderPlacementData placementData = e.Order.PlacedOrder;
                Log.Warn(ex, "[StackedOrdersController.onViewModifyOrder] Cannot modify order for order. ClientId: {0} order type: {1}.", placementData.ClientId, placementData.Type);
                e.Cancel = true;
            }
            catch(MonitorModelException ex)
            {
                OrderPlacementData placementData = e.Order.PlacedOrder;
                Log.Warn(ex, "[StackedOrdersController.onViewModifyOrder] Cannot modify order for order. ClientId: {0} order type: {1}.", placementData.ClientId, placementData.Type);
                e.Cancel = true;
            }
            finally
            {
                _toPreventPopupDismiss = false;
            }
        }

        /// <summary>
        /// Turns the displayed price into a number, asks the supervisor for the price
        /// DistanceChange steps away on the popup's price side, and writes the formatted result
        /// back into the event.
        /// </summary>
        private void onViewRequestPriceByDistance(object sender, RequestPriceByDistanceEventArgs e)
        {
            _toPreventPopupDismiss = true;
            try
            {
                if(isAllowedToModifyOrder(e.Order))
                {
                    double? currentPrice = _priceFormatter.GetPriceAsDecimalFromNormalized(_lastSymbol, e.FormattedPrice);
                    CustomPriceData newPrice = _tradingSupervisor.GetPriceAtDistanceFromCurrent(_lastSymbol, _orders.PriceType, currentPrice, e.DistanceChange);
                    e.FormattedPrice = newPrice.FormattedPrice;
                }
                else
                {
                    e.Cancel = true;
                }
            }
            catch(MonitorModelException ex)
            {
                OrderPlacementData placementData = e.Order.PlacedOrder;
                Log.Warn(ex, "[StackedOrdersController.onViewRequestPriceByDistance] Cannot modify price for order. ClientId: {0} order type: {1}.", placementData.ClientId, placementData.Type);
                e.Cancel = true;
            }
            finally
            {
                _toPreventPopupDismiss = false;
            }
        }

        /// <summary>
        /// Ignored while the view is hidden. Closes the popup once canShowOrders fails; otherwise
        /// refreshes the caption and rows from the sender, which is only ever the current
        /// StackedOrdersData.
        /// </summary>
        private void onOrdersListChanged(object sender, EventArgs e)
        {
            if(!_view.Visible)
                return;

            StackedOrdersData orders = (StackedOrdersData)sender;
            if(!canShowOrders(orders, _lastMode))
            {
                _view.Close();
                return;
            }

            try
            {
                _view.Update(getViewCaption(orders, _lastMode), orders.List);
            }
            catch(OrdPosTrkException ex)
            {
                // Update failures of these two types are logged and not passed back to whatever
                // raised the list change.
                Log.Error(ex, "[StackedOrdersController.onOrdersListChanged] Exception occurred while updating orders list.");
            }
            catch(InvalidOperationException ex)
            {
                Log.Error(ex, "[StackedOrdersController.onOrdersListChanged] Exception occurred while updating orders list.");
            }
        }

        /// <summary>
        /// Returns an empty string with a warning when no symbol is recorded, as before a show or
        /// after a close.
        /// </summary>
        private string formatPrice(double orderPrice)
        {
            if(null == _lastSymbol)
            {
                Log.Warn("[StackedOrdersController.formatPrice] Cannot format order price.");
                return string.Empty;
            }
            return _priceFormatter.GetPriceAsNormalized(_lastSymbol, orderPrice);
        }

        private string formatSize(decimal orderSize)
        {
            if(null == _lastSymbol)
            {
                Log.Warn("[StackedOrdersController.formatSize] Cannot format order size.");
                return string.Empty;
            }
            return _orderSizeAndPositionFormatter.FormatOrderSizePlain(_lastSymbol, orderSize);
        }

        private bool isAllowedToModifyOrder(IOrderState order)
        {
            return _tradingEnablementsHolder.IsOrderModificationEnabled
                   && _ordPosTrkUtility.CanOrderBeModified(order);
        }

        /// <summary>
        /// Out-of-view and inside-market share one caption; stacked and edit-size captions include
        /// the formatted cell price; any other mode gives an empty caption.
        /// </summary>
        private string getViewCaption(StackedOrdersData orders, DisplayMode mode)
        {
            switch(mode)
            {
                case DisplayMode.OutOfViewOrders:
                case DisplayMode.InsideMarketOrders:
                    return Resource.StackedOrdersOutOfView;
                case DisplayMode.StackedOrders:
                    return string.Format(Resource.StackedOrdersDom, formatPrice(orders.Price.PriceValue));
                case DisplayMode.OrdersSummary:
                    return Resource.StackedOrdersSummary;
                case DisplayMode.EditOrderSize:
                    return string.Format(Resource.StackedOrdersEditSize, formatPrice(orders.Price.PriceValue));
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// A stacked popup needs at least two orders: with two orders it stays, and after one is
        /// cancelled leaving one it closes. Other modes allow a single order, and an empty list
        /// always closes.
        /// </summary>
        private static bool canShowOrders(StackedOrdersData orders, DisplayMode mode)
        {
            if(orders.List.Count == 0 || mode == DisplayMode.NoDisplay)
                return false;
            if(mode == DisplayMode.StackedOrders && orders.List.Count == 1)
                return false;
            return true;
        }

        /// <summary>
        /// Summary and out-of-view modes use the OutOfView calculation, inside-market uses
        /// InsideMarket, and stacked and edit-size keep All.
        /// </summary>
        private IOrderFilter getFilter(SymbolId symbolId, DisplayMode mode)
        {
            OrderValueCalculationMode workingOrderMode = OrderValueCalculationMode.All;
            if(DisplayMode.OrdersSummary == mode || DisplayMode.OutOfViewOrders == mode)
            {
                workingOrderMode = OrderValueCalculationMode.OutOfView;
            }
            else if (DisplayMode.InsideMarketOrders == mode)
            {
                workingOrderMode = OrderValueCalculationMode.InsideMarket;
            }
            return _orderFilterFactory.GetWorkingOrdersFilter(symbolId, workingOrderMode);
        }

        /// <summary>
        /// A missing specification or any column other than the four detail bid/ask types yields
        /// None, which makes ShowStackedOrders return false.
        /// </summary>
        private static PriceType getPriceType(TradingEntitySpecification tradingSpec)
        {
            if(tradingSpec == null)
            {
                Log.Error("[StackedOrdersController.getPriceType] Unable to get trading entity specification.");
                return PriceType.None;
            }

            switch(tradingSpec.TradingEntityType)
            {
                case TradingEntityType.DetailBid:
                case TradingEntityType.RealTimeDetailBid:
                    return PriceType.Bid;
                case TradingEntityType.DetailAsk:
                case TradingEntityType.RealTimeDetailAsk:
                    return PriceType.Ask;
                default:
                    Log.Error("[StackedOrdersController.getPriceType] Showing stacked orders for illegal column.");
                    return PriceType.None;
            }
        }

        /// <summary>
        /// Checks run in priority order. Inside-market wins when such orders exist and the tag is
        /// true. A typed char with any orders gives EditOrderSize. The out-of-view flag gives
        /// OutOfViewOrders even with zero orders, since it is tested before the count. Then zero
        /// orders give NoDisplay, and a collapsed DOM with orders not all at output prices gives
        /// OrdersSummary. Otherwise the stacked flag decides. For example, a collapsed DOM with 3
        /// stacked orders yields OrdersSummary.
        /// </summary>
        private static DisplayMode calcDisplayMode(WorkingOrderTradingCellData cellData, bool isSymbolCollapsed, bool tagIsChar, bool? isInsideMarketOrders)
        {
            if(null == cellData)
                return DisplayMode.NoDisplay;
            if(cellData.InsideMarketOrdersData.IsInsideMarketOrdersExist 
                && isInsideMarketOrders.HasValue
                && isInsideMarketOrders.Value)
            {
                return DisplayMode.InsideMarketOrders;
            }
            if(tagIsChar && cellData.OrdersData.OrdersCount != 0)
                return DisplayMode.EditOrderSize;
            else if(cellData.OrdersData.IsOutOfViewOrdersDisplayMode)
                return DisplayMode.OutOfViewOrders;
            if(0 == cellData.OrdersData.OrdersCount)
                return DisplayMode.NoDisplay;
            if(isSymbolCollapsed && !cellData.OrdersData.HasOnlyOutputPriceOrders)
                return DisplayMode.OrdersSummary;

            if(cellData.OrdersData.IsStackedOrder)
                return DisplayMode.StackedOrders;
            else
                return DisplayMode.NoDisplay;
        }

        private static WorkingOrderTradingCellData getCellData(
            ITradingSupervisor tradingSupervisor,
            TradingEntityId tradingEntityId,
            SymbolId symbolId,
            int distance)
        {
            // Reads the cell's subscribable output at this distance; a missing output or an unset
            // value yields null.
            var cellDataOutput = tradingSupervisor.GetTradingOutput<
                ISubscribableValueOutput<WorkingOrderTradingCellData>>(
                tradingEntityId, symbolId, distance);
            if(cellDataOutput == null || cellDataOutput.Value == null)
            {
                Log.Error("[StackedOrdersController.getCellData] Unable to get monitor cell data.");
                return null;
            }
            return cellDataOutput.Value.Value;
        }

        /// <summary>
        /// NoDisplay is 0, the enum default, so _lastMode starts as NoDisplay before the first
        /// show.
        /// </summary>
        private enum DisplayMode
        {
            NoDisplay = 0,
            StackedOrders,
            OrdersSummary,
            OutOfViewOrders,
            EditOrderSize,
            InsideMarketOrders,
        }

        private readonly IStackedOrdersView _view;
        private readonly IViewLauncher _viewLauncher;
        private readonly ITradingController _tradingController;
        private readonly ISymbolSupervisor _symbolSupervisor;
        private readonly ITradingEnablementsHolder _tradingEnablementsHolder;
        private readonly ITradingSupervisor _tradingSupervisor;
        private readonly IOrdPosTrkUtility _ordPosTrkUtility;
        private readonly IDomDepthManager _domDepthManager;
        private readonly IOrderSizeAndPositionFormatter _orderSizeAndPositionFormatter;
        private readonly IPriceFormatter _priceFormatter;
        private readonly IOrderGraphics _orderGraphics;
        private readonly IAccountProvider _accountProvider;
        private readonly IWorkingOrderProvider _workingOrderProvider;
        private readonly IOrderFilterFactory _orderFilterFactory;
        private readonly IMarketDataProvider _marketDataProvider;

        /// <summary>
        /// The order set of the popup currently shown; null before the first show and after every
        /// release.
        /// </summary>
        private StackedOrdersData _orders;
        /// <summary>
        /// Symbol of the popup currently shown, used for formatting and for every trading call;
        /// null when no popup is shown.
        /// </summary>
        private SymbolId _lastSymbol;
        private DisplayMode _lastMode;
        /// <summary>
        /// True only while a view handler is running a trading call; the focus-change handler reads
        /// it to keep the popup open.
        /// </summary>
        private bool _toPreventPopupDismiss;
    }
}
