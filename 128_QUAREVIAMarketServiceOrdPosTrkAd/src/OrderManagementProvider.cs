/*
 * Adapts the application's order placing, modifying and cancelling requests to calls on an ORI
 * order provider. Create pulls the order provider, OM object factory and UE name provider from a
 * provider accessor. Each public method then checks its arguments, builds ORI objects through the
 * factory, calls the order provider and checks the routing result. Any exception raised along the
 * way is rethrown as a wrapped exception whose message names the failed operation. The private
 * convert overloads translate domain data and interface ids into ORI types and are shared by
 * placing, modifying and cancelling. Dispose clears the order provider reference, so later calls
 * that use it fail inside their try blocks and are rethrown wrapped.
 */
using QUAREVIA.Framework.Core.Chrono;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingLogger;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using ORILib;
using System;
using System.Collections.Generic;
using System.Linq;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    /// <summary>
    /// Class implements IOrderManagementProvider on top of ORI.
    /// </summary>
    internal sealed class OrderManagementProvider : IOrderManagementProvider
    {
        /// <summary>
        /// Resolves domain AccountId values to ORI account objects for new orders and for
        /// cancel-all requests.
        /// </summary>
        private readonly AccountProvider _accountProvider;
        private readonly ITradingLogger _tradingLogger;

        /// <summary>
        /// Not readonly because Dispose clears it; every order, cancel and quote request goes out
        /// through this reference.
        /// </summary>
        private IOrderProvider _provider;
        /// <summary>
        /// Creates ORI objects by the GUID of the requested interface; each result is cast to that
        /// interface before its fields are set.
        /// </summary>
        private readonly IOMFactory _omFactory;
        /// <summary>
        /// Supplies the ue_name strings stamped on placed, modified and cancelled orders; each call
        /// asks for the next name for a given interface type.
        /// </summary>
        private readonly IUENameProvider _ueNameProvider;
        /// <summary>
        /// Decides whether an order is synthetic and recalculates a stop-limit order's limit price
        /// when its stop price is modified.
        /// </summary>
        private readonly IOrdPosTrkUtility _ordPosTrkUtility;

        /// <summary>
        /// Private, so within this class instances come only from Create; every dependency is
        /// null-checked here, so the methods use the fields without further checks.
        /// </summary>
        private OrderManagementProvider(AccountProvider accountProvider, IOrdPosTrkUtility ordPosTrkUtility, 
            ITradingLogger tradingLogger, IOrderProvider provider, IOMFactory omFactory, 
            IUENameProvider ueNameProvider)
        {
            _accountProvider = accountProvider.EnsureArgumentNotNull("accountProvider");
            _tradingLogger = tradingLogger.EnsureArgumentNotNull("tradingLogger");
            _ordPosTrkUtility = ordPosTrkUtility.EnsureArgumentNotNull("ordPosTrkUtility");
            _provider = provider.EnsureArgumentNotNull("provider");
            _omFactory = omFactory.EnsureArgumentNotNull("omFactory");
            _ueNameProvider = ueNameProvider.EnsureArgumentNotNull("ueNameProvider");
        }

        /// <summary>
        /// Resolves the three ORI services from the accessor before constructing; a failed lookup
        /// or a null argument surfaces as a wrapped exception with a creation message instead of
        /// the raw error.
        /// </summary>
        public static OrderManagementProvider Create(IOptProviderAccessor accessor,
            AccountProvider accountProvider, IOrdPosTrkUtility ordPosTrkUtility, 
            ITradingLogger tradingLogger)
        {
            try
            {
                IOrderProvider orderProvider = accessor.GetProvider<IOrderProvider>();
                IOMFactory omFactory = accessor.GetProvider<IOMFactory>();
                IUENameProvider ueNameProvider = accessor.GetProvider<IUENameProvider>();

                return new OrderManagementProvider(accountProvider, ordPosTrkUtility, tradingLogger, orderProvider,
                    omFactory, ueNameProvider);
            }
            catch (Exception exc)
            {
                throw OrdPosTrkUtil.CreateException(exc,
                    "[OrderManagementProvider] Error happened during an order management provider instance creating.");
            }
        }


        #region Implementation of IDisposable

        /// <summary>
        /// Releaxes provider and providers instances.
        /// </summary>
        public void Dispose()
        {
            // Only the order provider is released; the factory, name provider and other services
            // stay referenced.
            _provider = null;
        }

        #endregion

        #region Implementation of IOrderManagementProvider

        /// <summary>
        /// Prepares component for trading on symbol.
        /// </summary>
        /// <param name="symbol">Symbol for trading.</param>
        /// <param name="account">Account.</param>
        /// <param name="entityId">Entity id of instrument assoted with symbol.</param>
        /// <exception cref="ArgumentNullException">Symbol is null or empty.</exception>
        /// <exception cref="OrdPosTrkException">Some error happened.</exception>
        public void PrepareTradingOnSymbol(string symbol, AccountId account, Int32 entityId)
        {
            try
            {
                // An empty symbol is rejected before anything reaches ORI.
                symbol.VerifyArgumentNotNullOrEmpty(@"symbol");
                entityId.VerifyArgumentNotNull("entityId");

                // ORI takes the account as its gateway account id and the entity id as an unsigned
                // 64-bit value; CompleteTradingOnSymbol passes the entity id the same way.
                _provider.PrepareTradingOnSymbol(symbol, account.GatewayAccountId, (ulong)entityId);
            }
            catch (Exception exc)
            {
                throw OrdPosTrkUtil.CreateException(exc,
                    "[OrderManagementProvider] Error happened during symbol trading preparation.");
            }
        }

        /// <summary>
        /// Completes trading on symbol.
        /// </summary>
        /// <param name="entityId">Entity id of instrument assoted with symbol.</param>
        /// <exception cref="OrdPosTrkException">Some error happened.</exception>
        public void CompleteTradingOnSymbol(int entityId)
        {
            try
            {
                entityId.VerifyArgumentNotNull("entityId");

                // Cast to ulong exactly as in PrepareTradingOnSymbol, so both calls name the
                // instrument with the same value.
                _provider.CompleteTradingOnSymbol((ulong)entityId);
            }
            catch (Exception exc)
            {
                throw OrdPosTrkUtil.CreateException(exc,
                    "[OrderManagementProvider] Error happened during trading completion.");
            }
        }

        /// <summary>
        /// Posts an order to the server for placement. CompleteTradingOnSymbol() must be used to signal to ORI that you are done adding items in the current order and release locks on items already added to the collection. This function should only be called only once after PrepareTradingOnSymbol(). The bRouted parameter specifies whether or not the given position quantity data has been applied in the routing of this order. That is, whether the adjusted long position quantity and adjusted short position quantity from the pos. qty. collection item are already reflected in the size of the order.
        /// </summary>
        /// <param name="orderPlacementData">Order params.</param>
        /// <param name="positionQuantityData">Quantities of estimated long and short positions,</param>
        public void PlaceOrder(OrderPlacementData orderPlacementData,
                               IEnumerable<PositionQuantityData> positionQuantityData)
        {
            try
            {
                orderPlacementData.VerifyArgumentNotNull("orderPlacementData.");
                positionQuantityData.VerifyArgumentNotNull("positionQuantityData.");

                // Builds the type-specific ORI order; an unsupported order type fails here, before
                // anything is logged or sent.
                IOMPlaceOrder orderData = convert(orderPlacementData);

                // Logged before sending, so the attempt appears in the trading log even when
                // routing later fails.
                logOrderPlacement(orderData, orderPlacementData, SmartOrderType.Regular);
                // Overwrites the ue_name that the conversion stamped with the regular smart order
                // type; for PlaceOrder the type stays Regular, while the same step in
                // PlaceBracketOrder switches it to Bracket.
                setUeName(orderData, orderPlacementData.OrderPlacementInterfaceId, SmartOrderType.Regular);
                // The start time is stamped after conversion and naming, just before the order is
                // routed.
                orderData.startTime = TimeUtility.GetCurrentTimestamp();
                var algoIdStruct = createAlgoIdStruct();
                // Position quantities are copied into an ORI collection in the caller's order; an
                // empty sequence yields an empty collection.
                IPositionQuantityCollection posQtyCollection = convert(positionQuantityData);

                IOrderRoutingResult orderRoutingResult;
                // The order is routed under the symbol from the placement data with an empty algo
                // id struct; the routing outcome comes back through the out parameter rather than
                // as an exception.
                _provider.PlaceOrder(orderPlacementData.Symbol, true, orderData, algoIdStruct,
                    EConnectionState.ecsAdded, EUILevel.eullOperator,
                    orderPlacementData.OrderPlacementInterfaceId.Convert(),
                    string.Empty, posQtyCollection, 0, true,
                    out orderRoutingResult);

                // Checks the routing result from ORI; anything thrown here is caught by the
                // handler below and wrapped with the placing message.
                OrdPosTrkUtil.VerifyOriResult(orderRoutingResult);
            }
            catch (Exception exc)
            {
                throw OrdPosTrkUtil.CreateException(exc,
                    "[OrderManagementProvider] Error happened during an order placing.");
            }
        }

        /// <summary>
        /// Runs the same steps as PlaceOrder in the same order; only the smart order type used for
        /// logging and naming and the provider entry point differ.
        /// </summary>
        public void PlaceBracketOrder(OrderPlacementData orderPlacementData,
                                      IEnumerable<PositionQuantityData> positionQuantityData)
        {
            try
            {
                orderPlacementData.VerifyArgumentNotNull("orderPlacementData.");
                positionQuantityData.VerifyArgumentNotNull("positionQuantityData.");

                IOMPlaceOrder orderData = convert(orderPlacementData);

                logOrderPlacement(orderData, orderPlacementData, SmartOrderType.Bracket);
                setUeName(orderData, orderPlacementData.OrderPlacementInterfaceId, SmartOrderType.Bracket);
                orderData.startTime = TimeUtility.GetCurrentTimestamp();
                var algoIdStruct = createAlgoIdStruct();
                IPositionQuantityCollection posQtyCollection = convert(positionQuantityData);

                IOrderRoutingResult orderRoutingResult;
                _provider.PlaceBracketOrder(orderPlacementData.Symbol, orderData, algoIdStruct,
                    EConnectionState.ecsAdded, EUILevel.eullOperator,
                    orderPlacementData.OrderPlacementInterfaceId.Convert(),
                    string.Empty, posQtyCollection, true,
                    out orderRoutingResult);

                OrdPosTrkUtil.VerifyOriResult(orderRoutingResult);
            }
            catch (Exception exc)
            {
                throw OrdPosTrkUtil.CreateException(exc,
                    "[OrderManagementProvider] Error happened during an order placing.");
            }
        }

        /// <summary>
        /// Generates a request to modify the specified order. 
        /// </summary>
        /// <param name="symbol">Symbol for trading.</param>
        /// <param name="orderModificationData">New order params.</param>
        /// <param name="orderState">The modified order.</param>
        /// <param name="positionQuantityData">Quantities of estimated long and short positions.</param>
        /// <exception cref="OrdPosTrkException">Some error happened.</exception>
        public void ModifyOrder(string symbol, OrderModificationData orderModificationData,
                                IOrderState orderState, IEnumerable<PositionQuantityData> positionQuantityData)
        {
            try
            {
                orderModificationData.VerifyArgumentNotNull("orderModificationData.");
                orderState.VerifyArgumentNotNull("orderState.");
                positionQuantityData.VerifyArgumentNotNull("positionQuantityData.");


                // Carries only the changes: size and price fields are set only when they differ
                // from the live order state.
                IOMC2SModOrder modOrder = createOmModOrder(orderModificationData, orderState);
                // Describes the order as it stands now, including its originally placed data, so
                // ORI receives both the current status and the requested change.
                IOMOrderStatus omOrderStatus = convert(orderState);
                IPositionQuantityCollection posQtyCollection = convert(positionQuantityData);
                IOrderRoutingResult orderRoutingResult;
                // Unlike cancelling, the symbol here comes from the caller rather than from the
                // order state.
                _provider.ModifyOrder(symbol, true,
                               modOrder, omOrderStatus, EConnectionState.ecsAdded, EUILevel.eullOperator,
                               convert(orderModificationData.OrderModificationInterfaceId),
                               posQtyCollection, true, out orderRoutingResult);
                OrdPosTrkUtil.VerifyOriResult(orderRoutingResult);
            }
            catch (Exception exc)
            {
                throw OrdPosTrkUtil.CreateException(exc,
                    "[OrderManagementProvider] Error happened during an order modifying.");
            }
        }

        /// <summary>
        /// Generates a cancel request for the specified order. 
        /// </summary>
        /// <param name="orderState">The order which should be cancelled.</param>
        /// <param name="cancelOrderInstruction">Cancellation modificator. Cancels the order, parked order, or mass order.</param>
        /// <param name="orderCancellationInterfaceId">Order cancellation interface.</param>
        /// <exception cref="OrdPosTrkException">Some error happened.</exception>
        public void CancelOrder(IOrderState orderState, CancelOrderInstruction cancelOrderInstruction,
                                OrderCancellationInterfaceId orderCancellationInterfaceId)
        {
            try
            {
                orderState.VerifyArgumentNotNull("orderState.");

                // The cancel request identifies the order by gateway account id, gateway order id
                // and client id taken from the order state.
                IOMC2SCancelOrder omCancelOrder = createOmCancelOrder(orderState, cancelOrderInstruction,
                                                                      orderCancellationInterfaceId);
                IOrderRoutingResult orderRoutingResult;
                _provider.CancelOrder(orderState.Symbol, omCancelOrder,
                                      EUILevel.eullOperator, convert(orderCancellationInterfaceId),
                                      EConnectionState.ecsAdded, out orderRoutingResult);
                OrdPosTrkUtil.VerifyOriResult(orderRoutingResult);
            }
            catch (Exception exc)
            {
                throw OrdPosTrkUtil.CreateException(exc,
                    "[OrderManagementProvider] Error happened during an order cancellation.");
            }
        }

        /// <summary>
        /// Cancels every order on the symbol for the account and side in a single provider call;
        /// there is no routing result here, only a boolean outcome.
        /// </summary>
        public void CancelAllOrders(string symbol, AccountId account, OrderSide orderSide,
                                    AllOrdersCancellationInterfaceId allOrdersCancellationInterfaceId)
        {
            try
            {
                account.VerifyArgumentNotNull("account.");

                var side = orderSide.Convert();
                var algoIdStruct = createAlgoIdStruct();

                // The account is resolved through the account provider, and the algo id struct
                // sent is the same empty one used for placements.
                if (!(_provider.CancelAllOrders(false, symbol, _accountProvider.GetOmAccount(account),
                    string.Empty, side, algoIdStruct, EUILevel.eullOperator, eOMParkedFlag.eofAll,
                    convert(allOrdersCancellationInterfaceId))))
                {
                    throw OrdPosTrkUtil.CreateException(
                        "[OrderManagementProvider] IOrderProvider.CancelAllOrders returned false.");
                }
            }
            catch (OrdPosTrkException)
            {
                // Lets the exception raised for a false result pass unchanged instead of wrapping
                // it a second time in the general handler below.
                throw;
            }
            catch (Exception exc)
            {
                throw OrdPosTrkUtil.CreateException(exc,
                    "[OrderManagementProvider] Error happened during all orders cancellation.");
            }
        }

        /// <summary>
        /// Builds an ORI quote request carrying the symbol and the gateway account id and hands it
        /// to the order provider.
        /// </summary>
        public void SendRfqRequest(string symbol, AccountId accountId)
        {
            try
            {
                symbol.VerifyArgumentNotNullOrEmpty("symbol");

                // The gateway account id is read from the resolved ORI account, not directly from
                // the AccountId argument.
                IOMAccount omAccount = _accountProvider.GetOmAccount(accountId);
                // The factory result is checked for null before any field is written.
                var qr = (IOMC2SQuoteRequest)_omFactory.Create(typeof(IOMC2SQuoteRequest).GUID);
                QUAREVIAUtils.VerifyNotNull(qr, "ORILib.IOMC2SQuoteRequest implementation cannot be created.");

                qr.sym = symbol;
                qr.AccountID = omAccount.AcctID.gwacctid;
                _provider.RequestQuotes(symbol, qr);
            }
            catch (Exception exc)
            {
                throw OrdPosTrkUtil.CreateException(exc,
                    "[OrderManagementProvider] Error happened during request for quotes.");
            }
        }

        /// <summary>
        /// Public wrapper around the private placement conversion, giving callers the same ORI
        /// order PlaceOrder would build, with failures wrapped. Its ue_name is the regular
        /// placement name, since setUeName is not applied here.
        /// </summary>
        public IOMPlaceOrder Convert(OrderPlacementData orderPlacementData)
        {
            try
            {
                return convert(orderPlacementData);
            }
            catch (Exception exc)
            {
                throw OrdPosTrkUtil.CreateException(exc,
                    "[OrderManagementProvider] Error happened during OrderPlacementData conversion.");
            }
        }

        #endregion

        /// <summary>
        /// Sizes the collection from Count() and then enumerates the sequence a second time to fill
        /// slots 0 to n-1 in order; three entries fill indices 0, 1 and 2. The sequence should
        /// yield the same number of items on both passes, because the index runs up to the count
        /// taken first.
        /// </summary>
        private IPositionQuantityCollection convert(IEnumerable<PositionQuantityData> positionQuantityData)
        {
            var posQtyCollection =
                (IPositionQuantityCollection)
                _omFactory.CreateCollection(typeof(IPositionQuantityCollection).GUID,
                                                     (uint)
                                                     positionQuantityData.Count());
            uint posQtyindex = 0;
            foreach (PositionQuantityData posQtyData in positionQuantityData)
            {
                // The slot returned by the indexer is filled in place with today's and yesterday's
                // long and short quantities.
                IPositionQuantityData locked = posQtyCollection[posQtyindex++];
                locked.posQtyLong = posQtyData.Long;
                locked.posQtyShort = posQtyData.Short;
                locked.posQtyLongYesterday = posQtyData.LongYesterday;
                locked.posQtyShortYesterday = posQtyData.ShortYesterday;
            }

            return posQtyCollection;
        }

        /// <summary>
        /// Creates an algo id structure with empty description and MiFID algo id.
        /// </summary>
        /// <returns>AlgoIdStruct.</returns>
        private AlgoIdStruct createAlgoIdStruct()
        {
            var algoIdStruct = new AlgoIdStruct();
            algoIdStruct.AlgoDescription = string.Empty;
            algoIdStruct.MiFidAlgoId = string.Empty;
            return algoIdStruct;
        }

        /// <summary>
        /// Builds the modify request: identity fields always, size only when it really changes, and
        /// prices only when the new price is valid and differs from the old one.
        /// </summary>
        private IOMC2SModOrder createOmModOrder(OrderModificationData orderModificationData, IOrderState orderState)
        {
            var order = (IOMC2SModOrder)_omFactory.Create(typeof(IOMC2SModOrder).GUID);
            QUAREVIAUtils.VerifyNotNull(order, "order");

            var omAcctId = (IOMAcctID)_omFactory.Create(typeof(IOMAcctID).GUID);
            QUAREVIAUtils.VerifyNotNull(omAcctId, "omAcctId");
            omAcctId.gwacctid = orderState.AccountId.GatewayAccountId;
            order.AcctID = omAcctId;
            order.OrderID = orderState.GatewayOrderId;
            order.poguid = orderState.PlacedOrder.ClientId;
            // Each modify request takes the next modify name for the mapped interface type.
            order.ue_name = _ueNameProvider.GetNextModifyOrderUEName(convert(orderModificationData.OrderModificationInterfaceId));

            // Size changes only when a new size is given, the remaining and new sizes are both
            // non-negative and they differ; otherwise bHasSize stays unset.
            if (orderModificationData.Size != null && orderState.RemainSize >= 0 &&
                orderModificationData.Size >= 0 && orderState.RemainSize != orderModificationData.Size)
            {
                order.bHasSize = true;
                order.curr_sz = orderState.PlacedOrder.Size;
                // The requested size counts only the unfilled part, so the filled quantity is
                // added back: placed 100, filled 30, remaining 70 and requested 50 gives curr_sz
                // 100, mod_sz 80 and filled_sz 30. A request of 70 matches the remainder and sets
                // no size.
                order.mod_sz = orderModificationData.Size.Value + orderState.FillSize;
                order.filled_sz = orderState.FillSize;
            }

            // isPriceModificationAllowed returns true for every state, so only a missing price
            // skips this step.
            if (orderModificationData.Price != null && isPriceModificationAllowed(orderState))
            {
                setModifiedPrices(order, orderState, orderModificationData);
            }

            return order;
        }

        /// <summary>
        /// Mirrors the identity fields of the modify request and adds the cancellation instruction
        /// and a cancel ue_name.
        /// </summary>
        private IOMC2SCancelOrder createOmCancelOrder(IOrderState orderState, CancelOrderInstruction cancelOrderInstruction,
                                                      OrderCancellationInterfaceId orderCancellationInterfaceId)
        {
            var canOrder = (IOMC2SCancelOrder)_omFactory.Create(typeof(IOMC2SCancelOrder).GUID);
            QUAREVIAUtils.VerifyNotNull(canOrder, "ORILib.IOMC2SCancelOrder implementation cannot be created.");
            IOMAcctID omAcctId = (IOMAcctID)_omFactory.Create(typeof(IOMAcctID).GUID);
            QUAREVIAUtils.VerifyNotNull(omAcctId, "ORILib.IOMAcctID implementation cannot be created.");
            omAcctId.gwacctid = orderState.AccountId.GatewayAccountId;
            canOrder.AcctID = omAcctId;
            canOrder.OrderID = orderState.GatewayOrderId;
            canOrder.poguid = orderState.PlacedOrder.ClientId;

            canOrder.ue_name = _ueNameProvider.GetNextCancelOrderUEName(convert(orderCancellationInterfaceId));
            canOrder.instructions = OrdPosTrkUtil.Convert(cancelOrderInstruction);

            return canOrder;
        }

        /// <summary>
        /// A price change counts only when both prices are valid values and the new one compares
        /// unequal to the old; equal prices leave the price flags unset.
        /// </summary>
        private static bool isValidPriceModification(double oldPrice, double newPrice)
        {
            return OrdPosTrkUtil.IsValidValue(oldPrice)
                && OrdPosTrkUtil.IsValidValue(newPrice)
                && newPrice.Compare(oldPrice) != 0;
        }

        /// <summary>
        /// The new price replaces the limit price for limit orders and the stop price for stop and
        /// stop-limit orders; the order state's placed data must be of the matching placement
        /// class, or the cast throws.
        /// </summary>
        private void setModifiedPrices(IOMC2SModOrder order, IOrderState orderState, OrderModificationData orderModificationData)
        {
            switch (orderState.Type)
            {
                case OrderType.Limit:
                    if (isValidPriceModification(((LimitOrderPlacementData)orderState.PlacedOrder).LimitPrice,
                                                 orderModificationData.Price.Value))
                    {
                        order.bHasLimitprice = true;
                        order.limitprice = orderModificationData.Price.Value;
                    }
                    break;

                case OrderType.Stop:
                    if (isValidPriceModification(((StopOrderPlacementData)orderState.PlacedOrder).StopPrice,
                                                 orderModificationData.Price.Value))
                    {
                        order.bHasStopprice = true;
                        order.stopprice = orderModificationData.Price.Value;
                    }
                    break;

                case OrderType.StopLimit:
                    // For a stop-limit order the modified price is the new stop price; the limit
                    // price is then derived from the symbol, old stop, old limit and new stop, and
                    // both flags are set together.
                    double limitPrice = ((StopLimitOrderPlacementData)orderState.PlacedOrder).LimitPrice;
                    double stopPrice = ((StopLimitOrderPlacementData)orderState.PlacedOrder).StopPrice;
                    // Needs a valid existing limit price besides the usual stop price check,
                    // because the new limit is computed from it.
                    if (OrdPosTrkUtil.IsValidValue(limitPrice) &&
                        isValidPriceModification(stopPrice, orderModificationData.Price.Value))
                    {
                        order.bHasStopprice = true;
                        order.bHasLimitprice = true;
                        order.stopprice = orderModificationData.Price.Value;
                        order.limitprice = _ordPosTrkUtility.CalculateLimitPrice(orderState.PlacedOrder.Symbol, stopPrice,
                            limitPrice, orderModificationData.Price.Value);
                    }
                    break;

                default:
                    // Market orders land here, so a price change on a market order fails this
                    // verification.
                    QUAREVIAUtils.Verify(false, @"Invalid modified order type: {0}", orderState.Type);
                    break;
            }
        }

        private static bool isPriceModificationAllowed(IOrderState orderState)
        {
            return true;
        }

        /// <summary>
        /// Produces the ORI status object for the order being modified: its original placement
        /// converted again, plus fill count, fill size, average fill price, gateway order id and
        /// remaining size.
        /// </summary>
        private IOMOrderStatus convert(IOrderState orderState)
        {
            orderState.VerifyArgumentNotNull("orderState");
            var order = (IOMOrderStatus)_omFactory.Create(typeof(IOMOrderStatus).GUID);
            QUAREVIAUtils.VerifyNotNull(order, "order");

            // Rebuilding the placed order also asks the UE name provider for a placement name,
            // because the common fill step sets ue_name.
            order.PlaceOrder = convert(orderState.PlacedOrder);
            order.averageFillPrice = orderState.AverageFillPrice;
            order.fillCount = orderState.FillCount;
            order.fillSize = orderState.FillSize;
            order.OrderID = orderState.GatewayOrderId;
            order.remainsz = orderState.RemainSize;

            return order;
        }

        /// <summary>
        /// Dispatches on the order type to create the matching ORI place object, copies
        /// type-specific prices and optional trailing fields, then fills the shared fields. Each
        /// trailing placement is tested after the cast to its base placement class, so its trailing
        /// fields are added on top of the base price.
        /// </summary>
        private IOMPlaceOrder convert(OrderPlacementData orderPlacementData)
        {
            switch (orderPlacementData.Type)
            {
                case OrderType.Market:
                    var marketOrder = (IOMPlaceMarketOrder)_omFactory.Create(typeof(IOMPlaceMarketOrder).GUID);
                    QUAREVIAUtils.VerifyNotNull(marketOrder, "order");
                    return fillOmPlaceOrderCommonData(_accountProvider, marketOrder, orderPlacementData);

                case OrderType.Limit:
                    var limitOrder = (IOMPlaceLimitOrder)_omFactory.Create(typeof(IOMPlaceLimitOrder).GUID);
                    QUAREVIAUtils.VerifyNotNull(limitOrder, "order");
                    limitOrder.limitprice = ((LimitOrderPlacementData)orderPlacementData).LimitPrice;
                    if (orderPlacementData is TrailingLimitOrderPlacementData)
                    {
                        var data = (TrailingLimitOrderPlacementData)orderPlacementData;
                        limitOrder.traillmtprice = data.TrailingLimitPrice;
                        limitOrder.trailpeg = OrdPosTrkUtil.Convert(data.TrailingPeg);
                        limitOrder.trailoffset = data.TrailingLimitOffset;
                    }
                    return fillOmPlaceOrderCommonData(_accountProvider, limitOrder, orderPlacementData);

                case OrderType.Stop:
                    var stopOrder = (IOMPlaceStopOrder)_omFactory.Create(typeof(IOMPlaceStopOrder).GUID);
                    QUAREVIAUtils.VerifyNotNull(stopOrder, "order");
                    stopOrder.stopprice = ((StopOrderPlacementData)orderPlacementData).StopPrice;
                    if (orderPlacementData is TrailingStopOrderPlacementData)
                    {
                        var data = (TrailingStopOrderPlacementData)orderPlacementData;
                        stopOrder.trailstpprice = data.TrailingStopPrice;
                        stopOrder.trailoffset = data.TrailingStopOffset;
                    }
                    return fillOmPlaceOrderCommonData(_accountProvider, stopOrder, orderPlacementData);

                case OrderType.StopLimit:
                    var stopLimitOrder = (IOMPlaceStopLimitOrder)_omFactory.Create(typeof(IOMPlaceStopLimitOrder).GUID);
                    QUAREVIAUtils.VerifyNotNull(stopLimitOrder, "order");
                    stopLimitOrder.stopprice = ((StopLimitOrderPlacementData)orderPlacementData).StopPrice;
                    stopLimitOrder.limitprice = ((StopLimitOrderPlacementData)orderPlacementData).LimitPrice;
                    if (orderPlacementData is TrailingStopLimitOrderPlacementData)
                    {
                        var data = (TrailingStopLimitOrderPlacementData)orderPlacementData;
                        stopLimitOrder.trailstpprice = data.TrailingStopPrice;
                        stopLimitOrder.traillmtprice = data.TrailingLimitPrice;
                        stopLimitOrder.trailoffset = data.TrailingStopOffset;
                    }
                    return fillOmPlaceOrderCommonData(_accountProvider, stopLimitOrder, orderPlacementData);

                default:
                    // Any other type fails verification; the null after it is returned only if
                    // Verify does not throw.
                    QUAREVIAUtils.Verify(false, "Invalid order type: {0}", orderPlacementData.Type);
                    return null;
            }
        }

        /// <summary>
        /// Copies the fields every order type shares, resolving account, side, duration,
        /// speculation type, fill effect and extended side through the shared converters.
        /// </summary>
        private IOMPlaceOrder fillOmPlaceOrderCommonData(AccountProvider accountProvider, IOMPlaceOrder order,
                                                     OrderPlacementData orderPlacementData)
        {
            order.Account = accountProvider.GetOmAccount(orderPlacementData.AccountId);
            order.side = OrdPosTrkUtil.Convert(orderPlacementData.Side);
            order.size = orderPlacementData.Size;
            order.visible_sz = orderPlacementData.VisibleIcebergSize;
            order.Symbol = orderPlacementData.Symbol;
            // Stamped with the regular smart order type and empty algo ids; PlaceOrder and
            // PlaceBracketOrder replace it afterwards, while Convert returns it as is.
            order.ue_name = _ueNameProvider.GetNextPlaceOrderUEName(orderPlacementData.OrderPlacementInterfaceId.Convert(), PlaceOrderInterfaceSubtype.eposisNormal,
                                                                    ORILib.SmartOrderType.sotRegular, string.Empty, string.Empty);
            order.poguid = orderPlacementData.ClientId;
            // The execution instruction flags are copied as a raw bit mask, with no per-flag
            // mapping.
            order.execInstructions.bits = (ulong)orderPlacementData.ExecuteInstructions;
            order.aggressive = orderPlacementData.AggressiveFlag.Convert();

            // Whether the order is synthetic depends on the symbol, the account, the order type
            // and the execution instructions.
            var op = new OrderParameters(orderPlacementData.Type, orderPlacementData.ExecuteInstructions);
            order.synthetic = _ordPosTrkUtility.IsOrderSynthetic(orderPlacementData.Symbol, orderPlacementData.AccountId, op); 

            // The duration is wrapped in its own ORI object before being attached to the order.
            var omDuration = (IOMDuration)_omFactory.Create(typeof(IOMDuration).GUID);
            omDuration.duration = orderPlacementData.Duration.Convert();
            order.duration = omDuration;
            order.speculationtype = OrdPosTrkUtil.Convert(orderPlacementData.OrderSpeculationType);
            order.openclose = OrdPosTrkUtil.Convert(orderPlacementData.OrderFillEffect);
            // The extended side applies only to sell orders; a buy gets eoessNull whatever the
            // placement data holds.
            order.extendedSide = orderPlacementData.Side == OrderSide.Sell
                ? OrdPosTrkUtil.Convert(orderPlacementData.ExtendedOrderSide)
                : eOMExtendedOrderSide.eoessNull;
            order.locateId = orderPlacementData.OrderLocateId;
            return order;
        }

        /// <summary>
        /// Maps the modification source to ORI's interface type, with WIFI mapped to the automatic
        /// type. An unlisted value fails verification, and moitGUI is returned only if that check
        /// does not throw.
        /// </summary>
        private static ModifyOrderInterfaceType convert(OrderModificationInterfaceId orderModificationInterfaceId)
        {
            switch (orderModificationInterfaceId)
            {
                case OrderModificationInterfaceId.GUI:
                    return ModifyOrderInterfaceType.moitGUI;
                case OrderModificationInterfaceId.GUI_ModFromOrigMethod:
                    return ModifyOrderInterfaceType.moitGUI_ModFromOrigMethod;
                case OrderModificationInterfaceId.GUI_QuickModMethod:
                    return ModifyOrderInterfaceType.moitGUI_QuickModMethod;
                case OrderModificationInterfaceId.GUI_QuickModFromOrigMethod:
                    return ModifyOrderInterfaceType.moitGUI_QuickModFromOrigMethod;
                case OrderModificationInterfaceId.WIFI:
                    return ModifyOrderInterfaceType.moitAuto;
            }
            QUAREVIAUtils.Verify(false, string.Format("Unsupported order modification iterface id: {0}.", orderModificationInterfaceId));
            return ModifyOrderInterfaceType.moitGUI;
        }

        /// <summary>
        /// Maps the cancellation source one to one onto ORI's cancel interface types, with Auto
        /// becoming coitAuto.
        /// </summary>
        private static CancelOrderInterfaceType convert(OrderCancellationInterfaceId orderCancellationInterfaceId)
        {
            switch (orderCancellationInterfaceId)
            {
                case OrderCancellationInterfaceId.GUI:
                    return CancelOrderInterfaceType.coitGUI;
                case OrderCancellationInterfaceId.GUIConfirm:
                    return CancelOrderInterfaceType.coitGUI_Confirm;
                case OrderCancellationInterfaceId.GUIRetry:
                    return CancelOrderInterfaceType.coitGUI_Retry;
                case OrderCancellationInterfaceId.GUIRetryAsMkt:
                    return CancelOrderInterfaceType.coitGUI_RetryAsMkt;
                case OrderCancellationInterfaceId.BracketMultiAutoDelete:
                    return CancelOrderInterfaceType.coitGUI_BracketMultiAutoDelete;
                case OrderCancellationInterfaceId.BracketAutoDelete:
                    return CancelOrderInterfaceType.coitGUI_BracketAutoDelete;
                case OrderCancellationInterfaceId.Auto:
                    return CancelOrderInterfaceType.coitAuto;
            }
            // An unlisted value fails verification; coitGUI comes back only if the check returns.
            QUAREVIAUtils.Verify(false, string.Format("Unsupported order cancellation iterface id: {0}.", orderCancellationInterfaceId));
            return CancelOrderInterfaceType.coitGUI;
        }

        /// <summary>
        /// Only the buy/sell button and position sources are supported for cancel-all.
        /// </summary>
        private static CancelAllOrdersInterfaceType convert(AllOrdersCancellationInterfaceId allOrderCancellationInterfaceId)
        {
            switch (allOrderCancellationInterfaceId)
            {
                case AllOrdersCancellationInterfaceId.BuySellButton:
                    return CancelAllOrdersInterfaceType.caoitBuySellButton;
                case AllOrdersCancellationInterfaceId.Position:
                    return CancelAllOrdersInterfaceType.caoitPosition;
            }
            // caoitBuySellButton is returned only if this verification does not throw.
            QUAREVIAUtils.Verify(false, string.Format("Unsupported all order cancellation iterface id: {0}.", allOrderCancellationInterfaceId));
            return CancelAllOrdersInterfaceType.caoitBuySellButton;
        }

        /// <summary>
        /// Asks for the next placement ue_name with the given smart order type converted to ORI's;
        /// both algo id arguments are empty, like the AlgoIdStruct sent with the order.
        /// </summary>
        private void setUeName(IOMPlaceOrder order, OrderPlacementInterfaceId orderPlacementInterfaceId,
                               SmartOrderType smartOrderType)
        {
            string algoId = string.Empty; 
            order.ue_name = _ueNameProvider.GetNextPlaceOrderUEName(orderPlacementInterfaceId.Convert(),
                                                                    PlaceOrderInterfaceSubtype.eposisNormal, smartOrderType.Convert(), algoId, algoId);
        }

        /// <summary>
        /// Writes one line per placement with account name, symbol, price description, side, size,
        /// speculation type, fill effect and client id, plus a bracket marker at the end.
        /// </summary>
        private void logOrderPlacement(IOMPlaceOrder orderData, OrderPlacementData orderPlacementData,
                                       SmartOrderType orderType)
        {
            // An order whose account object is null is logged as [no acc] instead of dereferencing
            // it.
            string accountName = orderData.Account != null ? orderData.Account.Name : @"[no acc]";
            // Any side other than eosBuy is logged as Sell.
            string side = orderData.side == eOMOrderSide.eosBuy ? @"Buy" : @"Sell";
            string orderTypeString = orderType == SmartOrderType.Bracket ? @" [BRACKET]" : string.Empty;
            string priceInfo = formatOrderPriceForLogging(orderPlacementData);

            string msg = string.Format("[OrderManagementProvider.logOrderPlacement] account: {0}, symbol: {1}, " +
                "order type: {2}, side: {3}, size: {4}, spec.type: {5}, fill effect: {6}, poguid: {7}{8}",
                accountName, orderData.Symbol, priceInfo, side, orderData.size,
                orderPlacementData.OrderSpeculationType, orderPlacementData.OrderFillEffect,
                orderData.poguid, orderTypeString);

            _tradingLogger.Log(msg);
        }

        /// <summary>
        /// Describes the price fields per order type for the log, using trailing values when the
        /// placement is a trailing subtype; a plain limit at 10.5 gives LMT limitprice:10.5.
        /// </summary>
        private static string formatOrderPriceForLogging(OrderPlacementData orderData)
        {
            switch (orderData.Type)
            {
                case OrderType.Market:
                return @"MKT";
                case OrderType.Limit:
                    var trailingLimit = orderData as TrailingLimitOrderPlacementData;
                    if (trailingLimit != null)
                    {
                        string pegStr = trailingLimit.TrailingPeg.GetEnumDescription();
                        return string.Format(@"TLMT traillimitprice: {0}, trailoffset: {1}, trailingpeg: {2}", trailingLimit.TrailingLimitPrice, trailingLimit.TrailingLimitOffset, pegStr);
                    }
                    else
                    {
                        return string.Format(@"LMT limitprice:{0}", ((LimitOrderPlacementData)orderData).LimitPrice);
                    }
                case OrderType.Stop:
                    var trailingStop = orderData as TrailingStopOrderPlacementData;
                    if (trailingStop != null)
                    {
                        return string.Format(@"TSTP trailstpprice: {0}, trailoffset: {1}", trailingStop.TrailingStopPrice, trailingStop.TrailingStopOffset);
                    }
                    else
                    {
                        return string.Format(@"STP stopprice: {0}", ((StopOrderPlacementData)orderData).StopPrice);
                    }
                case OrderType.StopLimit:
                    var trailingStopLimit = orderData as TrailingStopLimitOrderPlacementData;
                    if (trailingStopLimit != null)
                    {
                        return string.Format(@"TSTL trailstpprice: {0}, traillmtprice: {1}, trailoffset: {2}", trailingStopLimit.TrailingStopPrice, trailingStopLimit.TrailingLimitPrice, trailingStopLimit.TrailingStopOffset);
                    }
                    else
                    {
                        var stopLimit = ((StopLimitOrderPlacementData)orderData);
                        return string.Format(@"STL stopprice: {0}, limitprice: {1}", stopLimit.StopPrice, stopLimit.LimitPrice);
                    }
                // Unknown types log an empty price description instead of failing, unlike the
                // placement conversion.
                default:
                    return string.Empty;
            }
        }
    }
}
