/*
 * Stands in for trading data in the preview: subscription calls do nothing, queries return empty
 * collections or empty strings, UnformatPrice returns 0 for any text, and WorkingOrdersChanged is
 * never raised here.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Preview
{
    internal sealed class MockTradingDataDispatcher : ITradingDataDispatcher
    {
        public void Subscribe()
        {
        }

        public void Unsubscribe()
        {
        }

        /// <summary>
        /// Each call returns a new empty list, so callers see no positions or working orders.
        /// </summary>
        public IEnumerable<PositionQuantityData> GetPositionSizes()
        {
            return new List<PositionQuantityData>();
        }

        public IList<IOrderState> GetWorkingOrders(OrderSide orderSide)
        {
            return new List<IOrderState>();
        }

        public string GetPriceAtDistanceFromCurrent(double? bestPrice, string formattedCurrentPrice, int priceDeltaInDistanceSteps)
        {
            return string.Empty;
        }

        public string FormatPrice(double price)
        {
            return string.Empty;
        }

        public string FormatOrderSize(decimal price, ushort maxLength)
        {
            return string.Empty;
        }

        public double? UnformatPrice(string formattedPrice)
        {
            return 0;
        }

        public event EventHandler<EventArgs> WorkingOrdersChanged;
    }
}
