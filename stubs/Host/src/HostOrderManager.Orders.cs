// Stand-in for the native host application (not part of this code and not rebuilt): its order manager's
// orders (placing, modifying, cancelling, working them against the market data, order queries and
// events) and the positions its fills make.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using ORILib;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    public sealed partial class HostOrderManager
    {
        private const uint POSITION_SUMMARY_CHANGED = 1;
        private const uint POSITION_LEGS_CHANGED = 8;
        private const uint POSITION_FILTER_OUTRIGHTS = 2;

        #region IOrderProvider

        /// <inheritdoc />
        public void PrepareTradingOnSymbol(string symbol, int gatewayAccountId, ulong entityId)
        {
            Log.Debug("[HostOrderManager.PrepareTradingOnSymbol] '{0}', account {1}, entity {2}.", symbol, gatewayAccountId, entityId);
        }

        /// <inheritdoc />
        public void CompleteTradingOnSymbol(ulong entityId)
        {
            Log.Debug("[HostOrderManager.CompleteTradingOnSymbol] Entity {0}.", entityId);
        }

        /// <summary>
        /// Accepts an order of a known symbol in one of the host's accounts, reports it working and
        /// works it at once against the current quotes.
        /// </summary>
        public void PlaceOrder(string symbol, bool confirmed, IOMPlaceOrder order, AlgoIdStruct algoId,
            EConnectionState connectionState, EUILevel uiLevel, PlaceOrderInterfaceType interfaceType, string comment,
            IPositionQuantityCollection positionQuantities, int flags, bool checkLimits, out IOrderRoutingResult result)
        {
            result = placeOrder(symbol, order, algoId);
        }

        /// <inheritdoc />
        public void PlaceBracketOrder(string symbol, IOMPlaceOrder order, AlgoIdStruct algoId,
            EConnectionState connectionState, EUILevel uiLevel, PlaceOrderInterfaceType interfaceType, string comment,
            IPositionQuantityCollection positionQuantities, bool checkLimits, out IOrderRoutingResult result)
        {
            result = placeOrder(symbol, order, algoId);
        }

        /// <summary>Changes the size and prices of a working order and works it again.</summary>
        public void ModifyOrder(string symbol, bool confirmed, IOMC2SModOrder modification, IOMOrderStatus orderStatus,
            EConnectionState connectionState, EUILevel uiLevel, ModifyOrderInterfaceType interfaceType,
            IPositionQuantityCollection positionQuantities, bool checkLimits, out IOrderRoutingResult result)
        {
            HostOrder order = findWorkingOrder(modification.OrderID);
            if (order == null)
            {
                result = new HostOrderObjects.RoutingResult(eORI_RESULT.eORI_Result_InvalidInputs, "No working order " + modification.OrderID + ".");
                return;
            }

            lock (_sync)
            {
                HostOrderObjects.OrderStatus status = order.Status;
                if (modification.bHasSize)
                {
                    status.PlaceOrder.size = modification.mod_sz;
                    status.remainsz = Math.Max(0, modification.mod_sz - status.fillSize);
                }

                var limit = status.PlaceOrder as HostOrderObjects.PlaceLimitOrder;
                var stopLimit = status.PlaceOrder as HostOrderObjects.PlaceStopLimitOrder;
                var stop = status.PlaceOrder as HostOrderObjects.PlaceStopOrder;
                if (modification.bHasLimitprice)
                {
                    if (limit != null) limit.limitprice = modification.limitprice;
                    if (stopLimit != null) stopLimit.limitprice = modification.limitprice;
                }

                if (modification.bHasStopprice)
                {
                    if (stop != null) stop.stopprice = modification.stopprice;
                    if (stopLimit != null) stopLimit.stopprice = modification.stopprice;
                }

                status.ModOrder = modification;
                status.ostat = eOMOrderStat.eOM_OS_Working;
                status.timelast = DateTime.Now;
                order.AddTransaction("Modified");
            }

            reportOrder(order, EOrderStatusUpdate.eOM_StatusUpdate_Success);
            workOrders();
            result = new HostOrderObjects.RoutingResult(eORI_RESULT.eORI_Result_Success, null);
        }

        /// <summary>Cancels a working order.</summary>
        public void CancelOrder(string symbol, IOMC2SCancelOrder cancellation, EUILevel uiLevel,
            CancelOrderInterfaceType interfaceType, EConnectionState connectionState, out IOrderRoutingResult result)
        {
            HostOrder order = findWorkingOrder(cancellation.OrderID);
            if (order == null)
            {
                result = new HostOrderObjects.RoutingResult(eORI_RESULT.eORI_Result_InvalidInputs, "No working order " + cancellation.OrderID + ".");
                return;
            }

            cancel(order);
            result = new HostOrderObjects.RoutingResult(eORI_RESULT.eORI_Result_Success, null);
        }

        /// <summary>Cancels the working orders of the symbol (any symbol when empty) in the account on that side (both when unknown).</summary>
        public bool CancelAllOrders(bool confirmed, string symbol, IOMAccount account, string comment, eOMOrderSide side,
            AlgoIdStruct algoId, EUILevel uiLevel, eOMParkedFlag parkedFlag, CancelAllOrdersInterfaceType interfaceType)
        {
            List<HostOrder> orders;
            lock (_sync)
            {
                orders = _orders.Where(o => o.IsWorking
                    && (string.IsNullOrEmpty(symbol) || string.Equals(o.Status.PlaceOrder.Symbol, symbol, StringComparison.OrdinalIgnoreCase))
                    && (account == null || account.AcctID == null || o.GatewayAccountId == account.AcctID.gwacctid)
                    && (side == eOMOrderSide.eOM_OS_Unknown || o.Status.PlaceOrder.side == side)).ToList();
            }

            orders.ForEach(cancel);
            return orders.Count > 0;
        }

        /// <inheritdoc />
        public void RequestQuotes(string symbol, IOMC2SQuoteRequest request)
        {
            Log.Info("[HostOrderManager.RequestQuotes] '{0}': the stand-in's quotes are always streamed.", symbol);
        }

        #endregion

        #region IQueryProvider

        /// <summary>Answers the consumer with the orders the query's filter selects, newest change first.</summary>
        public void PlaceQueryOrders(IQueryConsumer consumer, IOMC2SQueryOrders query, string source, eOMQueryRequestType requestType)
        {
            List<IOMOrderStatus> matching;
            lock (_sync)
            {
                matching = _orders.Where(o => matches(o, query.Filter)).OrderByDescending(o => o.Status.timelast)
                    .Select(o => (IOMOrderStatus)o.Status).ToList();
            }

            post(() => consumer.ProcessQueryResponse(new HostOrderObjects.QueryResponse(matching)));
        }

        #endregion

        private IOrderRoutingResult placeOrder(string symbol, IOMPlaceOrder placeOrder, AlgoIdStruct algoId)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(placeOrder, "order");
            symbol = string.IsNullOrEmpty(symbol) ? placeOrder.Symbol : symbol;
            HostAccount account = placeOrder.Account == null || placeOrder.Account.AcctID == null ? null : findAccount(placeOrder.Account.AcctID.gwacctid);
            if (account == null)
            {
                return new HostOrderObjects.RoutingResult(eORI_RESULT.eORI_Result_InvalidInputs, "The order's account is not one of the host's.");
            }

            HostInstrument instrument = _marketData == null ? null : _marketData.Find(symbol);
            if (_marketData != null && instrument == null)
            {
                return new HostOrderObjects.RoutingResult(eORI_RESULT.eORI_Result_InvalidInputs, "Unknown symbol '" + symbol + "'.");
            }

            if (placeOrder.size <= 0)
            {
                return new HostOrderObjects.RoutingResult(eORI_RESULT.eORI_Result_InvalidInputs, "The order's size is not positive.");
            }

            HostOrder order;
            lock (_sync)
            {
                placeOrder.Symbol = symbol;
                placeOrder.when = DateTime.Now;
                if (!string.IsNullOrEmpty(algoId.AlgoDescription) && string.IsNullOrEmpty(placeOrder.algo_strategy))
                {
                    placeOrder.algo_strategy = algoId.AlgoDescription;
                }

                var status = new HostOrderObjects.OrderStatus
                {
                    PlaceOrder = placeOrder,
                    OrderID = string.Format(CultureInfo.InvariantCulture, "H-{0}", _nextOrderNumber++),
                    ostat = eOMOrderStat.eOM_OS_Working,
                    remainsz = placeOrder.size,
                    timelast = DateTime.Now,
                };
                status.exec_system_order_id = status.OrderID;
                order = new HostOrder(status, account.GatewayAccountId, instrument);
                order.AddTransaction("Placed");
                _orders.Add(order);
            }

            Log.Info("[HostOrderManager.placeOrder] {0}: {1} {2} {3} in account {4}.", order.Status.OrderID, placeOrder.side, placeOrder.size, symbol, account.GatewayAccountId);
            reportOrder(order, EOrderStatusUpdate.eOM_StatusUpdate_Success);
            workOrders();
            return new HostOrderObjects.RoutingResult(eORI_RESULT.eORI_Result_Success, null);
        }

        private HostOrder findWorkingOrder(string orderId)
        {
            lock (_sync)
            {
                return _orders.FirstOrDefault(o => o.IsWorking && o.Status.OrderID == orderId);
            }
        }

        private void cancel(HostOrder order)
        {
            lock (_sync)
            {
                order.Status.ostat = eOMOrderStat.eOM_OS_Cancelled;
                order.Status.timelast = DateTime.Now;
                order.AddTransaction("Cancelled");
            }

            reportOrder(order, EOrderStatusUpdate.eOM_StatusUpdate_Success);
        }

        private void onQuotesChanged(object sender, HostQuotesChangedEventArgs e)
        {
            workOrders();
        }

        /// <summary>
        /// Fills the working orders whose price the current quotes reach: a market order at the
        /// opposite quote, a limit order at its limit once the opposite quote reaches it, a stop
        /// order at the opposite quote once the last price reaches its stop (a stop limit order
        /// then works as a limit order).
        /// </summary>
        private void workOrders()
        {
            if (_marketData == null)
            {
                return;
            }

            var filled = new List<HostOrder>();
            lock (_sync)
            {
                foreach (HostOrder order in _orders.Where(o => o.IsWorking && o.Instrument != null))
                {
                    double? price = fillPrice(order);
                    if (price.HasValue)
                    {
                        HostOrderObjects.OrderStatus status = order.Status;
                        decimal size = status.remainsz;
                        status.averageFillPrice = status.fillSize == 0 ? price.Value
                            : (double)(((decimal)status.averageFillPrice * status.fillSize + (decimal)price.Value * size) / (status.fillSize + size));
                        status.fillSize += size;
                        status.remainsz = 0;
                        status.fillCount++;
                        status.ostat = eOMOrderStat.eOM_OS_Filled;
                        status.timelastfill = status.timelast = DateTime.Now;
                        order.AddTransaction("Filled");
                        _fills.Add(new HostFill(order.GatewayAccountId, status.PlaceOrder.Symbol, status.PlaceOrder.side, size, price.Value));
                        filled.Add(order);
                    }
                }
            }

            foreach (HostOrder order in filled)
            {
                Log.Info("[HostOrderManager.workOrders] {0} filled: {1} at {2}.", order.Status.OrderID, order.Status.fillSize, order.Status.averageFillPrice);
                reportOrder(order, EOrderStatusUpdate.eOM_StatusUpdate_Filled);
                reportPositions(order.GatewayAccountId, order.Status.PlaceOrder.Symbol);
            }
        }

        private static double? fillPrice(HostOrder order)
        {
            HostInstrument instrument = order.Instrument;
            IOMPlaceOrder placed = order.Status.PlaceOrder;
            bool buy = placed.side == eOMOrderSide.eOM_OS_Buy;
            double opposite = buy ? instrument.Ask : instrument.Bid;
            if (opposite <= 0)
            {
                return null;
            }

            var stop = placed as IOMPlaceStopOrder;
            var stopLimit = placed as IOMPlaceStopLimitOrder;
            double stopPrice = stop != null ? stop.stopprice : stopLimit != null ? stopLimit.stopprice : double.NaN;
            if (!double.IsNaN(stopPrice) && !order.Triggered)
            {
                if (buy ? instrument.Last < stopPrice : instrument.Last > stopPrice)
                {
                    return null;
                }

                order.Triggered = true;
            }

            var limit = placed as IOMPlaceLimitOrder;
            double limitPrice = limit != null ? limit.limitprice : stopLimit != null ? stopLimit.limitprice : double.NaN;
            if (double.IsNaN(limitPrice))
            {
                return opposite;
            }

            return (buy ? opposite <= limitPrice : opposite >= limitPrice) ? limitPrice : (double?)null;
        }

        /// <summary>Whether the order is one the filter selects (symbol, accounts, status).</summary>
        private bool matches(HostOrder order, IOMQueryOrdersFilter filter)
        {
            if (filter == null)
            {
                return true;
            }

            HostOrderObjects.OrderStatus status = order.Status;
            if (!string.IsNullOrEmpty(filter.Symbol) && !string.Equals(filter.Symbol, status.PlaceOrder.Symbol, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(filter.OrderID) && filter.OrderID != status.OrderID)
            {
                return false;
            }

            var accounts = filter.accounts as HostOrderObjects.AccountList;
            if (!filter.bAllAccounts && accounts != null
                && !Enumerable.Range(0, accounts.Count).Any(i => accounts[i].AcctID != null && accounts[i].AcctID.gwacctid == order.GatewayAccountId))
            {
                return false;
            }

            return MatchesStatusFilter(status.ostat, filter.ostat);
        }

        /// <summary>
        /// Whether an order in that status is one the status filter selects: open (working) orders,
        /// filled, cancelled or triggered ones; any is every status.
        /// </summary>
        internal static bool MatchesStatusFilter(eOMOrderStat status, eOMOrderStatFilter filter)
        {
            if ((filter & eOMOrderStatFilter.eOM_OS_Filter_Any) == eOMOrderStatFilter.eOM_OS_Filter_Any || filter == eOMOrderStatFilter.eOM_OS_Filter_None)
            {
                return true;
            }

            bool filled = status == eOMOrderStat.eOM_OS_Filled;
            bool cancelled = status == eOMOrderStat.eOM_OS_Cancelled || status == eOMOrderStat.eOM_OS_RoutFail;
            bool triggered = status == eOMOrderStat.eOM_OS_Triggered;
            bool open = !filled && !cancelled;
            return ((filter & eOMOrderStatFilter.eOM_OS_Filter_Open) != 0 && open)
                || ((filter & eOMOrderStatFilter.eOM_OS_Filter_LiveOrders) != 0 && open)
                || ((filter & eOMOrderStatFilter.eOM_OS_Filter_Filled) != 0 && filled)
                || ((filter & eOMOrderStatFilter.eOM_OS_Filter_CancelledOrders) != 0 && cancelled)
                || ((filter & eOMOrderStatFilter.eOM_OS_Filter_TriggeredOrders) != 0 && triggered);
        }

        /// <summary>Tells the order event consumers whose filter selects the order.</summary>
        private void reportOrder(HostOrder order, EOrderStatusUpdate update)
        {
            foreach (OrderEventSubscription subscription in Consumers<OrderEventSubscription>())
            {
                if (subscription.Filter != null && matches(order, subscription.Filter))
                {
                    OrderEventSubscription target = subscription;
                    post(() => target.OrderConsumer.NotifyOrderStatusUpdate(target.Vintage, new HostOrderObjects.OrderStatusBatch().Add(order.Status, update)));
                }
            }

            foreach (PlaceInQueueSubscription subscription in Consumers<PlaceInQueueSubscription>())
            {
                subscription.Report();
            }
        }

        /// <summary>Tells the position consumers of the symbol in the account its new position.</summary>
        private void reportPositions(int gatewayAccountId, string symbol)
        {
            HostAccount account = findAccount(gatewayAccountId);
            foreach (PositionSubscription subscription in Consumers<PositionSubscription>())
            {
                if (subscription.HasFilter && subscription.Filter.AccountID == account.OpAccountId
                    && string.Equals(subscription.Filter.FullSymbol, symbol, StringComparison.OrdinalIgnoreCase))
                {
                    subscription.Report();
                }
            }
        }

        /// <summary>
        /// The position of the fills of a symbol in an account: the net position, or with a side
        /// the gross position of that side (sells negative); average price of the fills counted.
        /// </summary>
        private sNetOpenPosition position(PositionInfoContext filter, out List<sNetOpenPositionDetail> legs)
        {
            HostAccount account = _accounts.FirstOrDefault(a => a.OpAccountId == filter.AccountID);
            List<HostFill> fills;
            lock (_sync)
            {
                fills = _fills.Where(f => account != null && f.GatewayAccountId == account.GatewayAccountId
                    && string.Equals(f.Symbol, filter.FullSymbol, StringComparison.OrdinalIgnoreCase)).ToList();
            }

            bool gross = filter.TrackingType == EPositionTracking.ePT_Gross && filter.PositionSide != eOMOrderSide.eOM_OS_Unknown;
            if (gross)
            {
                fills = fills.Where(f => f.Side == filter.PositionSide).ToList();
            }

            sNetOpenPosition summary = gross ? sum(fills, fills) : netPosition(fills);
            legs = fills.GroupBy(f => f.Side).Select(g => new sNetOpenPositionDetail
            {
                ContractName = filter.FullSymbol, PositionDay = EPositionTrackingDay.ePT_Day_Today, PositionSide = g.Key,
                Quantity = g.Sum(f => f.SignedSize), AveragePrice = average(g), OTE = ote(filter.FullSymbol, g.Sum(f => f.SignedSize), average(g)),
            }).ToList();
            return summary;
        }

        private sNetOpenPosition netPosition(int gatewayAccountId, string symbol)
        {
            lock (_sync)
            {
                return netPosition(_fills.Where(f => f.GatewayAccountId == gatewayAccountId
                    && string.Equals(f.Symbol, symbol, StringComparison.OrdinalIgnoreCase)).ToList());
            }
        }

        /// <summary>The net quantity, priced at the average of the fills on its side.</summary>
        private sNetOpenPosition netPosition(List<HostFill> fills)
        {
            decimal net = fills.Sum(f => f.SignedSize);
            var priced = fills.Where(f => net >= 0 ? f.Side == eOMOrderSide.eOM_OS_Buy : f.Side == eOMOrderSide.eOM_OS_Sell).ToList();
            return sum(fills, priced);
        }

        private sNetOpenPosition sum(List<HostFill> fills, List<HostFill> priced)
        {
            decimal quantity = fills.Sum(f => f.SignedSize);
            double averagePrice = priced.Count == 0 ? int.MinValue : average(priced);
            string symbol = fills.Select(f => f.Symbol).FirstOrDefault();
            return new sNetOpenPosition
            {
                Quantity = quantity, AveragePrice = averagePrice,
                OTE = quantity == 0 || symbol == null ? int.MinValue : ote(symbol, quantity, averagePrice),
                CurrencyDecimalPlaces = 2,
            };
        }

        private static double average(IEnumerable<HostFill> fills)
        {
            decimal size = fills.Sum(f => f.Size);
            return size == 0 ? int.MinValue : (double)(fills.Sum(f => f.Size * (decimal)f.Price) / size);
        }

        /// <summary>The open trade equity in price points: the last price's distance to the average price times the quantity.</summary>
        private double ote(string symbol, decimal quantity, double averagePrice)
        {
            HostInstrument instrument = _marketData == null ? null : _marketData.Find(symbol);
            return instrument == null || instrument.Last <= 0 ? int.MinValue : Math.Round((instrument.Last - averagePrice) * (double)quantity, 6);
        }

        /// <summary>One order of the host.</summary>
        private sealed class HostOrder
        {
            public HostOrder(HostOrderObjects.OrderStatus status, int gatewayAccountId, HostInstrument instrument)
            {
                Status = status;
                GatewayAccountId = gatewayAccountId;
                Instrument = instrument;
                if (instrument != null)
                {
                    ArrivalBid = instrument.Bid;
                    ArrivalAsk = instrument.Ask;
                }
            }

            public HostOrderObjects.OrderStatus Status { get; private set; }
            public int GatewayAccountId { get; private set; }
            public HostInstrument Instrument { get; private set; }
            public double ArrivalBid { get; private set; }
            public double ArrivalAsk { get; private set; }
            public bool Triggered { get; set; }

            public bool IsWorking
            {
                get { return Status.ostat != eOMOrderStat.eOM_OS_Filled && Status.ostat != eOMOrderStat.eOM_OS_Cancelled && Status.ostat != eOMOrderStat.eOM_OS_RoutFail; }
            }

            public void AddTransaction(string what)
            {
                var transactions = (HostOrderObjects.Transactions)Status.transactionList;
                transactions.Add(new HostOrderObjects.Transaction(string.Format(CultureInfo.InvariantCulture, "{0}-{1}-{2}", Status.OrderID, transactions.Count + 1, what)));
            }
        }

        /// <summary>One fill of an order.</summary>
        private sealed class HostFill
        {
            public HostFill(int gatewayAccountId, string symbol, eOMOrderSide side, decimal size, double price)
            {
                GatewayAccountId = gatewayAccountId;
                Symbol = symbol;
                Side = side;
                Size = size;
                Price = price;
            }

            public int GatewayAccountId { get; private set; }
            public string Symbol { get; private set; }
            public eOMOrderSide Side { get; private set; }
            public decimal Size { get; private set; }
            public double Price { get; private set; }

            public decimal SignedSize
            {
                get { return Side == eOMOrderSide.eOM_OS_Sell ? -Size : Size; }
            }
        }

        /// <summary>A position consumer's provider: keeps its filter and sends it its position.</summary>
        private sealed class PositionSubscription : HostSubscription, ORILib.IPositionProvider
        {
            private readonly HostOrderManager _manager;
            private int _vintage;

            public PositionSubscription(HostOrderManager manager, IPositionConsumer consumer)
                : base(consumer)
            {
                _manager = manager;
            }

            public bool HasFilter { get; private set; }
            public PositionInfoContext Filter { get; private set; }

            /// <summary>Keeps the filter and sends the current position.</summary>
            public void SetFilterParams(PositionInfoContext filter, int vintage, bool subscribe)
            {
                Filter = filter;
                _vintage = vintage;
                HasFilter = subscribe;
                if (subscribe)
                {
                    Report();
                }
            }

            public void Report()
            {
                List<sNetOpenPositionDetail> legs;
                sNetOpenPosition summary = _manager.position(Filter, out legs);
                var data = new HostOrderObjects.NetPosition { Summary = summary, Legs = legs };
                uint mode = POSITION_SUMMARY_CHANGED | ((Filter.flags & POSITION_FILTER_OUTRIGHTS) != 0 ? POSITION_LEGS_CHANGED : 0);
                int vintage = _vintage;
                _manager.post(() => ((IPositionConsumer)Consumer).UpdatePosition(vintage, data, mode));
            }
        }

        /// <summary>An order event consumer's provider: keeps its filter and sends the orders it selects.</summary>
        private sealed class OrderEventSubscription : HostSubscription, IOrderEventProvider
        {
            private readonly HostOrderManager _manager;

            public OrderEventSubscription(HostOrderManager manager, IOrderEventConsumer consumer)
                : base(consumer)
            {
                _manager = manager;
            }

            public IOrderEventConsumer OrderConsumer
            {
                get { return (IOrderEventConsumer)Consumer; }
            }

            public IOMQueryOrdersFilter Filter { get; private set; }
            public int Vintage { get; private set; }

            /// <summary>Keeps the filter and sends the orders it selects already.</summary>
            public void SetFilter(IOMQueryOrdersFilter filter, bool statisticsOnly, int vintage)
            {
                Filter = filter;
                Vintage = vintage;
                List<HostOrder> orders;
                lock (_manager._sync)
                {
                    orders = _manager._orders.Where(o => _manager.matches(o, filter)).ToList();
                }

                if (orders.Count > 0)
                {
                    var batch = new HostOrderObjects.OrderStatusBatch();
                    orders.ForEach(o => batch.Add(o.Status, EOrderStatusUpdate.eOM_StatusUpdate_Success));
                    _manager.post(() => OrderConsumer.NotifyOrderStatusUpdate(vintage, batch));
                }
            }
        }

        /// <summary>
        /// A place-in-queue consumer's provider: the order's place among the host's working orders
        /// of the same symbol, side and limit price placed before it.
        /// </summary>
        private sealed class PlaceInQueueSubscription : HostSubscription, IPlaceInQueueProvider
        {
            private readonly HostOrderManager _manager;
            private string _orderId;
            private int _vintage;

            public PlaceInQueueSubscription(HostOrderManager manager, IPlaceInQueueConsumer consumer)
                : base(consumer)
            {
                _manager = manager;
            }

            public void SetFilter(int gatewayAccountId, string orderId, string symbol, int vintage)
            {
                _orderId = orderId;
                _vintage = vintage;
                Report();
            }

            public void Report()
            {
                HostOrder order = _orderId == null ? null : _manager.findWorkingOrder(_orderId);
                var limit = order == null ? null : order.Status.PlaceOrder as IOMPlaceLimitOrder;
                if (limit == null)
                {
                    return;
                }

                List<HostOrder> before;
                lock (_manager._sync)
                {
                    before = _manager._orders.TakeWhile(o => o != order).Where(o => o.IsWorking
                        && o.Status.PlaceOrder.Symbol == limit.Symbol && o.Status.PlaceOrder.side == limit.side
                        && o.Status.PlaceOrder is IOMPlaceLimitOrder && ((IOMPlaceLimitOrder)o.Status.PlaceOrder).limitprice == limit.limitprice).ToList();
                }

                var data = new SPlaceInQueueData { Price = limit.limitprice, LotsBefore = before.Sum(o => o.Status.remainsz), OrdersBefore = before.Count };
                var uid = new COMOrderUID { AccountID = order.GatewayAccountId, OrderID = order.Status.OrderID };
                int vintage = _vintage;
                _manager.post(() => ((IPlaceInQueueConsumer)Consumer).OnPlaceInQueueUpdate(uid, data, vintage));
            }
        }

        /// <summary>
        /// A TCA metric value consumer's provider: the metric of an order computed from its arrival
        /// quotes and fills (ArrivalBidPx, ArrivalAskPx, ArrivalMidPx, AverageFillPx, ArrivalMidSlipBps);
        /// another metric has no value.
        /// </summary>
        private sealed class TcaMetricValueSubscription : HostSubscription, ITCAMetricValueProvider
        {
            private readonly HostOrderManager _manager;

            public TcaMetricValueSubscription(HostOrderManager manager, ITCAMetricValueConsumer consumer)
                : base(consumer)
            {
                _manager = manager;
            }

            public void SetFilter(COMOrderUID orderUID, string metricName, int vintage)
            {
                HostOrder order;
                lock (_manager._sync)
                {
                    // The client names the order by its client order id (the placement's poguid).
                    order = _manager._orders.FirstOrDefault(o => o.GatewayAccountId == orderUID.AccountID
                        && (o.Status.OrderID == orderUID.OrderID || o.Status.PlaceOrder.poguid == orderUID.OrderID));
                }

                double? value = order == null ? null : metric(order, metricName);
                var consumer = (ITCAMetricValueConsumer)Consumer;
                if (value.HasValue)
                {
                    var values = new TcaMetricValues(new sTCAMetricValue { Type = ETCAMetricType.ETCAMetricTypeDouble, dValue = value.Value });
                    _manager.post(() => consumer.Update(values, vintage));
                }
                else
                {
                    _manager.post(() => consumer.Clear(vintage));
                }
            }

            private static double? metric(HostOrder order, string metricName)
            {
                double mid = (order.ArrivalBid + order.ArrivalAsk) / 2;
                bool filled = order.Status.fillSize > 0;
                switch (metricName)
                {
                    case "ArrivalBidPx": return order.ArrivalBid;
                    case "ArrivalAskPx": return order.ArrivalAsk;
                    case "ArrivalMidPx": return mid;
                    case "AverageFillPx": return filled ? order.Status.averageFillPrice : (double?)null;
                    case "ArrivalMidSlipBps":
                        if (!filled || mid <= 0) return null;
                        double sign = order.Status.PlaceOrder.side == eOMOrderSide.eOM_OS_Buy ? 1 : -1;
                        return Math.Round(sign * (order.Status.averageFillPrice - mid) / mid * 10000, 4);
                    default: return null;
                }
            }
        }

        private sealed class TcaMetricValues : ITCAMetricValueCollection
        {
            private readonly sTCAMetricValue[] _values;

            public TcaMetricValues(params sTCAMetricValue[] values)
            {
                _values = values;
            }

            public uint Count
            {
                get { return (uint)_values.Length; }
            }

            public sTCAMetricValue this[uint index]
            {
                get { return _values[index]; }
            }
        }
    }
}
