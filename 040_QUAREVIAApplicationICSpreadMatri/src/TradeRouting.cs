/*
 * Routes trading actions coming from the spread matrix. Order placement goes to a spread-matrix
 * controller. Order checks, modification and cancellation go to an order/position tracking utility
 * and adapter, and account lookup goes to an account provider. The five dependencies arrive
 * through IReceiver callbacks registered in the constructor, and must have been injected before
 * the matching ITradeRouting calls are made. Failures are reported through ErrorHandlingUtils and,
 * in several paths, the controller's message log rather than thrown to the caller. The exception
 * is CancelOrders and CancelOrder, which catch only OrdPosTrkException.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using SpreadMatrixLib;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using OrderSide = QUAREVIA.Market.Model.SpreadMatrixContract.OrderSide;
using ILimitExecutionPattern = QUAREVIA.Market.Model.SpreadMatrixContract.ILimitExecutionPattern;
using OrderType = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderType;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
    class TradeRouting
        : ITradeRouting,
          IReceiver<SpreadMatrixLib.ISpreadMatrixController>,
          IReceiver<QUAREVIA.Market.Model.SpreadMatrixContract.ILimitExecutionPattern>,
          IReceiver<QUAREVIA.Market.Service.OrdPosTrkAdapterContract.IOrdPosTrkAdapter>,
          IReceiver<QUAREVIA.Market.Service.OrdPosTrkAdapterContract.IOrdPosTrkUtility>,
          IReceiver<QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers.ITradingAccountProvider>
    {
        private SpreadMatrixLib.ISpreadMatrixController _spreadMatrixController;
        private ILimitExecutionPattern _limitExecutionPattern;
        private IOrdPosTrkAdapter _ordPosTrkAdapter;
        private IOrdPosTrkUtility _ordPosTrkUtility;
        private ITradingAccountProvider _tradingAccountProvider;

        /// <summary>
        /// Assigning this to each IReceiver&lt;T&gt; variable selects the registration for that
        /// specific type, so the injector can deliver each of the five dependencies separately.
        /// </summary>
        public TradeRouting(IInjector injector)
        {
            IReceiver<SpreadMatrixLib.ISpreadMatrixController> smCoreReceiver = this;
            injector.RegisterReceiver(smCoreReceiver);

            IReceiver<ILimitExecutionPattern> lepReceiver = this;
            injector.RegisterReceiver(lepReceiver);

            IReceiver<IOrdPosTrkAdapter> ordPosTrkAdapterReceiver = this;
            injector.RegisterReceiver(ordPosTrkAdapterReceiver);

            IReceiver<IOrdPosTrkUtility> ordPosTrkUtilityReceiver = this;
            injector.RegisterReceiver(ordPosTrkUtilityReceiver);

            IReceiver<ITradingAccountProvider> receiver = this;
            injector.RegisterReceiver(receiver);
        }

        /// <summary>
        /// A null controller is reported and ignored, keeping any previously stored controller.
        /// </summary>
        void IReceiver<SpreadMatrixLib.ISpreadMatrixController>.InjectObject(SpreadMatrixLib.ISpreadMatrixController spreadMatrixController)
        {
            if (spreadMatrixController == null)
            {
                ErrorHandlingUtils.HandleError(this, "InjectObject request received with null ISpreadMatrixController!");
                return;
            }
            
            // The field is passed by ref so the helper can set it from the supplied controller.
            ICProvidersUtils.InitializeComReference(ref _spreadMatrixController, spreadMatrixController);
        }


        /// <summary>
        /// A null pattern is reported and ignored, leaving the previous value in place.
        /// </summary>
        void IReceiver<ILimitExecutionPattern>.InjectObject(ILimitExecutionPattern limitExecutionPattern)
        {
            if (limitExecutionPattern == null)
            {
                ErrorHandlingUtils.HandleError(this, "InjectObject request received with null ILimitExecutionPattern!");
                return;
            }

            _limitExecutionPattern = limitExecutionPattern;
        }

        public void InjectObject(IOrdPosTrkAdapter ordPosTrkAdapter)
        {
            ErrorHandlingUtils.Assert(ordPosTrkAdapter != null, this, "OrdPosTrkAdapter is null.");

            _ordPosTrkAdapter = ordPosTrkAdapter;
        }

        public void InjectObject(IOrdPosTrkUtility ordPosTrkUtility)
        {
            ErrorHandlingUtils.Assert(ordPosTrkUtility != null, this, "OrdPosTrkUtility is null.");

            _ordPosTrkUtility = ordPosTrkUtility;
        }

        public void InjectObject(ITradingAccountProvider provider)
        {
            ErrorHandlingUtils.Assert(provider != null, this, "TradingAccountProvider is null.");

            _tradingAccountProvider = provider;
        }

        /// <summary>
        /// Rejects a null or empty contract and an uninjected controller before doing anything. Any
        /// side other than Buy is sent as a sell. Exceptions from the fill-effect conversion or the
        /// controller are written to the controller's message log and reported.
        /// </summary>
        void ITradeRouting.PlaceMarketOrder(string contract, Decimal quantity, OrderSide orderSide, OrderFillEffect fillEffect)
        {
            if (String.IsNullOrEmpty(contract))
            {
                ErrorHandlingUtils.HandleError(this, "ITradeRouting.PlaceMarketOrder: Bad input, contract string is null or empty.");
                return;
            }

            if (_spreadMatrixController == null)
            {
                ErrorHandlingUtils.HandleError(this, "{0} order for {1} with {2} quantity is ignored! controller is not initialized.", orderSide, contract, quantity);
                return;
            }

            try
            {
                var fillEffectCom = Convert(fillEffect);
                var isBuy = orderSide == OrderSide.Buy;

                _spreadMatrixController.PlaceMarketOrder(contract, quantity, isBuy, fillEffectCom);
            }
            catch (Exception ex)
            {
                _spreadMatrixController.RiseMessageLog(String.Format("[SpreadMatrix] Unable to place a MKT order for {0}", contract));
                ErrorHandlingUtils.HandleError(ex, "_spreadMatrixController.PlaceOrder cause an exception.");
            }
        }

        /// <summary>
        /// Works like the market path, except that the price and execution pattern are passed to
        /// the controller unchanged.
        /// </summary>
        void ITradeRouting.PlaceLimitOrder(string contract, Decimal quantity, OrderSide orderSide, Double price, string executionPattern, OrderFillEffect fillEffect)
        {
            if (String.IsNullOrEmpty(contract))
            {
                ErrorHandlingUtils.HandleError(this, "ITradeRouting.PlaceLimitOrder: Bad input, contract string is null or empty.");
                return;
            }

            if (_spreadMatrixController == null)
            {
                ErrorHandlingUtils.HandleError(this, "{0} order for {1} with {2} quantity is ignored! controller is not initialized.", orderSide, contract, quantity);
                return;
            }
            
            var isBuy = orderSide == OrderSide.Buy;
            try
            {
                var fillEffectCom = Convert(fillEffect);
                _spreadMatrixController.PlaceLimitOrder(contract, quantity, isBuy, price, executionPattern, fillEffectCom);
            }
            catch (Exception ex)
            {
                _spreadMatrixController.RiseMessageLog(String.Format("[SpreadMatrix] Unable to place a LMT order for {0}!", contract));
                ErrorHandlingUtils.HandleError(ex, "_spreadMatrixController.PlaceLimitOrder caused an exception.");
            }
        }

        /// <summary>
        /// If the utility throws, the failure is logged and false is returned, so callers treat the
        /// order as not modifiable.
        /// </summary>
        Boolean ITradeRouting.CanOrderBeModified(IOrderState order)
        {
            try
            {
                return _ordPosTrkUtility.CanOrderBeModified(order);
            }
            catch (Exception exc)
            {
                _spreadMatrixController.RiseMessageLog(String.Format("[SpreadMatrix] Unable to check if order {0} can be modified.", order.Id));
                ErrorHandlingUtils.HandleError(exc, "ITradeRouting.CanOrderBeModified caused an exception.");
                return false;
            }
        }

        /// <summary>
        /// If the utility throws, the failure is logged and false is returned.
        /// </summary>
        Boolean ITradeRouting.IsOrderHang(IOrderState order)
        {
            try
            {
                return _ordPosTrkUtility.IsOrderHang(order);
            }
            catch (Exception exc)
            {
                _spreadMatrixController.RiseMessageLog(String.Format("[SpreadMatrix] Unable to check if order {0} hang.", order.Id));
                ErrorHandlingUtils.HandleError(exc, "ITradeRouting.IsOrderHang caused an exception.");
                return false;
            }
        }

        /// <summary>
        /// Every rejection below is raised as InvalidOperationException and caught at the end, so
        /// callers only see a log entry. The price permission is checked before the zero-size case,
        /// so a zero size combined with a disallowed price change is rejected rather than
        /// cancelled.
        /// </summary>
        void ITradeRouting.ModifyOrder(IOrderState order, Double? newOrderPrice, Decimal? newOrderSize, IEnumerable<PositionQuantityData> positionSizes)
        {
            try
            {
                if (!_ordPosTrkUtility.CanOrderBeModified(order))
                    throw new InvalidOperationException("Order cannot be modified.");

                var oldOrderPrice = getOrderPrice(order);
                if (newOrderPrice != null && DoubleUtility.Compare(oldOrderPrice, newOrderPrice) != 0 && !_ordPosTrkUtility.CanOrderPriceBeModified(order))
                    throw new InvalidOperationException("Order's price cannot be modified.");

                // A null size compares unequal to 0, so this branch runs only for an explicit
                // zero.
                if (newOrderSize == 0)
                {
                    //if remain = 0 => this order should be cancelled because it is useless
                    ((ITradeRouting)this).CancelOrder(order, false);
                    return;
                }

                // Unchanged values are reset to null so that only real changes are sent. For
                // example, with remaining 3 and filled 2 the desired size is 5. A request for size
                // 5 at the same price leaves both values null and is rejected, while size 4 is
                // sent with a null price.
                var oldOrderDesiredSize = order.RemainSize + order.FillSize;
                if (newOrderSize == oldOrderDesiredSize)
                    newOrderSize = null;

                if (newOrderPrice != null && DoubleUtility.Compare(oldOrderPrice, newOrderPrice) == 0)
                    newOrderPrice = null;

                if (newOrderSize == null && newOrderPrice == null)
                    throw new InvalidOperationException("Neither order's size nor price are requested to be modified.");

                // The modification is tagged with the stacked-popup keyboard interface id.
                var modificationData = new OrderModificationData(newOrderSize, newOrderPrice, OrderModificationInterfaceId.SpreadMatrixStackedPopupKeyboard);

                _ordPosTrkAdapter.OrderManagementProvider.ModifyOrder(order.Symbol, modificationData, order, positionSizes);
            }
            catch (Exception exc)
            {
                _spreadMatrixController.RiseMessageLog(String.Format("[SpreadMatrix] Unable to modify order {0}.", order.Id));
                ErrorHandlingUtils.HandleError(exc, "ITradeRouting.ModifyOrder caused an exception.");
            }
        }

        /// <summary>
        /// Cancels every order on one side of a contract for the current account. An account equal
        /// to the empty account's id is rejected before calling the adapter. Only
        /// OrdPosTrkException is caught, so other exceptions reach the caller.
        /// </summary>
        void ITradeRouting.CancelOrders(string contract, OrderSide orderSide, AllOrdersCancellationInterfaceId allOrdersCancellationInterfaceId)
        {
            if (contract == null || contract == "")
            {
                ErrorHandlingUtils.HandleError(this, "ITradeRouting.CancelOrders: Bad input, contract string is null or empty.");
                return;
            }

            var accountId = _tradingAccountProvider.GetAccount();
            if (accountId == AccountData.Empty.AccountId)
            {
                ErrorHandlingUtils.HandleError(this, "ITradeRouting.CancelOrders: Invalid account id.");
                return;
            }

            // Maps the side to the adapter's enum; anything other than Buy becomes Sell.
            var adapterOrderSide = orderSide == OrderSide.Buy ? Market.Service.OrdPosTrkAdapterContract.OrderSide.Buy : Market.Service.OrdPosTrkAdapterContract.OrderSide.Sell;
            try
            {
                _ordPosTrkAdapter.OrderManagementProvider.CancelAllOrders(contract, accountId, adapterOrderSide, allOrdersCancellationInterfaceId);
            }
            catch (OrdPosTrkException exc)
            {
                ErrorHandlingUtils.HandleError(exc, "Failed to cancel orders.");
            }
        }

        /// <summary>
        /// Does nothing when the utility says the order cannot be cancelled. Otherwise the utility
        /// builds the cancel instruction, optionally inverted, and the adapter sends it tagged with
        /// the popup X-button interface id.
        /// </summary>
        void ITradeRouting.CancelOrder(IOrderState order, Boolean invertCancellationInstruction)
        {
            try
            {
                if (_ordPosTrkUtility.CanOrderBeCancelled(order))
                {
                    var cancelOrderInstruction = _ordPosTrkUtility.GetCancelOrderInstruction(order, invertCancellationInstruction);
                    _ordPosTrkAdapter.OrderManagementProvider.CancelOrder(order, cancelOrderInstruction, OrderCancellationInterfaceId.SpreadMatrixStackedPopupXButton);
                }
            }
            catch (OrdPosTrkException exc)
            {
                ErrorHandlingUtils.HandleError(exc, "Failed to cancel order.");
            }
        }

        /// <summary>
        /// Reports an error but still returns the field, which is null when no pattern was
        /// injected.
        /// </summary>
        ILimitExecutionPattern ITradeRouting.GetLimitExecutionPattern()
        {
            if (_limitExecutionPattern == null)
                ErrorHandlingUtils.HandleError(this, "Limit Execution Pattern is not initialized in the Trade Routing!");
            return _limitExecutionPattern;
        }

        /// <summary>
        /// The outputs start at -1 and are passed by ref to the controller. The method returns true
        /// only when both come back non-negative. On an exception both are reset to -1, so the
        /// result is false.
        /// </summary>
        Boolean ITradeRouting.GetMostLeastLiquidLegs(String symbol, out Int32 mostLiquidLeg, out Int32 leastLiquidLeg)
        {
            mostLiquidLeg = -1;
            leastLiquidLeg = -1;

            if (_spreadMatrixController == null)
            {
                ErrorHandlingUtils.HandleError(this, "SpreadMatrixController is not initialized in the trade routing!");
                return false;
            }

            try
            {
                _spreadMatrixController.GetMostLeastLiquidLeg(symbol, ref mostLiquidLeg, ref leastLiquidLeg);
            }
            catch (Exception ex)
            {
                mostLiquidLeg = -1;
                leastLiquidLeg = -1;
                ErrorHandlingUtils.HandleError(ex, "_spreadMatrixController.GetMostLeastLiquidLeg caused an exception!");
            }

            return ((mostLiquidLeg >= 0) && (leastLiquidLeg >= 0));
        }

        /// <summary>
        /// Returns the price that a modification compares against. Limit orders use the limit
        /// price, while both Stop and StopLimit orders use the stop price. Any other order type is
        /// flagged through Verify and yields NaN.
        /// </summary>
        private static Double getOrderPrice(IOrderState orderState)
        {
            switch (orderState.Type)
            {
                case OrderType.Limit:
                    return ((LimitOrderPlacementData)orderState.PlacedOrder).LimitPrice;

                case OrderType.Stop:
                    return ((StopOrderPlacementData)orderState.PlacedOrder).StopPrice;

                case OrderType.StopLimit:
                    return ((StopLimitOrderPlacementData)orderState.PlacedOrder).StopPrice;

                default:
                    QUAREVIAUtils.Verify(false, "Invalid modified order type: {0}.", orderState.Type);
                    return Double.NaN;
            }
        }

        /// <summary>
        /// Maps each of the five fill effects to the controller's position action. An unrecognised
        /// value is flagged through Verify and falls back to emOpenNew.
        /// </summary>
        public static SpreadMatrixLib.eOMPositionAction Convert(OrderFillEffect orderFillEffect)
        {
            switch (orderFillEffect)
            {
                case OrderFillEffect.Open:
                    return SpreadMatrixLib.eOMPositionAction.emOpenNew;

                case OrderFillEffect.Close:
                    return SpreadMatrixLib.eOMPositionAction.emClose;

                case OrderFillEffect.Reversal:
                    return SpreadMatrixLib.eOMPositionAction.emCloseOpen;

                case OrderFillEffect.OpenClose:
                    return SpreadMatrixLib.eOMPositionAction.emOpenClose;

                case OrderFillEffect.Automatic:
                    return SpreadMatrixLib.eOMPositionAction.emAutoDetect;
            }

            QUAREVIAUtils.Verify(false, "Invalid order fill effect: {0}.", orderFillEffect);
            return SpreadMatrixLib.eOMPositionAction.emOpenNew;
        }
    }
}
