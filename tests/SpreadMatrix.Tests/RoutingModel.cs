/*
 * Wraps a sample spread matrix model and passes the model members through to it. It also acts as
 * the model's trade routing: GetTradeRouting returns the wrapper itself, so code that routes
 * orders through the model reaches this recorder. Market and limit placements are appended to
 * Orders as text, in call order. The order-management members throw NotSupportedException, except
 * GetLimitExecutionPattern, which returns null.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using OrderSide = QUAREVIA.Market.Model.SpreadMatrixContract.OrderSide;

namespace SpreadMatrix.Tests
{
    /// <summary>
    /// The sample model of the spread matrix with a trade routing that records the orders.
    /// </summary>
    internal sealed class RoutingModel : ISpreadMatrixModel, ITradeRouting
    {
        /// <summary>
        /// All forwarded calls go to this model, Dispose included, so disposing the wrapper
        /// disposes the sample model.
        /// </summary>
        private readonly ISpreadMatrixModel _model;
        /// <summary>
        /// Tests compare this list, as an array, with the expected order lines.
        /// </summary>
        public readonly List<string> Orders = new List<string>();

        public RoutingModel(ISpreadMatrixModel model)
        {
            _model = model;
        }

        public TradingPermissions SyntheticTradingPermissions { get { return _model.SyntheticTradingPermissions; } }
        public ISpreadExpressionInfo SpreadExpressionInfo { get { return _model.SpreadExpressionInfo; } }
        public string[] CommoditySymbols { get { return _model.CommoditySymbols; } }
        public string GetCommodityDisplay(string commodity) { return _model.GetCommodityDisplay(commodity); }
        public IDictionary<string, IList<IContractInfo>> Contracts { get { return _model.Contracts; } }
        public PositionTrackingType PositionTrackingType { get { return _model.PositionTrackingType; } }
        public OpenCloseType OpenCloseType { get { return _model.OpenCloseType; } }
        /// <summary>
        /// Handlers are attached to the inner model's event, so the wrapper holds no handler list
        /// of its own.
        /// </summary>
        public event EventHandler TradingPermissionsChanged { add { _model.TradingPermissionsChanged += value; } remove { _model.TradingPermissionsChanged -= value; } }
        public bool IsDataInRequest { get { return _model.IsDataInRequest; } }
        public event EventHandler<EventArgs> IsDataInRequestChanged { add { _model.IsDataInRequestChanged += value; } remove { _model.IsDataInRequestChanged -= value; } }
        public ITradingEntity GetOutright(IContractInfo contract) { return _model.GetOutright(contract); }
        public ITradingEntity GetSpread(SpreadIdentity spreadIdentity) { return _model.GetSpread(spreadIdentity); }
        /// <summary>
        /// Returning this, not the inner model's routing, is what sends orders into Orders.
        /// </summary>
        public ITradeRouting GetTradeRouting() { return this; }
        public bool CreateDescription(out string description, InstrumentDescriptionType descriptionType, params IContractInfo[] spreadLegs) { return _model.CreateDescription(out description, descriptionType, spreadLegs); }
        public string ConstructSpreadExpression(double[] ratio) { return _model.ConstructSpreadExpression(ratio); }
        public int GetContractsCount(string commodity) { return _model.GetContractsCount(commodity); }
        public void Dispose() { _model.Dispose(); }

        public void PlaceMarketOrder(string contract, decimal quantity, OrderSide orderSide, OrderFillEffect fillEffect)
        {
            // For example, side Sell, quantity 1 and contract "CLEZ7-CLEF8" give "MKT Sell 1
            // CLEZ7-CLEF8". The fill effect is not recorded.
            Orders.Add(string.Format("MKT {0} {1} {2}", orderSide, quantity, contract));
        }

        public void PlaceLimitOrder(string contract, decimal quantity, OrderSide orderSide, double price, string executionPattern, OrderFillEffect fillEffect)
        {
            // For example, Buy, 1, "CLEZ7" and 97.5 give "LMT Buy 1 CLEZ7 @97.5". The execution
            // pattern and fill effect are not recorded.
            Orders.Add(string.Format("LMT {0} {1} {2} @{3}", orderSide, quantity, contract, price));
        }

        public bool CanOrderBeModified(IOrderState order) { throw new NotSupportedException(); }
        public bool IsOrderHang(IOrderState order) { throw new NotSupportedException(); }
        public void ModifyOrder(IOrderState order, double? newOrderPrice, decimal? newOrderSize, IEnumerable<PositionQuantityData> positionSizes) { throw new NotSupportedException(); }
        public void CancelOrders(string contract, OrderSide orderSide, AllOrdersCancellationInterfaceId allOrdersCancellationInterfaceId) { throw new NotSupportedException(); }
        public void CancelOrder(IOrderState order, bool invertCancellationInstruction) { throw new NotSupportedException(); }
        public ILimitExecutionPattern GetLimitExecutionPattern() { return null; }
        public bool GetMostLeastLiquidLegs(string symbol, out int mostLiquidLeg, out int leastLiquidLeg) { throw new NotSupportedException(); }
    }
}
